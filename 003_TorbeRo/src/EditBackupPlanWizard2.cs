using System.ComponentModel;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Console.Wizard.Base;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Plan;

internal class EditCloudBackupPlanWizard : CreateCloudBackupPlanWizard
{
    #region --  Constructors  --

    public EditCloudBackupPlanWizard(CloudBackupPlan backupPlan)
        : base(backupPlan)
    {
        // Replace the create-wizard titles set by the base constructor.
        wizardForm.Text = Resources.strEditBackupPlanWizard;

        welcomeStep.Title = Resources.strEditBackupWelcomeTitle;
        welcomeStep.Description = Resources.strEditBackupWelcomeDescription;
        // Load the plan's saved source and target accounts into their steps.
        backupSourceStep.CloudConnection = EngineSettings.Instance.GetAccountByID(backupPlan.SourceConnectionID);
        TargetStorageStep.Connection = EngineSettings.Instance.GetAccountByID(backupPlan.ConnectionID);
        finishStep.Title = Resources.strEditBackupFinishTitle;
    }

    #endregion
}
