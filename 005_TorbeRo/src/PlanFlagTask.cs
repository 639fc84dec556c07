using TorbeRo.Backup.Engine.Plan;

/// <summary>
/// Wraps a single plan flag as a message handler.
/// </summary>
internal class PlanFlagTask : IMessageHandler
{
	private PlanFlag planFlag;

	public PlanFlagTask(PlanFlag planFlag)
	{
		this.planFlag = planFlag;
	}
}
