/*
 * A user control with seven check boxes, one per weekday, for choosing the days of a weekly
 * recurrence. The Day property maps between the boxes and a list of DayOfWeek, and ticking or
 * clearing any box raises the private Changed event, subscribed through AddChanged and
 * RemoveChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

namespace TorbeRo.Backup.Console.Controls.Schedule.Recurrence
{
    public class Weekly : UserControl
    {
        /// <summary>
        /// Backing list returned by the Day getter; it is the same object on each read, and after a
        /// set it is the caller's list.
        /// </summary>
        List<DayOfWeek> dayOfWeek = new List<DayOfWeek>();

        private IContainer components;
        private CheckBox cbMonday;
        private CheckBox cbTue;
        private CheckBox cbWe;
        private CheckBox cbThurs;
        private CheckBox cbFr;
        private CheckBox cbSa;
        private CheckBox cbSu;

        public Weekly()
        {
            InitializeComponent();
            dayOfWeek.Add(DayOfWeek.Sunday);
        }
        
        [Browsable(false)]
        [Localizable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<DayOfWeek> Day
        {
            // Rebuilt from the boxes on every read, Monday first and Sunday last; with no box
            // ticked the list is empty. The list is cleared and refilled in place, so references
            // returned earlier see the new contents.
            get
            {
                dayOfWeek.Clear();
                if (cbMonday.Checked)
                    dayOfWeek.Add(DayOfWeek.Monday);
                if (cbTue.Checked)
                    dayOfWeek.Add(DayOfWeek.Tuesday);
                if (cbWe.Checked)
                    dayOfWeek.Add(DayOfWeek.Wednesday);
                if (cbThurs.Checked)
                    dayOfWeek.Add(DayOfWeek.Thursday);
                if (cbFr.Checked)
                    dayOfWeek.Add(DayOfWeek.Friday);
                if (cbSa.Checked)
                    dayOfWeek.Add(DayOfWeek.Saturday);
                if (cbSu.Checked)
                    dayOfWeek.Add(DayOfWeek.Sunday);

                return dayOfWeek;
            }
            set
            {
                // A null list changes nothing. Each box whose state changes fires CheckedChanged,
                // so setting Day raises Changed once per changed box.
                if (value != null)
                {
                    dayOfWeek = value;
                    cbMonday.Checked = value.Contains(DayOfWeek.Monday);
                    cbTue.Checked = value.Contains(DayOfWeek.Tuesday);
                    cbWe.Checked = value.Contains(DayOfWeek.Wednesday);
                    cbThurs.Checked = value.Contains(DayOfWeek.Thursday);
                    cbFr.Checked = value.Contains(DayOfWeek.Friday);
                    cbSa.Checked = value.Contains(DayOfWeek.Saturday);
                    cbSu.Checked = value.Contains(DayOfWeek.Sunday);
                }
            }
        }

        private event EventHandler Changed;

        public void AddChanged(EventHandler handler)
        {
            Changed += handler;
        }

        public void RemoveChanged(EventHandler handler)
        {
            Changed -= handler;
        }
        
        /// <summary>
        /// Shared handler for all seven boxes.
        /// </summary>
        void CheckedChanged(object sender, EventArgs e)
        {
            if (Changed != null)
            {
                Changed(this, EventArgs.Empty);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Weekly));
            cbMonday = new CheckBox();
            cbTue = new CheckBox();
            cbWe = new CheckBox();
            cbThurs = new CheckBox();
            cbFr = new CheckBox();
            cbSa = new CheckBox();
            cbSu = new CheckBox();
            SuspendLayout();
            // 
            // cbMonday
            // 
            resources.ApplyResources(cbMonday, Localization.ResourceKeys.KZ());
            cbMonday.Name = Localization.ResourceKeys.KZ();
            cbMonday.UseVisualStyleBackColor = true;
            cbMonday.CheckedChanged += CheckedChanged;
            // 
            // cbTue
            // 
            resources.ApplyResources(cbTue, Localization.ResourceKeys.Kz());
            cbTue.Name = Localization.ResourceKeys.Kz();
            cbTue.UseVisualStyleBackColor = true;
            cbTue.CheckedChanged += CheckedChanged;
            // 
            // cbWe
            // 
            resources.ApplyResources(cbWe, Localization.ResourceKeys.kA());
            cbWe.Name = Localization.ResourceKeys.kA();
            cbWe.UseVisualStyleBackColor = true;
            cbWe.CheckedChanged += CheckedChanged;
            // 
            // cbThurs
            // 
            resources.ApplyResources(cbThurs, Localization.ResourceKeys.ka());
            cbThurs.Name = Localization.ResourceKeys.ka();
            cbThurs.UseVisualStyleBackColor = true;
            cbThurs.CheckedChanged += CheckedChanged;
            // 
            // cbFr
            // 
            resources.ApplyResources(cbFr, Localization.ResourceKeys.kB());
            cbFr.Name = Localization.ResourceKeys.kB();
            cbFr.UseVisualStyleBackColor = true;
            cbFr.CheckedChanged += CheckedChanged;
            // 
            // cbSa
            // 
            resources.ApplyResources(cbSa, Localization.ResourceKeys.kb());
            cbSa.Name = Localization.ResourceKeys.kb();
            cbSa.UseVisualStyleBackColor = true;
            cbSa.CheckedChanged += CheckedChanged;
            // 
            // cbSu
            // 
            resources.ApplyResources(cbSu, Localization.ResourceKeys.kC());
            cbSu.Name = Localization.ResourceKeys.kC();
            cbSu.UseVisualStyleBackColor = true;
            cbSu.CheckedChanged += CheckedChanged;
            // 
            // Weekly
            // 
            resources.ApplyResources(this, Localization.ResourceKeys.bY());
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(cbSu);
            Controls.Add(cbThurs);
            Controls.Add(cbTue);
            Controls.Add(cbSa);
            Controls.Add(cbFr);
            Controls.Add(cbWe);
            Controls.Add(cbMonday);
            Name = Localization.ResourceKeys.kc();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
