/*
 * Presents a restore plan in the console: it builds the plan's control on first use and wires the
 * history, settings and disposal handlers, asks before deleting the plan, and opens the restore
 * wizard for editing. The plan and planControl fields are inherited from PlanPresenter.
 */
using System;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Plan;
using PlanStore = PlanRepository;
using BackupPlan = CloudHistoryDatabase;

public class RestorePlanPage : PlanPresenter
{
	public RestorePlanPage(BasePlan basePlan) : base(basePlan)
	{
	}

	public override void CreatePlanControl()
	{
		// The control is created only once, so later calls keep the existing control and do not
		// attach the handlers a second time.
		if (planControl == null)
		{
			planControl = new TorbeRo.Backup.Console.Controls.RestorePlanControl();

			planControl.PlanDataChanged(this);
			planControl.StatusChanged(plan.Status);
			
			planControl.AddHistoryHandler(new EventHandler(this.ShowHistory));

            planControl.AddSettingsHandler(new EventHandler(this.ShowSettings));
			planControl.Disposed += new EventHandler(this.Detach);
		}
	}

	public override void ConfirmDelete(Form form)
	{
		// Anything but Yes cancels, and the default button is No (Button2), so pressing Enter does
		// not delete.
		if (MessageBox.Show(form, string.Format(Resources.strDeleteRestorePlan, plan.Name), form.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
		{
			return;
		}
		try
		{
			PlanStore.DeletePlan(plan);
		}
		catch (Exception exception1)
		{
			// A failed delete is logged and shown in a message box instead of being rethrown, so
			// the caller sees no exception.
			Log.ErrorWithException(Localization.ResourceKeys.DeletePlanError(), exception1);
			MessageBox.Show(form, exception1.Message, Resources.strDeleteRestorePlan2, MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}
	}

	public override void EditPlan(IWin32Window iWin32Window)
	{
        // Only restore plans are edited here; for any other plan type this method does nothing.
        if (plan is BaseRestorePlan)
        {
            TorbeRo.Backup.Engine.Cloud.Connection.BaseConnection baseConnection = TorbeRo.Backup.Engine.EngineSettings.Instance.GetAccountByID(plan.ConnectionID);
            BackupPlan serviceProvider = null;
            // If no account matches the plan's connection ID, the wizard is given a null
            // BackupPlan.
            if (baseConnection != null)
            {
                serviceProvider = new BackupPlan(baseConnection, true, false);
            }
            RestorePlanWizard newWizard = new RestorePlanWizard(serviceProvider, (BaseRestorePlan)plan);
            DialogResult dialogResult = ((BackupPlanWizardBase)newWizard).ShowWizard(iWin32Window);
            // The plan starts only when the wizard was closed with OK and its RunBackupNow option
            // is set.
            if (dialogResult == DialogResult.OK && newWizard.RunBackupNow)
            {
                this.StartPlan(iWin32Window, false, false);
            }
        }
	}
}
