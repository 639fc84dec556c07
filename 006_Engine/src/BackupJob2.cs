/*
 * Runs one backup pass over items handed in from outside. ProcessItem counts each item into the
 * shared PlanStatus, keeps it in a pending list and passes it to an upload queue, whose events
 * come back through the handlers wired in the constructor. A successful upload takes the item off
 * the pending list and writes a history record. A failure is sorted into one of four cases: a
 * locked file retried through a volume snapshot, a fatal error, a transient error that later
 * triggers a retry pass over the whole queue, or any other error. The run ends in FinishRun, which
 * releases the resume event that Close and WaitForResume block on; the forwarding members at the
 * end give other callers their own names for these steps.
 */
using System;
using TorbeRo.Client.Command;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using Obfuscated.Strings;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Properties;
using TorbeRo.Backup.Engine.Status;
using TorbeRo.Base.Exceptions;
using TorbeRo.Base.StreamImpl;
using TorbeRo.Client.Chunks;

// ReSharper disable once CheckNamespace
public partial class BackupJob2 : IDisposable
{
	/// <summary>
	/// Upper bound of the progress this job reports: UpdateProgress scales queue completion into
	/// the range from baseProgress up to this value, and caps the count-based start value at it.
	/// </summary>
	public const int MaxProgressPercent = 85;

	private ICancelable cancelable;

	/// <summary>
	/// Set by Start and cleared by ClearRunning. It chooses which progress formula UpdateProgress
	/// uses, and OnQueueCompleted finishes the run only while it (or isStopping) is set.
	/// </summary>
	protected bool isRunning;

	private readonly BackupQueue queue;

	/// <summary>
	/// Counted in OnItemFailed for transient errors. When it is non-zero at queue completion, a
	/// retry pass runs if restarts remain; ResetStatus and each retry pass set it back to zero.
	/// </summary>
	private long transientErrorCount;

	/// <summary>
	/// Progress value the running formula starts from. It is computed from the uploaded file count
	/// while the job is not running.
	/// </summary>
	protected int baseProgress;

	/// <summary>
	/// The queue's completion figure taken when Start is called, so running progress reflects only
	/// the completion gained since then.
	/// </summary>
	protected int startCompletedCount;

	private EventHandler<ItemEventArgs> fileUploaded;

	private StatusChangedHandler itemFailed;

	private EventHandler itemStarting;

	protected readonly DatabaseUtil backupSet;

	protected readonly PlanStatus planStatus;

	protected readonly Guid planId;

	/// <summary>
	/// Set by ScheduleRestart. While set, OnQueueCompleted skips both the paused check and the
	/// retry pass, and goes straight to finishing the run.
	/// </summary>
	protected bool isStopping;

	/// <summary>
	/// Holds the one-shot timer from ScheduleRestart; keeping a reference keeps the timer alive
	/// until it fires.
	/// </summary>
	private Timer restartTimer;

	/// <summary>
	/// Restart budget taken from MaximumRestartCount; each retry pass in OnQueueCompleted uses one.
	/// </summary>
	private int restartsLeft;

	private Exception lastException;

	/// <summary>
	/// Items handed in that have not yet been uploaded; every change to it goes through
	/// pendingLock.
	/// </summary>
	private List<BackupItem2> pendingItems;

	private bool canRestart;

	private DateTime lastResetTime;

	/// <summary>
	/// When true, OnItemFailed retries a file whose read failed with one of two specific
	/// IOException results by reading it from a volume snapshot.
	/// </summary>
	private bool isWaiting;

	/// <summary>
	/// Taken by Start and OnQueueCompleted, so their paused checks and their FinishRun calls do not
	/// interleave.
	/// </summary>
	private readonly object startLock = new object();

	/// <summary>
	/// Lets only one snapshot retry run at a time.
	/// </summary>
	private readonly object snapshotLock = new object();

	private object pendingLock = new object();

	private int failedFileCount;

	/// <summary>
	/// When false, uploaded items stay in PendingItems; history records are written either way.
	/// </summary>
	protected bool recordHistory = true;

	/// <summary>
	/// Set by FinishRun through SignalResume. An AutoResetEvent releases one waiter and then
	/// resets, and a Set with no waiter stays signalled until the next WaitOne.
	/// </summary>
	private AutoResetEvent resumeEvent;

