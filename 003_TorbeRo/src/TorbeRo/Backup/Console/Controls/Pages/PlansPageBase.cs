using System;
using System.Windows.Forms;
using TorbeRo.Backup.Engine;

namespace TorbeRo.Backup.Console.Controls.Pages
{
    /// <summary>
    /// A main-window page listing the tiles (PlanPresenter.GetPlanControl) of one PlanList, kept in
    /// step with the list's PlanChanged events. BackupPlansPage and RestorePlansPage differ only in
    /// the list they show.
    /// </summary>
    public abstract class PlansPageBase : UserControl, IRunnable
    {
        private readonly FlowLayoutPanel plansPanel;
        private PlanList plans;

        protected PlansPageBase()
        {
            plansPanel = new FlowLayoutPanel();
            plansPanel.Name = "plansPanel";
            plansPanel.Dock = DockStyle.Fill;
            plansPanel.AutoScroll = true;
            plansPanel.FlowDirection = FlowDirection.TopDown;
            plansPanel.WrapContents = false;
            Controls.Add(plansPanel);
        }

        /// <summary>The plan list the page shows.</summary>
        protected abstract PlanList GetPlanList();

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (plans == null)
            {
                plans = GetPlanList();
                plans.AddPlanChanged(new EventHandler<PlanEventArgs>(OnPlanChanged));
            }
            Run();
        }

        private void OnPlanChanged(object sender, PlanEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(Run));
                return;
            }
            Run();
        }

        /// <summary>Rebuilds the tiles from the current list.</summary>
        public void Run()
        {
            if (plans == null)
                return;
            plansPanel.SuspendLayout();
            plansPanel.Controls.Clear();
            foreach (PlanPresenter presenter in plans.GetSnapshot())
            {
                BasePlanControl control = presenter.GetPlanControl(true);
                if (control == null)
                    continue;
                control.Width = Math.Max(100, plansPanel.ClientSize.Width - SystemInformation.VerticalScrollBarWidth - 8);
                plansPanel.Controls.Add(control);
            }
            plansPanel.ResumeLayout();
        }
    }

    /// <summary>Page "Backup Plans": the tiles of every backup plan (ConsoleActions.BackupPlanFactory).</summary>
    public class BackupPlansPage : PlansPageBase
    {
        public BackupPlansPage()
        {
            Name = "BackupPlansPage";
        }

        protected override PlanList GetPlanList()
        {
            return ConsoleActions.BackupPlanFactory();
        }
    }

    /// <summary>Page "Restore Plans": the tiles of every restore plan (ConsoleActions.RestorePlanFactory).</summary>
    public class RestorePlansPage : PlansPageBase
    {
        public RestorePlansPage()
        {
            Name = "RestorePlansPage";
        }

        protected override PlanList GetPlanList()
        {
            return ConsoleActions.RestorePlanFactory;
        }
    }
}
