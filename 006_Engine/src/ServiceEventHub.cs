/*
 * Relays between callers and one attached PlanMonitorBase. Attach stores the monitor in a static
 * field and registers forwarding handlers on it, which re-raise each of its notifications as this
 * class's static events with the original sender and arguments. The static request methods pass
 * straight through to the monitor's members, often under other names, and return its results. Only
 * ReportStatus, GetSubscriberName and GetStatus allow for a missing monitor; every other request
 * dereferences it, so Attach or one of its aliases must run first.
 */
using System;
using System.Collections.Generic;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.Status;
using TorbeRo.Backup.Engine.WindowsServer.BackupSubjects;

/// <summary>
/// Wraps one PlanFlag; PlanFlag, GetFlag and Flag all return the same value, which only the
/// constructor sets.
/// </summary>
public class PlanFlagChangedEventArgs : EventArgs
{
    private PlanFlag planFlag;

    public PlanFlagChangedEventArgs(PlanFlag planFlag)
    {
        this.PlanFlag = planFlag;
    }

    public PlanFlag PlanFlag
    {
        get { return planFlag; }
        private set { planFlag = value; }
    }

    public PlanFlag GetFlag() { return PlanFlag; }
    public PlanFlag Flag { get { return PlanFlag; } }
}

/// <summary>
/// Event recieved when new status is available
/// </summary>
public class PlanStatusChangedEventArgs : EventArgs
{
    private Guid planId;
    private string planFolder;

    public PlanStatusChangedEventArgs(Guid planID, string planFolder)
    {
        this.PlanId = planID;
        this.PlanFolder = planFolder;
    }

    public Guid PlanId
    {
        get { return planId; }
        private set { planId = value; }
    }

    public string PlanFolder
    {
        get { return planFolder; }
        private set { planFolder = value; }
    }
}

public static class ServiceEventHub
{
    /// <summary>
    /// Every request and every forwarded event goes through this one monitor; each Attach call
    /// replaces it.
    /// </summary>
    private static PlanMonitorBase _Planner;
    public static event EventHandler<PlanStatusChangedEventArgs> PlanStatusRefreshRequired;
    public static event EventHandler<PlanFlagChangedEventArgs> PlanFlagChanged;
    public static event EventHandler<MessageEventArgs> BackupFeatureInstallationFinished;
    public static event EventHandler<ItemListEventArgs> GetVolumesValidForBackupSubjectsFinished;
    public static event EventHandler<ErrorEventArgs2> GetEstimatedBackupSizeFinished;
    public static event EventHandler Disconnected;
    public static event EventHandler ServiceNotified;

    /// <summary>
    /// Does nothing when no monitor is attached, unlike ReportPlanFlag below.
    /// </summary>
    public static void ReportStatus(XmlStatus status)
    {
        if (_Planner != null)
        {
            _Planner.SaveStatus(status);
        }
    }

    public static void ReportPlanFlag(PlanFlag planFlag)
    {
        _Planner.SaveFlag(planFlag);
    }

    public static string GetPlanReport(string mcxUsername, string storeName, string planType, bool copyPlan, string planId)
    {
        return _Planner.CheckPathAccessible(mcxUsername, storeName, planType, copyPlan, planId);
    }

    public static string GetSubscriberName()
    {
        if (_Planner != null)
        {
            return _Planner.GetRunningAccount();
        }
        // string.Empty, not null, when nothing is attached.
        return string.Empty;
    }

    /// <summary>
    /// Registers seven forwarding handlers: six through AddErrorRaised overloads chosen by delegate
    /// type, and Planner_ServiceNotified through AddStopped. A second call stores the new monitor
    /// and registers on it; nothing is removed from the previous one.
    /// </summary>
    public static void Attach(PlanMonitorBase planner)
    {
        _Planner = planner;
        _Planner.AddErrorRaised(new EventHandler<PlanStatusChangedEventArgs>(Planner_PlanStatusRefreshRequired));
        _Planner.AddErrorRaised(new EventHandler<PlanFlagChangedEventArgs>(Planner_PlanFlagChanged));

        _Planner.AddErrorRaised(new EventHandler<MessageEventArgs>(Planner_BackupFeatureInstallationFinished));
        _Planner.AddErrorRaised(new EventHandler<ItemListEventArgs>(Planner_GetVolumesValidForBackupSubjectsFinished));
        _Planner.AddErrorRaised(new EventHandler<ErrorEventArgs2>(_Planner_GetEstimatedBackupSizeFinished));
        _Planner.AddErrorRaised(new EventHandler(Planner_Disconnected));
        _Planner.AddStopped(new EventHandler(Planner_ServiceNotified));
    }

    /// <summary>
    /// Each Planner_ handler re-raises its event only when it has a subscriber, passing the
    /// monitor's sender and arguments unchanged, so subscribers see the monitor as the sender.
    /// </summary>
    static void Planner_ServiceNotified(object sender, EventArgs e)
    {
        if (ServiceNotified != null) ServiceNotified(sender, e);
    }

    static void Planner_Disconnected(object sender, EventArgs e)
    {
        if (Disconnected != null) Disconnected(sender, e);
    }

    static void Planner_GetVolumesValidForBackupSubjectsFinished(object sender, ItemListEventArgs e)
    {
        if (GetVolumesValidForBackupSubjectsFinished != null) GetVolumesValidForBackupSubjectsFinished(sender, e);
    }

    static void _Planner_GetEstimatedBackupSizeFinished(object sender, ErrorEventArgs2 e)
    {
        if (GetEstimatedBackupSizeFinished != null) GetEstimatedBackupSizeFinished(sender, e);
    }

