using System;

/// <summary>
/// Wraps a plan id and its folder as a message handler.
/// </summary>
internal class PlanIdTask : IMessageHandler
{
	private Guid planId;
	private string folderPath;

	public PlanIdTask(Guid planId, string folderPath)
	{
		this.planId = planId;
		this.folderPath = folderPath;
	}
}
