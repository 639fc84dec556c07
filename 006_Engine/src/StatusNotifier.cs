/*
 * When a run finishes, raises FileUploaded and reports the operation state to the snapshot
 * manager, and the finally block runs base FinishRun even if a handler throws.
 */
using System;
using TorbeRo.Backup.Engine.Status;

public class StatusNotifier : BackupJob2
{
	public new event EventHandler FileUploaded;

	protected override void FinishRun()
	{
		try
		{
			if (null != FileUploaded)
			{
				FileUploaded(this, EventArgs.Empty);
			}

			VssSnapshotManager.NotifyOperationsStateChanged(isStopping);
		}
		finally
		{
			base.FinishRun();
		}
	}

	public StatusNotifier(Guid browserGuid, DatabaseUtil connection, PlanStatus status) : base(browserGuid, connection, status)
	{
		IsWaiting = true;
		recordHistory = false;
	}
}
