/*
 * Gives derived monitors a shared front for reading and saving plan status and flags, checking
 * paths and reporting the service account, and passes their notifications on as events. Each call
 * to the monitor from GetMonitor is wrapped in a delegate and run through ExecuteOnMonitor, so the
 * derived class decides how each call runs. Derived classes fire events through the Raise and On
 * methods. Subscribers attach through the Add methods or the events directly. The plan-management
 * members throw NotSupportedException unless a derived class overrides them.
 */
using System;
using System.Collections.Generic;
using TorbeRo.Backup.Engine.Plan;
using static TorbeRo.Backup.Engine.PlanHistory.SqliteDatabaseAccessor;
using TorbeRo.Backup.Engine.Status;
using TorbeRo.Backup.Engine.Status.Monitoring;
using TorbeRo.Backup.Engine.WindowsServer.BackupSubjects;
using Obfuscated.Strings;

public abstract class PlanMonitorBase
{
    /// <summary>
    /// Runs a monitor call for each public operation here and returns its result. Void operations
    /// pass a delegate that returns null so they fit the generic signature.
    /// </summary>
    protected abstract T ExecuteOnMonitor<T>(Func<T> action);

    /// <summary>
    /// Supplies the monitor each wrapped delegate calls. It is fetched inside the delegate, so it
    /// is obtained only when ExecuteOnMonitor actually runs the call.
    /// </summary>
    protected abstract IPlanStatusMonitor GetMonitor();

    protected PlanMonitorBase()
    {
    }

    public void SaveStatus(XmlStatus status)
    {
        Func<object> actionDel = () =>
        {
            GetMonitor().UpdatePlanStatus(status);
            return null;
        };
        ExecuteOnMonitor(actionDel);
    }

    public void SaveFlag(PlanFlag planFlag)
    {
        Func<object> actionDel = () =>
        {
            GetMonitor().UpdatePlanFlag(planFlag);
            return null;
        };
        ExecuteOnMonitor(actionDel);
    }

    /// <summary>
    /// Asks the monitor first. If that call throws or returns null, it builds a finished-looking
    /// status from the last stored plan result, with Progress fixed at 100. Returns null when
    /// neither source has anything.
    /// </summary>
    public XmlStatus GetStatus(Guid planGuid, string planFolder)
    {
        XmlStatus st = null;

        // Any failure reaching the monitor is logged and swallowed, so the stored-result fallback
        // below still runs.
        try
        {
            Func<XmlStatus> func = () => GetMonitor().GetPlanStatus(planGuid, planFolder);
            st = ExecuteOnMonitor(func);
        }
        catch (Exception ex)
        {
            Log2.Error2(StringTable.Cj(), ex);
        }


        if (st != null) 
            return st;

        // Fallback source, read only when the monitor gave no status.
        var r = BaseDatabaseUtil.GetLastPlanResult(planGuid);

        if (r != null) 
        {
            // PlanStatus is assigned to the XmlStatus variable, so callers get the same type from
            // either path. PlanFolder comes from the argument, not from the stored result.
            st = new PlanStatus 
            {
                LastRunTime = r.StartTime,
                DataSize = r.BytesRemaining,
                FileCount = r.RetryCount,
                Progress = 100,
                UploadedFileCount = r.FailedCount,
                UploadedFileSize = r.TotalBytes,
                FailedFileCount = r.SuccessCount,
                Mode = r.Status,
                ElapsedTime = r.ElapsedTime,
                PlanID = planGuid,
                ScannedFileCount = r.SkippedCount,
                ScannedFileSize = r.BytesTransferred,
                DeletedFileCount = r.ConflictCount,
                Error = r.Error(),
                PlanFolder = planFolder
            };
        }

        return st;
    }

    /// <summary>
    /// Unlike GetStatus, exceptions from the monitor are not caught here and there is no fallback.
    /// </summary>
    public PlanFlag GetFlag(Guid planGuid, string planFolder)
    {
        Func<PlanFlag> func = () => GetMonitor().GetPlanFlag(planGuid, planFolder);
        return ExecuteOnMonitor(func);
    }

