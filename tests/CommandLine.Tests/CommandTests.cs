using System;
using System.IO;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Plan;
using Xunit;

/// <summary>
/// Commands as Program.Main dispatches them (the command word removed), on a temporary settings
/// folder. The words are the own names of the hidden string table.
/// </summary>
public class CommandTests : IDisposable
{
    private readonly string folder = Path.Combine(Path.GetTempPath(), "cli-tests-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// The static settings folder and Console.Out are captured here and restored in Dispose for the
    /// other test classes.
    /// </summary>
    private readonly string previousFolder = EngineSettings.DefaultSettingsFolder;
    private readonly TextWriter previousOut = Console.Out;
    private readonly StringWriter output = new StringWriter();

    public CommandTests()
    {
        Directory.CreateDirectory(folder);
        EngineSettings.DefaultSettingsFolder = folder;
        // Cleared after the folder switch so no plans cached from another folder are seen. Dispose
        // clears it again.
        PlanRepository.ResetPlanCache();
        // Console output is captured because the commands report only there.
        Console.SetOut(output);
    }

    public void Dispose()
    {
        Console.SetOut(previousOut);
        EngineSettings.DefaultSettingsFolder = previousFolder;
        PlanRepository.ResetPlanCache();
        Directory.Delete(folder, true);
    }

    [Fact]
    public void AccountAddedThenListedFromTheSettingsFile()
    {
        AccountCommand.Run(new[] { "AddAccountCommandName", "-StorageTypeOptionName", "FileSystem",
            "-DisplayNameOptionName", "Local storage", "-PathOptionName", folder });

        // Reloading from disk means the listing below proves the account was saved, not just kept
        // in memory.
        EngineSettings.Load();
        AccountCommand.Run(new[] { "ListOptionName" });

        Assert.True(File.Exists(EngineSettings.FileName));
        Assert.Contains("Local storage\tFileSystem", output.ToString());
    }

    [Fact]
    public void AccountWithoutStorageTypeIsRefusedAndNotSaved()
    {
        AccountCommand.Run(new[] { "AddAccountCommandName", "-DisplayNameOptionName", "Local storage" });

        Assert.Contains("Storage_type_is_not_specified", output.ToString());
        Assert.Empty(EngineSettings.Instance.Accounts);
        // A refused account must leave no settings file behind at all.
        Assert.False(File.Exists(EngineSettings.FileName));
    }

    [Fact]
    public void PlanListShowsTheSavedPlans()
    {
        var plan = new Plan { ID = Guid.NewGuid(), Name = "Documents" };
        PlanRepository.SavePlan(plan);
        // The cache is cleared so the listing must read the saved plan back from its file.
        PlanRepository.ResetPlanCache();

        PlanCommand.Run(new[] { "ListOptionName" });

        Assert.Contains("Documents\t" + plan.ID, output.ToString());
    }

    [Fact]
    public void DefaultConfigurationReturnsTheExitCode()
    {
        // A value that is not a number gives exit code 1. "7" gives 0 and is persisted, as the
        // reload below checks.
        Assert.Equal(1, SettingsCommand.ApplyConfiguration(true, new[] { "VersionsOptionName", "none" }));
        Assert.Equal(0, SettingsCommand.ApplyConfiguration(true, new[] { "VersionsOptionName", "7" }));

        EngineSettings.Load();
        Assert.Equal(7, EngineSettings.Instance.DefaultRetentionNumberOfVersions);
    }
}
