/*
 * Runs a file backup plan and, once the planner has been started, keeps doing instant backups of
 * changed files. StartWatchingChanges creates and starts the planner, and CreateTransferRunner
 * creates the BackupSession that RunInstantBackupLoop also uses. Each loop pass waits until the
 * instant interval since the last archive run has elapsed, backs up the planner's changed files,
 * marks removed files deleted in the snapshot, and periodically reports and runs a full pass. The
 * loop ends only when an interrupt is set.
 */
extern alias Engine;
using System;
using System.IO;
using System.Threading;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.Status;
using BackupRunner = Engine::BackupJob;
using BackupEngine = CloudHistoryDatabase;
using RemoteFolders = FileSystemHelper2;

class FileBackupTask : BackupJob
{
	private readonly TorbeRo.Backup.Engine.Plan.Plan plan;
	private BackupSession session;
	private BackupPlanner planner;

	public FileBackupTask(TorbeRo.Backup.Engine.Plan.Plan plan)
		: base(plan)
	{
		this.plan = plan;
	}

	protected override void StartWatchingChanges()
	{
		Log2.Log(Localization.LogMessages.PlannerStarting());
		planner = new BackupPlanner(plan);
		planner.Start();
	}

	protected override BackupRunner CreateTransferRunner()
	{
		session = new BackupSession((IBackupFileSettings)plan, BackupJob2, CancelToken, ((BackupPlanRunner2)this).GetMutex(), planStatus);
		return session;
	}

	/// <summary>
	/// Without a planner from StartWatchingChanges there is nothing to watch, so the loop is not
	/// entered.
	/// </summary>
	protected override void RunInstantBackupLoop()
	{
		if (planner == null)
		{
			return;
		}
		// The sleep blocker is released before waiting and set to null even if Dispose throws.
		if (SleepBlocker != null)
		{
			try
			{
				try
				{
					SleepBlocker.Dispose();
				}
				catch
				{
					Log2.LogError(Localization.LogMessages.SleepBlockerReleaseFailed());
				}
			}
			finally
			{
				SleepBlocker = null;
			}
		}
		while (true)
		{
			planStatus.ClearCurrentCounters();
			// Shows the remaining wait each second; with a 60 second interval and the last run 45
			// seconds ago, it shows 15.
			while (DateTime.Now < ArchiveWriter.LastRunTime + EngineSettings.Instance.InstantBackupInterval)
			{
				if (InterruptReason != 0)
				{
					break;
				}
				int secondsLeft = (int)Math.Floor((ArchiveWriter.LastRunTime + EngineSettings.Instance.InstantBackupInterval - DateTime.Now).TotalSeconds);
				if (secondsLeft > 0)
				{
					((CopyStatus)((BackupPlanRunner2)this).Status()).Description = string.Format(TorbeRo.Backup.Engine.Properties.Resources.strInstantBackupStartsIn, secondsLeft);
					((CopyStatus)((BackupPlanRunner2)this).Status()).Save(ExecutionStatus.Waiting);
				}
				Thread.Sleep(1000);
			}
			if (InterruptReason != 0)
			{
				return;
			}
			((CopyStatus)((BackupPlanRunner2)this).Status()).Description = string.Empty;
			((BackupEngine)BackupJob2).ResetSession();
			transferJob.Reset();
			ArchiveWriter.BeginScan();
			FileSelection selection = planner.GetSelection();
			foreach (SelectedFile file in selection.Changed)
			{
				// Local files go through the transfer job, and a file that vanishes meanwhile is
				// logged and skipped; otherwise a path found by RemoteFolders.Exists goes through
				// the session.
				if (FileSystemHelper.IsFileExists(file.Path))
				{
					try
					{
						((FileBackupEngine)transferJob).TryBackupFile(file.Folder, file.Path, file.Path, true);
						continue;
					}
					catch (FileNotFoundException)
					{
						Log2.LogError(Localization.LogMessages.FileNotFoundFormat(), file.Path);
						continue;
					}
				}
				if (RemoteFolders.Exists(file.Path))
				{
					session.TryBackupFile(file.Folder, file.Path, file.Path, true);
				}
			}
			// The archive is started and awaited before removals are processed, so removals are
			// handled after this pass's changes.
			ArchiveWriter.Start();
			ArchiveWriter.WaitForResume();
			foreach (SelectedFile removed in selection.Removed)
			{
				var historyFile = Snapshot.FindFile(removed.Key);
				if (historyFile != null)
				{
					Snapshot.MarkDeleted(historyFile, true);
				}
			}
			if (planner.HasDeletedFiles())
			{
				ProcessFilesToDelete();
			}
			planStatus.UpdateTotalCounters();
			// When a notification is due, stats are reported, a full pass is run, and the totals
			// and start time are reset for the next period.
			if (this.IsNotificationDue())
			{
				this.ReportProcessStats();
				this.ExecuteBackup(true);
				planStatus.ClearTotalCounters();
				StartTime = DateTime.UtcNow;
			}
		}
	}
}
