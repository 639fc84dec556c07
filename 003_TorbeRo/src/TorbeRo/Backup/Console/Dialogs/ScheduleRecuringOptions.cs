/*
 * Edits the recurrence part of a ScheduleSettings object in a dialog: the recurrence kind (daily,
 * weekly, monthly by weekday or monthly by day), the day or week choices for that kind, and either
 * a fixed daily time or a repeat period inside a from–till window. Assigning Schedule copies the
 * settings into the controls through UpdateUI. Reading Schedule writes the controls back into that
 * same object through UpdateSettings, so the setter must run before the getter. The OK handler
 * checks the input and keeps the dialog open on bad input, otherwise it does the same write-back.
 * RecurOption wraps each recurrence kind with its display text so it can serve as a combo box
 * item.
 */
using System.Windows.Forms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

using TorbeRo.Backup.Engine.Utils.Schedule;
using TorbeRo.Backup.Console.Controls.Schedule.Recurrence;

namespace TorbeRo.Backup.Console.Dialogs
{
    public class ScheduleRecuringOptions : BaseDialog
    {
        /// <summary>
        /// The four recurrence kinds the combo box offers. Items are found by kind with List.Find
        /// and RecurOption.IsSameKind, so kinds outside this list cannot be selected.
        /// </summary>
        private readonly List<RecurOption> m_DataSource;

        /// <summary>
        /// The object last assigned through Schedule. UpdateSettings writes into this same
        /// instance, and the field stays null until the setter runs.
        /// </summary>
        private ScheduleSettings m_scheduleSettings;

        private IContainer components;
        private Monthly ucMonthly;
        private DateTimePicker dtpDailyTime;
        private Label lblType;
        private ComboBox cmbRecurrence;
        protected Label line;
        protected Label label1;
        private Label lblFrequency;
        private Label line2;
        private DayOfMonth ucDayOfMonth;
        private Weekly ucWeekly;
        private RadioButton rbDailyAt;
        private RadioButton rbDailyEvery;
        private DomainUpDown udEveryValueType;
        private NumericUpDown udEveryValue;
        private Label lblDailyFrom;
        private DateTimePicker timeDailyFrom;
        private DateTimePicker timeDailyTill;
        private Label lblDailyTill;

        /// <summary>
        /// Each get overwrites the stored settings with the current control values. If nothing was
        /// assigned yet, the first write in UpdateSettings throws on the null field, the exception
        /// is logged, and null is returned.
        /// </summary>
        public ScheduleSettings Schedule
        {
            get
            {
                UpdateSettings();
                return m_scheduleSettings;
            }
            set
            {
                m_scheduleSettings = value;
                UpdateUI(value);
            }
        }

        /// <summary>
        /// Daily is selected before SelectedIndexChanged is subscribed, so the handler does not run
        /// during construction.
        /// </summary>
        public ScheduleRecuringOptions()
        {
            InitializeComponent();

            m_DataSource = new List<RecurOption>(4);
           
            m_DataSource.Add(new RecurOption(RecurType.RecurDaily));
            m_DataSource.Add(new RecurOption(RecurType.RecurWeekly));
            m_DataSource.Add(new RecurOption(RecurType.RecurMonthlyByDOW));
            m_DataSource.Add(new RecurOption(RecurType.RecurMonthlyByDay));

            cmbRecurrence.DataSource = m_DataSource;

            cmbRecurrence.DisplayMember = StringLiterals.Value; 
            cmbRecurrence.SelectedItem = m_DataSource.Find(new RecurOption(RecurType.RecurDaily).IsSameKind);

            cmbRecurrence.SelectedIndexChanged += cmbRecurrence_SelectedIndexChanged;
        }

