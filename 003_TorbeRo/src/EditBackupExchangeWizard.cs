/*
 * Reuses the Exchange backup wizard to edit an existing plan, swapping the titles and, after the
 * base constructor has preselected the default account, selecting the plan's own ConnectionID.
 */
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Plan.Exchange;

public class EditBackupExchangeWizard : BackupExchangeWizard
{
	public EditBackupExchangeWizard(BackupExchangePlan exchangePlan)
		: base(exchangePlan)
	{
		wizardForm.Text = Resources.strEditBackupExchangePlanWizard;
		welcomeStep.Title = Resources.strEditBackupExchangePlanWelcomeTitle;
		welcomeStep.Description = Resources.strEditBackupExchangePlanWelcomeDescription;
		storageStep.Connection = EngineSettings.Instance.GetAccountByID(exchangePlan.ConnectionID);
		finishStep.Title = Resources.strEditBackupFinishTitle;
	}
}
