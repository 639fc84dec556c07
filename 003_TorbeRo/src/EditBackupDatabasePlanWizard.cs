/*
 * Reuses the database backup wizard for an existing plan, changing the titles and texts, and
 * reselects storage by the plan's ConnectionID after the base constructor picked the default
 * account.
 */
using System.Windows.Forms;
using TorbeRo.Backup.Console.Properties;

public class EditBackupDatabasePlanWizard: BackupDatabasePlanWizard
{
	public EditBackupDatabasePlanWizard(TorbeRo.Backup.Engine.Plan.BackupDatabasePlan databaseBackupPlan) : base(databaseBackupPlan)
	{
		//Change page strings
		wizardForm.Text = Resources.strEditBackupDatabasePlanWizard;

		welcomeStep.Title = Resources.strEditBackupDatabasePlanWelcomeTitle;
		welcomeStep.Description = Resources.strEditBackupDatabasePlanWelcomeDescription;

		finishStep.Title = Resources.strEditBackupFinishTitle;

		//Select right account
		storageStep.Connection = TorbeRo.Backup.Engine.EngineSettings.Instance.GetAccountByID(databaseBackupPlan.ConnectionID);
	}
}