        /// <summary>
        /// Selects the combo item for the kind and shows only the panel that kind needs. Daily
        /// hides all three panels and leaves just the daily time controls. Setting SelectedItem can
        /// also raise SelectedIndexChanged, which sets the same visibility. Kinds other than these
        /// four change nothing, so callers map them first.
        /// </summary>
        void UpdateUI(RecurType recurType)
        {
            switch (recurType)
            {
                case RecurType.RecurDaily:
                    cmbRecurrence.SelectedItem = m_DataSource.Find(new RecurOption(recurType).IsSameKind);
                    ucDayOfMonth.Visible = false;
                    ucMonthly.Visible = false;
                    ucWeekly.Visible = false;
                    return;
                case RecurType.RecurWeekly:
                    cmbRecurrence.SelectedItem = m_DataSource.Find(new RecurOption(recurType).IsSameKind);
                    ucWeekly.Visible = true;
                    ucDayOfMonth.Visible = false;
                    ucMonthly.Visible = false;
                    ucWeekly.Enabled = true;
                    return;
                case RecurType.RecurMonthlyByDOW:
                    cmbRecurrence.SelectedItem = m_DataSource.Find(new RecurOption(recurType).IsSameKind);
                    ucDayOfMonth.Visible = false;
                    ucMonthly.Enabled = true;
                    ucMonthly.Visible = true;
                    ucWeekly.Visible = false;
                    return;
                    
                case RecurType.RecurMonthlyByDay:
                    cmbRecurrence.SelectedItem = m_DataSource.Find(new RecurOption(recurType).IsSameKind);
                    ucDayOfMonth.Enabled = true;
                    ucDayOfMonth.Visible = true;
                    ucMonthly.Visible = false;
                    ucWeekly.Visible = false;
                    return;
            }
       
        }


        /// <summary>
        /// Copies every control into m_scheduleSettings whatever the chosen kind, so the fields of
        /// inactive kinds are overwritten too. Seconds is always stored as zero. Unit index 1
        /// stores the count times 60, so 3 becomes a period of 180. Index 0 stores the count as it
        /// is. Any exception, including an overflow from the checked multiply, is logged, and the
        /// fields written before it keep their new values.
        /// </summary>
        private void UpdateSettings()
        {
            try
            {
                m_scheduleSettings.RecurType = ((RecurOption)cmbRecurrence.SelectedItem).RecurKind;

                m_scheduleSettings.WeekDays = new List<DayOfWeek>(ucWeekly.Day);

                m_scheduleSettings.DayOfWeek = ucMonthly.Day;
                m_scheduleSettings.WeekNumber = ucMonthly.Week;
                
                m_scheduleSettings.DayOfMonth = ucDayOfMonth.Day;

                m_scheduleSettings.Hour = dtpDailyTime.Value.TimeOfDay.Hours;
                m_scheduleSettings.Minutes = dtpDailyTime.Value.TimeOfDay.Minutes;
                m_scheduleSettings.Seconds = 0;

                m_scheduleSettings.DailyRecurrence = rbDailyEvery.Checked;
                if (udEveryValueType.SelectedIndex == 1)
                {
                    m_scheduleSettings.DailyRecurrencePeriod = checked(60 * (int)udEveryValue.Value);
                }
                else
                {
                    m_scheduleSettings.DailyRecurrencePeriod = (int)udEveryValue.Value;
                }
                m_scheduleSettings.DailyFromHour = timeDailyFrom.Value.TimeOfDay.Hours;
                m_scheduleSettings.DailyFromMinutes = timeDailyFrom.Value.TimeOfDay.Minutes;
                m_scheduleSettings.DailyTillHour = timeDailyTill.Value.TimeOfDay.Hours;
                m_scheduleSettings.DailyTillMinutes = timeDailyTill.Value.TimeOfDay.Minutes;
            }
            catch(Exception exc)
            {
                Log.ErrorWithException(StringLiterals.CatchAllErrorMessage, exc);
            }
        }

