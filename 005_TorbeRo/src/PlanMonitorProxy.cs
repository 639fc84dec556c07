/*
 * Plan status monitor that takes its monitor from the shared status host and relays plan flag
 * changes from the host to subscribers. Guarded calls that fail are logged and then rethrown.
 */
using System;
using System.ServiceModel;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.Status.Monitoring;
using TorbeRo.Base;

class PlanMonitorProxy : PlanStatusMonitorBase
{
	public PlanMonitorProxy()
	{
		PlanStatusHost.AddPlanFlagChangedHandler(OnPlanFlagChanged);
	}

	protected override TRet RunGuarded<TRet>(Func<TRet> callback)
	{
		try
		{
			return callback();
		}
		catch (Exception exception)
		{
			LogFacade.LogError(LocalizedStrings.PlanStatusMonitorCallFailed, exception);
			// The bare throw keeps the original stack trace for the caller.
			throw;
		}
	}

	protected override IPlanStatusMonitor GetMonitor()
	{
		return PlanStatusHost.GetMonitor();
	}

	private void OnPlanFlagChanged(object sender, PlanFlagEventArgs e)
	{
		NotifySubscribers(false, e.PlanFlag, null);
	}
}
