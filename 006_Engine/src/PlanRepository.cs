/*
 * Keeps an in-memory list of plans, loaded on first use from the plan XML files in the engine
 * settings folder, and keeps that list in step with the disk and with listeners. GetPlans fills
 * the list through ReloadPlans when it is empty, and lookups, copy naming and host counting all
 * read it. Saving writes a file and deleting removes files. A file watcher over the settings
 * folder turns created, changed and deleted plan files into Added, Changed and Removed actions.
 * InvokePlanChanged applies each action to the list before raising the shared plan-changed event.
 * Status updates from the service hub arrive through DalOnStatusChanged and are passed on by
 * NotifyStatusChanged, while Shutdown stops the watcher and drops the list.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Threading;
using TorbeRo.Base;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.Plan.VM;
using TorbeRo.Backup.Engine.PlanHistory;
using TorbeRo.Backup.Engine.Status;
using TorbeRo.Backup.Engine.Utils;
using TorbeRo.Backup.Engine.Properties;
using File = System.IO.File;
using TorbeRo.Client;

/// <summary>
/// Provides method to manage plans
/// </summary>
public static class PlanRepository
{
    /// <summary>
    /// plans
    /// </summary>
    private static List<BasePlan> plans = null;

    /// <summary>
    /// lock
    /// </summary>
    private static object lockObj = new object();

    /// <summary>
    /// Created by InitWatcher on first need. DeletePlan pauses it while deleting files and then
    /// puts back its previous Watching value.
    /// </summary>
    private static FileChangeWatcher watcher;

    /// <summary>
    /// Handlers raised after a plan has been taken out of the list for a Removed action. They are
    /// subscribed through the AddPlanChanged overload that takes PayloadEventArgs.
    /// </summary>
    private static EventHandler<PayloadEventArgs<BasePlan>> onPlanRemoved;
    /// <summary>
    /// AddPlanChanged
    /// </summary>
    public static void AddPlanChanged(EventHandler<PayloadEventArgs<BasePlan>> f)
    {
        // Lock-free subscribe: the handler is combined into the value just read and published only
        // if the field still holds that value. If another thread swapped it first, CompareExchange
        // returns the newer delegate and the loop retries from it.
        EventHandler<PayloadEventArgs<BasePlan>> temp = PlanRepository.onPlanRemoved;
        EventHandler<PayloadEventArgs<BasePlan>> prev;
        do
        {
            prev = temp;
            EventHandler<PayloadEventArgs<BasePlan>> newEvent = (EventHandler<PayloadEventArgs<BasePlan>>)System.Delegate.Combine(prev, f);
            temp = System.Threading.Interlocked.CompareExchange<EventHandler<PayloadEventArgs<BasePlan>>>(ref PlanRepository.onPlanRemoved, newEvent, prev);
        } while ((object)temp != (object)prev);
    }

    public static void RemovePlanChanged(EventHandler<PayloadEventArgs<BasePlan>> f)
    {
        EventHandler<PayloadEventArgs<BasePlan>> temp = PlanRepository.onPlanRemoved;
        EventHandler<PayloadEventArgs<BasePlan>> prev;
        do
        {
            prev = temp;
            // Delegate.Remove returns the chain unchanged when f is not in it, and null when f was
            // the last handler. A null field makes the raise sites skip the event.
            EventHandler<PayloadEventArgs<BasePlan>> newEvent = (EventHandler<PayloadEventArgs<BasePlan>>)System.Delegate.Remove(prev, f);
            temp = System.Threading.Interlocked.CompareExchange<EventHandler<PayloadEventArgs<BasePlan>>>(ref PlanRepository.onPlanRemoved, newEvent, prev);
        } while ((object)temp != (object)prev);
    }

    /// <summary>
    /// GetConfigFiles
    /// </summary>
    private static string[] GetConfigFiles()
    {
        // Returns bare file names without folder or extension. ReloadPlans treats these names as
        // plan IDs and formats them back into full paths.
        List<string> ret = new List<string>();
        string[] planFiles = GetPlanFilePaths();
        foreach (string p in planFiles)
        {
            ret.Add(Path.GetFileNameWithoutExtension(p));
        }
        return ret.ToArray();
    }

    /// <summary>
    /// GetPlanFilePaths
    /// </summary>
    public static string[] GetPlanFilePaths()
    {
        Log2.Debug3("PlanManager.GetPlanFiles");
        List<string> ret = new List<string>();
        // A missing settings folder yields an empty array rather than an error.
        if (Directory.Exists(EngineSettings.DefaultSettingsFolder))
        {
            // The search pattern can also match longer extensions, so each result is checked again
            // below against the exact plan extension, ignoring case and the leading dot.
            string[] files = Directory.GetFiles(EngineSettings.DefaultSettingsFolder, String.Format(Resources.SystemFilePathFilter, EngineSettings.ProjectFileExtension));
            foreach (string s in files)
            {
                if (String.Compare(Path.GetExtension(s).TrimStart('.'), EngineSettings.ProjectFileExtension, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    ret.Add(s);
                }
            }
        }
        return ret.ToArray();
    }

    /// <summary>
    /// GetPlanFilePath
    /// </summary>
    public static string GetPlanFilePath(BasePlan plan)
    {
        // Builds the path from the settings folder, plan ID and plan extension. ReloadPlans and
        // ReloadPlan build the path with the same format, so all three agree on where a plan's
        // file lives.
        return String.Format(Resources.SystemPlanPath, EngineSettings.DefaultSettingsFolder, plan.ID,
                             EngineSettings.ProjectFileExtension);
    }

    /// <summary>
    /// GetNewPlanFilePath
    /// </summary>
    public static string GetNewPlanFilePath()
    {
        return GetLogFilePath(Resources.NewPlanFileName);
    }

    /// <summary>
    /// GetSavePlanPath
    /// </summary>
    public static string GetSavePlanPath(BasePlan plan)
    {
        // Restore plans whose DeletePlan setting is anything but Never share the single new-plan
        // file name instead of a file named after their ID.
        if (plan is RestorePlan && ((RestorePlan)plan).DeletePlan != TorbeRo.Backup.Engine.Plan.DeletePlan.Never)
        {
            return GetNewPlanFilePath();
        }
        return GetLogFilePath(plan.ID.ToString());
    }
    /// <summary>
    /// GetLogFilePath
    /// </summary>
    public static string GetLogFilePath(string fileName)
    {
        return String.Format(Resources.SystemLogFilePath, EngineSettings.DefaultSettingsFolder, fileName,
                             EngineSettings.LogFileExtension);
    }
    /// <summary>
    /// FindPlanById
    /// </summary>
    public static BasePlan FindPlanById(Guid id)
    {
        // Lookups go through GetPlans, so the first call can trigger a full load from disk. The
        // first match in list order is returned, or null when none matches.
        foreach (BasePlan plan in GetPlans())
        {
            if (plan.ID == id)
                return plan;
        }
        return null;
    }
    /// <summary>
    /// FindPlanByName
    /// </summary>
    public static BasePlan FindPlanByName(string name)
    {
        foreach (BasePlan plan in GetPlans())
        {
            // The name match ignores case, unlike CreateCopyName, which compares names exactly.
            if (String.Compare(plan.Name, name, true) == 0)
                return plan;
        }
        return null;
    }

    /// <summary>
    /// SavePlan
    /// </summary>
    public static void SavePlan(BasePlan plan)
    {
        Log2.InfoFormat4("PlanManager.AddPlan", plan.ToString());
        // The folder is created before writing, so saving works on a fresh install with no
        // settings folder yet.
        DirectoryInfo di = new DirectoryInfo(EngineSettings.DefaultSettingsFolder);
        if (!di.Exists)
        {
            di.Create();
        }
        // Only writes the file and leaves the cached list alone. The list picks the change up
        // through the watcher's Created or Changed handling, or on the next reload.
        plan.ToXml(GetPlanFilePath(plan));

        // Only backup plans of type Plan that are not cloud backup plans register drive mappings.
        if (plan is Plan && !(plan is BaseCloudBackupPlan))
        {
            Log2.Debug3("PlanManager.AddPlan register backup folders for performance optimization");

            try
            {
                Dictionary<string, string> foldersLocations = new Dictionary<string, string>();


                foreach (PlanItem item in ((Plan)plan).Items)
                {
                    string driveLetter = DrivePathResolver.GetDriveRoot(item.Path);
                    // Only single-letter drive roots on network drives are kept, one entry per
                    // letter. The first item on a given letter wins, and later items on the same
                    // drive fail the ContainsKey test. For example, items on one mapped drive and
                    // one local drive give a single entry for the mapped letter.
                    if (
                            !String.IsNullOrEmpty(driveLetter)
                        && driveLetter.Length == 1
                        && !foldersLocations.ContainsKey(driveLetter)
                        && DrivePathResolver.IsNetworkDrive(item.Path)
                        )
                    {
                        // The value stored is what the drive letter followed by a colon resolves
                        // to as a mapped path.
                        foldersLocations[driveLetter] = DrivePathResolver.ResolveMappedPath(
                            string.Format(@"{0}:", driveLetter));
                    }
                }

                if (foldersLocations.Count > 0)
                {
                    TorbeRo.Backup.Engine.PlanHistory.SqliteDatabaseAccessor.BaseDatabaseUtil.SetFoldersLocations(foldersLocations);
                }

            }
            catch (Exception ex)
            {
                // A failed registration is logged and not rethrown, and the plan file written
                // above stays in place.
                Log2.Error2("PlanManager.AddPlan registration backup folders failed", ex);
            }
        }


    }

    /// <summary>
    /// Loads a plan from the specific folder
    /// </summary>
    public static BasePlan LoadPlanFromFolder(string configPath, Guid planID)
    {
        // The file name is the plan ID, a dot and the plan extension, joined to the given folder.
        string configFilePath = Path.Combine(configPath, string.Concat(planID, ".", EngineSettings.ProjectFileExtension));
        return LoadPlan(configFilePath);
    }

    /// <summary>
    /// LoadPlan
    /// </summary>
    public static BasePlan LoadPlan(string configFilePath)
    {
        string xmlFileName = string.Empty;

        // Tries three candidates in order. The first is the path as given. The second is the
        // settings folder with the path appended as plain string concatenation, with no separator
        // inserted. The third is that same string plus DotDelim and the plan extension, so a bare
        // plan ID can be passed.
        if (File.Exists(configFilePath))
            xmlFileName = configFilePath;
        else if (File.Exists(EngineSettings.DefaultSettingsFolder + configFilePath))
            xmlFileName = EngineSettings.DefaultSettingsFolder + configFilePath;
        else if (File.Exists(EngineSettings.DefaultSettingsFolder + configFilePath + Resources.DotDelim + EngineSettings.ProjectFileExtension))
            xmlFileName = EngineSettings.DefaultSettingsFolder + configFilePath + Resources.DotDelim + EngineSettings.ProjectFileExtension;

        if (string.IsNullOrEmpty(xmlFileName))
        {
            Log2.DebugFormat5(Resources.ErrPlanNotFound, configFilePath);
            // When no candidate exists the method throws instead of returning null.
            throw new FileNotFoundException(String.Format(TorbeRo.Backup.Engine.Properties.Resources.errPlanNotFound, configFilePath));
        }

        BasePlan plan = BasePlan.FromXml(xmlFileName);

        return plan;
    }

    /// <summary>
    /// LoadPlanFromXml
    /// </summary>
    public static BasePlan LoadPlanFromXml(string configText)
    {
        // Parses plan XML from a string. No file is read and the cached list is not touched.
        BasePlan plan = BasePlan.FromXmlString(configText);

        return plan;
    }

    /// <summary>
    /// DeletePlan
    /// </summary>
    public static void DeletePlan(BasePlan plan)
    {
        // Stays false when there is no watcher, and the finally block below only restores it when
        // a watcher exists.
        bool prevState = false;

        if (watcher != null)
        {
            prevState = watcher.Watching;
            // Paused so that deleting the plan's own files does not come back through
            // watcher_FileChanged as a second Removed action while this one runs.
            watcher.Watching = false;
        }

        try
        {
            Log2.InfoFormat4("PlanManager.DeletePlan", plan.ToString());

            // The plan is stopped, and any import job is cancelled, before its files are removed.
            plan.Stop();

            if (plan is Plan)
            {
                if (((Plan)plan).ImportSettings != null)
                {
                    ((Plan)plan).CancelImportJob();
                }
            }

            List<string> fileNames = new List<string>();
            fileNames.Add(GetPlanFilePath(plan));
            // The save path and the status file beside it. For restore plans with deletion
            // enabled, this is the shared new-plan file.
            fileNames.Add(GetSavePlanPath(plan));
            fileNames.Add(GetSavePlanPath(plan) + Resources.StatusFileExtension);

            foreach (string fileName in fileNames)
            {
                // Each delete is attempted separately: a failure is logged and the remaining files
                // are still tried.
                try
                {
                    if (File.Exists(fileName))
                        File.Delete(fileName);
                }
                catch (Exception ex)
                {
                    Log2.Error2(Resources.ErrDeleteFileFailed, ex);
                }
            }

            // Runs after the files are gone. It removes the plan from the cache and raises the
            // removed and plan-changed events.
            InvokePlanChanged(plan, EnumPlanAction.Removed);

        }
        catch (Exception e)
        {
            Log2.Error2(Resources.ErrDeletePlanFailed, e);
            // The error is rethrown after logging, and the finally block still restores the
            // watcher.
            throw;
        }
        finally
        {
            if (watcher != null)
            {
                // Restores the previous state rather than forcing it on, so a watcher that was off
                // stays off.
                watcher.Watching = prevState;
            }
        }
    }

    /// <summary>
    /// ResetPlanCache
    /// </summary>
    public static void ResetPlanCache()
    {
        // Drops the cache without taking the lock and without raising Removed events. The next
        // GetPlans reloads from disk.
        plans = null;
    }

    /// <summary>
    /// ReloadPlans
    /// </summary>
    public static void ReloadPlans()
    {
        lock (lockObj)
        {
            Log2.Info3("PlanManager.LoadPlans");

            if (plans == null)
            {
                plans = new List<BasePlan>();
            }
            else
            {
                // Existing plans are removed one by one through InvokePlanChanged so that
                // listeners get a Removed event for each. The loop runs over a copy because each
                // call removes its plan from the list being iterated.
                foreach (BasePlan o in plans.ToArray())
                {
                    InvokePlanChanged(o, EnumPlanAction.Removed);
                }
                plans.Clear();
            }

            string[] planIds = GetConfigFiles();
            List<BasePlan> newPlans = new List<BasePlan>();
            // A file that fails to parse is logged and skipped, and the other plans still load.
            foreach (string planId in planIds)
            {
                string fileName = String.Format(Resources.SystemPlanPath, EngineSettings.DefaultSettingsFolder, planId,
                    EngineSettings.ProjectFileExtension);
                try
                {
                    BasePlan plan = BasePlan.FromXml(fileName);
                    // Status is refreshed before any listener sees the plan.
                    plan.RefreshStatus();
                    newPlans.Add(plan);
                }
                catch (Exception ex)
                {
                    Log2.Error2(String.Format(Resources.ErrLoadPlanFileFailedFormat, planId), ex);
                }
            }
            // Sorting before adding leaves the cached list in name order, because each Added
            // action appends. A second file carrying an ID already added is logged and skipped by
            // InvokePlanChanged.
            newPlans.Sort(ComparePlans);
            foreach (BasePlan plan in newPlans)
            {
                InvokePlanChanged(plan, EnumPlanAction.Added);
            }
        }
    }

    /// <summary>
    /// ReloadPlan
    /// </summary>
    public static BasePlan ReloadPlan(BasePlan plan)
    {
        Log2.InfoFormat4("PlanManager.RefreshPlan", plan.Name);

        lock (lockObj)
        {
            // With no cache, a full reload already reads this plan's file. The method then returns
            // the freshly loaded instance, or null if the file was missing or failed to parse.
            if (plans == null)
            {
                ReloadPlans();
                return FindPlanById(plan.ID);
            }

            // The old instance leaves the list before the read, and if the read fails it stays out
            // and null is returned. The new instance is appended without sorting, and no
            // plan-changed event is raised.
            plans.Remove(plan);
            string fileName = String.Format(Resources.SystemPlanPath, EngineSettings.DefaultSettingsFolder, plan.ID,
                EngineSettings.ProjectFileExtension);
            try
            {
                BasePlan newPlan = BasePlan.FromXml(fileName);
                plans.Add(newPlan);
                return newPlan;
            }
            catch (Exception ex)
            {
                Log2.Error2(String.Format(Resources.ErrLoadPlanFileFailedFormat, plan), ex);
            }

            return null;
        }
    }

    /// <summary>
    /// GetPlans
    /// </summary>
    public static IList<BasePlan> GetPlans()
    {
        // The lock lets only one thread run the first load. The caller gets the shared list
        // itself, not a copy; AllPlans is the copying variant.
        lock (lockObj)
        {
            if (plans == null)
            {
                ReloadPlans();
            }
        }

        return plans;
    }

    /// <summary>
    /// The backup plans (of type Plan) among the loaded plans, without restore and other plans;
    /// a copy.
    /// </summary>
    public static IList<Plan> AllPlans
    {
        get
        {
            var backupPlans = new List<Plan>();
            foreach (BasePlan plan in GetPlans())
            {
                if (plan is Plan)
                    backupPlans.Add((Plan)plan);
            }
            return backupPlans;
        }
    }

    /// <summary>
    /// ContainsPlan
    /// </summary>
    public static bool ContainsPlan(Guid planId)
    {
        // Matches by ID only and can trigger the first load, like the other lookups.
        foreach (BasePlan p in GetPlans())
        {
            if (p.ID.Equals(planId))
                return true;
        }
        return false;
    }

    /// <summary>
    /// SetWatchingEnabled
    /// </summary>
    public static void SetWatchingEnabled(bool enabled)
    {
        // Creates the watcher first if needed, so this works before Initialize has run.
        InitWatcher();
        watcher.Watching = enabled;
    }

    /// <summary>
    /// Shared plan-changed handlers. InvokePlanChanged raises them last, with a null sender, for
    /// every action it actually applied.
    /// </summary>
    private static EventHandler<PlanEventArgs> onPlanChanged;
    /// <summary>
    /// AddPlanChanged
    /// </summary>
    public static void AddPlanChanged(EventHandler<PlanEventArgs> f)
    {
        EventHandler<PlanEventArgs> temp = PlanRepository.onPlanChanged;
        EventHandler<PlanEventArgs> prev;
        do
        {
            prev = temp;
            EventHandler<PlanEventArgs> newEvent = (EventHandler<PlanEventArgs>)System.Delegate.Combine(prev, f);
            temp = System.Threading.Interlocked.CompareExchange<EventHandler<PlanEventArgs>>(ref PlanRepository.onPlanChanged, newEvent, prev);
        } while ((object)temp != (object)prev);
    }

    public static void RemovePlanChanged(EventHandler<PlanEventArgs> f)
    {
        EventHandler<PlanEventArgs> temp = PlanRepository.onPlanChanged;
        EventHandler<PlanEventArgs> prev;
        do
        {
            prev = temp;
            EventHandler<PlanEventArgs> newEvent = (EventHandler<PlanEventArgs>)System.Delegate.Remove(prev, f);
            temp = System.Threading.Interlocked.CompareExchange<EventHandler<PlanEventArgs>>(ref PlanRepository.onPlanChanged, newEvent, prev);
        } while ((object)temp != (object)prev);
    }

    /// <summary>
    /// NotifyStatusChanged
    /// </summary>
    public static void NotifyStatusChanged(BasePlan plan, CopyStatus status)
    {
        // Repository-wide handlers run first with a null sender, then the plan's own status
        // notification.
        if (onPlanStatusChanged != null)
        {
            onPlanStatusChanged(null, new PlanCopyEventArgs(plan, status));
        }

        plan.OnStatusChanged(status);
    }

    /// <summary>
    /// Status handlers. They are raised only from NotifyStatusChanged.
    /// </summary>
    private static EventHandler<PlanCopyEventArgs> onPlanStatusChanged;
    /// <summary>
    /// AddPlanChanged
    /// </summary>
    public static void AddPlanChanged(EventHandler<PlanCopyEventArgs> f)
    {
        EventHandler<PlanCopyEventArgs> temp = PlanRepository.onPlanStatusChanged;
        EventHandler<PlanCopyEventArgs> prev;
        do
        {
            prev = temp;
            EventHandler<PlanCopyEventArgs> newEvent = (EventHandler<PlanCopyEventArgs>)System.Delegate.Combine(prev, f);
            temp = System.Threading.Interlocked.CompareExchange<EventHandler<PlanCopyEventArgs>>(ref PlanRepository.onPlanStatusChanged, newEvent, prev);
        } while ((object)temp != (object)prev);
    }

    public static void RemovePlanChanged(EventHandler<PlanCopyEventArgs> f)
    {
        EventHandler<PlanCopyEventArgs> temp = PlanRepository.onPlanStatusChanged;
        EventHandler<PlanCopyEventArgs> prev;
        do
        {
            prev = temp;
            EventHandler<PlanCopyEventArgs> newEvent = (EventHandler<PlanCopyEventArgs>)System.Delegate.Remove(prev, f);
            temp = System.Threading.Interlocked.CompareExchange<EventHandler<PlanCopyEventArgs>>(ref PlanRepository.onPlanStatusChanged, newEvent, prev);
        } while ((object)temp != (object)prev);
    }

    public static string CreateCopyName(BasePlan plan)
    {
        string name = string.Empty;
        // Tries suffix numbers from 2 upward and returns the first formatted name that no loaded
        // plan has, using a case-sensitive compare. For example, if the names formatted with 2 and
        // 3 are taken, the result is the name formatted with 4.
        for (int i = 2; i < int.MaxValue; ++i)
        {
            name = string.Format(Resources.MergedPlanNameFormat, plan.Name, i);
            bool invalidName = false;
            foreach (BasePlan p in PlanRepository.GetPlans())
            {
                if (String.Compare(p.Name, name) == 0)
                {
                    invalidName = true;
                    break;
                }
            }

            if (!invalidName)
            {
                break;
            }
        }

        return name;
    }

    /// <summary>
    /// InvokePlanChanged
    /// </summary>
    private static void InvokePlanChanged(BasePlan plan, EnumPlanAction ea)
    {
        // A null plan is logged and no event is raised.
        if (plan == null)
        {
            Log2.Error3(Resources.ErrPlanNullWhenRefreshing);
            return;
        }

        switch (ea)
        {
            // The list entry is left as it is; the plan's own handler runs and then the shared
            // event.
            case EnumPlanAction.Changed:
                Log2.InfoFormat4("PlanManager.InvokePlanChanged Changed", plan.ToString());
                plan.OnChanged(EnumPlanAction.Changed);
                break;
            case EnumPlanAction.Removed:
                Log2.InfoFormat4("PlanManager.InvokePlanChanged Removed", plan.ToString());

                // Removed only applies to a plan whose ID is in the list. Otherwise the action is
                // logged and no event is raised.
                if (FindPlanById(plan.ID) == null)
                {
                    Log2.ErrorFormat5(Resources.ErrPlanNotFoundDelete, plan.ToString());
                    return;
                }

                lock (lockObj)
                {
                    plans.Remove(plan);
                }
                // Order after removal: the plan's own handler, then the removed handlers, then the
                // shared plan-changed event below.
                plan.OnChanged(EnumPlanAction.Removed);
                if (onPlanRemoved != null)
                {
                    onPlanRemoved(null, new PayloadEventArgs<BasePlan>(plan));
                }
                break;
            case EnumPlanAction.Added:
                Log2.InfoFormat4("PlanManager.InvokePlanChanged Added", plan.ToString());

                // The duplicate-ID check blocks double adds, for example a watcher Created event
                // for a plan that a reload already added.
                if (FindPlanById(plan.ID) == null)
                {
                    lock (lockObj)
                    {
                        plans.Add(plan);
                    }
                }
                else
                {
                    Log2.ErrorFormat5(Resources.ErrPlanAlreadyPresent, plan.ToString());
                    return;
                }
                break;
        }
        // Reached only when the action was applied; the early returns above skip the shared event.
        if (PlanRepository.onPlanChanged != null)
        {
            PlanEventArgs args = new PlanEventArgs(ea, plan);
            PlanRepository.onPlanChanged(null, args);
        }
    }

    private static void watcher_FileChanged(object sender, FileSystemEventArgs e)
    {
        try
        {
            // The plan ID is the file name up to the first dot. A name with no dot, or a prefix
            // that is not a GUID, throws, and the catch below logs it and drops the event.
            Guid planId = new Guid(e.Name.Substring(0, e.Name.IndexOf('.')));
            BasePlan plan = FindPlanById(planId);
            EnumPlanAction ea;
            switch (e.ChangeType)
            {
                case WatcherChangeTypes.Changed:
                    ea = EnumPlanAction.Changed;

                    // For a changed file, the new contents are read and copied into the cached
                    // instance, so existing references see the update. If the plan is not cached,
                    // plan stays null and nothing is raised.
                    BasePlan plan2 = LoadPlan(e.FullPath);
                    if (plan2 != null && plan != null)
                        plan2.CopyTo(plan);
                    break;
                case WatcherChangeTypes.Deleted:
                    // A deleted file only leads to an action when its plan is in the cache.
                    ea = EnumPlanAction.Removed;
                    break;
                case WatcherChangeTypes.Created:
                    ea = EnumPlanAction.Added;

                    // A created file is loaded as a fresh instance. InvokePlanChanged ignores it
                    // if its ID is already in the list.
                    plan = LoadPlan(e.FullPath);
                    break;
                default:
                    Log2.ErrorFormat4(Resources.ErrWrongConfigWatcherChangeType, e.ChangeType, plan);
                    return;
            }
            if (plan != null)
            {
                Log2.DebugFormat4(Resources.SuccessWrongConfigWatcherChangeType, e.ChangeType.ToString(), plan.Name);
                InvokePlanChanged(plan, ea);
            }
        }
        catch (Exception ex)
        {
            Log2.Error2(Resources.ErrWrongConfigWatcherChangeTypeGeneric, ex);
        }
    }

    private static void RefreshPlansStatus()
    {
        foreach (BasePlan plan in GetPlans())
        {
            plan.RefreshStatus();
        }
    }

    /// <summary>
    /// Attaches the monitor to the service hub, subscribes to status refresh requests and creates
    /// the file watcher. The watcher's Watching flag is set separately through SetWatchingEnabled.
    /// </summary>
    public static void Initialize(PlanMonitorBase monitor)
    {
        ServiceEventHub.Attach(monitor);
        ServiceEventHub.PlanStatusRefreshRequired += new EventHandler<PlanStatusChangedEventArgs>(DalOnStatusChanged);
        InitWatcher();
    }

    /// <summary>
    /// Creates the watcher once, for plan files in the settings folder, with every event kind
    /// routed to watcher_FileChanged. Later calls do nothing while a watcher exists.
    /// </summary>
    private static void InitWatcher()
    {
        if (watcher == null)
        {
            Log2.Debug3(Resources.TraceCreateWatcher);

            watcher = new FileChangeWatcher(EngineSettings.DefaultSettingsFolder,
                                           String.Format(Resources.SystemFilePathFilter, EngineSettings.ProjectFileExtension),
                                           FileChangeWatcher.WatchEvents.All);

            watcher.AddChangeHandler(new FileSystemEventHandler(watcher_FileChanged));
        }
    }

    public static void Shutdown()
    {

        if (watcher != null)
        {
            watcher.Stop();
            // A new delegate over the same static method compares equal to the one that was added,
            // so this removes the registered handler.
            watcher.RemoveChangeHandler(new FileSystemEventHandler(watcher_FileChanged));

            watcher = null;
        }

        // The cache is dropped, so a later GetPlans reloads from disk.
        plans = null;
    }

    private static void DalOnStatusChanged(object sender, PlanStatusChangedEventArgs e)
    {
        try
        {
            // Status events for plans that are not in the cache are ignored.
            BasePlan plan = PlanRepository.FindPlanById(e.PlanId);
            if (plan != null)
            {
                // The status is read from the hub by plan ID and folder. A null result is logged
                // and leaves the plan unchanged.
                XmlStatus xmlStatus = ServiceEventHub.GetStatus(e.PlanId, e.PlanFolder);
                if (xmlStatus == null)
                {
                    Log2.InfoFormat4(Resources.ErrNullStatus, e.PlanId);
                    return;
                }
                // The status is stored on the plan before listeners are notified, so handlers
                // reading plan.Status see the new value.
                plan.Status = xmlStatus;

                NotifyStatusChanged(plan, xmlStatus);
            }
        }
        catch (OutOfMemoryException)
        {
            // Out-of-memory is logged with the process's peak paged memory and not rethrown. If
            // even that lookup fails, a fatal entry is logged instead.
            try
            {
                System.Diagnostics.Process process = System.Diagnostics.Process.GetCurrentProcess();
                Log2.ErrorFormat5(Resources.ErrOutOfMemory, BackupConvert.FormatByteSize(process.PeakPagedMemorySize64));
            }
            catch
            {
                Log2.FatalFormat3(Resources.ErrCantRetriveProcInfo, new object[0]);
            }
        }
        catch (Exception ex)
        {
            Log2.Error2(Resources.ErrChangingPlanStatus, ex);

        }

    }

    /// <summary>
    /// CountDatabases
    /// </summary>
    public static int CountDatabases()
    {
        // Called with no new host and no plan to exclude.
        return CountDatabasesForHost(string.Empty, null);
    }

    /// <summary>
    /// CountDatabasesForHost
    /// </summary>
    public static int CountDatabasesForHost(string newPlanHostNameWithPort, BackupVirtualMachinesPlan excludePlan)
    {
        // Collects distinct host names: the new plan's host with its port removed, plus the host
        // of each loaded VM backup plan other than excludePlan. DeleteOlderVersions then runs once
        // per distinct host and the results are summed. For example, two plans on one host and one
        // plan on another give two calls.
        HashSet<string> allHostNames = new HashSet<string>();

        if (!string.IsNullOrEmpty(newPlanHostNameWithPort))
        {
            allHostNames.Add(BackupVirtualMachinesPlan.GetHostNameWithoutPort(newPlanHostNameWithPort));
        }

        foreach (var plan in PlanRepository.GetPlans())
        {
            if (plan != excludePlan && plan is BackupVirtualMachinesPlan)
            {
                allHostNames.Add(((BackupVirtualMachinesPlan)plan).HostNameOnly);
            }
        }

        int removedPlansNumber = 0;
        foreach (var hostString in allHostNames)
        {
            removedPlansNumber += TorbeRo.Backup.Engine.PlanHistory.SqliteDatabaseAccessor.BaseDatabaseUtil.DeleteOlderVersions(hostString);
        }

        return removedPlansNumber;
    }

    /// <summary>
    /// Culture-sensitive, case-sensitive name order used to sort reloaded plans. String.Compare
    /// puts a null name before any other name.
    /// </summary>
    private static int ComparePlans(BasePlan o1, BasePlan o2)
    {
        return String.Compare(o1.Name, o2.Name);
    }

    // The console's names for the members above.
    public static void A(PlanMonitorBase monitor) { Initialize(monitor); }
    public static void B(BasePlan plan) { SavePlan(plan); }
    public static void C() { ReloadPlans(); }
    public static void AddPlan(BasePlan plan) { SavePlan(plan); }
    public static void UpdatePlan(BasePlan plan) { SavePlan(plan); }
    public static void Save(BasePlan plan) { SavePlan(plan); }
    // The names the console's dialogs call.
    public static string GetCopyName(BasePlan plan) => CreateCopyName(plan);
    public static int GetAvailableModules() => CountDatabases();
    public static void InvokeOnUpdated(bool reload) => ReloadPlans();
    public static BasePlan GetByGuid(Guid id) => FindPlanById(id);
    public static void SetPlansLockedEx(bool enabled) => SetWatchingEnabled(enabled);
    public static void LoadAllPlans() => ReloadPlans();
    public static BasePlan Load(string configFilePath) { return LoadPlan(configFilePath); }

    public static BasePlan Load(string configPath, Guid planID) { return LoadPlanFromFolder(configPath, planID); }

    /// <summary>
    /// Subscribes through the PlanEventArgs overloads, so handlers here receive the shared
    /// plan-changed event.
    /// </summary>
    public static event EventHandler<PlanEventArgs> PlanChanged { add { AddPlanChanged(value); } remove { RemovePlanChanged(value); } }

    public static void Load() { ReloadPlans(); }

    public static void SetLogger(PlanMonitorBase monitor) { Initialize(monitor); }
}
