/*
 * A right-panel list of database backups that turns the selected backup into a database restore
 * plan. SelectedItem reads the first selected row of the virtual list and maps it to its parent
 * DatabaseBackupInfo. GetPointInTime and GetRestorePlan both read it, so each call reflects the
 * current selection. With nothing selected, the plan names no database and uses the base control's
 * point in time.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Controls.VirtualList;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Base;

namespace TorbeRo.Backup.Console.Controls.SQLServer
{
    [System.Reflection.Obfuscation]
    public class DatabaseBackupFilesControl : BaseRightPanelControl<DatabaseBackupInfo>
    {
        private IContainer components;

        public override DatabaseBackupInfo SelectedItem
        {
            get
            {
                // Only the first selected row counts, and that row must be a DatabaseBackupItem or
                // the cast throws.
                if (virtualListView.listView.SelectedIndices.Count > 0)
                {
                    int itemId = virtualListView.listView.SelectedIndices[0];
                    return ((DatabaseBackupItem)virtualListView.GetItemById(itemId)).GetParentNode();
                }
                return null;
            }
        }

        public DatabaseBackupFilesControl()
        {
            InitializeComponent();
            virtualListView.viewSettings = new BackupTypeHistoryNode();
        }

        public override DateTime GetPointInTime()
        {
            if (SelectedItem == null)
            {
                return base.GetPointInTime();
            }
            var lastModified = SelectedItem.GetLastModified();
            // Example: a UTC last-modified time of 10:00:00 gives 10:00:01 in local time, so the
            // backup's own time falls before the point in time.
            return lastModified.AddSeconds(1).ToLocalTime();
        }

        public override RestorePlanType GetDataType()
        {
            return RestorePlanType.DatabaseBackup;
        }

        public override BaseRestorePlan GetRestorePlan()
        {
            var restorePlan = new RestoreDatabasePlan { ConnectionID = m_folderNode.GetConnection().ID };

            if (SelectedItem != null)
            {
                restorePlan.Databases.Add(new RestoreDatabase { DatabaseName = SelectedItem.GetItem().GetDatabase().Name, InstanceName = SelectedItem.GetItem().GetDatabase().GetInstance().Name });
            }

            restorePlan.RestorePlanType = GetDataType();
            DateTime pit = GetPointInTime();

            // DateTime.MaxValue means restoring the latest version; any other value becomes a
            // restore to that specific point in time.
            if (pit == DateTime.MaxValue)
            {
                restorePlan.RestoreType = RestoreType.LatestVersion;
            }
            else
            {
                restorePlan.RestoreType = RestoreType.Specific;
                restorePlan.PointInTime = pit;
            }

            return restorePlan;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(DatabaseBackupFilesControl));
            SuspendLayout();
            // 
            // DatabaseBackupFilesControl
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(virtualListView);
            Name = "DatabaseBackupFilesControl";
            ResumeLayout(false);
        }
    }
}
