using System;
using System.Diagnostics;
using System.IO;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.Status;
using Xunit;

/// <summary>
/// The worker (002) run as BasePlan.Start runs it: `worker.exe "plan file" "settings folder"`, on a
/// settings folder of its own with one local-folder account, through Program and CommandLineRunner.
/// </summary>
public class WorkerRunTests : IDisposable
{
    private readonly string root = Path.Combine(Path.GetTempPath(), "worker-tests-" + Guid.NewGuid().ToString("N"));
    private readonly string settingsFolder;
    private readonly string storage;
    private readonly string source;
    private readonly FileSystemConnection account;

    public WorkerRunTests()
    {
        settingsFolder = Path.Combine(root, "settings") + Path.DirectorySeparatorChar;
        storage = Path.Combine(root, "storage");
        source = Path.Combine(root, "source");
        Directory.CreateDirectory(settingsFolder);
        Directory.CreateDirectory(storage);
        Directory.CreateDirectory(source);
        File.WriteAllText(Path.Combine(source, "a.txt"), "first file");

        // This must be set before Save so the account is written into this test's folder, which is
        // the folder the worker is given.
        EngineSettings.DefaultSettingsFolder = settingsFolder;
        account = new FileSystemConnection { ID = Guid.NewGuid(), DisplayName = "local", Path = storage };
        EngineSettings.Instance.Accounts.Add(account);
        EngineSettings.Save();
    }

    public void Dispose()
    {
        EngineSettings.UpdateDefaultSettingsFolder();
        // A file still held open must not fail the test during cleanup.
        try { Directory.Delete(root, true); } catch (IOException) { }
    }

    private string SavePlan(BasePlan plan)
    {
        plan.ConnectionID = account.ID;
        string file = Path.Combine(settingsFolder, string.Concat(plan.ID, ".", EngineSettings.ProjectFileExtension));
        plan.ToXml(file);
        return file;
    }

    private static int RunWorker(string planFile, string settingsFolder)
    {
        string exe = Path.Combine(Path.GetDirectoryName(typeof(WorkerRunTests).Assembly.Location), "..", "bin", EngineSettings.ServiceExecutableName);
        // The trailing separator is trimmed so the argument never ends in a separator right before
        // its closing quote, where a backslash would escape the quote.
        var start = new ProcessStartInfo("mono", "\"" + exe + "\" \"" + planFile + "\" \"" + settingsFolder.TrimEnd(Path.DirectorySeparatorChar) + "\"")
        {
            UseShellExecute = false
        };
        using (Process worker = Process.Start(start))
        {
            // After two minutes the test fails instead of hanging on a worker that never ends.
            Assert.True(worker.WaitForExit(120000), "worker did not end");
            return worker.ExitCode;
        }
    }

    private Plan FilePlan()
    {
        var plan = new Plan { Name = "files" };
        plan.Items.Add(new PlanItem(source));
        return plan;
    }

    [Fact]
    public void SecondWorkerOfARunningPlanRefuses()
    {
        Plan plan = FilePlan();
        string planFile = SavePlan(plan);
        string status = CopyStatus.GetStatusFilePath(plan.ID);

        // the plan's run lock as a running worker holds it: the first byte of its lock file in the
        // temporary folder (002 InstanceLock)
        string name = plan.GetPlanIsRunningMutexPath().Replace('\\', '_');
        // The lock file name must match the worker's exactly: backslashes and invalid file name
        // characters both become '_'. Otherwise the worker would not see this lock.
        foreach (char c in Path.GetInvalidFileNameChars())
            name = name.Replace(c, '_');
        // FileShare.ReadWrite lets the worker open the same file. It is the byte-range lock on
        // byte 0 that makes the worker refuse.
        using (var held = new FileStream(Path.Combine(Path.GetTempPath(), name + ".lock"), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite))
        {
            held.Lock(0, 1);
            // Exit code 1 is the refusal. No status file shows the plan was not run.
            Assert.Equal(1, RunWorker(planFile, settingsFolder));
            Assert.False(File.Exists(status), "the second worker ran the plan");
        }

        // Disposing the stream released the lock. The exit code is ignored here because the status
        // file alone shows the plan ran.
        RunWorker(planFile, settingsFolder);
        Assert.True(File.Exists(status), "the worker did not run the plan once the lock was free");
    }
}
