using System;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.Status;
using TorbeRo.Backup.Engine.Status.Monitoring;

/// <summary>
/// A monitor that runs its calls through RunGuarded (the scheduler's own monitor) and notifies the
/// subscribers of a plan flag.
/// </summary>
public abstract class PlanStatusMonitorBase : PlanMonitorBase
{
    protected abstract TRet RunGuarded<TRet>(Func<TRet> callback);

    protected override T ExecuteOnMonitor<T>(Func<T> action) { return RunGuarded(action); }

    protected void NotifySubscribers(bool async, PlanFlag planFlag, string message) { RaisePlanFlagChanged(async, planFlag, message); }
}
