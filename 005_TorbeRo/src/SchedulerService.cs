/*
 * Runs the backup scheduler service. A foreground thread started by StartService sets up logging,
 * the remote server and status host, time interception and mapped-drive checks, then calls
 * refreshPlans for each settings folder to load plan files, build scheduler tasks and replay
 * missed runs. Fired tasks reach taskScheduler_TaskTriggered, which picks a run mode and passes
 * the plan to tryStartPlan. Plan file changes arrive through the folder scanner and per-folder
 * watchers, and start requests arrive through the command channel. These paths share the static
 * taskScheduler and the startedPlans trackers, whose exit handler restarts a plan that was
 * deferred while it was still running.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration.Install;
using System.Diagnostics;
using System.Threading;
using System.Security.Principal;
using System.IO;
using System.Reflection;
using Microsoft.Win32;

using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.Plan.Exchange;
using TorbeRo.Backup.Engine.Status;
using TorbeRo.Backup.Engine.Status.Error;
using TorbeRo.Backup.Engine.Utils;
using TorbeRo.Backup.Engine.Utils.Schedule;
using TorbeRo.Backup.Engine.Driver;
using TorbeRo.Backup.Scheduler;
using TorbeRo.Base;
using PlanRequestEventArgs = PlanFlagChangedEventArgs;
using PlanFileReader = PathHelper;
using PlanLoader = PlanRepository;
using PlanCommandChannel = ServiceEventHub;

internal class SchedulerService
{
    RemoteServer remoteServer;
    /// <summary>
    /// Created as a foreground thread in StartService, so the process stays alive while startup
    /// runs.
    /// </summary>
    Thread serviceThread;

    /// <summary>
    /// Start of the window searched for missed runs. It stays at construction time unless
    /// serviceThreadProc can read the scheduler log's modification time.
    /// </summary>
    DateTime lastEnterDate = DateTime.Now;
    /// <summary>
    /// Captured once at construction. It is written back to EngineSettings.DefaultSettingsFolder
    /// whenever the code has switched that setting to another settings folder.
    /// </summary>
    string defaultSettingsPath = EngineSettings.DefaultSettingsFolder;

    /// <summary>
    /// Shared by every handler. It holds the tasks of all settings folders, each tagged with its
    /// plan ID and start folder.
    /// </summary>
    static TaskScheduler taskScheduler = new TaskScheduler();
    /// <summary>
    /// Created only when time interception is on and mapped drives were found. It is replaced or
    /// cleared only while licenseIntegrationLockObj is held.
    /// </summary>
    static ScheduleBatch scheduleBatch;

    static readonly object licenseIntegrationLockObj = new object();
    /// <summary>
    /// Cleared by failed driver checks and by stopTimeChangeInterceptor. Once it is cleared, no
    /// ScheduleBatch is created.
    /// </summary>
    static bool timeChangeInterceptorEnabled;

    /// <summary>
    /// One watcher per settings folder. The list is locked in runPlanWatcher, which refreshPlans
    /// reaches both at startup and from scanner change events.
    /// </summary>
    static readonly List<ProjectWatcher> autoStartPlanWatchers = new List<ProjectWatcher>();
    /// <summary>
    /// Trackers for plan processes, one per plan ID and start folder, created through
    /// getStartedPlan. They keep the deferred-run flag and the run modes between a process start
    /// and its exit.
    /// </summary>
    static readonly RunnerCollection<TrackedProcess> startedPlans = new RunnerCollection<TrackedProcess>();

    /// <summary>
    /// Called once per refreshPlans call. A folder that already has a watcher is not given another.
    /// </summary>
    static void runPlanWatcher(string path)
    {
        lock (autoStartPlanWatchers)
        {
            // Both sides are in file-system case, so a folder that differs only in letter case on
            // a case-insensitive volume finds its existing watcher.
            if (autoStartPlanWatchers.Exists(each => each.FolderPath == PathHelper.ToFileSystemCase(path)))
                return;
            var watcher = new ProjectWatcher(path);
            // Changes to plan files in this folder go to autoStartPlansFileSystemWatcher_Changed,
            // which rebuilds that plan's tasks.
            watcher.AddPlanChanged(new EventHandler<PlanChangedEventArgs>(autoStartPlansFileSystemWatcher_Changed));
            autoStartPlanWatchers.Add(watcher);
        }
    }

    /// <summary>
    /// Handles a start request from the command channel. A set Start flag loads the plan file named
    /// by its ID from the given folder and hands it to tryStartPlan. A set NoRestart flag then
    /// clears the deferred-run mark on the plan's tracker. The start is wrapped on its own, so a
    /// failed start is logged and the NoRestart step still runs.
    /// </summary>
    void autoStartPlanWatcher_PlanFound(object sender, PlanRequestEventArgs e)
    {
        try
        {
            var file = e.Flag;
            if (file == null)
            {
                LogFacade.LogInfo("PlanID is not specified");
                return;
            }

            if (file.Start)
            {
                try
                {
                    LogFacade.LogInfoFormat("Starting plan. AutoStartFile. ForceFull: {0}", file.ForceFull);

                    var planPath = Path.Combine(file.PlanFolder, file.PlanID.ToString() + "." +
                                                          EngineSettings.ProjectFileExtension);
                    var plan = PlanLoader.Load(planPath);
                    // The later assignment wins. With both ForceFull and NoRestart set, runCycle
                    // ends as NoRestart; with neither set, the run is Manual.
                    PlanRunFlags runCycle = PlanRunFlags.Manual;
                    if (file.ForceFull)
                        runCycle = PlanRunFlags.ForceFullRunCycle;
                    if (file.NoRestart)
                        runCycle = PlanRunFlags.NoRestart;

                    tryStartPlan(plan, file.PlanFolder, runCycle);
                }
                catch (Exception ex)
                {
                    LogFacade.LogError("Failed to start plan", ex);
                }
            }

            if (file.NoRestart)
            {
                // Clearing IsSuspended stops startedPlan_Exited from restarting the plan when its
                // current run ends.
                var sp = getStartedPlan(file.PlanID, file.PlanFolder);
                sp.IsSuspended = false;
            }
        }
        catch (Exception ex)
        {
            LogFacade.LogError("Failed to handle start plan sentinel file", ex);
        }
    }

    /// <summary>
    /// Dispatches a fired task by its type. A OneTimeScheduledTask only stops time interception and
    /// loads no plan; any other task loads its plan from the task's folder and ID. A ScheduledTask,
    /// including the priority subtypes checked inside its branch, starts the plan in a mode chosen
    /// by subtype, and a RetryingTask stops the plan by schedule. refreshPlans also calls this
    /// directly, with a null sender, to replay a missed run.
    /// </summary>
    static void taskScheduler_TaskTriggered(object sender, SchedulerEventArgs e)
    {
        try
        {
            if (e.Task is OneTimeScheduledTask)
            {
                LogFacade.LogWarn("License Integration task triggered");
                stopTimeChangeInterceptor();
            }
            else
            {
                var basePlan = PlanLoader.Load(e.Task.StartFolderName, e.Task.ID);

                if (e.Task is ScheduledTask)
                {
                    // Run mode by task type: LowPriorityTask forces a full cycle,
                    // MediumPriorityTask runs a differential, HighPriorityTask runs a transaction
                    // log, and a plain ScheduledTask runs manually. These match the tasks that
                    // createSchedulerTasks builds from a plan's schedules.
                    var runMode = PlanRunFlags.Manual;
                    if (e.Task is LowPriorityTask)
                    {
                        runMode = PlanRunFlags.ForceFullRunCycle;
                    }
                    else if (e.Task is MediumPriorityTask)
                    {
                        runMode = PlanRunFlags.Differential;
                    }
                    else if (e.Task is HighPriorityTask)
                    {
                        runMode = PlanRunFlags.TransactionLog;
                    }

                    string reason;
                    bool trial;

                    // Without a valid license, only a one-time restore plan may run. Any other
                    // plan gets a LicenseError saved to its status as Failed instead of starting.
                    if (LicenseInformation.IsLicenseValid(out reason, out trial) ||
                        (basePlan is BaseRestorePlan && e.RecurType == RecurType.Once))
                    {
                        tryStartPlan(basePlan, e.Task.StartFolderName, runMode);
                    }
                    else
                    {
                        basePlan.Status = new PlanStatus(basePlan.ID);
                        basePlan.Status.Error = new LicenseError(reason);
                        basePlan.Status.Save(ExecutionStatus.Failed);
                    }
                }
                else if (e.Task is RetryingTask)
                {
                    // A RetryingTask is the stop-after timer that tryStartPlan adds. Its
                    // RetryCount is passed through to StopBySchedule.
                    var fakeScheduler = (RetryingTask) e.Task;
                    basePlan.StopBySchedule(e.Task.StartFolderName, fakeScheduler.RetryCount);
                }
            }
        }
        catch (Exception ex)
        {
            LogFacade.LogError(String.Format("Failed to handle task {0}", e.Task), ex);
        }
    }

    /// <summary>
    /// Starts a plan, or defers it when its tracker shows a running process, and returns true only
    /// when a new process was started. A deferred request sets IsSuspended and stores the wanted
    /// mode in Destination, so startedPlan_Exited can start it later. A force-full request that
    /// arrives during a Manual run also stops that run, so the full cycle follows when it exits.
    /// </summary>
    static bool tryStartPlan(BasePlan plan, string startFolderName, PlanRunFlags runMode)
    {
        var startedPlan = getStartedPlan(plan, startFolderName);
        if (startedPlan.IsRunning)
        {
            LogFacade.LogInfoFormat("Deferred plan '{0}'({1}) to mark 'nextrun'", plan.Name, plan.ID);
            startedPlan.IsSuspended = true;
            if (runMode == PlanRunFlags.ForceFullRunCycle && startedPlan.Source == PlanRunFlags.Manual)
            {
                LogFacade.LogInfoFormat("Granting ForceFullRunCycle for started plan.", new object[0]);
                BasePlan.Stop(startedPlan.Path, startedPlan.Id, false);
            }
            startedPlan.Destination = runMode;
            return false;
        }

        var status = new PlanStatus(plan.ID) {PlanFolder = startFolderName};
        PlanStatusHost.GetMonitor().UpdatePlanStatus(status);

        Process process = plan.Start(startFolderName, false, runMode);
        startedPlan.AttachProcess(process);
        // Source records the mode of the running process. Destination goes back to Manual, so a
        // later deferral starts a plain run unless it sets its own mode.
        startedPlan.Source = runMode;
        startedPlan.Destination = PlanRunFlags.Manual;

        // Stop-after timers left from an earlier run are removed before a new one is set for this
        // process.
        foreach (var task in getPlanRestartScheduledTasks(plan.ID))
            taskScheduler.DeleteTask(task);


        // A StopAfter of TimeSpan.MaxValue adds no timer. Otherwise a one-time RetryingTask is set
        // for now plus StopAfter, carrying the process ID just attached. For example, a plan
        // started at 10:00 with a StopAfter of two hours gets a timer at 12:00, which
        // taskScheduler_TaskTriggered turns into a stop.
        if (plan.Schedule.StopAfter != TimeSpan.MaxValue)
        {
            var abortSettings = new ScheduleSettings();

            abortSettings.RecurType = RecurType.Once;
            abortSettings.OnceDate = DateTime.Now.Add(plan.Schedule.StopAfter);
            var startedPlan1 = getStartedPlan(plan, startFolderName);

            var abortShedule = new RetryingTask(startFolderName, plan.Name, plan.ID, abortSettings, startedPlan1.ProcessId);
            taskScheduler.AddTask(abortShedule);
        }

        return true;
    }

    /// <summary>
    /// Возвращает запущен ли план и если нет то создаёт для него новый объект TrackedProcess
    /// </summary>
    static TrackedProcess getStartedPlan(BasePlan plan, string startFolderName)
    {
        return getStartedPlan(plan.ID, startFolderName);
    }

    /// <summary>
    /// Возвращает запущен ли план и если нет то создаёт для него новый объект TrackedProcess
    /// </summary>
    static TrackedProcess getStartedPlan(Guid planID, string startFolderName)
    {
        // The new tracker serves as the lookup key for the plan ID and folder. When startedPlans
        // already holds a match, that entry is returned and this one is dropped. Otherwise this
        // one is subscribed to startedPlan_Exited and stored, so each stored tracker gets the exit
        // handler once.
        var retVal = new TrackedProcess(planID, startFolderName);

        TrackedProcess existentPlan;

        if (startedPlans.Contains(retVal))
        {
            existentPlan = startedPlans.Find(retVal);
        }
        else
        {
            existentPlan = retVal;
            existentPlan.AddStopped(startedPlan_Exited);
            startedPlans.Add(retVal);
        }

        return existentPlan;
    }

    /// <summary>
    /// Вызывается при завершении backup или restore плана и проверяет необходимость запуска его повторно
    /// </summary>
    private static void startedPlan_Exited(object sender, EventArgs e)
    {
        try
        {
            var startedPlan = (TrackedProcess)sender;

            // The process these stop-after timers targeted has ended, so they are removed before
            // anything else.
            foreach (var task in getPlanRestartScheduledTasks(startedPlan.Id))
                taskScheduler.DeleteTask(task);

            // The plan is reloaded so a restart uses its current file. refreshPlanState then saves
            // a status still showing running as Interrupted.
            BasePlan plan = PlanLoader.Load(startedPlan.Path, startedPlan.Id);
            refreshPlanState(plan, startedPlan.Path);

            if (startedPlan.IsSuspended)
            {
                startedPlan.IsSuspended = false;
                LogFacade.LogInfoFormat("Restarting plan {0}", startedPlan.Id);
                tryStartPlan(plan, startedPlan.Path, startedPlan.Destination);
                // After the restart, Source holds the new run's mode if tryStartPlan started it.
                // For a Forward plan whose restarted run is a forced full cycle, the tracker is
                // suspended again with a Manual destination, so one more manual run follows the
                // full run. For example, a force-full request deferred behind a running Forward
                // plan yields a full run and then a manual run.
                if (plan.Schedule.RecurType == RecurType.Forward && startedPlan.Source == PlanRunFlags.ForceFullRunCycle)
                {
                    startedPlan.IsSuspended = true;
                    startedPlan.Destination = PlanRunFlags.Manual;
                }
            }
        }
        catch (Exception ex)
        {
            LogFacade.LogError("Failed to restart plan", ex);
        }
    }

    /// <summary>
    /// Reacts to a plan file in a watched folder. A created or changed file stops the plan's
    /// running process, deletes every task of that plan in the folder (stop-after timers included)
    /// and rebuilds them from the new file. A deleted file removes every task with that plan ID,
    /// whatever its folder. Failures are logged with the file path.
    /// </summary>
    static void autoStartPlansFileSystemWatcher_Changed(object sender, PlanChangedEventArgs e)
    {
        try
        {
            switch (e.ChangeType)
            {
                case WatcherChangeTypes.Created:
                case WatcherChangeTypes.Changed:
                    {
                        var plan = PlanLoader.Load(e.FilePath);
                        var planStatus = getStartedPlan(plan, e.FolderPath);

                        if (planStatus.IsRunning)
                        {
                            LogFacade.LogInfoFormat("Stopping started plan '{0}' (PlanID: {1}) because of re-planing", plan.Name, plan.ID);
                            BasePlan.Stop(e.FolderPath, plan.ID, false);
                        }

                        foreach (var schedulerTask in taskScheduler.GetTasks(planStatus.Path, plan.ID))
                        {
                            taskScheduler.DeleteTask(schedulerTask);
                        }

                        createSchedulerTasks(e.FolderPath, plan);
                    }
                    break;
                case WatcherChangeTypes.Deleted:
                    LogFacade.LogInfoFormat("Removing allowFullRemount sentinel file {0}", e.PlanId);
                    foreach (var task in taskScheduler.Tasks)
                        if (task.ID == e.PlanId)
                            taskScheduler.DeleteTask(task);
                    break;
            }
        }
        catch (Exception ex)
        {
            LogFacade.LogError(string.Format("Failed to load plan from {0}", e.FilePath), ex);
        }
    }

    /// <summary>
    /// Only plan-file changes matter here. With autoStart false, the folder's plans and tasks are
    /// reloaded without replaying missed runs.
    /// </summary>
    private void tasksUpdatesScanner_PlanChanged(object sender, RescanEventArgs e)
    {
        try
        {
            if (e.Object.IsPlanFile)
            {
                refreshPlans(e.Object.FolderPath, false);
            }
        }
        catch (Exception ex)
        {
            LogFacade.LogError("Failed to handle plan file change", ex);
        }
    }


    /// <summary>
    /// Startup runs on a named foreground thread, and Thread.Start returns without waiting for it.
    /// If the thread cannot be created or started, the error is written to the Windows event log
    /// and rethrown.
    /// </summary>
    public void StartService()
    {
        try
        {
            serviceThread = new Thread(new ThreadStart(serviceThreadProc));
            serviceThread.Name = "CB_Boot_Thread";
            serviceThread.IsBackground = false;
            serviceThread.Start();
        }
        catch (Exception ex)
        {
            EventLog.WriteEntry(EngineSettings.ProductName, string.Format("Cannot start service: {0}", ex.Message), EventLogEntryType.Error);
            throw;
        }
    }

    /// <summary>
    /// Stops the running plan processes, waits one second, then stops time interception and the
    /// plan status host. Errors are logged rather than rethrown.
    /// </summary>
    public void StopService()
    {
        try
        {
            LogFacade.LogInfoFormat("Stopping TordaFen Scheduler...", new object[0]);
            try
            {
                LogFacade.LogInfoFormat("Stopping running plans...", new object[0]);
                foreach (var startedPlan in startedPlans)
                {
                    if (startedPlan.IsRunning)
                        BasePlan.Stop(startedPlan.Path, startedPlan.Id, true);
                }
            }
            catch (Exception ex)
            {
                LogFacade.LogError("Failed to stop running plans", ex);
            }

            Thread.Sleep(1000);
            stopTimeChangeInterceptor();
            PlanStatusHost.Stop();
            LogFacade.LogInfoFormat("TordaFen Scheduler stopped", new object[0]);
        }
        catch (Exception ex)
        {
            LogFacade.LogError("Failed to stop service", ex);
        }
    }

    /// <summary>
    /// Startup sequence. Failures in logging setup and early initialization go to the event log and
    /// end the thread by rethrowing, while remote server failures are only logged. The remaining
    /// steps are the license UId, the time-interception flags, task dispatch, the scanner and
    /// command handlers, the driver checks, the mapped-drive batch, then refreshPlans for each
    /// settings folder. Any failure in the scanner and plan block is fatal and rethrown.
    /// </summary>
    private void serviceThreadProc()
    {
        try
        {
            // The scheduler log's modification time is read before the logger is pointed at that
            // file and writes startup notices, so lastEnterDate keeps the previous run's last
            // write. When TryCreate returns false, the field stays at construction time.
            if (FileSystemLock.TryCreate(EngineSettings.TaskSchedulerLogFileName))
                lastEnterDate = ((IFileEntry)new FileEntry(EngineSettings.TaskSchedulerLogFileName)).GetUtcModificationTime().ToLocalTime();

            TordaFenLogger.InMemoryEventListSize = 200;

            TordaFenLogger.LogFileName = EngineSettings.TaskSchedulerLogFileName;
            TordaFenLogger.LoggingLevel = LoggingLevel.Warn;

            EngineSettings.UIInitWaitNoMoreRequired();

            FileSystemUtils.ClearUndeliveredChanges();
            LogFacade.LogNotice("Starting TordaFen Scheduler...", new object[0]);
            LogFacade.LogNotice("{0} version {1}", new object[] { ProductNames.GetServiceName(), FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion });

            HistoryChangesHelper.RegisterChange();
        }
        catch (Exception ex)
        {
            EventLog.WriteEntry(EngineSettings.ProductName, string.Format("{0} failed to start: {1}", ProductNames.GetServiceName(), ex.Message), EventLogEntryType.Error);
            throw;
        }

        try
        {
            remoteServer = new RemoteServer();
            remoteServer.StartServer();
            PlanCommandChannel.SetMonitor(new PlanMonitorProxy());
            PlanStatusHost.Start();
        }
        catch (Exception err)
        {
            LogFacade.LogError("Failed to start remote server", err);
            EventLog.WriteEntry(EngineSettings.ProductName, string.Format("Cannot start remote server: {0}", err.Message), EventLogEntryType.Error);
        }

        // Applies to server and enterprise editions without an installed service UID. A new GUID
        // is written as "UId" under the Computer key of the license registry path, an existing
        // value is kept, and any error is ignored.
        if (EditionInfo.IsServerEdition() || EditionInfo.IsEnterpriseEdition())
        {
            try
            {
                if (String.IsNullOrEmpty(LicenseInformation.GetInstalledServiceUid()))
                {
                    var path = LicenseInformation.GetRegistryPath();
                    RegistryKey publicRegistryKey = Registry.LocalMachine.CreateSubKey(String.Format("{0}\\Computer", path));

                    if (publicRegistryKey != null && publicRegistryKey.GetValue("UId") == null)
                        publicRegistryKey.SetValue("UId", Guid.NewGuid().ToString());
                }
            }
            catch (Exception)
            {
            }
        }

        LogFacade.LogInfoFormat("Last scheduler work {0}", lastEnterDate);
        // Subscribed before any task is added, so the tasks from refreshPlans and the
        // time-interception one-time task all dispatch here.
        taskScheduler.TaskTriggered += taskScheduler_TaskTriggered;


        try
        {
            // Interception stays off unless it is turned on here. Trial expiry turns it off. An
            // NTP sync failure keeps it on but schedules a OneTimeScheduledTask at
            // TimeHookExpiration, whose trigger calls stopTimeChangeInterceptor. Any other reason
            // keeps it on, and with neither the flag nor a reason the field keeps its default
            // false.
            if (LicenseInformation.TimeInterceptionEnabled)
            {
                timeChangeInterceptorEnabled = true;
            }
            else if (LicenseInformation.HasTimeInterceptionDisabledReason)
            {
                switch (LicenseInformation.TimeInterceptionDisabledReason)
                {
                    case TimeInterceptionDisabledReason.TrialPeriodExpired:
                        LogFacade.LogWarn("License Integration Library: Time interception disabled because this product is not licensed");
                        timeChangeInterceptorEnabled = false;
                        break;
                    case TimeInterceptionDisabledReason.NtpSyncFailed:
                        timeChangeInterceptorEnabled = true;
                        taskScheduler.AddTask(new OneTimeScheduledTask(LicenseInformation.TimeHookExpiration));
                        break;
                    default:
                        LogFacade.LogWarn("License Integration Library: Time interception disabled for other reason");
                        timeChangeInterceptorEnabled = true;
                        break;
                }
            }
        }
        catch (Exception ex)
        {
            LogFacade.LogError("Failed to initialize Time Interception", ex);
        }


        try
        {
            // Rescan events go to tasksUpdatesScanner_PlanChanged. The settings folders are read
            // here for the mapped-drive check and read again below for loading plans.
            var tasksUpdatesScanner = new FolderScanner();
            tasksUpdatesScanner.Start();
            tasksUpdatesScanner.AddRescanHandler(new EventHandler<RescanEventArgs>(tasksUpdatesScanner_PlanChanged));
            var licenseFiles = tasksUpdatesScanner.GetSettingsFolders();
            // Start requests from the command channel go to autoStartPlanWatcher_PlanFound.
            PlanCommandChannel.AddPlanRequestHandler(new EventHandler<PlanRequestEventArgs>(autoStartPlanWatcher_PlanFound));

            try
            {
                Version driverVersion;
                var driverStatus = DriverInfo.GetStatus(TorbeRo.Backup.Product.Resources.strProductName, out driverVersion);

                // Time interception also needs the driver. It is turned off when the driver is
                // missing, not running, past its expiration date, or its status cannot be read.
                switch (driverStatus)
                {
                    case DriverStatus.NotInstalled:
                        LogFacade.LogInfo("Driver is not installed");
                        timeChangeInterceptorEnabled = false;
                        break;
                    case DriverStatus.Running:
                        LogFacade.LogInfoFormat("Driver version {0}", driverVersion);
                        break;
                    default:
                        LogFacade.LogWarnFormat("Driver status is {0}, version {1}", driverStatus, driverVersion);
                        timeChangeInterceptorEnabled = false;
                        break;
                }

                if (DriverInfo.GetExpirationDate() < DateTime.Now)
                {
                    timeChangeInterceptorEnabled = false;
                    LogFacade.LogWarn("Driver license has expired");
                }
            }
            catch (Exception e)
            {
                LogFacade.LogError("Failed to check driver status", e);
                timeChangeInterceptorEnabled = false;
            }

            // Each settings folder is made the default in turn so its accounts are read. The
            // finally block restores the original folder even when this check fails.
            if (timeChangeInterceptorEnabled)
                try
                {
                    try
                    {
                        LogFacade.LogInfo("Checking mapped network drives");

                        var mappedDrivesToCheck = new List<PlanRunState>();

                        foreach (var settingsPath in licenseFiles)
                        {
                            LogFacade.LogInfoFormat("checking license file path {0}", settingsPath);
                            EngineSettings.DefaultSettingsFolder = settingsPath;

                            foreach (BaseConnection acc in EngineSettings.Instance.Accounts)
                            {
                                // Only accounts with mapped drives enabled and a drive letter set
                                // get a PlanRunState with the current proxy, the account and that
                                // folder's database path. Enabled accounts without a letter are
                                // logged and skipped.
                                if (acc.MappedDriveEnabled)
                                {
                                    if (!string.IsNullOrEmpty(acc.MappedDriveLetter))
                                    {
                                        LogFacade.LogInfoFormat("Found mapped network drive storage {0} {1}:\\", acc.DisplayName, acc.MappedDriveLetter);
                                        var li3 = new PlanRunState();
                                        li3.SetProxyServer(EngineSettings.Instance.Proxer);
                                        li3.SetConnection(acc);
                                        li3.SetDatabaseFilePath(EngineSettings.CurrentDatabaseFilePath);
                                        mappedDrivesToCheck.Add(li3);
                                    }
                                    else
                                    {
                                        LogFacade.LogErrorFormat("Will not re-assign {0}, mapped drive letter is not set", acc.DisplayName);
                                    }
                                }
                            }
                        }
                        LogFacade.LogInfoFormat("Found {0} mapped network drives", mappedDrivesToCheck.Count);

                        if (mappedDrivesToCheck.Count > 0)
                        {
                            var lockTaken = false;
                            try
                            {
                                Monitor.Enter(licenseIntegrationLockObj, ref lockTaken);
                                // The flag is checked again under the lock that
                                // stopTimeChangeInterceptor takes, so no batch is created once
                                // interception has been stopped.
                                if (timeChangeInterceptorEnabled)
                                {
                                    scheduleBatch = new ScheduleBatch(mappedDrivesToCheck);
                                }
                            }
                            finally
                            {
                                if (lockTaken) Monitor.Exit(licenseIntegrationLockObj);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        LogFacade.LogError("Failed to initialize License Integration", e);
                    }
                }
                finally
                {
                    EngineSettings.DefaultSettingsFolder = defaultSettingsPath;
                }

            // Plans load only after the default settings folder is back to its original value.
            // With autoStart true, each plan may replay a missed run.
            foreach (var settingsPath in tasksUpdatesScanner.GetSettingsFolders())
            {
                refreshPlans(settingsPath, true);
            }
        }
        catch (Exception ex)
        {
            LogFacade.LogFatal("Failed to start TordaFen Scheduler", ex);
            throw;
        }

        // Reached only after plans are loaded, because a fatal failure above rethrows first.
        EngineSettings.Instance.Proxer.StartBypassListUpdating();
        LogFacade.LogInfo("TordaFen Scheduler started");
    }


    /// <summary>
    /// Works under licenseIntegrationLockObj. It clears the flag, then stops and drops the batch if
    /// one exists, so a second call only clears the flag again.
    /// </summary>
    static void stopTimeChangeInterceptor()
    {
        var lockTaken = false;
        try
        {
            Monitor.Enter(licenseIntegrationLockObj, ref lockTaken);

            timeChangeInterceptorEnabled = false;

            if (scheduleBatch != null)
            {
                LogFacade.LogWarn("Stopping License Integration");
                scheduleBatch.Stop();
                scheduleBatch = null;
            }
        }
        finally
        {
            if (lockTaken) Monitor.Exit(licenseIntegrationLockObj);
        }
    }


    /// <summary>
    /// Collects the plan's stop-after timers from every folder, comparing only the plan ID.
    /// Returning a list lets callers delete them after the scan of Tasks has finished, not during
    /// it.
    /// </summary>
    static List<BaseScheduledTask> getPlanRestartScheduledTasks(Guid planID)
    {
        var retVal = new List<BaseScheduledTask>();

        foreach (var task in taskScheduler.Tasks)
        {
            if (task.ID == planID && task is RetryingTask)
            {
                var fakeTask = (RetryingTask)task;
                LogFacade.LogInfoFormat("Removing AbortAndNextTask {0} with schedule {1}", fakeTask, fakeTask.Schedule.ToString());
                retVal.Add(fakeTask);
            }
        }

        return retVal;
    }

    /// <summary>
    /// Called from startedPlan_Exited after the process has ended, so a status still reporting
    /// running is saved as Interrupted. Failures are only logged.
    /// </summary>
    static void refreshPlanState(BasePlan plan, string folderPath)
    {
        try
        {
            plan.RefreshStatus(folderPath);
            if (plan.Status != null && plan.Status.IsRunning)
            {
                LogFacade.LogErrorFormat("Plan was left in running state {0} (PlanID: {1}), marking as interrupted", plan.Status.Mode, plan.ID);
                plan.Status.Save(ExecutionStatus.Interrupted);
            }
        }
        catch (Exception ex)
        {
            LogFacade.LogError("Failed to refresh plan state", ex);
        }
    }

    /// <summary>
    /// Reads the plan's record from the status database when no running process was found. A record
    /// left in a running mode is updated to Interrupted, and a WaitingForRestart record sets
    /// allowFullRemount so refreshPlans starts the plan. The out value is set to false first, so it
    /// is defined when the database read fails.
    /// </summary>
    static void checkAccessRightsAllowed(BasePlan plan, string folderPath, string databaseFilePath, out bool allowFullRemount)
    {
        allowFullRemount = false;
        try
        {
            var statusDatabase = new PlanStatusDatabase(databaseFilePath);
            var record = statusDatabase.GetRecord(plan.ID);
            if (record != null)
            {
                ExecutionStatus status = record.Status;
                if (CopyStatus.IsRunningMode(status))
                {
                    LogFacade.LogErrorFormat("Plan was left in running state {0} (PlanID: {1}), marking as interrupted", status, plan.ID);
                    statusDatabase.UpdateStatus(record.Id, ExecutionStatus.Interrupted);
                }

                // The status compared here is the one read before the update above.
                if (status == ExecutionStatus.WaitingForRestart)
                {
                    allowFullRemount = true;
                    LogFacade.LogInfoFormat("Plan {0} {1} is waiting for restart", plan.Name, plan.ID);
                }
            }
        }
        catch (Exception ex)
        {
            LogFacade.LogError("Failed to refresh plan state", ex);
        }
    }

    /// <summary>
    /// Adds one task, with the plan ID and folder, for each enabled schedule of the plan. The main
    /// schedule becomes a ScheduledTask, and the force-full schedules of differential backup and
    /// Exchange plans become LowPriorityTask. A database plan's differential and transaction-log
    /// schedules become MediumPriorityTask and HighPriorityTask. Both callers delete the plan's old
    /// tasks first.
    /// </summary>
    static void createSchedulerTasks(string folderPath, BasePlan plan)
    {
        if (plan.Schedule.Enabled)
        {
            var scheduledTask = new ScheduledTask(folderPath, plan.Name, plan.ID, plan.Schedule);
            taskScheduler.AddTask(scheduledTask);
        }

        var backupPlan = plan as TorbeRo.Backup.Engine.Plan.Plan;
        if (backupPlan != null && backupPlan.UseDifferentialUpload && backupPlan.ForceFullSchedule.Enabled)
        {
            var forceFullTask = new LowPriorityTask(folderPath, plan.Name, plan.ID, backupPlan.ForceFullSchedule);
            taskScheduler.AddTask(forceFullTask);
        }

        var exchangePlan = plan as BackupExchangePlan;
        if (exchangePlan != null && exchangePlan.ForceFullSchedule.Enabled)
        {
            var forceFullTask = new LowPriorityTask(folderPath, plan.Name, plan.ID, exchangePlan.ForceFullSchedule);
            taskScheduler.AddTask(forceFullTask);
        }

        var databasePlan = plan as BackupDatabasePlan;
        if (databasePlan != null)
        {
            if (databasePlan.ScheduleDiff.Enabled)
            {
                var differentialTask = new MediumPriorityTask(folderPath, plan.Name, plan.ID, databasePlan.ScheduleDiff);
                taskScheduler.AddTask(differentialTask);
            }

            if (databasePlan.ScheduleTLog.Enabled)
            {
                var transactionLogTask = new HighPriorityTask(folderPath, plan.Name, plan.ID, databasePlan.ScheduleTLog);
                taskScheduler.AddTask(transactionLogTask);
            }
        }
    }

    internal static string GetSettingsFolder()
    {
        return HistoryChangesHelper.GetSettingsFolder();
    }

    /// <summary>
    /// Reads the settings of the given folder directly, so the check does not depend on the current
    /// default settings folder.
    /// </summary>
    internal static bool CheckSharePermission(string settingsFolder, string host, string login, string password, bool isRegularShare, out string message)
    {
        var instance = XmlSettings<EngineSettings>.ReadSettings(settingsFolder, EngineSettings.Types);
        return instance.CheckNetworkSharePermission(host, login, password, isRegularShare, out message);
    }

    /// <summary>
    /// Loads every plan file under a settings folder, re-attaches running plan processes, builds
    /// tasks, and when autoStart is set replays at most one missed run per plan. Paths are
    /// lower-cased where the file system ignores case and stripped of a trailing backslash so
    /// trackers and tasks match across calls.
    /// </summary>
    void refreshPlans(string folderPath, bool autoStart)
    {
        // For example, a mixed-case path ending in a backslash becomes the same string as its bare
        // lower-case form on a case-insensitive volume.
        folderPath = PathHelper.ToFileSystemCase(folderPath.TrimEnd('\\'));

        LogFacade.LogInfoFormat("checking folder {0}", folderPath);

        // The database path is read right after the switch, so it is the one for this folder. The
        // original folder is restored at the end of the method.
        EngineSettings.DefaultSettingsFolder = folderPath;
        var defaultDatabaseFilePath = EngineSettings.CurrentDatabaseFilePath;

        foreach (var filePath in FileUtils.GetFilesRecursive(folderPath, String.Format("*{0}", EngineSettings.ProjectFileExtension)))
        {
            var ext = PlanFileReader.GetExtension(filePath);
            // The file pattern alone is not relied on. A file is loaded only when its extension,
            // without the dot, equals the project extension ignoring case.
            if (String.Compare(EngineSettings.ProjectFileExtension, ext.TrimStart(new[] { '.' }), StringComparison.OrdinalIgnoreCase) != 0)
                continue;

            BasePlan plan = null;
            var planStarted = false;
            var allowFullRemount = false;

            try
            {
                plan = PlanLoader.Load(filePath);

                try
                {
                    // A plan process still alive from before is attached to its tracker, so its
                    // exit reaches startedPlan_Exited. Only when no process is found is the status
                    // database checked for a stale running state or a pending restart.
                    var startedProcess = PlanProcessFinder.FindPlanProcess(plan.ID, folderPath);

                    if (startedProcess != null)
                    {
                        LogFacade.LogWarnFormat("Found running process for plan {0}", plan.Name);

                        var planState = getStartedPlan(plan, folderPath);
                        planState.AttachProcess(startedProcess);
                    }
                    else
                    {
                        checkAccessRightsAllowed(plan, folderPath, defaultDatabaseFilePath, out allowFullRemount);
                    }
                }
                catch (Exception ex)
                {
                    LogFacade.LogError("Failed to get current state of plan", ex);
                }

                LogFacade.LogInfoFormat("Got plan {0} {1} with scheduler {2}, scheduling it", plan.Name, plan.ID, plan.Schedule.GetNextExecutionTime());

                // Old tasks for this plan and folder are replaced. RetryingTask stop-after timers
                // are kept, so a running process is still stopped on time.
                foreach (var schedulerTask in taskScheduler.GetTasks(folderPath, plan.ID))
                    if (!(schedulerTask is RetryingTask))
                        taskScheduler.DeleteTask(schedulerTask);

                createSchedulerTasks(folderPath, plan);


                // Missed-run replay. The window starts at the later of the last scheduler activity
                // and the plan file's modification time, and ends now. For example, with last
                // activity at 08:00, the plan saved at 09:00 and the time now 12:00, a task whose
                // next run after 09:00 is 10:00 counts as missed, while a run due at 08:30 falls
                // before the window.
                if (autoStart && plan.ForceMissedSchedule)
                {
                    var lastEnterDate = this.lastEnterDate;
                    var missedTaskLastEnterDate = ((IFileEntry)new FileEntry(filePath)).GetUtcModificationTime().ToLocalTime();

                    if (lastEnterDate < missedTaskLastEnterDate)
                        lastEnterDate = missedTaskLastEnterDate;

                    LogFacade.LogInfoFormat("Trying to handle missed backup task for {0}. entered:{1}, saved:{2}", plan.ToString(), missedTaskLastEnterDate.ToShortDateString(), missedTaskLastEnterDate.ToShortTimeString());
                    var allTasks = taskScheduler.GetTasks(folderPath, plan.ID);

                    var list = new List<BaseScheduledTask>();
                    // minPriority takes the priority of each matching task in turn, so it ends as
                    // that of the last match. The loop below triggers the first listed task with
                    // that priority and stops, so at most one missed run is replayed per plan.
                    var minPriority = Int32.MaxValue;
                    foreach (var task in allTasks)
                    {
                        if (task.GetNextExecutionTime(lastEnterDate) >= lastEnterDate &&
                            task.GetNextExecutionTime(lastEnterDate) < DateTime.Now)
                        {
                            list.Add(task);
                            minPriority = task.Priority;
                        }
                    }

                    foreach (var task in list)
                        if (task.Priority == minPriority)
                        {
                            LogFacade.LogInfoFormat("Found missed task on {0}", plan.ToString());
                            // The missed task goes through the normal dispatch, with its license
                            // check and run mode. planStarted then keeps the start below from also
                            // running.
                            taskScheduler_TaskTriggered(null, new SchedulerEventArgs(task));
                            planStarted = true;
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                LogFacade.LogError(String.Format("Failed to load plan from {0}", filePath), ex);
            }


            // A plan that was not replayed is started in Manual mode when the database showed
            // WaitingForRestart or its schedule is an enabled Forward schedule. It is skipped if
            // its tracker already reports a running process.
            if (plan != null && !planStarted)
                try
                {
                    var allowRemount = allowFullRemount;

                    if (plan.Schedule.RecurType == RecurType.Forward && plan.Schedule.Enabled)
                    {
                        LogFacade.LogInfoFormat("Full Remount allowed for plan {0} {1}", plan.Name, plan.ID);
                        allowRemount = true;
                    }


                    if (allowRemount)
                    {
                        var startedPlan = getStartedPlan(plan, folderPath);

                        if (!startedPlan.IsRunning)
                            tryStartPlan(plan, folderPath, PlanRunFlags.Manual);
                    }
                }
                catch (Exception ex)
                {
                    LogFacade.LogError(String.Format("Failed to start plan from {0}", filePath), ex);
                }
        }

        // Reached after every file has been handled, even when some failed to load. A watcher is
        // then added for the folder if it has none.
        EngineSettings.DefaultSettingsFolder = defaultSettingsPath;
        runPlanWatcher(folderPath);
    }

    /// <summary>
    /// Continuing the service starts the task scheduler. Errors are logged and rethrown, so the
    /// service control call fails.
    /// </summary>
    internal void ResumeService()
    {
        try
        {
            LogFacade.LogInfoFormat("Resuming TordaFen Scheduler...", new object[0]);
            taskScheduler.Start();
        }
        catch (Exception ex)
        {
            LogFacade.LogError("Failed to resume service", ex);
            throw;
        }
    }

    /// <summary>
    /// Only the task scheduler is stopped here; plan processes, watchers and the command channel
    /// are not touched.
    /// </summary>
    public void PauseService()
    {
        try
        {
            LogFacade.LogInfoFormat("Pausing TordaFen Scheduler...", new object[0]);
            taskScheduler.Stop();
        }
        catch (Exception ex)
        {
            LogFacade.LogError("Failed to pause service", ex);
            throw;
        }
    }
}
