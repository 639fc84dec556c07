/*
 * A wizard step that collects three recurring schedules, for full, differential and
 * transaction-log backups, each edited in its own RecurringScheduleControl. SetScheduleSettings
 * pushes settings into the controls, and the getters read back whatever the controls currently
 * hold. The full-backup checkbox drives the step: the other two controls are enabled only while it
 * is checked, and IsValid mirrors it. SummaryText writes one line for the full schedule and adds
 * lines for the others when they are present and enabled.
 */
using System;
using TorbeRo.Backup.Console.Wizard.Base;
using TorbeRo.Wizard;
using TorbeRo.Backup.Console.Controls.Schedule;
using TorbeRo.Backup.Engine.Utils.Schedule;
using System.Reflection;
using System.ComponentModel;

namespace TorbeRo.Backup.Console.Wizard.BackupDatabase
{
    [Obfuscation(ApplyToMembers = false, Feature = "renaming", Exclude = true)]
    public class ScheduleAdvanced : WizardStep
    {
        private System.ComponentModel.IContainer components = null;
        private TorbeRo.Backup.Console.Controls.Schedule.RecurringScheduleControl fullRecurringControl;
        private TorbeRo.Backup.Console.Controls.Schedule.RecurringScheduleControl diffRecurringControl;
        private TorbeRo.Backup.Console.Controls.Schedule.RecurringScheduleControl tlogRecurringControl;

        public void SetScheduleSettings(ScheduleSettings full,ScheduleSettings diff,ScheduleSettings tlog)
        {
            // Each setter writes straight into its control, in the order full, differential,
            // transaction log.
            this.Schedule = full;
            this.ScheduleDiff = diff;
            this.ScheduleTLog = tlog;
        }

        /// <summary>
        /// These attributes keep the designer from showing the property or writing its value into
        /// InitializeComponent.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), Localizable(false)]
        public ScheduleSettings Schedule
        {
            get { return fullRecurringControl.Schedule; }
            // A null is dropped here, unlike in ScheduleDiff and ScheduleTLog, so the full control
            // keeps the schedule it already held.
            private set { if (value == null) return; fullRecurringControl.Schedule = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), Localizable(false)]
        public ScheduleSettings ScheduleDiff
        {
            get { return diffRecurringControl.Schedule; }
            private set { diffRecurringControl.Schedule = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), Localizable(false)]
        public ScheduleSettings ScheduleTLog
        {
            get { return tlogRecurringControl.Schedule; }
            private set { tlogRecurringControl.Schedule = value; }
        }

        public ScheduleAdvanced()
        {
            InitializeComponent();

            // Runs once after the controls exist, so the diff and tlog controls start disabled to
            // match the unchecked full checkbox. The sender is this rather than
            // fullRecurringControl, so OnChanged is not raised.
            recurringControl_Changed(this, EventArgs.Empty);
        }

        public override bool IsValid
        {
            // Only the full-backup checkbox decides whether the step is complete; the differential
            // and log choices have no effect on it.
            get { return fullRecurringControl.CheckBoxChecked; }
        }

        public override string SummaryText
        {
            get
            {
                // The full line is added unconditionally. string.Format renders each
                // ScheduleSettings through its ToString.
                string res = "\t" + string.Format(Properties.Resources.strSummaryRunFullBackup, Schedule) + Environment.NewLine;
                if (ScheduleDiff != null && ScheduleDiff.Enabled)
                    res += "\t" + string.Format(Properties.Resources.strSummaryRunDiffBackup, ScheduleDiff) + Environment.NewLine;
                
                if (ScheduleTLog != null && ScheduleTLog.Enabled)
                    res += "\t" + string.Format(Properties.Resources.strSummaryRunTLogBackup, ScheduleTLog) + Environment.NewLine;

                return res;
            }
        }

        /// <summary>
        /// Wired to the Changed events of the full and differential controls in
        /// InitializeComponent. It re-applies the enabling on every change, but only a change from
        /// fullRecurringControl, the control IsValid reads, is reported through OnChanged.
        /// </summary>
        private void recurringControl_Changed(object sender, EventArgs e)
        {            
            diffRecurringControl.Enabled = fullRecurringControl.CheckBoxChecked;                        
            tlogRecurringControl.Enabled = fullRecurringControl.CheckBoxChecked;

            if (sender == fullRecurringControl)
                OnChanged();
        }
        #region Dispose

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
		    System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScheduleAdvanced));
		    this.fullRecurringControl = new TorbeRo.Backup.Console.Controls.Schedule.RecurringScheduleControl();
		    this.diffRecurringControl = new TorbeRo.Backup.Console.Controls.Schedule.RecurringScheduleControl();
		    this.tlogRecurringControl = new TorbeRo.Backup.Console.Controls.Schedule.RecurringScheduleControl();
		    this.SuspendLayout();
		    // 
		    // fullRecurringControl
		    // 
		    this.fullRecurringControl.CheckBoxChecked = false;
		    this.fullRecurringControl.CheckBoxText = "&Full backup";
		    resources.ApplyResources(this.fullRecurringControl, "fullRecurringControl");
		    this.fullRecurringControl.Name = "fullRecurringControl";
		    this.fullRecurringControl.Changed += this.recurringControl_Changed;
		    // 
		    // diffRecurringControl
		    // 
		    this.diffRecurringControl.CheckBoxChecked = false;
		    this.diffRecurringControl.CheckBoxText = "&Differential backup";
		    resources.ApplyResources(this.diffRecurringControl, "diffRecurringControl");
		    this.diffRecurringControl.Name = "diffRecurringControl";
		    this.diffRecurringControl.Changed += this.recurringControl_Changed;
		    // 
		    // tlogRecurringControl
		    // 
		    this.tlogRecurringControl.CheckBoxChecked = false;
		    this.tlogRecurringControl.CheckBoxText = "&Transaction log";
		    resources.ApplyResources(this.tlogRecurringControl, "tlogRecurringControl");
		    this.tlogRecurringControl.Name = "tlogRecurringControl";
		    // 
		    // ScheduleAdvanced
		    // 
		    resources.ApplyResources(this, "$this");
		    this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		    this.Controls.Add(this.tlogRecurringControl);
		    this.Controls.Add(this.diffRecurringControl);
		    this.Controls.Add(this.fullRecurringControl);
		    this.Name = "ScheduleAdvanced";
		    this.ResumeLayout(false);
        }
        #endregion
    }
}
