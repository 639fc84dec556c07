/*
 * Backup job that gathers the file records raised by processed files and saves them to the backup
 * set in batches. ProcessItem subscribes to each BackupFile2's AddFile event, and its records are
 * queued under a lock. A timer flushes the queue, and Start, FinishRun and RestartsLeft also flush
 * it directly. Finalized files are counted, queued for upload and may set the plan status to
 * Running; other items go to the base job.
 */
using System;
using TorbeRo.Backup.Engine.PlanHistory;
using TorbeRo.Backup.Engine.Status;
using Obfuscated.Strings;

public class FileListCollector : BackupJob2
{
	readonly System.Collections.Generic.List<File> postponedAddFiles = new System.Collections.Generic.List<File>();

	private System.Threading.Timer postponedTimer;

	public FileListCollector(Guid planId, DatabaseUtil planHistory, PlanStatus planStatus)
		: base(planId, planHistory, planStatus)
	{
		// The first flush runs after 5000 ms, then every 10000 ms. Callbacks run on thread-pool
		// threads, which is why the queue is locked.
		postponedTimer = new System.Threading.Timer(PostponedTimerTimerCallback, null, 5000, 10000);
	}

	protected override void OnItemSkipped(object sender, RecordEventArgs e)
	{
		try
		{
			backupSet.CalculateBackupMode(e.Record.FullPath);
		}
		catch (Exception ex)
		{
			Log2.Error2(AppStrings.StringTable.cT(), ex);
			throw;
		}
	}

	protected override void OnFileStarting(BackupFile2 file)
	{
		if (!isStopping && file.Connection != null && file.HistoryPath != null)
		{
			backupSet.ShadowFile(((BackupItem2)file).HistoryPath, file.ModifyDate, ((BackupItem2)file).IsSimple, file.IsDifferential);
			file.CompressedSize = backupSet.GetCompressedSize(((BackupItem2)file).HistoryPath);
			file.Prev = null;
		}
	}

	private void PlanHistory_OnAddFile(object sender, PayloadEventArgs<File> e)
	{
		lock (postponedAddFiles)
		{
			postponedAddFiles.Add(e.Value);
		}
	}

	/// <summary>
	/// Saves and clears the queue while holding its lock. A failed save is logged, and the batch is
	/// cleared whether or not the save succeeded.
	/// </summary>
	private void PostponedTimerTimerCallback(object state)
	{
		lock (postponedAddFiles)
		{
			if (postponedAddFiles.Count > 0)
			{
				try
				{
					backupSet.SaveFiles(postponedAddFiles, null);
				}
				catch (Exception ex)
				{
					Log2.Fatal2(AppStrings.StringTable.ct(), ex);
				}
				finally
				{
					postponedAddFiles.Clear();
				}
			}
		}
	}

	/// <summary>
	/// Flushes pending records one last time and stops the timer. A second call finds the timer
	/// null and does nothing.
	/// </summary>
	public void RestartsLeft()
	{
		try
		{
			if (postponedTimer != null)
			{
				PostponedTimerTimerCallback(null);

			    postponedTimer.Dispose();
				postponedTimer = null;
			}
		}
		catch (Exception ex)
		{
			Log2.Error2(AppStrings.StringTable.cU(), ex);
		}


	}

	/// <summary>
	/// Pending records are saved before archiving. The base FinishRun runs even if either step
	/// throws.
	/// </summary>
	protected override void FinishRun()
	{
		try
		{
			PostponedTimerTimerCallback(null);

			backupSet.Archive(planId);
		}
		finally
		{
			base.FinishRun();
		}
	}

	public override void ProcessItem(BackupItem2 item)
	{
		if (item is BackupFile2)
		{
			((BackupFile2)item).AddFile += PlanHistory_OnAddFile;
		}

		if (item is BackupFile2 && ((BackupFile2) item).IsFinalized)
		{
			planStatus.UploadedFileCountIncrement(item.CompressedSize);

			planStatus.LastFile = item.FileName;

			((BackupFile2) item).QueueUpload(backupSet, false);
			// Status is switched to Running only from modes outside the listed running, paused,
			// failed and interrupted ones, so those modes are never overwritten here.
			if (planStatus.Mode != ExecutionStatus.Running && planStatus.Mode != ExecutionStatus.Fail &&
			    planStatus.Mode != ExecutionStatus.Pausing && planStatus.Mode != ExecutionStatus.Paused &&
			    planStatus.Mode != ExecutionStatus.InterruptedBySchedule &&
                planStatus.Mode != ExecutionStatus.Interrupted)
			{
				planStatus.Save(ExecutionStatus.Running);
			}

			UpdateProgress(this, EventArgs.Empty);
		}
		else
			base.ProcessItem(item);
	}

	public override void Start()
	{
		PostponedTimerTimerCallback(null);
		base.Start();
	}

	protected override void OnFileProcessed(BackupFile2 file)
	{
		// Each processed file lowers the remaining file count by one.
		planStatus.FileCount--;
	}
}
