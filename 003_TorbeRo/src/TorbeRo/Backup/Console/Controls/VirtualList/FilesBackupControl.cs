/*
 * A user control that shows backed-up files in an upper virtual list and the versions of the
 * selected file in a lower list, and turns the selection into a restore plan. Selecting exactly
 * one FileVersionItem above asks that item to fill the versions list; any other selection clears
 * it. GetCheckedItems reads the selection from whichever list has focus, and GetRestorePlan wraps
 * those paths with the folder node's connection ID. Both lists open the version control page's
 * shared context menu. Each time, every menu item is hidden first, then the items that fit the
 * folder node's type are shown. FolderNode must be set before menus or plans are used.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.Cloud.Connection;


namespace TorbeRo.Backup.Console.Controls.VirtualList
{
    using BackupEntity = BackupItem;
    using RestoreFolderNode = HistoryFolderNode;
    [Obfuscation(Exclude = true)]
    public partial class FilesBackupControl : UserControl, IRestoreListView<BackupEntity>
    {
        /// <summary>
        /// Folder node whose contents are shown. It is set through FolderNode and read by
        /// GetRestorePlan and both menus without a null check.
        /// </summary>
        private BackupTreeNode m_folderNode;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Localizable(false)]
        public BackupNodeBase VirtualListViewManager
        {
            get { return virtualListView.VirtualListViewManager; }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [Localizable(false)]
        public bool IsAnyItemSelected
        {
            get
            {
                if (virtualListView.listView.SelectedIndices.Count < 1)
                {
                    return false;
                }
                // A single selected row whose item is checked counts as no selection. Two or more
                // selected rows always count, checked or not.
                if (virtualListView.listView.SelectedIndices.Count == 1 && ((VirtualListItem)virtualListView.listView.Items[virtualListView.listView.SelectedIndices[0]].Tag).IsChecked())
                {
                    return false;
                }
                return true;
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Localizable(false)]
        [Browsable(false)]
        public List<VirtualListItem> Elements
        {
            set
            {
                this.virtualListView.Elements = value;
            }  
        }

        public Control Control
	    {
	        get { return this; }
	    }
        
        public BackupTreeNode FolderNode
        {
            set { m_folderNode = value; }
        }

        public BackupEntity SelectedItem
        {
            // The control never reports a single selected item; selections are read through
            // GetCheckedItems.
            get { return null; }
        }

        public void SelectItem(VirtualListItem virtualElement)
        {
            // The selection is cleared first, so an item not found in Elements leaves nothing
            // selected.
            virtualListView.listView.SelectedIndices.Clear();
            int index = -1;
            for (int i = 0; i < virtualListView.Elements.Count; i++)
            {
                // Compares references; if the same object appears more than once, the last
                // position wins.
                if (virtualElement == virtualListView.Elements[i])
                {
                    index = i;
                }
            }
            if (index < 0 || index >= virtualListView.Elements.Count)
            {
                return;
            }
            // The row is scrolled into view before it is selected.
            virtualListView.listView.EnsureVisible(index);
            virtualListView.listView.SelectedIndices.Add(index);
        }

        public FilesBackupControl()
        {
            InitializeComponent();

            // In the designer, setup stops after InitializeComponent. The list manager, sorter and
            // selection handler from MyInitializeComponent exist only at run time.
            if (System.ComponentModel.LicenseManager.CurrentContext.UsageMode == System.ComponentModel.LicenseUsageMode.Designtime)
            {
                return;
            } 
            MyInitializeComponent();
        }

        public DateTime GetPointInTime()
        {
            // DateTime.MaxValue stands for no specific point in time; GetRestorePlan turns it into
            // LatestVersion.
            return DateTime.MaxValue;	
        }

        public RestorePlanType GetDataType()
        {
            return RestorePlanType.Files;
        }

        public List<BackupEntity> GetCheckedItems()
        {
            List<BackupEntity> itemsList = new List<BackupEntity>();

            // When the versions list has focus, its selected rows give specific versions.
            // Otherwise each selected file row gives its VersionFile, and every such row must be a
            // FileVersionItem or the cast throws InvalidCastException.
            if (versionsListView.Focused)
            {
                foreach (FileVersionListItem item in versionsListView.SelectedItems)
                {
                    itemsList.Add(item.GetVersion());
                }
            }
            else
            {
                foreach (int index in virtualListView.listView.SelectedIndices)
                {
                    FileVersionItem node = (FileVersionItem)virtualListView.GetElementAt(index);
                    itemsList.Add(node.VersionFile);
                }
            }
            return itemsList;
        }

        public virtual BaseRestorePlan GetRestorePlan()
        {
            RestorePlan plan = new RestorePlan();
            // m_folderNode must be set, since its connection ID is copied into the plan.
            plan.ConnectionID = m_folderNode.Connection.ID; 
            foreach (BackupEntity vFile in GetCheckedItems())
            {
                plan.Items.Add(vFile.GetPath());
            }
            plan.RestorePlanType = GetDataType();
            DateTime dateTime = GetPointInTime();
            // GetPointInTime in this class returns DateTime.MaxValue, so this method yields
            // LatestVersion. The Specific branch copies any other returned time into the plan.
            if (dateTime == DateTime.MaxValue)
            {
                plan.RestoreType = RestoreType.LatestVersion;
            }
            else
            {
                plan.RestoreType = RestoreType.Specific;
                plan.PointInTime = dateTime;
            }
            return plan;
        }

        public void SetVersions(List<FileVersionListItem> versions)
        {
            // BeginUpdate and EndUpdate keep the list from redrawing after every row. Old rows are
            // cleared first, and broken versions are still listed but shown in grey.
            versionsListView.BeginUpdate();
            versionsListView.Items.Clear();
            foreach (FileVersionListItem item in versions)
            {
                if (item.GetVersion() != null && item.GetVersion().IsBroken)
                {
                    item.ForeColor = SystemColors.GrayText;
                }
                versionsListView.Items.Add(item);
            }
            versionsListView.EndUpdate();
        }

        public void FillVersionsList()
        {
            // Only exactly one selected row can have its versions shown. With no selection or
            // several, for example two files selected, the versions list is emptied.
            if (virtualListView.listView.SelectedIndices.Count == 1)
            {
                VirtualListItem baseItem = virtualListView.GetElementAt(virtualListView.listView.SelectedIndices[0]);
                if (baseItem is FileVersionItem)
                {
                    ((FileVersionItem)baseItem).FillSubBlocksList();
                }
                else
                {
                    versionsListView.Items.Clear();
                }
            }
            else
            {
                versionsListView.Items.Clear();
            }
        }

        public void ClearListView()
        {
            // Clearing uses an empty list, not null.
            virtualListView.Elements = new List<VirtualListItem>(0);
        }

        public void ClearVersions()
        {
            versionsListView.Items.Clear();
        }

        /// <summary>
        /// Run-time setup: gives the virtual list its manager, allows multi-select, and sorts
        /// versions by column 1 descending with a header arrow to match. FillVersionsList runs
        /// while nothing is selected, so it clears the versions list. The selection handler is
        /// hooked last, so later changes refill the list.
        /// </summary>
        private void MyInitializeComponent()
        {
            virtualListView.VirtualListViewManager = new IVirtualListViewManager();
            virtualListView.listView.MultiSelect = true;
            versionsListView.ListViewItemSorter = new VersionColumnSorter(1, SortOrder.Descending);
            for (int i = 0; i < versionsListView.Columns.Count; i++)
            {
                ColumnSortIndicator.SetHeaderSortState(versionsListView, i, i == 1 ? SortOrder.Descending : SortOrder.None);
            }

            FillVersionsList();
            virtualListView.listView.SelectedIndexChanged += lvVirtual_SelectedIndexChanged;
        }

        protected virtual void ShowVersionContextMenu(Point location)
        {
            // The guard checks the upper file list's selection, not the versions list's.
            if (!IsAnyItemSelected)
            {
                return;
            }
            // The menu is shared, so every item is hidden first. Then Restore is shown and enabled
            // for a BackupFolderNode, and Delete for any other folder node.
            foreach (ToolStripItem item in ConsoleActions.MainControlView().versionControlPage.contextMenu.Items)
            {
                item.Visible = false;
            }
            if (m_folderNode is BackupFolderNode)
            {
                ConsoleActions.MainControlView().versionControlPage.mnuRestore.Visible = ConsoleActions.MainControlView().versionControlPage.mnuRestore.Enabled = true;
            }
            else
            {
                ConsoleActions.MainControlView().versionControlPage.mnuDelete.Visible = ConsoleActions.MainControlView().versionControlPage.mnuDelete.Enabled = true;
            }
            ConsoleActions.MainControlView().versionControlPage.contextMenu.Show(versionsListView, location);
        }

        private void ShowContextMenu(Point location)
        {
            foreach (ToolStripItem item in ConsoleActions.MainControlView().versionControlPage.contextMenu.Items)
            {
	            item.Visible = false;
            }
            // After hiding everything, the separators plus Restore, Refresh and Delete are shown.
            // Only Restore and the differences item get their Enabled state set below; the others
            // keep whatever state they already had.
            ConsoleActions.MainControlView().versionControlPage.toolStripSeparator1.Visible = true;
            ConsoleActions.MainControlView().versionControlPage.toolStripBeforeDelete.Visible = true;
            ConsoleActions.MainControlView().versionControlPage.mnuRestore.Visible = true;
            ConsoleActions.MainControlView().versionControlPage.mnuRefresh.Visible = true;
            ConsoleActions.MainControlView().versionControlPage.mnuDelete.Visible = true;

            if (m_folderNode.VersionFile is RestoreFolderNode)
            {
                // For a history folder, Update File Data is shown for every connection except
                // Glacier, and Restore is enabled whatever the selection count.
                ConsoleActions.MainControlView().versionControlPage.mnuUpdateFileData.Visible = !(m_folderNode.GetConnection() is GlacierConnection);
                
                ConsoleActions.MainControlView().versionControlPage.mnuRestore.Enabled = true;
                BaseConnection conn = m_folderNode.Connection;
                // For S3 and file system connections the loop walks up every ancestor. View
                // Differences is hidden if any ancestor is a CloudFolderNode, and enabled only
                // when exactly one row is selected.
                if (conn is S3Connection || conn is FileSystemConnection)
                {
                    bool flag = true;
                    TreeNode parent = m_folderNode;
                    while (parent.Parent != null)
                    {
                        parent = parent.Parent;
                        if (parent is CloudFolderNode)
                        {
                            flag = false;
                            break;
                        }
                    }
                    ConsoleActions.MainControlView().versionControlPage.mnuViewDifferences.Visible = flag;
                    ConsoleActions.MainControlView().versionControlPage.mnuViewDifferences.Enabled = virtualListView.listView.SelectedIndices.Count == 1;
                }
            }
            else if (m_folderNode is BackupFolderNode)
            {
                // For backup folders, Restore needs exactly one selected row.
                ConsoleActions.MainControlView().versionControlPage.mnuRestore.Enabled = virtualListView.listView.SelectedIndices.Count == 1;
            }
            ConsoleActions.MainControlView().versionControlPage.contextMenu.Show(virtualListView, location);
        }

        private void lvVirtual_SelectedIndexChanged(object sender, EventArgs e)
        {
            FillVersionsList();
        }

        private void virtualListView_MouseClick(object sender, MouseEventArgs e)
        {
            // Only a right click with a counted selection opens the menu; left clicks and empty
            // selections pass through.
            if (e.Button != MouseButtons.Right)
            {
                return;
            }
            if (!IsAnyItemSelected)
            {
                return;
            }
            ShowContextMenu(e.Location);
        }

        private void virtualListView_KeyDown(object sender, KeyEventArgs e)
        {
            if (!IsAnyItemSelected)
            {
                return;
            }
            // The Apps key or Shift+F10 opens the menu from the keyboard. It appears at the
            // bottom-left corner of the focused row, or of the first selected row when no row has
            // focus.
            if (e.KeyCode == Keys.Apps || (e.Shift && e.KeyCode == Keys.F10))
            {
                ListViewItem lvi = virtualListView.listView.FocusedItem ?? virtualListView.listView.Items[virtualListView.listView.SelectedIndices[0]];
                ShowContextMenu(new Point(lvi.Bounds.Left, lvi.Bounds.Bottom));
            }
        }

        private void versionsListView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            VersionColumnSorter vLvC = (VersionColumnSorter)versionsListView.ListViewItemSorter;
            // Clicking the column already sorted flips the order, and a new column starts
            // ascending. For example, from the initial column 1 descending, a click on column 1
            // gives ascending, then a click on column 3 gives column 3 ascending.
            if (e.Column == vLvC.GetColumn())
            {
                vLvC.Order = vLvC.Order == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
            }
            else
            {
                vLvC.SetColumn(e.Column);
                vLvC.Order = SortOrder.Ascending;
            }
            // Every header is updated, so only the sorted column shows an arrow.
            for (int i = 0; i < versionsListView.Columns.Count; i++)
            {
                ColumnSortIndicator.SetColumnSortOrder(versionsListView, i, i == vLvC.GetColumn() ? vLvC.GetSortDirection() : SortOrder.None);
            }
            // Sorting again applies the new sorter settings to rows already in the list.
            versionsListView.Sort();
        }

        private void versionsListView_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
            {
                return;
            }
            ShowVersionContextMenu(e.Location);
        }

        private void versionsListView_KeyDown(object sender, KeyEventArgs e)
        {
            // The keyboard menu needs at least one selected version. It opens under the focused
            // row, or under the first selected row.
            if (versionsListView.SelectedItems.Count < 1)
            {
                return;
            }
            ListViewItem lvi = versionsListView.FocusedItem ?? versionsListView.SelectedItems[0];
            if (lvi != null)
            {
                if (e.KeyCode == Keys.Apps || (e.Shift && e.KeyCode == Keys.F10))
                {
                    ShowVersionContextMenu(new Point(lvi.Bounds.Left, lvi.Bounds.Bottom));
                }
            }
        }
    }
}
