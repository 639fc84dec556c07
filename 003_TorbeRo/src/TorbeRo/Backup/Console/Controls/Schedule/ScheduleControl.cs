/*
 * Edits a schedule through radio buttons, date and time pickers, a stop-after control and an
 * options dialog. The Schedule setter clones the given settings into m_schedule and loads the
 * controls, and reading Schedule copies control state back into that same working copy and returns
 * it. User actions flow through rbChanged and rbRecurring_CheckedChanged, which re-enable controls
 * via SetRecurrenceType and raise Changed, whose arguments are built by reading Schedule.
 * m_currentRecurType remembers the recurring subtype while another radio button is selected.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Dialogs;
using TorbeRo.Backup.Engine.Utils.Schedule;

namespace TorbeRo.Backup.Console.Controls.Schedule
{
    public class ScheduleControl : UserControl
    {
        /// <summary>
        /// This is null until Schedule is assigned. FromControls then fails inside its try block
        /// and hands the exception to Log.ErrorWithException, so the getter returns null and
        /// ScheduleText throws.
        /// </summary>
        protected TorbeRo.Backup.Engine.Utils.Schedule.ScheduleSettings m_schedule;
        /// <summary>
        /// Holds the recurring subtype used when rbRecurring is chosen. It is reset to Daily when a
        /// Once or InstantBackup schedule is loaded and updated from the options dialog on OK.
        /// </summary>
        protected RecurType m_currentRecurType = RecurType.Daily;

        private IContainer components;
        protected DateTimePicker dtpDate;
        protected DateTimePicker dtpSpecificTime;
        protected RadioButton rbNoSchedule;
        protected RadioButton rbSpecificDate;
        protected RadioButton rbRecurring;
        protected Label lblTime;
        protected LinkLabel linkEditSchedule;
        protected RadioButton rbInstantBackup;
        protected Label lblCDPDesc;
        protected StopAfterControl stopAfterControl;
        protected CheckBox checkForceMissedBackup;

        public event EventHandler<ScheduleChangedEventArgs> Changed;

        /// <summary>
        /// A schedule object that is shown in the control.
        /// </summary>
        [Localizable(false), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TorbeRo.Backup.Engine.Utils.Schedule.ScheduleSettings Schedule
        {
            get
            {
                // Returns the working instance itself after syncing it from the controls.
                FromControls();
                return m_schedule;
            }
            set
            {
                if (value != null)
                {
                    // Null is ignored. The clone becomes the working copy, while the controls are
                    // filled from the caller's object.
                    m_schedule = value.Clone();
                    ToControls(value);
                }
            }
        }

        [Localizable(false), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ForceMissedBackup
        {
            // This is UI state only; FromControls does not copy it into the schedule.
            get { return checkForceMissedBackup.Checked; }
            set { checkForceMissedBackup.Checked = value; }
        }

        private bool m_instantVisible = true;
        public bool InstantBackupVisible
        {
            get { return m_instantVisible; }
            set
            {
                m_instantVisible = value;
                // Hides the instant-backup choice without unchecking it.
                rbInstantBackup.Visible = value;
                lblCDPDesc.Visible = value;
            }
        }

        public string ScheduleText
        {
            get
            {
                return Schedule.ToString();
            }
        }

        public ScheduleControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Called when the schedule has been changed due to a user action
        /// </summary>
        /// <param name="sender">The sender object</param>
        /// <param name="e">Event arguments</param>
        protected virtual void OnChanged(object sender, EventArgs e)
        {
            // Building the arguments reads Schedule, so every notification first runs
            // FromControls.
            if (Changed == null)
                return;
            Changed(this, new ScheduleChangedEventArgs(this.Schedule));
        }

        /// <summary>
        /// Fills the settings object from the controls' values
        /// </summary>
        private void FromControls()
        {
            try
            {
                m_schedule.Enabled = GetEnabled();
                m_schedule.RecurType = GetRecurType();
                // Only the hours and minutes of the time picker are added to the date. For
                // example, 14:35:50 adds 14*3600 + 35*60 = 52500 seconds, and the 50 seconds are
                // dropped.
                m_schedule.OnceDate = dtpDate.Value.Date.AddSeconds(dtpSpecificTime.Value.TimeOfDay.Hours * 3600 +
                                                                  dtpSpecificTime.Value.TimeOfDay.Minutes * 60);
                // Instant backup clears DailyRecurrence and sets StopAfter to TimeSpan.MaxValue,
                // ignoring stopAfterControl.
                if (m_schedule.RecurType == RecurType.InstantBackup)
                    m_schedule.DailyRecurrence = false;
                if(m_schedule.RecurType != RecurType.InstantBackup)
                    m_schedule.StopAfter = stopAfterControl.StopAfter;
                else
                    m_schedule.StopAfter = TimeSpan.MaxValue;
            }
            catch (Exception ex)
            {
                // Fields assigned before the exception keep their new values, and callers still
                // receive m_schedule.
                Log.ErrorWithException("Error on generating schedule from controls", ex);
            }
        }

        /// <summary>
        /// Sets the controls to values from the given schedule settings object
        /// </summary>
        /// <param name="settings">Schedule settings which the controls values should be taken from</param>
        private void ToControls(TorbeRo.Backup.Engine.Utils.Schedule.ScheduleSettings settings)
        {
            // Detaching these keeps the load from raising Changed through stopAfterControl and
            // from opening the options dialog when rbRecurring gets checked. The pickers and the
            // other radio buttons keep their handlers and may still fire.
            stopAfterControl.Changed -= OnChanged;
            rbRecurring.CheckedChanged -= rbRecurring_CheckedChanged;

            // This is set before any radio button changes, because rbChanged reads it through
            // GetRecurType.
            m_currentRecurType = settings.RecurType == RecurType.Once || settings.RecurType == RecurType.InstantBackup ? RecurType.Daily : settings.RecurType;
            SetRecurrenceType(settings.Enabled, settings.RecurType);

            // DateTimePicker throws for values below MinDate, so such dates leave the pickers
            // unchanged.
            if (settings.OnceDate.Date >= dtpDate.MinDate)
            {
                dtpDate.Value = settings.OnceDate.Date;
                dtpSpecificTime.Value = settings.OnceDate;
            }

            if (!settings.Enabled)
                rbNoSchedule.Checked = true;
            else
                switch (settings.RecurType)
                {
                    case RecurType.Once:
                        rbSpecificDate.Checked = true;
                        break;
                    case RecurType.InstantBackup:
                        rbInstantBackup.Checked = true;
                        break;
                    default:
                        rbRecurring.Checked = true;
                        break;
                }

            stopAfterControl.StopAfter = settings.StopAfter;

            // Re-attached only after all values are set, so only later user edits reach these
            // handlers.
            rbRecurring.CheckedChanged += rbRecurring_CheckedChanged;
            stopAfterControl.Changed += OnChanged;
        }

        /// <summary>
        /// Set control's state related to a recurrence type
        /// </summary>
        /// <param name="enabled">Is schedule enabled?</param>
        /// <param name="recurType">Schedule's recurrence type</param>
        protected virtual void SetRecurrenceType(bool enabled, RecurType recurType)
        {
            // The pickers are editable only for an enabled Once schedule.
            dtpDate.Enabled = false;
            dtpSpecificTime.Enabled = false;
            if (!enabled)
            {
                linkEditSchedule.Enabled = false;
                checkForceMissedBackup.Enabled = false;
            }
            else
                switch (recurType)
                {
                    case RecurType.Once:
                        dtpDate.Enabled = true;
                        dtpSpecificTime.Enabled = true;
                        linkEditSchedule.Enabled = false;
                        checkForceMissedBackup.Enabled = true;
                        break;
                    case RecurType.Daily:
                    case RecurType.Weekly:
                    case RecurType.Monthly:
                    case RecurType.DayOfMonth:
                        linkEditSchedule.Enabled = true;
                        checkForceMissedBackup.Enabled = true;
                        break;
                    // linkEditSchedule keeps its previous Enabled state in this case.
                    case RecurType.InstantBackup:
                        checkForceMissedBackup.Enabled = false;
                        break;
                }
            // Reads the radio button rather than recurType, so it follows the current selection.
            stopAfterControl.Enabled = !rbInstantBackup.Checked;
        }

        /// <summary>
        /// Gets if the schedule is enabled
        /// </summary>
        /// <returns>True if schedule is enabled, false otherwise</returns>
        private bool GetEnabled()
        {
            return !rbNoSchedule.Checked;
        }

        /// <summary>
        /// Gets selected schedule's recurrence type
        /// </summary>
        /// <returns>A recurrence type that is selected in the controls</returns>
        protected virtual RecurType GetRecurType()
        {
            if (rbSpecificDate.Checked)
                return RecurType.Once;
            if (rbInstantBackup.Checked)
                return RecurType.InstantBackup;
            // Side effect: this writes the remembered recurring type into m_schedule, which must
            // therefore be non-null.
            m_schedule.RecurType = m_currentRecurType;
            return m_schedule.RecurType;
        }

        /// <summary>
        /// When one of the schedule "type" radio buttons have been changed 
        /// </summary>
        /// <param name="sender">The sender object</param>
        /// <param name="e">Event arguments</param>
        protected virtual void rbChanged(object sender, EventArgs e)
        {
            // Wired to CheckedChanged of rbNoSchedule, rbSpecificDate and rbInstantBackup, so a
            // switch between two of them runs this for both buttons.
            SetRecurrenceType(GetEnabled(), GetRecurType());
            OnChanged(this, EventArgs.Empty);
        }

        private void linkEditSchedule_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Passes m_schedule to the dialog; on OK, its RecurType becomes the new remembered
            // subtype.
            var options = new ScheduleRecuringOptions { Schedule = m_schedule };

            if (options.ShowDialog(this) != DialogResult.OK)
                return;
            m_currentRecurType = m_schedule.RecurType;
            OnChanged(this, EventArgs.Empty);
        }

        protected virtual void rbRecurring_CheckedChanged(object sender, EventArgs e)
        {
            if (!rbRecurring.Checked)
                return;
            // Raises Changed twice, inside rbChanged and again below, before the dialog opens, and
            // a third time if the dialog closes with OK.
            rbChanged(this, EventArgs.Empty);
            OnChanged(this, EventArgs.Empty);
            linkEditSchedule_LinkClicked(this, null);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// rbNoSchedule starts checked, so a new control reads as disabled until a schedule is
        /// loaded.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ScheduleControl));
            dtpDate = new DateTimePicker();
            dtpSpecificTime = new DateTimePicker();
            rbNoSchedule = new RadioButton();
            rbSpecificDate = new RadioButton();
            rbRecurring = new RadioButton();
            lblTime = new Label();
            linkEditSchedule = new LinkLabel();
            rbInstantBackup = new RadioButton();
            lblCDPDesc = new Label();
            checkForceMissedBackup = new CheckBox();
            stopAfterControl = new StopAfterControl();
            this.SuspendLayout();
            resources.ApplyResources(dtpDate, "dtpDate");
            dtpDate.Format = DateTimePickerFormat.Short;
            dtpDate.Name = "dtpDate";
            dtpDate.ValueChanged += OnChanged;
            resources.ApplyResources(dtpSpecificTime, "dtpSpecificTime");
            dtpSpecificTime.Format = DateTimePickerFormat.Custom;
            dtpSpecificTime.Name = "dtpSpecificTime";
            dtpSpecificTime.ShowUpDown = true;
            dtpSpecificTime.ValueChanged += OnChanged;
            resources.ApplyResources(rbNoSchedule, "rbNoSchedule");
            rbNoSchedule.Checked = true;
            rbNoSchedule.Name = "rbNoSchedule";
            rbNoSchedule.TabStop = true;
            rbNoSchedule.UseVisualStyleBackColor = true;
            rbNoSchedule.CheckedChanged += rbChanged;
            resources.ApplyResources(rbSpecificDate, "rbSpecificDate");
            rbSpecificDate.Name = "rbSpecificDate";
            rbSpecificDate.UseVisualStyleBackColor = true;
            rbSpecificDate.CheckedChanged += rbChanged;
            resources.ApplyResources(rbRecurring, "rbRecurring");
            rbRecurring.Name = "rbRecurring";
            rbRecurring.UseVisualStyleBackColor = true;
            rbRecurring.CheckedChanged += rbRecurring_CheckedChanged;
            resources.ApplyResources(lblTime, "lblTime");
            lblTime.Name = "lblTime";
            resources.ApplyResources(linkEditSchedule, "linkEditSchedule");
            linkEditSchedule.Name = "linkEditSchedule";
            linkEditSchedule.TabStop = true;
            linkEditSchedule.UseCompatibleTextRendering = true;
            linkEditSchedule.LinkClicked += linkEditSchedule_LinkClicked;
            resources.ApplyResources(rbInstantBackup, "rbInstantBackup");
            rbInstantBackup.Name = "rbInstantBackup";
            rbInstantBackup.UseVisualStyleBackColor = true;
            rbInstantBackup.CheckedChanged += rbChanged;
            resources.ApplyResources(lblCDPDesc, "lblCDPDesc");
            lblCDPDesc.Name = "lblCDPDesc";
            resources.ApplyResources(checkForceMissedBackup, "checkForceMissedBackup");
            checkForceMissedBackup.Name = "checkForceMissedBackup";
            checkForceMissedBackup.UseVisualStyleBackColor = true;
            resources.ApplyResources(stopAfterControl, "stopAfterControl");
            stopAfterControl.Name = "stopAfterControl";
            stopAfterControl.StopAfter = TimeSpan.Parse("10675199.02:48:05.4775807");
            stopAfterControl.Changed += OnChanged;
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.Controls.Add(checkForceMissedBackup);
            this.Controls.Add(stopAfterControl);
            this.Controls.Add(lblCDPDesc);
            this.Controls.Add(linkEditSchedule);
            this.Controls.Add(lblTime);
            this.Controls.Add(rbInstantBackup);
            this.Controls.Add(rbRecurring);
            this.Controls.Add(rbSpecificDate);
            this.Controls.Add(rbNoSchedule);
            this.Controls.Add(dtpSpecificTime);
            this.Controls.Add(dtpDate);
            this.Name = "ScheduleControl";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
