/*
 * Lets the user pick a monthly recurrence by week occurrence and weekday from two drop-down lists.
 * Each list is bound to a List of item objects that pair an enum value with its localized name.
 * Day and Week translate between enum values and those items by matching on the enum. A selection
 * change in either list raises the one shared Changed notification.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using TorbeRo.Backup.Engine.Utils.Schedule;

namespace TorbeRo.Backup.Console.Controls.Schedule.Recurrence
{
    using LicenseManager = System.ComponentModel.LicenseManager;
    public class Monthly : UserControl
    {
        /// <summary>
        /// Pairs a WeekNumber with its display text. Matches compares only the enum value, so it
        /// works as a List.Find predicate against a newly built probe item.
        /// </summary>
        public class WeekNumberItem
        {
            public WeekNumber WeekNumber;

            public string Name { get; set; }

            public WeekNumberItem(WeekNumber weekNumber)
            {
                this.Name = SizeFormatter.ToLocalizedString(weekNumber);
                this.WeekNumber = weekNumber;
            }

            public bool Matches(WeekNumberItem other)
            {
                return this.WeekNumber == other.WeekNumber;
            }
        }

        public class DayOfWeekItem
        {
            public DayOfWeek DayOfWeek;

            public string Name { get; set; }

            public DayOfWeekItem(DayOfWeek dayOfWeek)
            {
                Name = SizeFormatter.ToLocalizedString(dayOfWeek);
                DayOfWeek = dayOfWeek;
            }

            public bool Matches(DayOfWeekItem other)
            {
                return DayOfWeek == other.DayOfWeek;
            }
        }

        public void AddChanged(EventHandler handler)
        {
            this.Changed = (EventHandler)Delegate.Combine(this.Changed, handler);
        }

        public void RemoveChanged(EventHandler handler)
        {
            this.Changed = (EventHandler)Delegate.Remove(this.Changed, handler);
        }

        public Monthly()
        {
            this.InitializeComponent();
            // At design time the lists stay unfilled, so Day and Week, which read the bound lists,
            // only work at run time.
            if (LicenseManager.CurrentContext.UsageMode == LicenseUsageMode.Designtime)
            {
                return;
            }
            this.FillLists();
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Localizable(false)]
        [Browsable(false)]
        public DayOfWeek Day
        {
            get
            {
                // The selected item is cast directly, so a selection must exist; FillLists selects
                // Monday by default to provide one.
                return ((DayOfWeekItem)cmbWeekDay.SelectedItem).DayOfWeek;
            }
            set
            {
                // This builds a probe item for the value and selects the bound entry with the same
                // DayOfWeek, because the bound items are different objects from the probe.
                cmbWeekDay.SelectedItem =
                    ((List<DayOfWeekItem>)cmbWeekDay.DataSource).Find(new DayOfWeekItem(value).Matches);
            }
        }

        [Localizable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public WeekNumber Week
        {
            get
            {
                return ((WeekNumberItem)cmbOccurence.SelectedItem).WeekNumber;
            }
            set
            {
                cmbOccurence.SelectedItem =
                    ((List<WeekNumberItem>)cmbOccurence.DataSource).Find(new WeekNumberItem(value).Matches);
            }
        }

        private void FillLists()
        {
            this.cmbOccurence.Items.Clear();
            var list = new List<WeekNumberItem>();
            list.Add(new WeekNumberItem(WeekNumber.First));
            list.Add(new WeekNumberItem(WeekNumber.Second));
            list.Add(new WeekNumberItem(WeekNumber.Third));
            list.Add(new WeekNumberItem(WeekNumber.Fourth));
            list.Add(new WeekNumberItem(WeekNumber.Penultimate));
            list.Add(new WeekNumberItem(WeekNumber.Last));
            this.cmbOccurence.DataSource = list;
            // Both lists use the same DisplayMember key, so it must name a member that both item
            // types have.
            this.cmbOccurence.DisplayMember = Localization.ResourceKeys.ez();
            // First is selected by default so that Week has an item to read as soon as the lists
            // are filled.
            cmbOccurence.SelectedItem = list.Find(new WeekNumberItem(WeekNumber.First).Matches);
            this.cmbWeekDay.Items.Clear();
            var list2 = new List<DayOfWeekItem>();
            // Weekdays are listed Monday through Sunday, but the DayOfWeek enum starts at Sunday.
            // A list index therefore does not equal the enum value, which is why selection goes
            // through Matches.
            list2.Add(new DayOfWeekItem(DayOfWeek.Monday));
            list2.Add(new DayOfWeekItem(DayOfWeek.Tuesday));
            list2.Add(new DayOfWeekItem(DayOfWeek.Wednesday));
            list2.Add(new DayOfWeekItem(DayOfWeek.Thursday));
            list2.Add(new DayOfWeekItem(DayOfWeek.Friday));
            list2.Add(new DayOfWeekItem(DayOfWeek.Saturday));
            list2.Add(new DayOfWeekItem(DayOfWeek.Sunday));
            this.cmbWeekDay.DataSource = list2;
            this.cmbWeekDay.DisplayMember = Localization.ResourceKeys.ez();
            cmbWeekDay.SelectedItem = list2.Find(new DayOfWeekItem(DayOfWeek.Monday).Matches);
        }

        /// <summary>
        /// Both combo boxes share this handler, so subscribers learn that something changed but not
        /// which list. The null check covers changes raised while the lists are filled during
        /// construction, before anyone subscribes.
        /// </summary>
        private void OnSelectionChanged(object sender, EventArgs e)
        {
            if (this.Changed != null)
            {
                this.Changed(this, EventArgs.Empty);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var componentResourceManager = new ComponentResourceManager(typeof(Monthly));
            this.lblOccurence = new Label();
            this.cmbOccurence = new ComboBox();
            this.lblDay = new Label();
            this.cmbWeekDay = new ComboBox();
            base.SuspendLayout();
            componentResourceManager.ApplyResources(this.lblOccurence, Localization.ResourceKeys.Kw());
            this.lblOccurence.Name = Localization.ResourceKeys.Kw();
            this.cmbOccurence.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbOccurence.FormattingEnabled = true;
            componentResourceManager.ApplyResources(this.cmbOccurence, Localization.ResourceKeys.KX());
            this.cmbOccurence.Name = Localization.ResourceKeys.KX();
            this.cmbOccurence.SelectedIndexChanged += this.OnSelectionChanged;
            componentResourceManager.ApplyResources(this.lblDay, Localization.ResourceKeys.Kx());
            this.lblDay.Name = Localization.ResourceKeys.Kx();
            this.cmbWeekDay.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbWeekDay.FormattingEnabled = true;
            componentResourceManager.ApplyResources(this.cmbWeekDay, Localization.ResourceKeys.KY());
            this.cmbWeekDay.Name = Localization.ResourceKeys.KY();
            this.cmbWeekDay.SelectedIndexChanged += this.OnSelectionChanged;
            componentResourceManager.ApplyResources(this, Localization.ResourceKeys.bY());
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cmbWeekDay);
            this.Controls.Add(this.lblDay);
            this.Controls.Add(this.lblOccurence);
            this.Controls.Add(this.cmbOccurence);
            this.Name = Localization.ResourceKeys.Ky();
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        private EventHandler Changed;

        private IContainer components;

        private Label lblOccurence;

        private ComboBox cmbOccurence;

        private Label lblDay;

        private ComboBox cmbWeekDay;
    }
}
