using System;
using System.ComponentModel;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Dialogs;
using TorbeRo.Backup.Engine.Utils.Schedule;

namespace TorbeRo.Backup.Console.Controls.Schedule
{
    /// <summary>
    /// One recurring schedule of the SQL Server schedule step (full, differential, transaction log):
    /// a check box that turns it on, the schedule as text and a link to the recurrence dialog.
    /// The schedule object given is kept and edited in place; Enabled follows the check box.
    /// </summary>
    public class RecurringScheduleControl : UserControl
    {
        private ScheduleSettings m_schedule = new ScheduleSettings();
        private CheckBox chkEnabled;
        private TextBox txtSchedule;
        private LinkLabel linkEditSchedule;

        public event EventHandler Changed;

        public RecurringScheduleControl()
        {
            InitializeComponent();
            UpdateView();
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), Localizable(false)]
        public ScheduleSettings Schedule
        {
            get
            {
                m_schedule.Enabled = chkEnabled.Checked;
                return m_schedule;
            }
            set
            {
                m_schedule = value ?? new ScheduleSettings();
                chkEnabled.Checked = m_schedule.Enabled;
                UpdateView();
            }
        }

        public bool CheckBoxChecked
        {
            get { return chkEnabled.Checked; }
            set { chkEnabled.Checked = value; }
        }

        public string CheckBoxText
        {
            get { return chkEnabled.Text; }
            set { chkEnabled.Text = value; }
        }

        private void UpdateView()
        {
            txtSchedule.Text = m_schedule.ToString();
            txtSchedule.Enabled = linkEditSchedule.Enabled = chkEnabled.Checked;
        }

        private void OnChanged()
        {
            if (Changed != null)
                Changed(this, EventArgs.Empty);
        }

        private void chkEnabled_CheckedChanged(object sender, EventArgs e)
        {
            m_schedule.Enabled = chkEnabled.Checked;
            UpdateView();
            OnChanged();
        }

        private void linkEditSchedule_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            var options = new ScheduleRecuringOptions { Schedule = m_schedule };
            if (options.ShowDialog(this) == DialogResult.OK)
                OnChanged();
            // The dialog worked on the same settings object, so the text is refreshed either way.
            UpdateView();
        }

        private void InitializeComponent()
        {
            chkEnabled = new CheckBox();
            txtSchedule = new TextBox();
            linkEditSchedule = new LinkLabel();
            SuspendLayout();
            chkEnabled.AutoSize = true;
            chkEnabled.Location = new System.Drawing.Point(3, 3);
            chkEnabled.Name = "chkEnabled";
            chkEnabled.Text = "chkEnabled";
            chkEnabled.CheckedChanged += chkEnabled_CheckedChanged;
            txtSchedule.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txtSchedule.Location = new System.Drawing.Point(21, 26);
            txtSchedule.Name = "txtSchedule";
            txtSchedule.ReadOnly = true;
            txtSchedule.Size = new System.Drawing.Size(300, 20);
            linkEditSchedule.AutoSize = true;
            linkEditSchedule.Location = new System.Drawing.Point(21, 52);
            linkEditSchedule.Name = "linkEditSchedule";
            linkEditSchedule.Text = "linkEditSchedule";
            linkEditSchedule.LinkClicked += linkEditSchedule_LinkClicked;
            Controls.Add(chkEnabled);
            Controls.Add(txtSchedule);
            Controls.Add(linkEditSchedule);
            Name = "RecurringScheduleControl";
            Size = new System.Drawing.Size(330, 72);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
