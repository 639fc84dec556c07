/*
 * Message handler that pushes one plan flag change to a single subscriber through its callback
 * channel.
 */
using TorbeRo.Backup.Engine.Plan;
using TordaFen.Backup.Scheduler;

internal class PlanFlagTask : IMessageHandler
{
	private PlanFlag planFlag;

	public PlanFlagTask(PlanFlag planFlag)
	{
		this.planFlag = planFlag;
	}

	public void Handle(CallbackSubscriber subscriber)
	{
		subscriber.Callback.PlanFlagChanged(planFlag);
	}
}