    static void Planner_BackupFeatureInstallationFinished(object sender, MessageEventArgs e)
    {
        if (BackupFeatureInstallationFinished != null) BackupFeatureInstallationFinished(sender, e);
    }

    static void Planner_PlanStatusRefreshRequired(object sender, PlanStatusChangedEventArgs e)
    {
        if (PlanStatusRefreshRequired != null) PlanStatusRefreshRequired(sender, e);
    }

    static void Planner_PlanFlagChanged(object sender, PlanFlagChangedEventArgs e)
    {
        if (PlanFlagChanged != null) PlanFlagChanged(sender, e);
    }

    /// <summary>
    /// Get backup plan status
    /// </summary>
    /// <param name="planID">Identifer of the plan</param>
    /// <param name="fileName">File name of the plan</param>
    /// <returns>Fetched plan status</returns>
    public static XmlStatus GetStatus(Guid planID, string fileName)
    {
        // Null when no monitor is attached, so callers must accept a null status.
        if (_Planner == null) return null;
        return _Planner.GetStatus(planID, fileName);
    }

    /// <summary>
    /// Forwards to GetRetryCount; with a WindowsServerClient attached, that call reaches the remote
    /// CreateWindowsServerInstance and returns the int it gives.
    /// </summary>
    public static int CreateWindowsServerInstance()
    {
        return _Planner.GetRetryCount();
    }

    public static void DestroyWindowsServerInstance(int id)
    {
        _Planner.SetPriority(id);
    }

    /// <summary>
    /// Returns nothing itself; with a WindowsServerClient attached, the service answers through the
    /// callback of the same name, which hands the result to the client's OnFileList, and
    /// GetEstimatedBackupSize's to OnError.
    /// </summary>
    public static void GetVolumesValidForBackupSubjects(int id, BackupSubjectBase[] backupSubjects)
    {
        _Planner.SetSubjects(id, backupSubjects);
    }

    public static void GetEstimatedBackupSize(int id, BackupSubjectBase[] backupSubjects)
    {
        _Planner.RemoveSubjects(id, backupSubjects);
    }

    /// <summary>
    /// Returns nothing; with a WindowsServerClient attached, the outcome comes back through its
    /// BackupFeatureInstallationFinished callback, which handles it on a pool thread.
    /// </summary>
    public static void RunBackupFeatureInstallation(int id)
    {
        _Planner.SetThreadCount(id);
    }

    public static void CheckForBackupFeature(int id)
    {
        _Planner.DisablePlan(id);
    }

    /// <summary>
    /// Creates new VC instance.
    /// </summary>
    /// <returns>VC instance Id.</returns>
    public static int CreateVMInstance(string host, string user, string pass)
    {
        // Passes host, user and pass unchanged; the id returned is the one the methods below take
        // as id or vcInstanceId.
        return _Planner.CreatePlan(host, user, pass);
    }

    /// <summary>
    /// Destroys VC instance.
    /// </summary>
    /// <param name="id"></param>
    public static void DestroyVMInstance(int id)
    {
        _Planner.DeletePlan(id);
    }

    /// <summary>
    /// Gets list of ESX hosts managed by VC instance.
    /// </summary>
    /// <param name="id">VC instance Id.</param>
    public static List<LabelHolder> GetHosts(int id)
    {
        return _Planner.GetPlanInfos(id);
    }

    public static List<TagHolder> GetVirtualMachines(int vcInstanceId, string hostIP)
    {
        return _Planner.GetPlanFileEntries(vcInstanceId, hostIP);
    }

    public static int GetSocketCount(int vcInstanceId, string hostIP)
    {
        return _Planner.FindPlanId(vcInstanceId, hostIP);
    }

    /// <summary>
    /// Gets list of ESX host datastores.
    /// </summary>
    /// <param name="vcInstanceId">VC instance Id.</param>
    /// <param name="hostIP">ESX host IP address.</param>
    public static List<TextHolder> GetDatastores(int vcInstanceId, string hostIP)
    {
        return _Planner.GetPlanRecords(vcInstanceId, hostIP);
    }

    public static bool IsVCenter(int wsInstanceId)
    {
        return _Planner.IsPlanEnabled(wsInstanceId);
    }

    /// <summary>
    /// SetMonitor and Register are other names for Attach and behave the same.
    /// </summary>
    public static void SetMonitor(PlanMonitorBase planner) { Attach(planner); }

    /// <summary>
    /// Subscribes to PlanFlagChanged; this class has no matching method to remove the handler,
    /// though PlanFlagChanged -= still works.
    /// </summary>
    public static void AddPlanRequestHandler(EventHandler<PlanFlagChangedEventArgs> handler) { PlanFlagChanged += handler; }

    public static void Register(PlanMonitorBase planner) { Attach(planner); }

    /// <summary>
    /// MessageReceived, ValidVolumesReceived and EstimatedSizeReceived have no handler lists of
    /// their own: their accessors add to and remove from the matching Finished event, so handlers
    /// added under either name share one invocation list.
    /// </summary>
    public static event EventHandler<MessageEventArgs> MessageReceived { add { BackupFeatureInstallationFinished += value; } remove { BackupFeatureInstallationFinished -= value; } }

    public static event EventHandler<ItemListEventArgs> ValidVolumesReceived { add { GetVolumesValidForBackupSubjectsFinished += value; } remove { GetVolumesValidForBackupSubjectsFinished -= value; } }

    public static event EventHandler<ErrorEventArgs2> EstimatedSizeReceived { add { GetEstimatedBackupSizeFinished += value; } remove { GetEstimatedBackupSizeFinished -= value; } }
}
