/*
 * Specialises the schedule control by overriding how the recurrence type is read, how controls are
 * enabled and what a checked rbRecurring does. The two boolean properties map onto radio buttons
 * and act only when set to true; setting false leaves the selection unchanged.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using TorbeRo.Backup.Engine.Utils.Schedule;

namespace TorbeRo.Backup.Console.Controls.Schedule
{
    [Obfuscation]
    public class BackupDatabaseScheduleControl : ScheduleControl
    {
        private IContainer components;
        private Label lblRecurringPredefinedTemplates;

        public bool IsSimpleRecurring
        {
            get { return rbRecurring.Checked; }
            set { if (value) rbRecurring.Checked = true; }
        }

        public bool IsAdvancedRecurring
        {
            get { return rbInstantBackup.Checked; }
            set { if (value) rbInstantBackup.Checked = true; }
        }

        public BackupDatabaseScheduleControl()
        {
            InitializeComponent();
        }

        protected override RecurType GetRecurType()
        {
            // With rbInstantBackup checked, this falls through and returns the remembered
            // recurring type, also writing it into m_schedule.
            if (rbSpecificDate.Checked)
                return RecurType.Once;
            m_schedule.RecurType = m_currentRecurType;
            return m_schedule.RecurType;
        }

        protected override void SetRecurrenceType(bool enabled, RecurType recurType)
        {
            base.SetRecurrenceType(enabled, recurType);
            checkForceMissedBackup.Enabled = enabled;
            // Always enabled, replacing the base rule that disables it while rbInstantBackup is
            // checked.
            stopAfterControl.Enabled = true;
        }

        protected override void rbRecurring_CheckedChanged(object sender, EventArgs e)
        {
            // This only updates state and raises one Changed event; unlike the base handler, no
            // options dialog opens.
            if (rbRecurring.Checked)
                rbChanged(this, EventArgs.Empty);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(BackupDatabaseScheduleControl));
            lblRecurringPredefinedTemplates = new Label();
            this.SuspendLayout();
            resources.ApplyResources(dtpDate, "dtpDate");
            resources.ApplyResources(dtpSpecificTime, "dtpSpecificTime");
            resources.ApplyResources(rbNoSchedule, "rbNoSchedule");
            resources.ApplyResources(rbSpecificDate, "rbSpecificDate");
            resources.ApplyResources(rbRecurring, "rbRecurring");
            resources.ApplyResources(lblTime, "lblTime");
            resources.ApplyResources(linkEditSchedule, "linkEditSchedule");
            resources.ApplyResources(rbInstantBackup, "rbInstantBackup");
            resources.ApplyResources(lblCDPDesc, "lblCDPDesc");
            resources.ApplyResources(stopAfterControl, "stopAfterControl");
            resources.ApplyResources(checkForceMissedBackup, "checkForceMissedBackup");
            resources.ApplyResources(lblRecurringPredefinedTemplates, "lblRecurringPredefinedTemplates");
            lblRecurringPredefinedTemplates.Name = "lblRecurringPredefinedTemplates";
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(lblRecurringPredefinedTemplates);
            this.Name = "BackupDatabaseScheduleControl";
            this.Controls.SetChildIndex(lblRecurringPredefinedTemplates, 0);
            this.Controls.SetChildIndex(dtpDate, 0);
            this.Controls.SetChildIndex(dtpSpecificTime, 0);
            this.Controls.SetChildIndex(rbNoSchedule, 0);
            this.Controls.SetChildIndex(rbSpecificDate, 0);
            this.Controls.SetChildIndex(rbRecurring, 0);
            this.Controls.SetChildIndex(rbInstantBackup, 0);
            this.Controls.SetChildIndex(lblTime, 0);
            this.Controls.SetChildIndex(linkEditSchedule, 0);
            this.Controls.SetChildIndex(lblCDPDesc, 0);
            this.Controls.SetChildIndex(stopAfterControl, 0);
            this.Controls.SetChildIndex(checkForceMissedBackup, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
