/*
 * Message handler that tells one subscriber, through its callback channel, that the status of a
 * plan in a given folder has changed.
 */
using System;
using TordaFen.Backup.Scheduler;

internal class PlanIdTask : IMessageHandler
{
	private Guid planId;
	private string folderPath;

	public PlanIdTask(Guid planId, string folderPath)
	{
		this.planId = planId;
		this.folderPath = folderPath;
	}

	public void Handle(CallbackSubscriber subscriber)
	{
		subscriber.Callback.PlanStatusChanged(planId, folderPath);
	}
}
