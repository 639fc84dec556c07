using System;
using System.IO;
using System.Linq;
using TorbeRo.Backup.API.Utils;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine.Plan;
using Xunit;
// The engine has a global BackupProvider of its own, which wins over a using of the API's
// namespace, so the API's class is named through an alias.
using Provider = TorbeRo.Backup.API.BackupProvider;

public class BackupProviderTests : IDisposable
{
    private readonly string profile = Path.Combine(Path.GetTempPath(), "api-tests-" + Guid.NewGuid().ToString("N"));
    private readonly string previousFolder = EngineSettings.DefaultSettingsFolder;

    public void Dispose()
    {
        EngineSettings.DefaultSettingsFolder = previousFolder;
        PlanRepository.ResetPlanCache();
        if (Directory.Exists(profile))
            Directory.Delete(profile, true);
        if (Directory.Exists(profile.TrimEnd('\\') + ScheduleHelper.GetDataSubFolder() + EngineSettings.TordaFenFolder))
            Directory.Delete(profile.TrimEnd('\\') + ScheduleHelper.GetDataSubFolder() + EngineSettings.TordaFenFolder, true);
    }

    [Fact]
    public void PlansAndAccountsOfTheProfileAreListedWithTheLastRunResult()
    {
        Provider.SetProfilePath(profile);
        PlanRepository.ResetPlanCache();
        var account = new FileSystemConnection { ID = Guid.NewGuid(), DisplayName = "Local storage", Path = profile };
        EngineSettings.Instance.AddBackupAccount(account);
        var plan = new Plan { ID = Guid.NewGuid(), Name = "Documents", ConnectionID = account.ID, UseEncryption = true };
        plan.Items.Add(new PlanItem("/data/documents"));
        PlanRepository.SavePlan(plan);
        // The worker ends a failed run by saving ExecutionStatus.Failed to the plan's status file.
        new TorbeRo.Backup.Engine.Status.XmlStatus(plan.ID).Save(TorbeRo.Backup.Engine.Status.ExecutionStatus.Failed);
        // A restore plan is no backup plan: it is not listed.
        PlanRepository.SavePlan(new RestorePlan { ID = Guid.NewGuid(), Name = "Restore", ConnectionID = account.ID });

        var backupPlan = Assert.Single(Provider.GetBackupPlans());
        var listed = Assert.Single(Provider.GetAccounts());

        Assert.Equal("Documents", backupPlan.Name);
        Assert.Equal("/data/documents", backupPlan.PlanItems.Single());
        Assert.True(backupPlan.UseEncryption);
        Assert.Equal(EnumCurrentStatus.NotStarted, backupPlan.Status.CurrentStatus);
        Assert.Equal(EnumLastRunResult.Failed, backupPlan.Status.LastRunResult);
        Assert.Equal("Local storage", listed.Name);
        Assert.Equal(account.ID, listed.ID);
    }
}
