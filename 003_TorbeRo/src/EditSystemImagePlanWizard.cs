/*
 * Reuses the create wizard for editing: the base constructor loads the plan into the steps, then
 * this swaps titles and points the storage step at the plan's own connection instead of the
 * default account.
 */
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Plan;
using Properties = TorbeRo.Backup.Console.Properties;

class EditSystemImagePlanWizard : CreateSystemImagePlanWizard
	{
		public EditSystemImagePlanWizard(BackupSystemImagePlan plan)
			: base(plan)
		{
			wizardForm.Text = Properties.Resources.strEditBackupSystemImagePlanWizard;

			welcomeStep.Title = Properties.Resources.strEditBackupSystemImagePlanWelcomeTitle;
			welcomeStep.Description = Properties.Resources.strEditBackupSystemImagePlanWelcomeDescription;
			storageStep.Connection = EngineSettings.Instance.GetAccountByID(plan.ConnectionID);

			finishStep.Title = Properties.Resources.strEditBackupFinishTitle;
		}
	}
