using System;
using System.IO;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.Utils.Schedule;
using TorbeRo.Backup.Engine.WindowsServer;
using Xunit;

public class PlanRepositoryTests : IDisposable
{
    private readonly string folder = Path.Combine(Path.GetTempPath(), "engine-tests-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// The process-wide settings folder is saved here and restored in Dispose.
    /// </summary>
    private readonly string previousFolder = EngineSettings.DefaultSettingsFolder;

    public PlanRepositoryTests()
    {
        Directory.CreateDirectory(folder);
        EngineSettings.DefaultSettingsFolder = folder;
    }

    public void Dispose()
    {
        EngineSettings.DefaultSettingsFolder = previousFolder;
        Directory.Delete(folder, true);
    }

    [Fact]
    public void SavedPlanLoadsBackWithItemsScheduleAndAccount()
    {
        var account = Guid.NewGuid();
        var plan = new Plan { ID = Guid.NewGuid(), Name = "Documents", ConnectionID = account };
        plan.Items.Add(new PlanItem(@"C:\Data\Documents"));
        plan.Schedule = new ScheduleSettings { Enabled = true, RecurType = RecurType.Daily, Hour = 22, Minutes = 30 };

        PlanRepository.SavePlan(plan);
        // The plan is loaded back through its file path, so the check covers what was written to
        // disk.
        var loaded = (Plan)PlanRepository.LoadPlan(PlanRepository.GetPlanFilePath(plan));

        Assert.Equal(plan.ID, loaded.ID);
        Assert.Equal(account, loaded.ConnectionID);
        Assert.Equal(@"C:\Data\Documents", Assert.Single(loaded.Items).Path);
        Assert.Equal(RecurType.Daily, loaded.Schedule.RecurType);
        Assert.Equal(22, loaded.Schedule.Hour);
        Assert.Equal(30, loaded.Schedule.Minutes);
    }

    [Fact]
    public void ClonedSystemImagePlanKeepsItsTargetFiles()
    {
        // RemoveFilesFromTarget is set to false, and the copy must keep that value.
        var plan = new BackupSystemImagePlan { ID = Guid.NewGuid(), Name = "Image", SystemImageBackupKind = SystemImageBackupKinds.BareMetal, RemoveFilesFromTarget = false };

        var copy = (BackupSystemImagePlan)plan.CreatePlanCopy();

        Assert.False(copy.RemoveFilesFromTarget);
    }
}
