using System;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Wizard.Base;
using TorbeRo.Backup.Console.Wizard.CreateBackupPlan;
using Xunit;

public class EditionLimitTests
{
    // For an S3 account the backup plan wizard allows AWS Import/Export on its plan name step, and
    // the step keeps it hidden in any but the premium edition: the unpaid product gets no check box.
    [Fact]
    public void PlanNameStepHidesAwsImportExportFromTheUnpaidProduct()
    {
        object ignored;
        bool offered = ConsoleStartTests.RunUi(() =>
        {
            var wizard = new WizardForm { ShowExitMessage = false };
            var planNameStep = new PlanNameStep();
            wizard.AddStep(planNameStep);
            planNameStep.AllowAwsImportExport = true;
            return wizard.ShowWizard(null);
        }, form => ConsoleStartTests.Field<CheckBox>(((WizardForm)form).CurrentStep, "chkUseAwsImportExport").Visible, out ignored);

        Assert.False(offered);
    }
}
