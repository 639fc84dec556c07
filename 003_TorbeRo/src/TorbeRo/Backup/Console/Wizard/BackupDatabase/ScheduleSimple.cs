namespace TorbeRo.Backup.Console.Wizard.BackupDatabase
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using TorbeRo.Backup.Console.Properties;
    using TorbeRo.Backup.Engine.Utils.Schedule;
    using TorbeRo.Wizard;

    /// <summary>
    /// Simple recurring schedule of a database plan: one ready-made combination of full,
    /// differential and transaction log backups, started at one time of day. Schedules loaded from
    /// a plan that match no template are kept as they are under "Custom".
    /// </summary>
    public class ScheduleSimple : WizardStep
    {
        /// <summary>
        /// One template: the full backup runs daily (or weekly), the differential and log backups
        /// repeat every given number of minutes; 0 turns that backup off.
        /// </summary>
        private class Template
        {
            public readonly string Name;
            public readonly bool FullWeekly;
            public readonly int DiffPeriod;
            public readonly bool DiffDaily;
            public readonly int TLogPeriod;

            public Template(string name, bool fullWeekly, bool diffDaily, int diffPeriod, int tlogPeriod)
            {
                Name = name;
                FullWeekly = fullWeekly;
                DiffDaily = diffDaily;
                DiffPeriod = diffPeriod;
                TLogPeriod = tlogPeriod;
            }

            public override string ToString()
            {
                return Name;
            }
        }

        private readonly List<Template> m_templates = new List<Template>();
        private readonly Template m_custom;
        private ScheduleSettings m_customFull;
        private ScheduleSettings m_customDiff;
        private ScheduleSettings m_customTLog;

        private Label lblTemplate;
        private ComboBox cmbTemplate;
        private Label lblStartTime;
        private DateTimePicker dtpStartTime;

        public ScheduleSimple()
        {
            InitializeComponent();

            m_templates.Add(new Template(Resources.strTemplateItem_FullEveryDay, false, false, 0, 0));
            m_templates.Add(new Template(Resources.strTemplateItem_FullEveryWeek_DiffEveryDay, true, true, 0, 0));
            m_templates.Add(new Template(Resources.strTemplateItem_FullEveryDay_DiffEveryHour, false, false, 60, 0));
            m_templates.Add(new Template(Resources.strTemplateItem_FullEveryDay_DiffEvery4Hours_TLogEveryHour, false, false, 240, 60));
            m_templates.Add(new Template(Resources.strTemplateItem_FullEveryDay_DiffEveryHour_TLogEvery15Min, false, false, 60, 15));
            // Custom is kept out of m_templates, so Matches never picks it. It joins the list only
            // when a loaded schedule matches no template.
            m_custom = new Template(Resources.strTemplateItem_Custom, false, false, 0, 0);

            foreach (Template template in m_templates)
                cmbTemplate.Items.Add(template);
            cmbTemplate.SelectedIndex = 0;
        }

        /// <summary>
        /// Time of day (and, for a weekly full backup, the day) the schedules start at.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public DateTime DefaultStartTime
        {
            get { return dtpStartTime.Value; }
            set { dtpStartTime.Value = value; }
        }

        /// <summary>
        /// Loads the plan's schedules: a template they match is selected, otherwise they are kept
        /// under "Custom".
        /// </summary>
        public void SetScheduleSettings(ScheduleSettings full, ScheduleSettings diff, ScheduleSettings tlog)
        {
            // A null full schedule leaves the start time and the selection as they were.
            if (full == null)
                return;

            DateTime start = DateTime.Today.AddHours(full.Hour).AddMinutes(full.Minutes);
            // The picker's day carries the weekly full backup's day, because BuildFull reads it
            // from there. Only WeekDays[0] is kept, found by stepping forward from today at most
            // six days.
            if (full.RecurType == RecurType.Weekly && full.WeekDays.Count > 0)
            {
                while (start.DayOfWeek != full.WeekDays[0])
                    start = start.AddDays(1);
            }
            dtpStartTime.Value = start;

            foreach (Template template in m_templates)
            {
                if (Matches(template, full, diff, tlog))
                {
                    // The custom fields are not cleared here, but the selected template decides
                    // what the Schedule properties return.
                    cmbTemplate.SelectedItem = template;
                    return;
                }
            }

            m_customFull = full;
            m_customDiff = diff;
            m_customTLog = tlog;
            // Without the Contains check, loading settings twice would list Custom twice.
            if (!cmbTemplate.Items.Contains(m_custom))
                cmbTemplate.Items.Add(m_custom);
            cmbTemplate.SelectedItem = m_custom;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public ScheduleSettings Schedule
        {
            get
            {
                // Custom returns the loaded objects unchanged, so editing the start time does not
                // affect them.
                if (SelectedTemplate == m_custom)
                    return m_customFull;
                return BuildFull(SelectedTemplate);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public ScheduleSettings ScheduleDiff
        {
            get
            {
                if (SelectedTemplate == m_custom)
                    return m_customDiff;
                Template template = SelectedTemplate;
                // A differential backup once a day runs at the start time and does not repeat
                // (period 0).
                if (template.DiffDaily)
                    return BuildDaily(true, 0);
                return BuildDaily(template.DiffPeriod > 0, template.DiffPeriod);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public ScheduleSettings ScheduleTLog
        {
            get
            {
                if (SelectedTemplate == m_custom)
                    return m_customTLog;
                Template template = SelectedTemplate;
                // A period of 0 still gives a non-null schedule, only with Enabled false.
                return BuildDaily(template.TLogPeriod > 0, template.TLogPeriod);
            }
        }

        public override bool IsValid
        {
            get { return cmbTemplate.SelectedItem != null; }
        }

        public override string SummaryText
        {
            get
            {
                string res = "\t" + string.Format(Resources.strSummaryRunFullBackup, Schedule) + Environment.NewLine;
                ScheduleSettings diff = ScheduleDiff;
                if (diff != null && diff.Enabled)
                    res += "\t" + string.Format(Resources.strSummaryRunDiffBackup, diff) + Environment.NewLine;

                ScheduleSettings tlog = ScheduleTLog;
                if (tlog != null && tlog.Enabled)
                    res += "\t" + string.Format(Resources.strSummaryRunTLogBackup, tlog) + Environment.NewLine;

                return res;
            }
        }

        private Template SelectedTemplate
        {
            // With nothing selected, the first template stands in.
            get { return (Template)cmbTemplate.SelectedItem ?? m_templates[0]; }
        }

        private ScheduleSettings BuildFull(Template template)
        {
            DateTime start = dtpStartTime.Value;
            var schedule = new ScheduleSettings();
            schedule.Enabled = true;
            schedule.OnceDate = start;
            schedule.Hour = start.Hour;
            schedule.Minutes = start.Minute;
            schedule.Seconds = 0;
            schedule.DailyRecurrence = false;
            if (template.FullWeekly)
            {
                schedule.RecurType = RecurType.Weekly;
                schedule.WeekDays.Clear();
                schedule.WeekDays.Add(start.DayOfWeek);
                schedule.DayOfWeek = start.DayOfWeek;
            }
            else
            {
                schedule.RecurType = RecurType.Daily;
            }
            return schedule;
        }

        /// <summary>
        /// A daily schedule: once a day at the start time (period 0), or every period minutes
        /// through the whole day.
        /// </summary>
        private ScheduleSettings BuildDaily(bool enabled, int period)
        {
            DateTime start = dtpStartTime.Value;
            var schedule = new ScheduleSettings();
            schedule.Enabled = enabled;
            schedule.RecurType = RecurType.Daily;
            schedule.OnceDate = start;
            schedule.Hour = start.Hour;
            schedule.Minutes = start.Minute;
            schedule.Seconds = 0;
            // For example, period 60 repeats every 60 minutes from 00:00 to 23:59. Period 0 runs
            // once at the start time.
            schedule.DailyRecurrence = period > 0;
            if (period > 0)
            {
                schedule.DailyRecurrencePeriod = period;
                schedule.DailyFromHour = 0;
                schedule.DailyFromMinutes = 0;
                schedule.DailyTillHour = 23;
                schedule.DailyTillMinutes = 59;
            }
            return schedule;
        }

        private static bool Matches(Template template, ScheduleSettings full, ScheduleSettings diff, ScheduleSettings tlog)
        {
            // Only the shape of the schedules is compared, never their times. A full backup that
            // repeats within the day matches no template, because BuildFull never sets
            // DailyRecurrence.
            if (!full.Enabled || full.DailyRecurrence)
                return false;
            if (full.RecurType != (template.FullWeekly ? RecurType.Weekly : RecurType.Daily))
                return false;
            // A daily differential stands for period 0 here. For example, the 240/60 template
            // expects a differential every 240 minutes and a log every 60.
            if (!MatchesPart(template.DiffDaily || template.DiffPeriod > 0, template.DiffDaily ? 0 : template.DiffPeriod, diff))
                return false;
            return MatchesPart(template.TLogPeriod > 0, template.TLogPeriod, tlog);
        }

        private static bool MatchesPart(bool enabled, int period, ScheduleSettings schedule)
        {
            bool scheduleEnabled = schedule != null && schedule.Enabled;
            // A part the template turns off matches only a null or disabled schedule.
            if (!enabled)
                return !scheduleEnabled;
            if (!scheduleEnabled || schedule.RecurType != RecurType.Daily)
                return false;
            // Period 0 asks for a single run a day, so a repeating schedule does not match.
            if (period == 0)
                return !schedule.DailyRecurrence;
            return schedule.DailyRecurrence && schedule.DailyRecurrencePeriod == period;
        }

        private void Selection_Changed(object sender, EventArgs e)
        {
            OnChanged();
        }

        private void InitializeComponent()
        {
            this.lblTemplate = new Label();
            this.cmbTemplate = new ComboBox();
            this.lblStartTime = new Label();
            this.dtpStartTime = new DateTimePicker();
            this.SuspendLayout();
            // 
            // lblTemplate
            // 
            this.lblTemplate.Location = new Point(20, 20);
            this.lblTemplate.Size = new Size(120, 20);
            this.lblTemplate.Name = "lblTemplate";
            this.lblTemplate.Text = "lblTemplate";
            // 
            // cmbTemplate
            // 
            this.cmbTemplate.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbTemplate.Location = new Point(150, 17);
            this.cmbTemplate.Size = new Size(330, 21);
            this.cmbTemplate.Name = "cmbTemplate";
            this.cmbTemplate.SelectedIndexChanged += new EventHandler(this.Selection_Changed);
            // 
            // lblStartTime
            // 
            this.lblStartTime.Location = new Point(20, 55);
            this.lblStartTime.Size = new Size(120, 20);
            this.lblStartTime.Name = "lblStartTime";
            this.lblStartTime.Text = "lblStartTime";
            // 
            // dtpStartTime
            // 
            this.dtpStartTime.Format = DateTimePickerFormat.Custom;
            this.dtpStartTime.CustomFormat = "dddd HH:mm";
            this.dtpStartTime.Location = new Point(150, 52);
            this.dtpStartTime.Size = new Size(200, 20);
            this.dtpStartTime.Name = "dtpStartTime";
            this.dtpStartTime.ValueChanged += new EventHandler(this.Selection_Changed);
            // 
            // ScheduleSimple
            // 
            this.Controls.Add(this.dtpStartTime);
            this.Controls.Add(this.lblStartTime);
            this.Controls.Add(this.cmbTemplate);
            this.Controls.Add(this.lblTemplate);
            this.Name = "ScheduleSimple";
            this.Size = new Size(500, 314);
            this.ResumeLayout(false);
        }
    }
}
