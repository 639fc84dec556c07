/*
 * Generic base for list panels that host one docked VirtualListView and expose selection, focus
 * and restore data through IRestoreListView<R>. Subclasses override SelectedItem, GetCheckedItems,
 * GetDataType and GetPointInTime, and the default GetRestorePlan combines these into a
 * RestorePlan. Right-click, or the context-menu key while an item is selected, opens the main
 * view's shared restore menu. Before it opens, all menu items are hidden and ConfigureContextMenu
 * turns back on the ones that apply. Other mouse and key input from the list is raised again as
 * this control's own events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Console.Properties;

namespace TorbeRo.Backup.Console.Controls.VirtualList
{
    using BackupEntity = BackupItem;
    [Obfuscation]
    public class BaseRightPanelControl<R> : UserControl, IRestoreListView<R>
    {
        private IContainer components;

        /// <summary>
        /// Created in InitializeComponent; protected so subclasses can read its selection and rows.
        /// </summary>
        protected VirtualListView virtualListView;

        [Localizable(false)]
        public bool AllowContextMenu
        {
            get { return m_allowContextMenu; }
            set { m_allowContextMenu = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [Localizable(false)]
        public BackupNodeBase VirtualListViewManager
        {
            get
            {
                return virtualListView.Model;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [Localizable(false)]
        public List < VirtualListItem > Elements
        {
            set
            {
                // Write-only; assigning replaces the list's whole row collection.
                virtualListView.Rows = value;

            }
        }

        /// <summary>
        /// When false, right-clicks and menu keys fall through to the ordinary click and key
        /// events.
        /// </summary>
        private bool m_allowContextMenu = true;

        /// <summary>
        /// Set through the write-only FolderNode property and read by subclasses.
        /// </summary>
        protected BackupTreeNode m_folderNode;

        public override bool Focused
        {
            // Reports the inner ListView's focus, since keyboard focus rests there and not on this
            // container.
            get { return virtualListView.listView.Focused; }
        }

        public virtual R SelectedItem
        {
            // The base default(R) is null for reference types, which keeps the context-menu paths
            // below inactive until a subclass overrides it.
            get { return default( R ); }
        }

        public Control Control
        {
            get { return this; }
        }

        public BackupTreeNode FolderNode
        {
            set { m_folderNode = value; }
        }

        public void SelectItem( VirtualListItem virtualElement )
        {
            // Selection is cleared first, so an element not in the rows leaves nothing selected.
            virtualListView.listView.SelectedIndices.Clear();

            int itemIndex = -1;
            // Reference comparison; the loop does not stop early, so if the same instance appears
            // twice the last index wins.
            for( int i = 0; i < virtualListView.Rows.Count; i++ )
            {
                if( virtualElement == virtualListView.Rows[i] )
                    itemIndex = i;
            }

            // -1 means the element was not found.
            if( itemIndex < 0 || itemIndex >= virtualListView.Rows.Count )
                return;

            virtualListView.listView.EnsureVisible( itemIndex );
            virtualListView.listView.SelectedIndices.Add( itemIndex );
        }

        public BaseRightPanelControl()
        {
            InitializeComponent();
        }

        protected virtual void ConfigureContextMenu()
        {
            // Base behaviour turns on only the restore item; subclasses decide whether to call it.
            ConsoleActions.MainControlView().versionControlPage.mnuRestore.Visible = true;
            ConsoleActions.MainControlView().versionControlPage.mnuRestore.Enabled = true;
        }

        protected virtual void ShowContextMenu( Point location )
        {
            // Every item is hidden first, so only items that ConfigureContextMenu turns back on
            // are shown.
            foreach( ToolStripItem menuItem in ConsoleActions.MainControlView().versionControlPage.contextMenu.Items )
            {
                menuItem.Visible = false;
            }

            ConfigureContextMenu();

            ConsoleActions.MainControlView().versionControlPage.contextMenu.Show( this, location );
        }

        public virtual DateTime GetPointInTime()
        {
            // MaxValue stands for the latest version; GetRestorePlan maps it to
            // RestoreType.LatestVersion.
            return DateTime.MaxValue;
        }

        public virtual RestorePlanType GetDataType()
        {
            return default( RestorePlanType );
        }

        public virtual List < BackupEntity > GetCheckedItems()
        {
            return new List < BackupEntity >();
        }

        public virtual BaseRestorePlan GetRestorePlan()
        {
            var plan = new RestorePlan();
            // The plan holds one connection ID, taken from the first checked item, so at least one
            // checked item is needed; GetCheckedItems is called again below.
            plan.ConnectionID = GetCheckedItems()[0].Connection.Connection.ID;

            foreach( var item in GetCheckedItems() )
                plan.Items.Add( item.Item );

            plan.RestorePlanType = GetDataType();

            DateTime pointInTime = GetPointInTime();

            // Example: a subclass returning a real date gives RestoreType.Specific with that
            // PointInTime, while MaxValue gives LatestVersion and leaves PointInTime unset.
            if( DateTime.MaxValue == pointInTime )
            {
                plan.RestoreType = RestoreType.LatestVersion;
            }
            else
            {
                plan.RestoreType = RestoreType.Specific;
                plan.PointInTime = pointInTime;
            }

            return plan;
        }


        #region Events

        protected virtual void virtualListView_MouseDoubleClick( object sender, MouseEventArgs e )
        {
            // Raised again on this control so owners can subscribe on the panel, not on the inner
            // list.
            OnMouseDoubleClick( e );
        }

        protected virtual void virtualListView_MouseClick( object sender, MouseEventArgs e )
        {
            // The list is docked to fill this control at 0,0, so the click location also works as
            // a location on this control for showing the menu.
            if( m_allowContextMenu && e.Button == MouseButtons.Right && SelectedItem != null )
            {
                ShowContextMenu( e.Location );
                // Returning here means a right-click that opened the menu raises no MouseClick.
                return;
            }

            OnMouseClick( e );
        }

        protected virtual void virtualListView_KeyDown( object sender, KeyEventArgs e )
        {
            if( m_allowContextMenu && SelectedItem != null )
            {
                // The Apps key and Shift+F10 are the usual keyboard ways to open a context menu.
                if( e.KeyCode == Keys.Apps || (e.Shift && e.KeyCode == Keys.F10) )
                {
                    // The menu opens under the focused item, or under the first selected row when
                    // no item has focus.
                    ListViewItem selectedItem = virtualListView.listView.FocusedItem ?? virtualListView.listView.Items[ virtualListView.listView.SelectedIndices[0] ];

                    ShowContextMenu( new Point( selectedItem.Bounds.Left, selectedItem.Bounds.Bottom ) );
                    return;
                }
            }

            // Keys that did not open the menu are raised again as this control's KeyDown.
            OnKeyDown( e );
        }

        #endregion Events

        #region Component Designer .NET generated code

        protected override void Dispose( bool disposing )
        {
            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            virtualListView = new VirtualListView();
            SuspendLayout();
            // 
            // virtualListView
            // 
            virtualListView.Dock = DockStyle.Fill;
            virtualListView.Font = new Font( "Tahoma", 8.25f );
            virtualListView.Location = new Point( 0, 0 );
            virtualListView.Name = "virtualListView";
            virtualListView.Size = new Size( 504, 324 );
            virtualListView.TabIndex = 0;
            virtualListView.KeyDown += new KeyEventHandler( virtualListView_KeyDown );
            virtualListView.MouseClick += new MouseEventHandler( virtualListView_MouseClick );
            virtualListView.MouseDoubleClick += new MouseEventHandler( virtualListView_MouseDoubleClick );
            // 
            // BaseRightPanelControl
            // 
            AutoScaleDimensions = new SizeF( 6f, 13f );
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add( virtualListView );
            Name = "BaseRightPanelControl";
            Size = new Size( 504, 324 );
            ResumeLayout( false );
        }

        #endregion Component Designer .NET generated code
    }
}
