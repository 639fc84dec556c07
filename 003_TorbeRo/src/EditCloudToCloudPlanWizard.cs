/*
 * Reuses the cloud-to-cloud wizard to edit an existing plan. It lets the base build every step,
 * then swaps in edit titles and preselects the plan's stored source and target accounts.
 */
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Wizard;
using TorbeRo.Backup.Console.Wizard.Common;
using TorbeRo.Backup.Console.Wizard.CreateBackupPlan;
using TorbeRo.Backup.Console.Wizard.CloudBackup;
using TorbeRo.Backup.Console.Properties;

internal class EditCloudToCloudPlanWizard : CloudToCloudBackupPlanWizard
{
  public EditCloudToCloudPlanWizard(Cloud2CloudBackupPlan plan)
    : base(plan)
  {
    this.wizardForm.Text = Resources.strEditBackupPlanWizard;
    this.welcomeStep.Title = Resources.strEditBackupWelcomeTitle;
    this.welcomeStep.Description = Resources.strEditBackupWelcomeDescription;
    // Overrides the default storage account chosen in Plan() with the plan's saved source account.
    this.storageStep.Connection = TorbeRo.Backup.Engine.EngineSettings.Instance.GetAccountByID(((BaseCloudBackupPlan) plan).SourceConnectionID);
    this.TargetStorageStep.Connection = TorbeRo.Backup.Engine.EngineSettings.Instance.GetAccountByID(((BasePlan) plan).ConnectionID);
    this.finishStep.Title = Resources.strEditBackupFinishTitle;
  }
}
