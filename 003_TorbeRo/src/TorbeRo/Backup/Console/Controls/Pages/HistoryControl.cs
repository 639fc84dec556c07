using System;
using System.Windows.Forms;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.Status;

namespace TorbeRo.Backup.Console.Controls.Pages
{
    /// <summary>
    /// Page "History": the runs of the backup plans as their status records them (last run time,
    /// result, duration, files and bytes). A plan tile's History link selects its plan
    /// (ConsoleActions.SelectHistoryPlan / ShowHistoryPlan); with no plan selected every plan is
    /// listed.
    /// </summary>
    public class HistoryControl : UserControl, IRunnable
    {
        private readonly ComboBox cmbPlans;
        private readonly ListView lvHistory;
        private PlanPresenter m_selectedPlan;
        /// <summary>
        /// True while Run refills the combo box, so that its SelectedIndexChanged does not set
        /// SelectedPlan and rerun Run.
        /// </summary>
        private bool m_filling;

        public HistoryControl()
        {
            Name = "HistoryControl";

            lvHistory = new ListView();
            lvHistory.Name = "lvHistory";
            lvHistory.Dock = DockStyle.Fill;
            lvHistory.View = View.Details;
            lvHistory.FullRowSelect = true;
            lvHistory.Columns.Add("colPlan", "colPlan", 180);
            lvHistory.Columns.Add("colLastRun", "colLastRun", 140);
            lvHistory.Columns.Add("colResult", "colResult", 120);
            lvHistory.Columns.Add("colDuration", "colDuration", 90);
            lvHistory.Columns.Add("colFiles", "colFiles", 70);
            lvHistory.Columns.Add("colSize", "colSize", 90);
            Controls.Add(lvHistory);

            cmbPlans = new ComboBox();
            cmbPlans.Name = "cmbPlans";
            cmbPlans.Dock = DockStyle.Top;
            cmbPlans.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbPlans.SelectedIndexChanged += new EventHandler(cmbPlans_SelectedIndexChanged);
            Controls.Add(cmbPlans);
        }

        /// <summary>The plan whose history is shown; null shows every plan.</summary>
        public PlanPresenter SelectedPlan
        {
            get { return m_selectedPlan; }
            set
            {
                m_selectedPlan = value;
                // Every assignment rebuilds both the combo box and the list, even when the plan is
                // unchanged.
                Run();
            }
        }

        /// <summary>Selects the plan and reads its status again (a run may have ended since).</summary>
        public void ForceSelectedPlanReread(PlanPresenter plan)
        {
            // A null presenter or plan skips the refresh but is still assigned; null lists every
            // plan.
            if (plan != null && plan.Plan != null)
                plan.Plan.RefreshStatus();
            SelectedPlan = plan;
        }

        public void Run()
        {
            m_filling = true;
            try
            {
                cmbPlans.Items.Clear();
                // The empty first entry means all plans; choosing it yields null through the "as"
                // cast.
                cmbPlans.Items.Add(string.Empty);
                PlanPresenter[] plans = ConsoleActions.BackupPlanFactory().GetSnapshot();
                foreach (PlanPresenter presenter in plans)
                    cmbPlans.Items.Add(presenter);
                // Contains relies on Equals. If the selected plan is not in the snapshot, the
                // combo shows the empty entry while the list below still filters by its ID.
                cmbPlans.SelectedItem = m_selectedPlan != null && cmbPlans.Items.Contains(m_selectedPlan) ? (object)m_selectedPlan : string.Empty;

                lvHistory.BeginUpdate();
                lvHistory.Items.Clear();
                foreach (PlanPresenter presenter in plans)
                {
                    // Plans are matched by ID, not by reference, so a presenter from an older
                    // snapshot still selects its plan.
                    if (m_selectedPlan != null && presenter.Plan.ID != m_selectedPlan.Plan.ID)
                        continue;
                    CopyStatus status = presenter.Plan.Status;
                    ListViewItem item = new ListViewItem(presenter.Plan.Name);
                    // A plan that never ran gets five empty cells, so the row still spans all six
                    // columns.
                    if (status == null || status.LastRunTime == DateTime.MinValue)
                    {
                        item.SubItems.AddRange(new string[] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty });
                    }
                    else
                    {
                        item.SubItems.Add(status.LastRunTime.ToString());
                        item.SubItems.Add(status.LastRunResult);
                        // "hh" is the hours part only (0-23). A run of 25 h 30 min shows as
                        // 01:30:00.
                        item.SubItems.Add(status.ElapsedTime.ToString(@"hh\:mm\:ss"));
                        item.SubItems.Add(status.FileCount.ToString());
                        item.SubItems.Add(BackupConvert.FormatByteSize(status.DataSize));
                    }
                    item.Tag = presenter;
                    lvHistory.Items.Add(item);
                }
                lvHistory.EndUpdate();
            }
            finally
            {
                // This is reset even if filling throws, or the combo box would stop reacting to
                // the user.
                m_filling = false;
            }
        }

        private void cmbPlans_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_filling)
                return;
            SelectedPlan = cmbPlans.SelectedItem as PlanPresenter;
        }
    }
}