        /// <summary>
        /// Loads the controls from the settings. Once and Hourly have no combo item, so they are
        /// shown as Daily.
        /// </summary>
        private void UpdateUI(ScheduleSettings scheduleSettings)
        {
            var lastRecurrenceType = scheduleSettings.RecurType;
            if (lastRecurrenceType == RecurType.RecurOnce || lastRecurrenceType == RecurType.RecurHourly)
            {
                lastRecurrenceType = RecurType.RecurDaily;
            }

            UpdateUI(lastRecurrenceType);

            ucWeekly.Day = new List<DayOfWeek>(scheduleSettings.WeekDays);
            ucMonthly.Day = scheduleSettings.DayOfWeek;
            ucMonthly.Week = scheduleSettings.WeekNumber;
            ucDayOfMonth.Day = scheduleSettings.DayOfMonth;
            // If building the time of day fails, the current time is used so the picker still gets
            // a value.
            DateTime time;
            try
            {
                time = DateTime.Now.Date + new TimeSpan(scheduleSettings.Hour, scheduleSettings.Minutes, scheduleSettings.Seconds);
            }
            catch (Exception exc)
            {
                Log.ErrorWithException(StringLiterals.CatchCurrentDateErrorMessage, exc);
                time = DateTime.Now;
            }
            dtpDailyTime.Value = time;

            rbDailyEvery.Checked = scheduleSettings.DailyRecurrence;
            rbDailyAt.Checked = !scheduleSettings.DailyRecurrence;

            // A period divisible by 60 uses unit index 1 and shows period / 60, so 120 shows 2.
            // Zero also lands here and shows 1, the spinner's minimum. Other periods use unit
            // index 0 and are capped at 180, the spinner's maximum, so 45 shows 45 and 250 shows
            // 180.
            if (scheduleSettings.DailyRecurrencePeriod % 60 == 0)
            {
                udEveryValueType.SelectedIndex = 1;
                if (scheduleSettings.DailyRecurrencePeriod == 0)
                {
                    udEveryValue.Value = 1;
                }
                else
                {
                    udEveryValue.Value = scheduleSettings.DailyRecurrencePeriod / 60;
                }
                
            }
            else
            {
                udEveryValueType.SelectedIndex = 0;
                if (scheduleSettings.DailyRecurrencePeriod > 180)
                {
                    udEveryValue.Value = 180;
                }
                else
                {
                    udEveryValue.Value = scheduleSettings.DailyRecurrencePeriod;
                }
            }

            timeDailyFrom.Value = DateTime.Now.Date + new TimeSpan(scheduleSettings.DailyFromHour, scheduleSettings.DailyFromMinutes, 0);
            timeDailyTill.Value = DateTime.Now.Date + new TimeSpan(scheduleSettings.DailyTillHour, scheduleSettings.DailyTillMinutes, 0);

            // Called directly because setting Checked to its current value raises no event, and
            // the enabled state must still match the radio buttons.
            dailyEndType_CheckedChanged(this, EventArgs.Empty);
        
        }

        /// <summary>
        /// Hides all three panels, then shows the one for the selected kind. Daily matches no case
        /// and leaves all three hidden. A null selection is ignored.
        /// </summary>
        private void cmbRecurrence_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbRecurrence.SelectedItem == null)
                return;

