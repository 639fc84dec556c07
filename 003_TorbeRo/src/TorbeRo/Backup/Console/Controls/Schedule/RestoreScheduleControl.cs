/*
 * Adds restore-only options to the base schedule control: an optional delete plan picked from a
 * drop-down, and a repository synchronize flag. The constructor fills the drop-down with Monthly,
 * Weekly and Daily and selects the first. DeletePlan combines the check box and the selection.
 * OnChanged unchecks and disables the delete-plan check box whenever the recurring option is
 * chosen. The check box handler, wired to both CheckedChanged and EnabledChanged, keeps the
 * drop-down enabled only when the box is both checked and enabled.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Base;

namespace TorbeRo.Backup.Console.Controls.Schedule
{
    /// <summary>
    /// UserControl that represents the schedule settings of a restore plan.
    /// </summary>
	[Obfuscation(Exclude = true)]
    public partial class RestoreScheduleControl : ScheduleControl
    {
        #region Delete Plan

        /// <summary>
        /// Pairs a DeletePlan with a display name computed once in the constructor; the drop-down
        /// shows Name through DisplayMember.
        /// </summary>
        private class DeletePlanItem
        {
            private string m_name;
            private readonly DeletePlan m_deletePlan;

            public string Name
            {
                get { return m_name; }
            }

            public DeletePlan Value
            {
                get { return m_deletePlan; }
            }

            public DeletePlanItem(DeletePlan deletePlan)
            {
                m_deletePlan = deletePlan;
                m_name = SizeFormatter.GetDeletePlanName(deletePlan);
            }
        }

        #endregion

        /// <summary>
        /// Bound as the drop-down's DataSource, so its order is the display order and index 0 is
        /// Monthly.
        /// </summary>
        private readonly List<DeletePlanItem> m_deletePlanItems;

        /// <summary>
        /// Gets the selected delete plan.
        /// </summary>
        /// <returns>The selected delete plan.</returns>
        public DeletePlan DeletePlan
        {
            get
            {
                // An unchecked box gives Never, whatever the drop-down shows.
                if (!chkDeletePlan.Checked) return DeletePlan.Never;
                // The cast holds because every bound item is a DeletePlanItem, and index 0 is
                // selected at construction.
                return ((DeletePlanItem)cmbDeletePlan.SelectedItem).Value;
            }
        }


	    public bool IsSynchronizeRepository
	    {
            get { return chkSyncRepository.Checked; }
            set { chkSyncRepository.Checked = value; }
	    }

	    /// <summary>
        /// Initializes a instance of the <see cref="RestoreScheduleControl"/> class.
        /// </summary>
        public RestoreScheduleControl()
        {
            InitializeComponent();
            
            m_deletePlanItems = new List<DeletePlanItem>();

            m_deletePlanItems.Add(new DeletePlanItem(DeletePlan.Monthly));
            m_deletePlanItems.Add(new DeletePlanItem(DeletePlan.Weekly));
            m_deletePlanItems.Add(new DeletePlanItem(DeletePlan.Daily));
            
            // DataSource is set before SelectedIndex so that index 0 already refers to an item.
            cmbDeletePlan.DataSource = m_deletePlanItems;
            cmbDeletePlan.DisplayMember = "Name";
            cmbDeletePlan.SelectedIndex = 0;
        }

        /// <summary>
        /// Occurs when the user has changed the schedule.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Empty arguments.</param>
        protected override void OnChanged(object sender, EventArgs e)
        {
            base.OnChanged(sender, e);

            if (rbRecurring.Checked)
            {
                // The chained assignment sets Enabled to false, then Checked to false; each change
                // runs chkDeletePlan_CheckedChanged, so the drop-down is disabled too. Leaving
                // recurring re-enables the box but leaves it unchecked.
                chkDeletePlan.Checked = chkDeletePlan.Enabled = false;
            }
            else
            {
                chkDeletePlan.Enabled = true;
            }
        }

        private void chkDeletePlan_CheckedChanged(object sender, EventArgs e)
        {
            cmbDeletePlan.Enabled = chkDeletePlan.Checked && chkDeletePlan.Enabled;
        }
    }
}
