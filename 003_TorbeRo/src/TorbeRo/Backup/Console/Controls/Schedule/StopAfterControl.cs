/*
 * Offers an optional time limit as hours and minutes, where TimeSpan.MaxValue stands for no limit.
 * Toggling the check box or changing either spinner raises Changed. EnableStopAfter runs from the
 * constructor, the Enabled setter and the check box handler. It keeps the spinners usable only
 * while the control is enabled and the box is checked.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace TorbeRo.Backup.Console.Controls.Schedule
{
    public partial class StopAfterControl : UserControl
    {
        [Browsable(true)]
        public event EventHandler Changed;

        private void OnChanged()
        {
            // With no subscribers nothing is raised.
            if (Changed == null) return;
            Changed(this, EventArgs.Empty);
        }

        public StopAfterControl()
        {
            InitializeComponent();
            // CheckedChanged fires only on a change, so the initial enabled state is applied by
            // hand.
            EnableStopAfter();
        }

        public decimal MaxHours
        {
            get { return numHours.Maximum; }
            set { numHours.Maximum = value; }
        }

        public decimal MaxMinutes
        {
            get { return numMinutes.Maximum; }
            set { numMinutes.Maximum = value; }
        }

        [Browsable(true)]
        public string LabelName
        {
            get { return chkStopAfter.Text; }
            set { chkStopAfter.Text = value; }
        }

        public TimeSpan StopAfter
        {
            // Seconds are always zero; for example, 2 hours and 30 minutes give 02:30:00.
            get { return chkStopAfter.Checked ? new TimeSpan((int)numHours.Value, (int)numMinutes.Value, 0) : TimeSpan.MaxValue; }
            set
            {
                // MaxValue unchecks the box and leaves the spinner values untouched; the check box
                // change also raises Changed.
                chkStopAfter.Checked = value != TimeSpan.MaxValue;

                if (chkStopAfter.Checked)
                {
                    // Whole hours come from TotalHours, not Hours, so days fold into hours: 1 day
                    // 3 h 45 min gives 27 and 45. Both are clamped because setting Value outside
                    // Minimum..Maximum throws; with a Maximum of 24, the 27 would become 24.
                    var hours = Math.Max(numHours.Minimum, (decimal)Math.Floor(value.TotalHours));
                    hours = Math.Min(numHours.Maximum, hours);
                    numHours.Value = hours;

                    var minutes = Math.Max(numMinutes.Minimum, value.Minutes);
                    minutes = Math.Min(numMinutes.Maximum, minutes);
                    numMinutes.Value = minutes;
                }
            }
        }

        [Browsable(true)]
        public new bool Enabled
        {
            get { return base.Enabled; }
            set
            {
                base.Enabled = value;
                EnableStopAfter();
            }
        }

        [Browsable(true)]
        public bool CheckBoxEnabled
        {
            get { return chkStopAfter.Enabled; }
            set { chkStopAfter.Enabled = value; }
        }

        [Browsable(true)]
        public bool Checked
        {
            get { return chkStopAfter.Checked; }
            set { chkStopAfter.Checked = value; }
        }

        private void EnableStopAfter()
        {
            // Reads the hiding property, which returns base.Enabled.
            var enabled = Enabled;

            chkStopAfter.Enabled = enabled;
            numHours.Enabled = enabled && chkStopAfter.Checked;
            numMinutes.Enabled = enabled && chkStopAfter.Checked;
            lblHours.Enabled = enabled;
            lblMinutes.Enabled = enabled;
        }

        private void chkStopAfter_CheckedChanged(object sender, EventArgs e)
        {
            EnableStopAfter();
            OnChanged();
        }

        /// <summary>
        /// Both spinners share this handler.
        /// </summary>
        private void numHours_ValueChanged(object sender, EventArgs e)
        {
            OnChanged();
        }
    }
}
