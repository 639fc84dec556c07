/*
 * Right-hand panel that lists VMware backup versions and turns the selected one into a restore
 * request. Every member that needs the selection goes through SelectedItem, which re-reads the
 * list view on each access. GetRestorePlan starts from the plan built by m_folderNode, adds the
 * selected virtual machine, and chooses a latest-version or specific-time restore from
 * GetPointInTime.
 */
using TorbeRo.Backup.Console.Controls.VirtualList;
using TorbeRo.Backup.Console.Controls.VMware.VersionControl;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.Plan.VM;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;

namespace TorbeRo.Backup.Console.Controls.VMware.VersionControl
{
    using VersionInfo2 = BackupFileVersion;
    using BackupEntity = BackupItem;
    [Obfuscation]
    public class VMwareBackupControl : BaseRightPanelControl<VersionInfo2>
    {
        #region Private Fields

        private System.ComponentModel.IContainer components; // Designer object container

        #endregion // Private Fields

        #region Public Properties

        /// <summary>
        /// Selected item in list
        /// </summary>
        public override VersionInfo2 SelectedItem
        {
            get
            {
                // Only the first selected index counts; with nothing selected the result is null.
                if (virtualListView.ListView.SelectedIndices.Count > 0)
                {
                    int index = virtualListView.ListView.SelectedIndices[0];
                    // The cast assumes every row in this list is a VersionListItem; any other item
                    // type would throw InvalidCastException.
                    var item = (VersionListItem)virtualListView.GetItem(index);
                    return item.GetParentNode();
                }
                return null;
            }
        }

        #endregion // Public Properties

        #region Constructors

        public VMwareBackupControl()
        {
            InitializeComponent();
            // The manager supplies the columns, the loading placeholder and the sorter for this
            // list.
            virtualListView.Manager = new VMwareListViewManager();
        }

        #endregion // Constructors

        #region Public Methods

        public override DateTime GetPointInTime()
        {
            if (SelectedItem == null)
            {
                // With no selection, the base class decides the time.
                return base.GetPointInTime();
            }

            DateTime dt = SelectedItem.GetDate();
            // Adding one second puts the result just past the version's own date, so a version
            // dated 10:00:00 gives 10:00:01; ToLocalTime then treats a value of Utc or Unspecified
            // kind as UTC.
            return dt.AddSeconds(1).ToLocalTime();
        }

        /// <summary>
        /// Gets restore type
        /// </summary>
        /// <returns>Restore type</returns>
        public override Engine.Plan.RestorePlanType GetDataType()
        {
            return Engine.Plan.RestorePlanType.DigitalMachineFileCopy;
        }

        public override List<BackupEntity> GetCheckedItems()
        {
            // Holds at most one entry, the selected version, and is empty when nothing is
            // selected.
            var result = new List<BackupEntity>();

            if (SelectedItem != null)
            {
                result.Add(SelectedItem);
            }

            return result;
        }

        public override BaseRestorePlan GetRestorePlan()
        {
            // The cast throws unless the node's plan is a RestoreVirtualMachinesESXiPlan.
            var restorePlan = (RestoreVirtualMachinesESXiPlan)m_folderNode.CreateRestorePlan();

            if (SelectedItem != null)
            {
                // The host name comes from the parent of the selected version's restore point, and
                // the VM name comes from the restore point itself.
                restorePlan.GetVirtualMachines().Add(new RestoredVirtualMachine
                {
                    HostName = SelectedItem.GetRestorePoint().GetParent().GetName(),
                    VMName = SelectedItem.GetRestorePoint().GetName()
                });
            }

            DateTime dt = GetPointInTime();

            // DateTime.MaxValue from GetPointInTime selects the latest version; any other time is
            // stored as a specific point in time.
            if (dt == DateTime.MaxValue)
            {
                restorePlan.RestoreType = TorbeRo.Backup.Engine.Plan.RestoreType.LatestVersion;
            }
            else
            {
                restorePlan.RestoreType = TorbeRo.Backup.Engine.Plan.RestoreType.Specific;
                restorePlan.PointInTime = dt;
            }

            return restorePlan;
        }

        #endregion // Public Methods

        #region Protected Methods

        protected override void ConfigureContextMenu()
        {
            base.ConfigureContextMenu();

            // These entries are set after the base configuration, so they override anything it set
            // for the same items.
            ConsoleActions.MainControlView().versionControlPage.toolStripSeparator1.Visible = true;
            ConsoleActions.MainControlView().versionControlPage.mnuViewConfiguration.Visible = true;
            ConsoleActions.MainControlView().versionControlPage.mnuViewConfiguration.Enabled = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion // Protected Methods

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

        #endregion // Component Designer generated code
    }
}
