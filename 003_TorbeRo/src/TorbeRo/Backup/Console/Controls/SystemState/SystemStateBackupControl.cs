using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Controls.FilesForRestore;
using TorbeRo.Backup.Console.Controls.VirtualList;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine.Plan;

namespace TorbeRo.Backup.Console.Controls.SystemState
{
    /// <summary>
    /// Right panel listing the system image backups of an account (rows: SystemImageChildNode,
    /// sorted by VirtualListViewManager). In the restore wizard it shows check boxes and one
    /// backup at a time can be checked: CheckedBackupItem, with Changed raised on each change.
    /// </summary>
    public class SystemStateBackupControl : BaseRightPanelControl<SystemImageBackupEntry>, IPlanControl
    {
        private bool m_isShowCheckboxes;

        public event EventHandler Changed;

        public SystemStateBackupControl()
        {
            virtualListView.VirtualListViewManager = new SystemImageListViewManager();
            virtualListView.listView.ItemCheck += listView_ItemCheck;
        }

        public bool IsShowCheckboxes
        {
            get { return m_isShowCheckboxes; }
            set
            {
                m_isShowCheckboxes = value;
                virtualListView.listView.CheckBoxes = value;
            }
        }

        public override SystemImageBackupEntry SelectedItem
        {
            get
            {
                if (virtualListView.listView.SelectedIndices.Count == 0)
                    return null;
                var row = virtualListView.GetElementAt(virtualListView.listView.SelectedIndices[0]) as SystemImageChildNode;
                return row != null ? row.GetParentNode() : null;
            }
        }

        /// <summary>The checked backup; null when none is checked.</summary>
        public SystemImageBackupEntry CheckedBackupItem
        {
            get
            {
                foreach (VirtualListItem element in virtualListView.Elements)
                {
                    var row = element as SystemImageChildNode;
                    if (row != null && row.IsChecked())
                        return row.GetParentNode();
                }
                return null;
            }
        }

        /// <summary>The browser of the storage listed, as the restore wizard's Source step sets it.</summary>
        public object Browser { get; set; }

        /// <summary>A system image restore takes the checked backup (its time), never plan items.</summary>
        public PlanItems CheckedPlanItems
        {
            get { return new PlanItems(); }
            set { }
        }

        public PlanVersions CheckedPlanVersions
        {
            get { return new PlanVersions(); }
        }

        public bool IsAnyChecked
        {
            get { return CheckedBackupItem != null; }
        }

        public override RestorePlanType GetDataType()
        {
            return RestorePlanType.Payload;
        }

        /// <summary>Checking a row unchecks the others, so at most one backup is checked.</summary>
        private void listView_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            var checkedRow = virtualListView.GetElementAt(e.Index) as SystemImageChildNode;
            if (checkedRow == null)
                return;
            bool check = e.NewValue == CheckState.Checked;
            foreach (VirtualListItem element in virtualListView.Elements)
                element.SetChecked(check && element == checkedRow);
            virtualListView.listView.Invalidate();
            if (Changed != null)
                Changed(this, EventArgs.Empty);
        }
    }

    /// <summary>Columns, loading row and sorter of the system image backup list.</summary>
    public class SystemImageListViewManager : BackupNodeBase
    {
        public override ColumnHeader[] GetColumnHeaders()
        {
            // Same order as SystemImageChildNode's sub-items: kind, date, size, compressed, total.
            return new ColumnHeader[]
            {
                new ColumnHeader { Text = Resources.strColumnBackupType, Width = 200 },
                new ColumnHeader { Text = Resources.strDate, Width = 150 },
                new ColumnHeader { Text = Resources.strSize, Width = 100 },
                new ColumnHeader { Text = Resources.strColumnCompressed, Width = 100 },
                new ColumnHeader { Text = Resources.strColumnLastSize, Width = 100 }
            };
        }

        public override VirtualListItem CreatePlaceholderElement()
        {
            // Checked, so the sorter keeps the loading row after the backups.
            var result = new VirtualListItem(new[] { Resources.strRetrievingData, string.Empty, string.Empty, string.Empty, string.Empty }, 3);
            result.SetChecked(true);
            return result;
        }

        public override ItemSorter GetViewSettings()
        {
            return viewSettings ?? (viewSettings = new VirtualListViewManager());
        }
    }
}
