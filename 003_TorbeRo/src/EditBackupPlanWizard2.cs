/*
 * Opens the cloud backup plan wizard on an existing plan for editing. The base constructor builds
 * the steps from the plan. This constructor then replaces the window, welcome and finish texts and
 * gives the source and target steps their accounts.
 */
using System.ComponentModel;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Console.Wizard.Base;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Plan;

internal class EditBackupPlanWizard2 : CreateCloudBackupPlanWizard
{
    #region --  Constructors  --

    public EditBackupPlanWizard2(CloudBackupPlan backupPlan)
        : base(backupPlan)
    {
        WizardForm.Text = Resources.strEditBackupPlanWizard;

        _welcomeStep.Title = Resources.strEditBackupWelcomeTitle;
        _welcomeStep.Description = Resources.strEditBackupWelcomeDescription;
        // Both accounts are looked up by the IDs stored in the plan, using the shared engine
        // settings.
        _backupSourceStep.Connection = EngineSettings.Instance.GetAccountByID(backupPlan.SourceConnectionID);
        TargetStorageStep.Connection = EngineSettings.Instance.GetAccountByID(backupPlan.ConnectionID);
        _finishStep.Title = Resources.strEditBackupFinishTitle;
    }

    #endregion
}