	public BackupJob2(Guid guidPlanId, DatabaseUtil iStat, PlanStatus planStatus)
	{
		planId = guidPlanId;
		backupSet = iStat;
		this.planStatus = planStatus;
		LastResetTime = DateTime.Now;
		PendingItems = new List<BackupItem2>();
		ResumeEvent = new AutoResetEvent(false);
		// All queue events are routed to this job's handlers below, before any item can be added.
		queue = ConnectionFactory.CreateWithFlag(true);
		FailedFileCount = 0;
		CanRestart = true;
		queue.AddCurrentItemChanged(new EventHandler<InfoEventArgs>(OnInfoChanged));
		queue.AddCurrentItemChanged(new EventHandler(UpdateProgress));
		queue.AddCurrentItemChanged(new EventHandler<ItemEventArgs>(OnFileUploaded));
		queue.AddCurrentItemChanged(new EventHandler<RecordEventArgs>(OnItemSkipped));
		queue.AddCurrentItemChanged(new EventHandler<FailureEventArgs>(OnItemFailed));
		queue.AddCurrentItemChanged(new EventHandler<EventArgs>(OnQueueCompleted));
		queue.AddCurrentItemChanged(new EventHandler<TransferEventArgs>(HandleContinueUpload));
		// The restart budget is read from the settings once, per instance.
		RestartsLeft = EngineSettings.Instance.MaximumRestartCount;
		IsWaiting = true;
		// Gives the plan status a LastFile and saves it before any item arrives.
		OnInfoChanged(this, new InfoEventArgs());
	}

	public int RestartsLeft
	{
		get { return restartsLeft; }
		private set { restartsLeft = value; }
	}

	public Exception LastException
	{
		get { return lastException; }
		private set { lastException = value; }
	}

	public List<BackupItem2> PendingItems
	{
		get { return pendingItems; }
		private set { pendingItems = value; }
	}

	/// <summary>The items that did not complete: those that failed, and those not done when the run ended.</summary>
	public List<BackupItem2> GetErrors()
	{
		return PendingItems;
	}

	public List<BackupItem2> Items()
	{
		return PendingItems;
	}

	/// <summary>The error that stopped the uploads, or null.</summary>
	public Exception GetError()
	{
		return LastException;
	}

	public bool CanRestart
	{
		get { return canRestart; }
		set { canRestart = value; }
	}

	public DateTime LastResetTime
	{
		get { return lastResetTime; }
		private set { lastResetTime = value; }
	}

	public ICancelable Cancelable
	{
		get { return cancelable; }
		set
		{
			cancelable = value;
			// Cancelling the token ends the run through OnCancelled; Dispose undoes this
			// subscription.
			cancelable.WasCancelled += OnCancelled;
		}
	}

	public void SetCancelToken(ICancelable cancelToken)
	{
		Cancelable = cancelToken;
	}

	public bool IsWaiting
	{
		get { return isWaiting; }
		set { isWaiting = value; }
	}

	/// <summary>
	/// Sets whether a file that is locked where it lies is read again through a snapshot of its
	/// volume (IsWaiting); false reads the target's files only as they are.
	/// </summary>
	public void SetupTarget(bool useSnapshot)
	{
		IsWaiting = useSnapshot;
	}

	private AutoResetEvent ResumeEvent
	{
		get { return resumeEvent; }
		set { resumeEvent = value; }
	}

	protected int CompletedCount
	{
		get { return queue.GetPercentComplete(); }
	}

	public int ActiveCount
	{
		get { return queue.GetActiveCount(); }
	}

	public int QueuedCount
	{
		get { return queue.GetQueueLength(); }
	}

	public int SkippedCount
	{
		get { return queue.GetSkippedCount(); }
	}

	public long QueuedBytes
	{
		get { return queue.GetBytesTransferred(); }
	}

	public long ActiveBytes
	{
		get { return queue.GetBytesTotal(); }
	}

	protected BackupFile2 ToFileItem(IItemReference reference)
	{
		// The reference must be an ItemReference and the item found under its key must be a
		// BackupFile2; otherwise the casts throw InvalidCastException.
		return (BackupFile2)queue.FindItem(((ItemReference)reference).GetKey());
	}

	protected int FailedFileCount
	{
		get { return failedFileCount; }
		private set { failedFileCount = value; }
	}

