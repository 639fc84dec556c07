using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Console.Properties;

/// <summary>
/// Wizard for editing a backup plan
/// </summary>
public class EditBackupPlanWizard : BackupPlanWizard
{
    /// <summary> 
    /// Initializes the wizard, loads the values from backup plan to wizard's UI elements
    /// </summary>
    /// <param name="plan">Backup plan to edit</param>
    public EditBackupPlanWizard(Plan plan)
        : base(plan)
    {
        // Only the texts differ from the create wizard; the page sequence comes from the base
        // class, which receives the plan.
        wizardForm.Text = Resources.strEditBackupPlanWizard;
        welcomeStep.Title = Resources.strEditBackupWelcomeTitle;
        welcomeStep.Description = Resources.strEditBackupWelcomeDescription;

        // The storage page is preselected with the account the plan already uses.
        storageStep.Connection = EngineSettings.Instance.GetAccountByID(plan.ConnectionID);
        finishStep.Title = Resources.strEditBackupFinishTitle;
        // Keeps the plan's import settings pending so that editing does not drop them.
        this.PendingImport = plan.ImportSettings;
    }
}