    /// <summary>
    /// Arguments are reordered for the monitor, with path first and then userName and pwd. Returns
    /// whatever string the monitor reports, and exceptions propagate to the caller.
    /// </summary>
    public string CheckPathAccessible(string userName, string pwd, string path, bool isLocal, string planFolder)
    {
        Func<string> func = () => GetMonitor().IsPathAccessible(path, userName, pwd, isLocal, planFolder);
        return ExecuteOnMonitor(func);
    }

    public String GetRunningAccount()
    {
        // Method group conversion wraps the private helper so the account lookup also runs through
        // ExecuteOnMonitor.
        Func<string> func = GetServiceRunningAccount;
        return ExecuteOnMonitor(func);
    }

    /// <summary>
    /// When async is true, handlers run in the background and message appears only in the log entry
    /// for a failing handler. When false, handlers run on the caller's thread, and an exception
    /// from one propagates and skips the handlers after it.
    /// </summary>
    protected void RaisePlanFlagChanged(Boolean async, PlanFlag planFlag, String message)
    {
        if (PlanFlagChanged == null)
            return;

        if (async)
        {
            // Asynchronous delegate invocation works only for a single target, so each subscriber
            // is invoked on its own. EndInvoke in the callback surfaces handler exceptions, which are
            // logged with the message and plan ID instead of being lost.
            foreach (EventHandler<PlanFlagChangedEventArgs> handler in PlanFlagChanged.GetInvocationList())
            {
                // Each handler gets its own args object. planFlag is passed as the async state
                // object, but the callback reads the captured variables instead.
                handler.BeginInvoke(this, new PlanFlagChangedEventArgs(planFlag), ar =>
                {
                    try
                    {
                        handler.EndInvoke(ar);
                    }
                    catch (Exception ex)
                    {
                        Log2.Error2(String.Format(StringTable.CN(), message, planFlag.PlanID), ex);
                    }
                }, planFlag);
            }
        }
        else
        {
            PlanFlagChanged(this, new PlanFlagChangedEventArgs(planFlag));
        }
    }

    /// <summary>
    /// Follows the same scheme as RaisePlanFlagChanged, but the event args carry the plan GUID and
    /// folder, and the GUID goes into the failure log.
    /// </summary>
    protected void RaisePlanChanged(Boolean async, Guid planId, String planFolder, String message)
    {
        if (PlanChanged == null)
            return;

        if (async)
        {
            if (PlanChanged != null)
                foreach (EventHandler<PlanStatusChangedEventArgs> handler in PlanChanged.GetInvocationList())
                {
                    handler.BeginInvoke(this, new PlanStatusChangedEventArgs(planId, planFolder), ar =>
                    {
                        try
                        {
                            handler.EndInvoke(ar);
                        }
                        catch (Exception ex)
                        {
                            Log2.Error2(String.Format(StringTable.Cn(), message, planId), ex);
                        }
                    }, planId);
                }
        }
        else
        {
            PlanChanged(this, new PlanStatusChangedEventArgs(planId, planFolder));
        }
    }

    public event EventHandler<PlanStatusChangedEventArgs> PlanChanged;

    public event EventHandler<PlanFlagChangedEventArgs> PlanFlagChanged;

    public event EventHandler<MessageEventArgs> MessageReceived;

    public event EventHandler<ItemListEventArgs> FileListReceived;

    public event EventHandler<ErrorEventArgs2> ErrorRaised;

    public event EventHandler Started;

    public event EventHandler Stopped;

    /// <summary>
    /// Handler exceptions are not caught here or in OnStopped, so they reach whoever signals the
    /// start or stop.
    /// </summary>
    internal void OnStarted()
    {
        if (Started != null)
            Started(this, new System.EventArgs());
    }

    internal void OnStopped()
    {
        if (Stopped != null)
            Stopped(this, new System.EventArgs());
    }

    /// <summary>
    /// Logs the message before notifying. A handler exception is logged and not rethrown, and
    /// handlers after a throwing one are not called.
    /// </summary>
    internal void OnMessage(String message)
    {
        Log2.DebugFormat5(StringTable.CK(), message);

        try
        {
            if (MessageReceived != null)
                MessageReceived(this, new MessageEventArgs(message));
        }
        catch (Exception ex)
        {
            Log2.Error2(StringTable.Ck(), ex);
        }
    }