	public void AddFileUploaded(EventHandler<ItemEventArgs> value)
	{
		// Adds a handler without locking: it reads the current delegate, combines it with the new
		// one and stores the result only if the field still holds what was read. If another thread
		// changed the field in between, the loop tries again. The five methods below use the same
		// pattern.
		EventHandler<ItemEventArgs> eventHandler = fileUploaded;
		EventHandler<ItemEventArgs> eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler<ItemEventArgs> combined = (EventHandler<ItemEventArgs>)Delegate.Combine(eventHandler2, value);
			eventHandler = Interlocked.CompareExchange(ref fileUploaded, combined, eventHandler2);
		}
		while ((object)eventHandler != eventHandler2);
	}

	public void RemoveFileUploaded(EventHandler<ItemEventArgs> value)
	{
		EventHandler<ItemEventArgs> eventHandler = fileUploaded;
		EventHandler<ItemEventArgs> eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler<ItemEventArgs> remaining = (EventHandler<ItemEventArgs>)Delegate.Remove(eventHandler2, value);
			eventHandler = Interlocked.CompareExchange(ref fileUploaded, remaining, eventHandler2);
		}
		while ((object)eventHandler != eventHandler2);
	}

	public void AddItemFailed(StatusChangedHandler value)
	{
		StatusChangedHandler handler = itemFailed;
		StatusChangedHandler handler2;
		do
		{
			handler2 = handler;
			StatusChangedHandler combined = (StatusChangedHandler)Delegate.Combine(handler2, value);
			handler = Interlocked.CompareExchange(ref itemFailed, combined, handler2);
		}
		while ((object)handler != handler2);
	}

	public void RemoveItemFailed(StatusChangedHandler value)
	{
		StatusChangedHandler handler = itemFailed;
		StatusChangedHandler handler2;
		do
		{
			handler2 = handler;
			StatusChangedHandler remaining = (StatusChangedHandler)Delegate.Remove(handler2, value);
			handler = Interlocked.CompareExchange(ref itemFailed, remaining, handler2);
		}
		while ((object)handler != handler2);
	}

	public void AddItemStarting(EventHandler value)
	{
		EventHandler eventHandler = itemStarting;
		EventHandler eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler combined = (EventHandler)Delegate.Combine(eventHandler2, value);
			eventHandler = Interlocked.CompareExchange(ref itemStarting, combined, eventHandler2);
		}
		while ((object)eventHandler != eventHandler2);
	}

	public void RemoveItemStarting(EventHandler value)
	{
		EventHandler eventHandler = itemStarting;
		EventHandler eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler remaining = (EventHandler)Delegate.Remove(eventHandler2, value);
			eventHandler = Interlocked.CompareExchange(ref itemStarting, remaining, eventHandler2);
		}
		while ((object)eventHandler != eventHandler2);
	}

	private void OnInfoChanged(object sender, InfoEventArgs e)
	{
		// An empty info text is shown as the search message. LastFile is assigned only when it
		// differs by ordinal comparison, but the status is saved every time.
		string text = string.IsNullOrEmpty(e.GetInfoText()) ? Resources.strCurrentStatusSearch : e.GetInfoText();
		if (string.CompareOrdinal(planStatus.LastFile, text) != 0)
		{
			planStatus.LastFile = text;
		}
		planStatus.Save();
	}

	public virtual void ResetStatus()
	{
		planStatus.FailedFileCount = 0;
		planStatus.UploadedFileCount = 0;
		planStatus.UploadedFileSize = 0L;
		planStatus.LastFile = string.Empty;
		LastResetTime = DateTime.Now;
		// With the job marked not running and UploadedFileCount already zero, the next
		// UpdateProgress sets baseProgress to 0.
		ClearRunning();
		// Failed items from transient errors are put back into the queue straight away rather than
		// waiting for a retry pass.
		if (transientErrorCount > 0)
		{
			transientErrorCount = 0L;
			queue.RetryFailed(null);
		}
	}

	public void ClearRunning()
	{
		isRunning = false;
	}

	/// <summary>
	/// Ends the adding of items: the run finishes once the queue has done what was added
	/// (Finishing is raised), and the call returns then.
	/// </summary>
	public void Close()
	{
		// Start may finish the run at once. If the queue is paused it does not, and the wait below
		// lasts until OnQueueCompleted or the restart timer calls FinishRun.
		Start();
		WaitForResume();
	}

	/// <summary>
	/// Ends the work of adding items: the run finishes once the queue has done what was added
	/// (Start), without waiting for it.
	/// </summary>
	public void EndWork()
	{
		Start();
	}

	/// <summary>
	/// Uploads everything added so far, also what was added after the run last finished, and
	/// returns once it is done (Close).
	/// </summary>
	public void UploadAll()
	{
		Close();
	}

	/// <summary>Uploads what was added and returns once the run has finished (Close).</summary>
	public void Flush()
	{
		Close();
	}

	/// <summary>Takes items again after Close.</summary>
	public void Open()
	{
		ClearRunning();
	}

	public void AddFile(BackupItem2 item)
	{
		ProcessItem(item);
	}

	public void Enqueue(BackupItem2 item)
	{
		ProcessItem(item);
	}

	/// <summary>No more items are added: the run finishes once the queue has done them (Start).</summary>
	public void CompleteAdding()
	{
		Start();
	}

	/// <summary>Waits until the run has finished (WaitForResume).</summary>
	public void WaitForCompletion()
	{
		WaitForResume();
	}

	/// <summary>
	/// Forgets the items still pending (failed, or not done when the run last finished), so that
	/// only those added from now on are counted.
	/// </summary>
	public void Clear()
	{
		lock (pendingLock)
		{
			PendingItems.Clear();
		}
	}

	public virtual void ProcessItem(BackupItem2 item)
	{
		// The item is counted and its compressed size added before any other check, so deleted
		// items count toward FileCount and DataSize too.
		PlanStatus status = planStatus;
		status.FileCount++;
		planStatus.DataSize += item.CompressedSize;
		// A deleted item is never queued: it stays pending and is counted as failed.
		if (item.Status == FileSystemEvent.Deleted)
		{
			AddPending(item);
			FailedFileCount = FailedFileCount + 1;
			return;
		}
		AddPending(item);
		if (Log2.IsDebugEnabled)
		{
			Log2.DebugFormat5(StringTable.A(), item.HistoryPath);
		}
		try
		{
			RaiseItemStarting();
			if (item is BackupFile2)
			{
				// When the lowest bit of TestMode is set, no upload happens. A file goes straight
				// to OnFileUploaded, which takes it off the pending list, and a folder goes to
				// OnItemSkipped.
				if ((EngineSettings.Instance.TestMode & 1) == 1)
				{
					OnFileUploaded(this, new ItemEventArgs((BackupFile2)item));
				}
				else
				{
					queue.ProcessItem(item);
				}
			}
			else if (item is BackupFolder2)
			{
				if ((EngineSettings.Instance.TestMode & 1) == 1)
				{
					OnItemSkipped(this, new RecordEventArgs((BackupFolder2)item));
				}
				else
				{
					queue.ProcessItem(item);
				}
			}
			else
			{
				// Any other kind of BackupItem2 throws here; the catch below reports it as a
				// failed item, which stays pending.
				throw new NotSupportedException();
			}
			// The mode is switched to Running only when the plan is in none of these states, so a
			// paused, failed or interrupted state is kept.
			if (!ArrayHelper.IsOneOf(planStatus.Mode, new object[]
			{
				ExecutionStatus.Running,
				ExecutionStatus.Fail,
				ExecutionStatus.Pausing,
				ExecutionStatus.Paused,
				ExecutionStatus.InterruptedBySchedule,
				ExecutionStatus.Interrupted
			}))
			{
				planStatus.Save(ExecutionStatus.Running);
			}
			UpdateProgress(this, EventArgs.Empty);
		}
		catch (Exception ex)
		{
			Log2.Error2(string.Format(StringTable.a(), item.HistoryPath), ex);
			ReportItemError(ex, item, true);
		}
	}

	/// <summary>
	/// Reports a failed item to the ItemFailed listeners; with countAsFailed it is also counted
	/// in the failed files (callers that count it themselves pass false).
	/// </summary>
	protected void ReportItemError(Exception error, BackupItem2 item, bool countAsFailed)
	{
		// The count and the listeners are separate, so a caller that has already counted the
		// failure can still notify the listeners.
		if (countAsFailed)
		{
			FailedFileCount = FailedFileCount + 1;
		}
		StatusChangedHandler handler = itemFailed;
		if (handler != null)
		{
			handler(this, new FailureEventArgs(error, item));
		}
	}

	public virtual void Start()
	{
		isRunning = true;
		// Completion is taken before the lock so that running progress starts from this point.
		startCompletedCount = queue.GetPercentComplete();
		lock (startLock)
		{
			// An unpaused queue finishes the run right here. A paused queue leaves the finish to
			// OnQueueCompleted or the restart timer.
			if (!queue.GetIsPaused())
			{
				Log2.Info3(StringTable.B());
				FinishRun();
			}
			else
			{
				Log2.Info3(StringTable.b());
			}
		}
		Log2.InfoFormat2(StringTable.C(), planStatus.FileCount, planStatus.DataSize, BackupConvert.FormatByteSize(planStatus.DataSize));
	}

	public void PauseUploads()
	{
		queue.Pause();
	}

	public void ResumeUploads()
	{
		queue.Resume();
	}

	public void Pause()
	{
		PauseUploads();
	}

	public void Resume()
	{
		ResumeUploads();
	}

	/// <summary>Stops the uploads: the queue is cancelled and the run finishes (ScheduleRestart).</summary>
	public void Abort()
	{
		ScheduleRestart();
	}

	private void OnCancelled(object sender, EventArgs e)
	{
		ScheduleRestart();
	}

	public void ScheduleRestart()
	{
		// Marking the job as stopping makes the queue's completion finish the run even while
		// paused, with no retry pass.
		isStopping = true;
		queue.Cancel();
		// Fires once after 10 seconds, since a period of -1 means the timer does not repeat.
		restartTimer = new Timer(OnRestartTimer, null, 10000, -1);
	}

	public void OnRestartTimer(object state)
	{
		// Finishes the run only if the queue is paused when the timer fires; otherwise the queue's
		// own completion finishes it.
		if (queue.GetIsPaused())
		{
			Log2.Info3(StringTable.c());
			FinishRun();
		}
	}

	public void Dispose()
	{
		if (Cancelable != null)
		{
			cancelable.WasCancelled -= OnCancelled;
			cancelable = null;
		}
		queue.Dispose();
	}

	public void SignalResume()
	{
		Log2.Debug3(StringTable.D());
		ResumeEvent.Set();
	}

	public void WaitForResume()
	{
		Log2.Debug3(StringTable.d());
		ResumeEvent.WaitOne();
		Log2.Debug3(StringTable.E());
	}

	public bool TryGetNextTime(out DateTime time)
	{
		return queue.TryGetNextTime(out time);
	}

	protected virtual void OnItemSkipped(object sender, RecordEventArgs e)
	{
	}

	protected void HandleContinueUpload(object sender, TransferEventArgs e)
	{
		if (e.Source is BackupFile2)
		{
			BackupFile2 file = (BackupFile2)e.Source;
			// Only files larger than ChunkSize, or in Download mode, on a connection that supports
			// continued uploads, take part.
			if (file.CompressedSize > EngineSettings.Instance.ChunkSize || file.UploadMode == TransferDirection.Download)
			{
				if (e.Source.Connection.IsSupportContinueUpload)
				{
					// For a continuable upload, key, salt and IV are copied now, and the file is
					// attached to the set later, in OnUploadCompleted. In every other case it is
					// attached at once.
					if (e.Target is ContinuableUpload)
					{
						((ContinuableUpload)e.Target).AddUploadCompleted(new EventHandler<UploadCompletedEventArgs>(OnUploadCompleted));
						file.EncryptionKey = ((ContinuableUpload)e.Target).GetEncryptionKey();
						// The target must also implement IContinueUploadState, or this cast
						// throws.
						file.KdfSalt = ((IContinueUploadState)e.Target).GetKdfSalt();
						file.InitVector = ((IContinueUploadState)e.Target).GetInitVector();
						return;
					}
					AttachToSet(file);
				}
			}
		}
	}

	private void OnUploadCompleted(object sender, UploadCompletedEventArgs e)
	{
		// The sender must be both a ContinuableUpload and an IItemReference that leads back to a
		// BackupFile2 in the queue.
		ContinuableUpload upload = (ContinuableUpload)sender;
		BackupFile2 file = ToFileItem((IItemReference)sender);
		// The final key comes from the event; the salt and IV are read again from the upload.
		file.EncryptionKey = e.EncryptionKey;
		file.KdfSalt = ((IContinueUploadState)upload).GetKdfSalt();
		file.InitVector = ((IContinueUploadState)upload).GetInitVector();
		// Delegates with the same target and method are equal, so this new delegate removes the
		// one added in HandleContinueUpload.
		upload.RemoveUploadCompleted(new EventHandler<UploadCompletedEventArgs>(OnUploadCompleted));
		AttachToSet(file);
	}

	public void AttachToSet(BackupFile2 file)
	{
		file.QueueUpload(backupSet, true);
	}

	protected void SetDescription(string text)
	{
		planStatus.Description = text;
		planStatus.Save();
	}

	protected virtual void OnFileStarting(BackupFile2 file)
	{
	}

	protected virtual void OnFileUploaded(object sender, ItemEventArgs e)
	{
		try
		{
			string text = ((BackupItem2)e.Item).HistoryPath;
			long num;
			// Only an unhandled file adds its Size to the uploaded total and is queued into the
			// backup set; a folder or an already handled item counts as 0 bytes.
			if (!e.IsHandled && e.Item is BackupFile2)
			{
				num = ((BackupFile2)e.Item).Size;
				((BackupFile2)e.Item).QueueUpload(backupSet, false);
			}
			else
			{
				num = 0L;
			}
			planStatus.UploadedFileCountIncrement(num);
			((BackupItem2)e.Item).Error = null;
			if (fileUploaded != null)
			{
				fileUploaded(this, e);
			}
			// When recordHistory is false the item stays pending, but the history record below is
			// still added.
			if (recordHistory)
			{
				RemovePending((BackupItem2)e.Item);
			}
			HistoryQueue.AddRecord(new BackupHistoryEntry((BackupItem2)e.Item));
			// Logs the running totals: earlier totals plus this pass's counts.
			Log2.InfoFormat2(StringTable.e(), planStatus.TotalUploadedFileCount + planStatus.UploadedFileCount, BackupConvert.FormatByteSize(planStatus.TotalUploadedFileSize + planStatus.UploadedFileSize), text);
		}
		catch (Exception ex)
		{
			// A failure while recording an upload is logged, counted and reported like any other
			// failed item.
			Log2.Fatal2(StringTable.F(), ex);
			ReportItemError(ex, (BackupItem2)e.Item, true);
		}
	}

	protected void UpdateProgress(object sender, EventArgs e)
	{
		if (isRunning)
		{
			// Running progress is baseProgress plus the completion gained since Start, scaled into
			// the remaining range. Example: base 20, start 10, completed 50 gives 20 + 40 * 65 /
			// 100 = 20 + 26 = 46, using integer division.
			planStatus.Progress = baseProgress + (CompletedCount - startCompletedCount) * (MaxProgressPercent - baseProgress) / 100;
		}
		else
		{
			if (planStatus.UploadedFileCount == 0)
			{
				baseProgress = 0;
			}
			else if (planStatus.UploadedFileCount == 1)
			{
				baseProgress = 1;
			}
			else
			{
				// The start value grows with the logarithm of the uploaded count, in base 1.3.
				// Example: 100 files give floor(2 / 0.1139) = 17, and 10000 files give 35. It
				// never exceeds MaxProgressPercent.
				baseProgress = (int)(Math.Log10(planStatus.UploadedFileCount) / Math.Log10(1.3));
				if (baseProgress > MaxProgressPercent)
				{
					baseProgress = MaxProgressPercent;
				}
			}
			planStatus.Progress = baseProgress;
		}
		// Active and failed counts are copied into the status on every progress update.
		planStatus.FilesInProgress = ActiveCount;
		planStatus.FailedFileCount = FailedFileCount;
		planStatus.Save();
	}

	protected virtual void OnFileProcessed(BackupFile2 file)
	{
	}

	private void OnQueueCompleted(object sender, EventArgs e)
	{
		Log2.Info3(StringTable.f());
		lock (startLock)
		{
			// A paused queue that is not being stopped does not end the run here.
			if (!isStopping && queue.GetIsPaused())
			{
				Log2.Info3(StringTable.G());
				return;
			}
			// The retry pass uses one restart and counts down from 60 to 0, one second per step
			// (about 61 seconds in all), while holding startLock, so Start waits in the meantime.
			// It then raises ItemStarting, clears the transient count and puts the failed items
			// back into the queue.
			if (!isStopping && transientErrorCount > 0 && RestartsLeft > 0 && CanRestart)
			{
				RestartsLeft = RestartsLeft - 1;
				planStatus.LastFile = string.Empty;
				Log2.WarnFormat4(StringTable.g(), transientErrorCount, RestartsLeft);
				for (int num = 60; num >= 0; num--)
				{
					SetDescription(string.Format(Resources.strRestartingInSecMessage, num));
					Thread.Sleep(1000);
				}
				SetDescription(string.Empty);
				RaiseItemStarting();
				transientErrorCount = 0L;
				queue.RetryFailed(null);
			}
			else
			{
				// Once the restart budget is spent, the queue's error count is added to
				// FailedFileCount, even when no transient errors were counted.
				if (CanRestart && RestartsLeft <= 0)
				{
					Log2.FatalFormat3(StringTable.H(), new object[0]);
					FailedFileCount = FailedFileCount + queue.GetErrorCount();
				}
				// Only a job that has been started, or is being stopped, finishes here; a queue
				// that empties while items are still being added does not end the run.
				if (isRunning || isStopping)
				{
					planStatus.LastFile = string.Empty;
					planStatus.Save();
					Log2.WarnFormat2(StringTable.h(), new object[0]);
					FinishRun();
				}
			}
		}
	}

	/// <summary>Raised when the run finishes, before its volume snapshots are released.</summary>
	public event EventHandler Finishing;

	public void AddCompletedHandler(EventHandler handler)
	{
		Finishing += handler;
	}

	public void RemoveCompletedHandler(EventHandler handler)
	{
		Finishing -= handler;
	}

	protected virtual void FinishRun()
	{
		// Finishing is raised before the volume snapshots are released and the history is flushed.
		// The resume event is set last, so waiters return only after all of these steps.
		EventHandler finishing = Finishing;
		if (finishing != null)
		{
			finishing(this, EventArgs.Empty);
		}
		VssSnapshotManager.DisposeActiveOperations();
		HistoryQueue.FlushPending();
		SignalResume();
	}

	private void OnItemFailed(object sender, FailureEventArgs e)
	{
		try
		{
			// Snapshot retry runs only when IsWaiting is set, the context and error are present,
			// the error is an IOException with one of two HRESULT values, the volume supports
			// snapshots, the context is a file, and the queue has not been cancelled.
			if (IsWaiting && e.Context != null && e.Error != null && e.Error is IOException && (Marshal.GetHRForException(e.Error) == -2147024864 || Marshal.GetHRForException(e.Error) == -2147024863) && VssSnapshotManager.IsVolumeSupported(e.Context.RemotePath) && e.Context is BackupFile2 && !queue.GetIsCancelled())
			{
				Log2.Info2(string.Format(StringTable.I(), e.Message), e.Error);
				BackupFile2 file = (BackupFile2)e.Context;
				OnFileStarting(file);
				queue.RemoveItem(e.Message);
				lock (snapshotLock)
				{
					Log2.Info3(StringTable.i());
					try
					{
						// If the snapshot cannot be used, the file is treated as processed and
						// taken off the pending list without being queued again. Otherwise its
						// status is reset and it goes back into the queue.
						if (!file.TryUseSnapshot(cancelable))
						{
							OnFileProcessed(file);
							RemovePending(file);
							return;
						}
						file.Status = FileSystemEvent.None;
						queue.ProcessItem(file);
					}
					catch (Exception)
					{
						// A failure during the snapshot retry counts the file as failed and
						// records the original error in history.
						FailedFileCount = FailedFileCount + 1;
						Log2.ErrorFormat4(StringTable.J(), file.HistoryPath, file.ModifyDate.ToLocalTime());
						HistoryQueue.AddRecord(new BackupHistoryEntry(file, e.Error.Message));
					}
					return;
				}
			}
			if (e.Context != null && e.Error != null && BackupQueue.IsFatalError(e.Error) && !queue.GetIsCancelled())
			{
				HistoryQueue.AddRecord(new BackupHistoryEntry(e.Context, e.Error.Message));
				ReportItemError(e.Error, e.Context, true);
			}
			else if (e.Context != null && e.Error != null && IsTransientError(e.Error))
			{
				transientErrorCount++;
				HistoryQueue.AddRecord(new BackupHistoryEntry(e.Context, e.Error.Message));
				ReportItemError(e.Error, e.Context, false);
			}
			else
			{
				if (e.Context != null && e.Context is BackupFile2 failedFile)
				{
					OnFileStarting(failedFile);
				}
				if (e.Context != null && e.Error != null)
				{
					ReportItemError(e.Error, e.Context, false);
					HistoryQueue.AddRecord(new BackupHistoryEntry(e.Context, e.Error.Message));
				}
				// Any other failure is counted and removed from the queue only while the queue has
				// not been cancelled.
				if (!queue.GetIsCancelled())
				{
					FailedFileCount = FailedFileCount + 1;
					queue.RemoveItem(e.Message);
				}
			}
		}
		catch (Exception ex2)
		{
			// Exceptions raised while handling a failure are logged and not rethrown.
			Log2.Fatal2(StringTable.j(), ex2);
		}
	}

	/// <summary>
	/// An error counts as transient in three cases. The first is one of the listed exception types.
	/// The second is an IOException, found as the error itself or up to two levels down its
	/// InnerException chain, whose own inner exception is a SocketException. The third is a
	/// WebException, found as the first or second inner exception (not the error itself), with one
	/// of the listed statuses or HTTP codes.
	/// </summary>
	public static bool IsTransientError(Exception error)
	{
		if (error == null)
		{
			return false;
		}
		if (error is RequestTimeoutException)
		{
			return true;
		}
		if (error is Status500Exception)
		{
			return true;
		}
		if (error is Status502Exception)
		{
			return true;
		}
		if (error is Status503Exception)
		{
			return true;
		}
		if (error is NotAllChunksUploadedException)
		{
			return true;
		}
		IOException ex;
		if (error is IOException)
		{
			ex = (error as IOException);
		}
		else if (error.InnerException != null && error.InnerException is IOException)
		{
			ex = (error.InnerException as IOException);
		}
		else if (error.InnerException != null && error.InnerException.InnerException != null && error.InnerException.InnerException is IOException)
		{
			ex = (error.InnerException.InnerException as IOException);
		}
		else
		{
			ex = null;
		}
		if (ex != null && ex.InnerException is SocketException)
		{
			return true;
		}
		WebException ex2;
		if (error.InnerException is WebException)
		{
			ex2 = (WebException)error.InnerException;
		}
		else if (error.InnerException != null && error.InnerException.InnerException is WebException)
		{
			ex2 = (WebException)error.InnerException.InnerException;
		}
		else
		{
			ex2 = null;
		}
		if (ex2 != null)
		{
			// Without an HttpWebResponse the code stays OK, which is not in the list, so only the
			// WebExceptionStatus decides.
			HttpStatusCode httpStatusCode = HttpStatusCode.OK;
			if (ex2.Response as HttpWebResponse != null)
			{
				httpStatusCode = ((HttpWebResponse)ex2.Response).StatusCode;
			}
			if (ArrayHelper.IsOneOf(ex2.Status, new object[]
			{
				WebExceptionStatus.NameResolutionFailure,
				WebExceptionStatus.ConnectFailure,
				WebExceptionStatus.ConnectionClosed,
				WebExceptionStatus.ReceiveFailure,
				WebExceptionStatus.SendFailure,
				WebExceptionStatus.Timeout,
				WebExceptionStatus.KeepAliveFailure,
				WebExceptionStatus.RequestCanceled,
				WebExceptionStatus.SecureChannelFailure
			}) || ArrayHelper.IsOneOf(httpStatusCode, new object[]
			{
				HttpStatusCode.BadGateway,
				HttpStatusCode.InternalServerError,
				HttpStatusCode.RequestTimeout,
				HttpStatusCode.ServiceUnavailable,
				(HttpStatusCode)421
			}))
			{
				return true;
			}
			// WebExceptions that are not transient are logged before the method returns false.
			Log2.WarnFormat4(StringTable.K(), ex2.Status, httpStatusCode);
		}
		return false;
	}

	private void AddPending(BackupItem2 item)
	{
		lock (pendingLock)
		{
			// An item that is already pending, judged by List.Contains and therefore Equals, is
			// not added a second time.
			if (!PendingItems.Contains(item))
			{
				PendingItems.Add(item);
			}
		}
	}

	private void RemovePending(BackupItem2 item)
	{
		lock (pendingLock)
		{
			if (PendingItems.Contains(item))
			{
				PendingItems.Remove(item);
				// A removed item is disposed if it implements IDisposable. An item that was not
				// pending is only logged.
				if (item is IDisposable)
				{
					((IDisposable)item).Dispose();
				}
			}
			else
			{
				Log2.ErrorFormat4(StringTable.k(), item.HistoryPath, item.GetType().ToString());
			}
		}
	}

	private void RaiseItemStarting()
	{
		if (itemStarting != null)
		{
			itemStarting(this, EventArgs.Empty);
		}
	}

	// The worker's names (BackupSession2, UploadQueueSession) for the members above.
	public int UploadedCount() { return planStatus.UploadedFileCount; }
	public long UploadedSize() { return planStatus.UploadedFileSize; }
	public void AddLockHandler(EventHandler handler) { AddItemStarting(handler); }
	/// <summary>
	/// The handler is wrapped in a new StatusChangedHandler that casts the event arguments to
	/// FailureEventArgs, so RemoveItemFailed called with the original handler does not find it.
	/// </summary>
	public void AddErrorHandler(EventHandler<FailureEventArgs> handler) { AddItemFailed((s, e) => handler(s, (FailureEventArgs)e)); }
	public void AddQueueChangedHandler(EventHandler<ItemEventArgs> handler) { AddFileUploaded(handler); }
	public int ProcessingCount() { return ActiveCount; }
	/// <summary>
	/// Returns the queue's skipped count.
	/// </summary>
	public int PendingCount() { return SkippedCount; }
	public Exception FatalError() { return LastException; }
	public DateTime LastRunTime { get { return LastResetTime; } }
	/// <summary>A new pass of the instant backup starts: the counts start again (ResetStatus).</summary>
	public void BeginScan() { ResetStatus(); }
	public void Bv() { Start(); }
	public void k() { WaitForResume(); }
	public void I() { ClearRunning(); }
	public void a(bool isWaiting) { IsWaiting = isWaiting; }
	public List<BackupItem2> GetDataFiles() { return PendingItems; }
	public void AddFileProcessedHandler(EventHandler<ItemEventArgs> handler) { AddFileUploaded(handler); }
}

/// <summary>The queue's count as the worker asks for it: ArchiveWriter.QueuedCount().</summary>
public static class BackupJob2Counts
{
	/// <summary>
	/// Lets callers read QueuedCount through an extension method call.
	/// </summary>
	public static int QueuedCount(this BackupJob2 queue) { return queue.QueuedCount; }
}