            ucDayOfMonth.Visible = false;
            ucMonthly.Visible = false;
            ucWeekly.Visible = false;
            switch (((RecurOption)cmbRecurrence.SelectedItem).RecurKind)
            {
                case RecurType.RecurWeekly:
                    ucWeekly.Enabled = true;
                    ucWeekly.Visible = true;
                    break;

                case RecurType.RecurMonthlyByDOW:
                    ucMonthly.Enabled = true;
                    ucMonthly.Visible = true;
                    break;

                case RecurType.RecurMonthlyByDay:
                    ucDayOfMonth.Enabled = true;
                    ucDayOfMonth.Visible = true;
                    break;
            }
        }

        /// <summary>
        /// Setting DialogResult to None stops this click from closing the form, so the user can
        /// correct the input. A weekly schedule needs at least one day. In repeat mode, equal from
        /// and till times are rejected, and only the time of day is compared. UpdateSettings runs
        /// only when both checks pass.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            if (((RecurOption)cmbRecurrence.SelectedItem).RecurKind == RecurType.RecurWeekly && ucWeekly.Day.Count == 0)
            {
                MessageBox.Show(this, Properties.Resources.strWarningOneWeekDayShouldBeSelected, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                DialogResult = DialogResult.None;
                ucWeekly.Select();
                return;
            }


            if (rbDailyEvery.Checked)
            {
                DateTime timeFrom = timeDailyFrom.Value;
                DateTime timeTill = timeDailyTill.Value;

                if (timeFrom.TimeOfDay == timeTill.TimeOfDay)
                {
                    MessageBox.Show(this, Properties.Resources.strWarningDailyIntervalIncorrect, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    DialogResult = DialogResult.None;
                    timeDailyFrom.Select();
                    return;
                }
            }

            UpdateSettings();
        }

        /// <summary>
        /// Enables either the fixed-time picker or the repeat controls, following the radio pair.
        /// Only rbDailyAt's CheckedChanged is wired here. Because both radios sit in the same
        /// container and toggle each other, that one event fires on every switch.
        /// </summary>
        private void dailyEndType_CheckedChanged(object sender, EventArgs e)
        {
            dtpDailyTime.Enabled = rbDailyAt.Checked;
            udEveryValue.Enabled = rbDailyEvery.Checked;
            udEveryValueType.Enabled = rbDailyEvery.Checked;
            lblDailyFrom.Enabled = rbDailyEvery.Checked;
            lblDailyTill.Enabled = rbDailyEvery.Checked;
            timeDailyFrom.Enabled = rbDailyEvery.Checked;
            timeDailyTill.Enabled = rbDailyEvery.Checked;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Texts and layout come from the form's resources. btnOK's Click is wired to btnOk_Click.
        /// udEveryValue is limited to 1–180, the same range UpdateUI clamps to.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ScheduleRecuringOptions));
            ucMonthly = new Monthly();
            dtpDailyTime = new DateTimePicker();
            lblType = new Label();
            cmbRecurrence = new ComboBox();
            line = new Label();
            label1 = new Label();
            lblFrequency = new Label();
            line2 = new Label();
            ucDayOfMonth = new DayOfMonth();
            ucWeekly = new Weekly();
            rbDailyAt = new RadioButton();
            rbDailyEvery = new RadioButton();
            udEveryValueType = new DomainUpDown();
            udEveryValue = new NumericUpDown();
            lblDailyFrom = new Label();
            timeDailyFrom = new DateTimePicker();
            timeDailyTill = new DateTimePicker();
            lblDailyTill = new Label();
            ButtonsPanel.SuspendLayout();
            ((ISupportInitialize)udEveryValue).BeginInit();
            SuspendLayout();
            // 
            // btnCancel
            // 
            resources.ApplyResources(btnCancel, "btnCancel");
            // 
            // btnOK
            // 
            resources.ApplyResources(btnOK, "btnOK");
            btnOK.Click += btnOk_Click;
            // 
            // bottomLine
            // 
            resources.ApplyResources(bottomLine, "bottomLine");
            // 
            // ButtonsPanel
            // 
            resources.ApplyResources(ButtonsPanel, "ButtonsPanel");
            // 
            // ucMonthly
            // 
            resources.ApplyResources(ucMonthly, "ucMonthly");
            ucMonthly.Name = "ucMonthly";
            // 
            // dtpDailyTime
            // 
            resources.ApplyResources(dtpDailyTime, "dtpDailyTime");
            dtpDailyTime.Format = DateTimePickerFormat.Custom;
            dtpDailyTime.Name = "dtpDailyTime";
            dtpDailyTime.ShowUpDown = true;
            // 
            // lblType
            // 
            resources.ApplyResources(lblType, "lblType");
            lblType.Name = "lblType";
            // 
            // cmbRecurrence
            // 
            cmbRecurrence.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbRecurrence.FormattingEnabled = true;
            cmbRecurrence.Items.AddRange(new object[] {
                resources.GetString("cmbRecurrence.Items"),
                resources.GetString("cmbRecurrence.Items1"),
                resources.GetString("cmbRecurrence.Items2"),
                resources.GetString("cmbRecurrence.Items3")});
            resources.ApplyResources(cmbRecurrence, "cmbRecurrence");
            cmbRecurrence.Name = "cmbRecurrence";
            // 
            // line
            // 
            resources.ApplyResources(line, "line");
            line.BorderStyle = BorderStyle.Fixed3D;
            line.Name = "line";
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.BorderStyle = BorderStyle.Fixed3D;
            label1.Name = "label1";
            // 
            // lblFrequency
            // 
            resources.ApplyResources(lblFrequency, "lblFrequency");
            lblFrequency.Name = "lblFrequency";
            // 
            // line2
            // 
            resources.ApplyResources(line2, "line2");
            line2.Name = "line2";
            // 
            // ucDayOfMonth
            // 
            ucDayOfMonth.Day = 1;
            resources.ApplyResources(ucDayOfMonth, "ucDayOfMonth");
            ucDayOfMonth.Name = "ucDayOfMonth";
            // 
            // ucWeekly
            // 
            resources.ApplyResources(ucWeekly, "ucWeekly");
            ucWeekly.Name = "ucWeekly";
            // 
            // rbDailyAt
            // 
            resources.ApplyResources(rbDailyAt, "rbDailyAt");
            rbDailyAt.Name = "rbDailyAt";
            rbDailyAt.TabStop = true;
            rbDailyAt.UseVisualStyleBackColor = true;
            rbDailyAt.CheckedChanged += dailyEndType_CheckedChanged;
            // 
            // rbDailyEvery
            // 
            resources.ApplyResources(rbDailyEvery, "rbDailyEvery");
            rbDailyEvery.Name = "rbDailyEvery";
            rbDailyEvery.TabStop = true;
            rbDailyEvery.UseVisualStyleBackColor = true;
            // 
            // udEveryValueType
            // 
            udEveryValueType.BackColor = SystemColors.Window;
            resources.ApplyResources(udEveryValueType, "udEveryValueType");
            udEveryValueType.Items.Add(resources.GetString("udEveryValueType.Items"));
            udEveryValueType.Items.Add(resources.GetString("udEveryValueType.Items1"));
            udEveryValueType.Name = "udEveryValueType";
            udEveryValueType.ReadOnly = true;
            // 
            // udEveryValue
            // 
            resources.ApplyResources(udEveryValue, "udEveryValue");
            udEveryValue.Maximum = new decimal(new int[] { 180, 0, 0, 0 });
            udEveryValue.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            udEveryValue.Name = "udEveryValue";
            udEveryValue.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // lblDailyFrom
            // 
            resources.ApplyResources(lblDailyFrom, "lblDailyFrom");
            lblDailyFrom.Name = "lblDailyFrom";
            // 
            // timeDailyFrom
            // 
            resources.ApplyResources(timeDailyFrom, "timeDailyFrom");
            timeDailyFrom.Format = DateTimePickerFormat.Custom;
            timeDailyFrom.Name = "timeDailyFrom";
            timeDailyFrom.ShowUpDown = true;
            // 
            // timeDailyTill
            // 
            resources.ApplyResources(timeDailyTill, "timeDailyTill");
            timeDailyTill.Format = DateTimePickerFormat.Custom;
            timeDailyTill.Name = "timeDailyTill";
            timeDailyTill.ShowUpDown = true;
            // 
            // lblDailyTill
            // 
            resources.ApplyResources(lblDailyTill, "lblDailyTill");
            lblDailyTill.Name = "lblDailyTill";
            // 
            // ScheduleRecuringOptions
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(udEveryValueType);
            Controls.Add(udEveryValue);
            Controls.Add(rbDailyEvery);
            Controls.Add(rbDailyAt);
            Controls.Add(ucDayOfMonth);
            Controls.Add(ucWeekly);
            Controls.Add(line2);
            Controls.Add(lblFrequency);
            Controls.Add(label1);
            Controls.Add(line);
            Controls.Add(ucMonthly);
            Controls.Add(dtpDailyTime);
            Controls.Add(lblType);
            Controls.Add(cmbRecurrence);
            Controls.Add(timeDailyFrom);
            Controls.Add(timeDailyTill);
            Controls.Add(lblDailyFrom);
            Controls.Add(lblDailyTill);
            Name = "ScheduleRecuringOptions";
            Controls.SetChildIndex(ButtonsPanel, 0);
            Controls.SetChildIndex(lblDailyTill, 0);
            Controls.SetChildIndex(lblDailyFrom, 0);
            Controls.SetChildIndex(timeDailyTill, 0);
            Controls.SetChildIndex(timeDailyFrom, 0);
            Controls.SetChildIndex(cmbRecurrence, 0);
            Controls.SetChildIndex(lblType, 0);
            Controls.SetChildIndex(dtpDailyTime, 0);
            Controls.SetChildIndex(ucMonthly, 0);
            Controls.SetChildIndex(line, 0);
            Controls.SetChildIndex(label1, 0);
            Controls.SetChildIndex(lblFrequency, 0);
            Controls.SetChildIndex(line2, 0);
            Controls.SetChildIndex(ucWeekly, 0);
            Controls.SetChildIndex(ucDayOfMonth, 0);
            Controls.SetChildIndex(rbDailyAt, 0);
            Controls.SetChildIndex(rbDailyEvery, 0);
            Controls.SetChildIndex(udEveryValue, 0);
            Controls.SetChildIndex(udEveryValueType, 0);
            ButtonsPanel.ResumeLayout(false);
            ((ISupportInitialize)udEveryValue).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }

}

/// <summary>
/// Pairs a recurrence kind with the text from OverviewPlanPresenter.RecurTypeText. IsSameKind
/// compares kinds only, which lets a fresh instance act as a List.Find predicate to locate the
/// stored one. ToString returns DisplayText for controls that show the object itself.
/// </summary>
public class RecurOption
{
    public string DisplayText;
    public RecurType RecurKind;

    public RecurOption(RecurType RecurType)
    {
        this.RecurKind = RecurType;
        this.DisplayText = OverviewPlanPresenter.RecurTypeText(RecurType);
    }

    public bool IsSameKind(RecurOption other)
    {
        return RecurKind == other.RecurKind;
    }

    public override string ToString()
    {
        return DisplayText;
    }

}