    /// <summary>
    /// Only planFolder goes to the debug log. items are passed to subscribers as given.
    /// </summary>
    internal void OnFileList(List<BackupSubjectItem> items, String planFolder)
    {
        Log2.DebugFormat5(StringTable.CL(), planFolder);

        try
        {
            if (FileListReceived != null)
                FileListReceived(this, new ItemListEventArgs(items, planFolder));
        }
        catch (Exception ex)
        {
            Log2.Error2(StringTable.Cl(), ex);
        }
    }

    /// <summary>
    /// planId is a numeric ID, unlike the GUIDs used on the status and flag paths. Only message is
    /// logged before the event fires.
    /// </summary>
    internal void OnError(long planId, String message)
    {
        Log2.DebugFormat5(StringTable.CM(), message);
        try
        {
            if (ErrorRaised != null)
                ErrorRaised(this, new ErrorEventArgs2(planId, message));
        }
        catch (Exception ex)
        {
            Log2.Error2(StringTable.Cm(), ex);
        }
    }

    /// <summary>
    /// This and the plan-management operations below have no base behaviour. A derived monitor must
    /// override each one it supports, otherwise callers get NotSupportedException.
    /// </summary>
    public virtual int GetRetryCount()
    {
        throw new NotSupportedException();
    }

    public virtual void SetPriority(int priority)
    {
        throw new NotSupportedException();
    }

    public virtual void SetThreadCount(int threadCount)
    {
        throw new NotSupportedException();
    }

    public virtual void DisablePlan(int planId)
    {
        throw new NotSupportedException();
    }

    public virtual void SetSubjects(int planId, BackupSubjectBase[] subjects)
    {
        throw new NotSupportedException();
    }

    public virtual void RemoveSubjects(int planId, BackupSubjectBase[] subjects)
    {
        throw new NotSupportedException();
    }

    public virtual int CreatePlan(string name, string path, string options)
    {
        throw new NotSupportedException();
    }

    public virtual void DeletePlan(int planId)
    {
        throw new NotSupportedException();
    }

    public virtual List<LabelHolder> GetPlanInfos(int planId)
    {
        throw new NotSupportedException();
    }

    public virtual List<TagHolder> GetPlanFileEntries(int planId, string path)
    {
        throw new NotSupportedException();
    }

    public virtual List<TextHolder> GetPlanRecords(int planId, string path)
    {
        throw new NotSupportedException();
    }

    public virtual bool IsPlanEnabled(int planId)
    {
        throw new NotSupportedException();
    }

    public virtual int FindPlanId(int planId, string name)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Runs inside the delegate built by GetRunningAccount, so GetMonitor is reached through
    /// ExecuteOnMonitor.
    /// </summary>
    private String GetServiceRunningAccount()
    {
        return GetMonitor().GetServiceRunningAccount();
    }

    // ServiceEventHub subscribes to the events above through these overloads.
    public void AddErrorRaised(EventHandler<PlanStatusChangedEventArgs> handler) { PlanChanged += handler; }

    public void AddErrorRaised(EventHandler<PlanFlagChangedEventArgs> handler) { PlanFlagChanged += handler; }

    public void AddErrorRaised(EventHandler<MessageEventArgs> handler) { MessageReceived += handler; }

    public void AddErrorRaised(EventHandler<ItemListEventArgs> handler) { FileListReceived += handler; }

    public void AddErrorRaised(EventHandler<ErrorEventArgs2> handler) { ErrorRaised += handler; }

    /// <summary>
    /// This overload subscribes to Started, and the compiler picks it for any plain EventHandler
    /// argument.
    /// </summary>
    public void AddErrorRaised(EventHandler handler) { Started += handler; }

    /// <summary>
    /// Stopped is reached only through this method or the event itself, since the plain
    /// EventHandler overload above goes to Started.
    /// </summary>
    public void AddStopped(EventHandler handler) { Stopped += handler; }
}
