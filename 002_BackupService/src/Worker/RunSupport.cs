using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Plan;

/// <summary>
/// Temporary files of the run: their folder and limits come from the engine settings
/// (Configure); files registered by a thread are deleted when the thread releases them, and
/// everything left is deleted when the worker ends (DeleteAllTemporaryFiles).
/// </summary>
internal class MemoryManager
{
    private static readonly MemoryManager instance = new MemoryManager();
    private readonly Dictionary<int, List<string>> temporaryFiles = new Dictionary<int, List<string>>();
    private long maximumMemoryUsage;
    private long maximumDiskUsage;
    private string temporaryFolder;

    public static MemoryManager Instance()
    {
        return instance;
    }

    public long MaximumMemoryUsage { get { return maximumMemoryUsage; } }

    public long MaximumDiskUsage { get { return maximumDiskUsage; } }

    public string TemporaryFolder
    {
        get { return string.IsNullOrEmpty(temporaryFolder) ? Path.GetTempPath() : temporaryFolder; }
    }

    public void Configure(long maximumMemory, long maximumDisk, string folder)
    {
        maximumMemoryUsage = maximumMemory;
        maximumDiskUsage = maximumDisk;
        temporaryFolder = folder;
        if (!string.IsNullOrEmpty(folder) && !Directory.Exists(folder))
            Directory.CreateDirectory(folder);
    }

    /// <summary>A new temporary file of the calling thread.</summary>
    public string CreateTemporaryFile()
    {
        string path = Path.Combine(TemporaryFolder, Guid.NewGuid().ToString("N") + ".tmp");
        lock (temporaryFiles)
        {
            List<string> files;
            if (!temporaryFiles.TryGetValue(Thread.CurrentThread.ManagedThreadId, out files))
            {
                files = new List<string>();
                temporaryFiles[Thread.CurrentThread.ManagedThreadId] = files;
            }
            files.Add(path);
        }
        return path;
    }

    public void ReleaseAllTemporaryFilesForThread()
    {
        List<string> files;
        lock (temporaryFiles)
        {
            if (!temporaryFiles.TryGetValue(Thread.CurrentThread.ManagedThreadId, out files))
                return;
            temporaryFiles.Remove(Thread.CurrentThread.ManagedThreadId);
        }
        DeleteAll(files);
    }

    /// <summary>Deletes the temporary files of every thread.</summary>
    public void DeleteAllTemporaryFiles()
    {
        var files = new List<string>();
        lock (temporaryFiles)
        {
            foreach (List<string> list in temporaryFiles.Values)
                files.AddRange(list);
            temporaryFiles.Clear();
        }
        DeleteAll(files);
    }

    private static void DeleteAll(IEnumerable<string> files)
    {
        foreach (string file in files)
        {
            try
            {
                if (File.Exists(file))
                    File.Delete(file);
            }
            catch (Exception ex)
            {
                Log2.Error(ex.Message, ex);
            }
        }
    }
}

/// <summary>
/// Keeps the machine awake while a run goes on (the engine's SleepBlocker, released by Dispose).
/// </summary>
internal static class SleepPreventer
{
    public static SleepBlocker Prevent()
    {
        return new SleepBlocker();
    }
}

/// <summary>
/// What this build of the product allows the worker to do, from the product's feature switches.
/// </summary>
internal static class EnvironmentChecks
{
    /// <summary>Pre and post actions of plans.</summary>
    public static bool ActionsSupported() { return FeatureFlags.AllowExecActionsBeforeAfter; }

    /// <summary>Import to disk of S3 plans.</summary>
    public static bool IsImportSupported() { return FeatureFlags.IsAwsImportExportFeatureEnable; }

    public static bool IsProfessional() { return FeatureFlags.IsPremium(); }

    /// <summary>The product runs without a licence of its own (licensing off).</summary>
    public static bool IsLicenseActivationMode() { return LicenseManager.IsLicensingOff; }

    public static bool IsTrialMode() { return LicenseManager.GetLicenseState() == LicenseState.Trial; }

    /// <summary>E-mail reports go through the SMTP server of the notification settings.</summary>
    public static bool CanSendSmtpNotification() { return true; }

    public static bool CanSendDirectly() { return CanSendSmtpNotification(); }
    public static bool IsEmailRequired() { return CanSendSmtpNotification(); }
    public static bool IsNotificationServerEnabled() { return CanSendSmtpNotification(); }
    public static bool CanSendDirectNotification() { return CanSendSmtpNotification(); }

    /// <summary>The post action may be the notifier of the home-server console (012).</summary>
    public static bool IsCylenoIntegrationEnabled() { return true; }

    public static bool IsRebranded() { return false; }

    public static bool IsFreeEdition() { return false; }

    public static bool IsStandardEdition() { return false; }
}

/// <summary>
/// The worker's link to the scheduler (the engine's ServiceEventHub): attach the monitor, send
/// the plan's flag, follow the flags the consoles set.
/// </summary>
internal static class EngineRunner
{
    public static void AttachMonitor(PlanMonitorBase monitor)
    {
        ServiceEventHub.Attach(monitor);
    }

    public static void SetPlanFlag(PlanFlag flag)
    {
        ServiceEventHub.ReportPlanFlag(flag);
    }

    public static void SubscribeFlagChanged(EventHandler<PlanFlagChangedEventArgs> handler)
    {
        ServiceEventHub.PlanFlagChanged += handler;
    }
}

/// <summary>
/// The plan files of the worker: reading the plan named on the command line, its log file, the
/// name of the plan file on the storage, and removing what a finished restore plan left.
/// </summary>
internal static class ConnectionInfo
{
    /// <summary>Reads the plan file.</summary>
    public static BasePlan LoadPlan(string planFile)
    {
        return PlanRepository.LoadPlan(planFile);
    }

    /// <summary>The log file of the plan's runs.</summary>
    public static string GetLogFileName(BasePlan plan)
    {
        return plan.GetLogFileName();
    }

    /// <summary>The plan file's name, as it is stored beside the backup.</summary>
    public static string GetPlanFileName(BasePlan plan)
    {
        return string.Concat(plan.ID, ".", EngineSettings.ProjectFileExtension);
    }

    public static string GetFileName(BasePlan plan) { return GetPlanFileName(plan); }

    /// <summary>
    /// A restore plan marked for deletion is removed after a successful run: its plan file and
    /// its status file.
    /// </summary>
    public static void RemoveStorageByPlan(BasePlan plan)
    {
        PlanRepository.DeletePlan(plan);
    }
}

/// <summary>Reads the engine settings of the settings folder before the run.</summary>
internal static class SettingsLoader
{
    public static void Load()
    {
        EngineSettings.Load();
    }
}

/// <summary>
/// Handlers for exceptions of the worker's background threads, registered next to WinForms'
/// ThreadException so that such an exception interrupts the run as well.
/// </summary>
internal static class ThreadExceptionHandlers
{
    private static System.Threading.ThreadExceptionEventHandler handlers;

    public static void Add(System.Threading.ThreadExceptionEventHandler handler)
    {
        handlers += handler;
    }
}
