/*
 * Wraps a BackupQueue that processes file versions and backup versions, and relays the queue's
 * events to subscribers of this object. When a history database is given, each version that
 * completes has its history records deleted before listeners are told. A 404 from storage is
 * handled like a completion; other failures are logged, kept as LastException and passed on.
 * Subscriptions use compare-and-swap loops, counts and progress are read straight from the queue,
 * and WaitForCompletion blocks on an event set by the queue's completion handler. The members at
 * the end expose the same operations under other names.
 */
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Base.Exceptions;
using Obfuscated.Strings;
using System;
using System.Collections.Generic;
using System.Threading;

public class TransferQueue : IDisposable
{
	private readonly BackupQueue queue;

	private readonly DatabaseUtil database;

	private EventHandler queueChanged;

	private EventHandler<PayloadEventArgs2> itemCompleted;

	private EventHandler<FailureEventArgs> itemFailed;

	private EventHandler<InfoEventArgs> itemInfo;

	private EventHandler disposed;

	private Exception lastException;

	private readonly AutoResetEvent completedEvent = new AutoResetEvent(false);

	/// <summary>
	/// A history store that is not enabled yields a null database, which leaves the completion
	/// handlers unsubscribed.
	/// </summary>
	public TransferQueue(CloudHistoryDatabase backup)
		: this((((DatabaseBase)backup).GetEnabled() ? ((DatabaseBase)backup).GetDatabase() : null))
	{
	}

	public TransferQueue(DatabaseUtil storageHistory)
	{
		database = storageHistory;
		// The queue is created here and owned by this object; Dispose disposes it.
		queue = ConnectionFactory.CreateWithFlag(true);
		queue.AddCurrentItemChanged(new EventHandler<InfoEventArgs>(OnItemInfo));
		queue.AddCurrentItemChanged(new EventHandler<EventArgs>(OnQueueCompleted));
		queue.AddCurrentItemChanged(new EventHandler<FailureEventArgs>(OnItemFailed));
		queue.AddCurrentItemChanged(new EventHandler(OnQueueChanged));
		// The completion handlers write to the database, so they are attached only when one
		// exists; without a database, completed items raise no itemCompleted.
		if (database != null)
		{
			queue.AddCurrentItemChanged(new EventHandler<ResultEventArgs>(OnFileCompleted));
			queue.AddCurrentItemChanged(new EventHandler<StateEventArgs>(OnVersionCompleted));
		}
	}

	private void OnItemInfo(object sender, InfoEventArgs args)
	{
		if (itemInfo != null)
		{
			itemInfo(this, args);
		}
	}

	private void OnVersionCompleted(object sender, StateEventArgs args)
	{
		try
		{
			// Each node of the completed backup version has its SQL backup record deleted by id;
			// any failure is logged, and the completion is still reported.
			foreach (BackupNode node in args.State.Date.DisplayName)
			{
				database.DeleteSQLBackup(node.GetId());
			}
		}
		catch (Exception ex)
		{
			Log2.Error2(StringTable.DT(), ex);
		}
		if (itemCompleted != null)
		{
			itemCompleted(this, new PayloadEventArgs2(args.State));
		}
	}

	/// <summary>
	/// Each stored version becomes a FileVersionItem on the given connection and is handed to the
	/// queue in order; an empty sequence enqueues nothing.
	/// </summary>
	public void EnqueueFiles(BaseConnection con, IEnumerable<StoredVersion> appenders)
	{
		foreach (StoredVersion version in appenders)
		{
			queue.ProcessItem(new FileVersionItem(version, con));
		}
	}

	public void EnqueueTask(FileVersionItem fileJob)
	{
		queue.ProcessItem(fileJob);
	}

	public void EnqueueItems(IEnumerable<FileVersionItem> fileJobs)
	{
		foreach (FileVersionItem fileJob in fileJobs)
		{
			EnqueueTask(fileJob);
		}
	}

	/// <summary>Deletes the given versions from storage and history (EnqueueItems).</summary>
	public void RemoveHistory(IEnumerable<FileVersionItem> fileJobs)
	{
		EnqueueItems(fileJobs);
	}

	public void Execute(IEnumerable<FileVersionItem> fileJobs)
	{
		EnqueueItems(fileJobs);
	}

	/// <summary>Deletes the given backups from storage and history (EnqueueItems).</summary>
	public void DeleteFiles(IEnumerable<BackupVersion> dirJobs)
	{
		EnqueueItems(dirJobs);
	}

	public void EnqueueItems(IEnumerable<BackupVersion> dirJobs)
	{
		foreach (BackupVersion dirJob in dirJobs)
		{
			queue.ProcessItem(dirJob);
		}
	}

	/// <summary>
	/// Adds the handler to queueChanged by combining it with the current list and swapping the
	/// result in only if no other thread replaced the list meanwhile. Otherwise the loop retries
	/// with the newer list, so concurrent subscriptions are not lost. The other add and remove
	/// methods below follow the same pattern on their own fields.
	/// </summary>
	public void ErrorOccurred(EventHandler handler)
	{
		EventHandler current = queueChanged;
		EventHandler previous;
		do
		{
			previous = current;
			EventHandler combined = (EventHandler)Delegate.Combine(previous, handler);
			current = Interlocked.CompareExchange(ref queueChanged, combined, previous);
		}
		while (current != previous);
	}

	/// <summary>
	/// Removing a handler that was never added leaves the list unchanged.
	/// </summary>
	public void ErrorOccurred2(EventHandler handler)
	{
		EventHandler current = queueChanged;
		EventHandler previous;
		do
		{
			previous = current;
			EventHandler removed = (EventHandler)Delegate.Remove(previous, handler);
			current = Interlocked.CompareExchange(ref queueChanged, removed, previous);
		}
		while (current != previous);
	}

	public void ErrorOccurred(EventHandler<PayloadEventArgs2> handler)
	{
		EventHandler<PayloadEventArgs2> current = itemCompleted;
		EventHandler<PayloadEventArgs2> previous;
		do
		{
			previous = current;
			EventHandler<PayloadEventArgs2> combined = (EventHandler<PayloadEventArgs2>)Delegate.Combine(previous, handler);
			current = Interlocked.CompareExchange(ref itemCompleted, combined, previous);
		}
		while (current != previous);
	}

	public void ErrorOccurred2(EventHandler<PayloadEventArgs2> handler)
	{
		EventHandler<PayloadEventArgs2> current = itemCompleted;
		EventHandler<PayloadEventArgs2> previous;
		do
		{
			previous = current;
			EventHandler<PayloadEventArgs2> removed = (EventHandler<PayloadEventArgs2>)Delegate.Remove(previous, handler);
			current = Interlocked.CompareExchange(ref itemCompleted, removed, previous);
		}
		while (current != previous);
	}

	public void ErrorOccurred(EventHandler<FailureEventArgs> handler)
	{
		EventHandler<FailureEventArgs> current = itemFailed;
		EventHandler<FailureEventArgs> previous;
		do
		{
			previous = current;
			EventHandler<FailureEventArgs> combined = (EventHandler<FailureEventArgs>)Delegate.Combine(previous, handler);
			current = Interlocked.CompareExchange(ref itemFailed, combined, previous);
		}
		while (current != previous);
	}

	public void ErrorOccurred2(EventHandler<FailureEventArgs> handler)
	{
		EventHandler<FailureEventArgs> current = itemFailed;
		EventHandler<FailureEventArgs> previous;
		do
		{
			previous = current;
			EventHandler<FailureEventArgs> removed = (EventHandler<FailureEventArgs>)Delegate.Remove(previous, handler);
			current = Interlocked.CompareExchange(ref itemFailed, removed, previous);
		}
		while (current != previous);
	}

	public void ErrorOccurred(EventHandler<InfoEventArgs> handler)
	{
		EventHandler<InfoEventArgs> current = itemInfo;
		EventHandler<InfoEventArgs> previous;
		do
		{
			previous = current;
			EventHandler<InfoEventArgs> combined = (EventHandler<InfoEventArgs>)Delegate.Combine(previous, handler);
			current = Interlocked.CompareExchange(ref itemInfo, combined, previous);
		}
		while (current != previous);
	}

	public void ErrorOccurred2(EventHandler<InfoEventArgs> handler)
	{
		EventHandler<InfoEventArgs> current = itemInfo;
		EventHandler<InfoEventArgs> previous;
		do
		{
			previous = current;
			EventHandler<InfoEventArgs> removed = (EventHandler<InfoEventArgs>)Delegate.Remove(previous, handler);
			current = Interlocked.CompareExchange(ref itemInfo, removed, previous);
		}
		while (current != previous);
	}

	public bool IsRunning()
	{
		return queue.GetIsPaused();
	}

	public int CompletedCount()
	{
		return queue.GetInitialItemCount();
	}

	public int TotalCount()
	{
		return queue.GetRetryCount();
	}

	public int ErrorCount()
	{
		return queue.GetQueueLength();
	}

	public int RemainingCount()
	{
		return queue.GetActiveCount();
	}

	public int PendingCount()
	{
		return queue.GetErrorCount();
	}

	public Exception LastException()
	{
		return lastException;
	}

	private void LastException(Exception e)
	{
		lastException = e;
	}

	/// <summary>
	/// Computes CompletedCount times 100 divided by TotalCount, using integer division and clamping
	/// the result to 0..100; a zero total gives 0. For example, 3 and 8 give 300 / 8 = 37. The
	/// checked multiplication throws OverflowException if the product exceeds the int range.
	/// </summary>
	public int PercentComplete()
	{
		int num = ((TotalCount() != 0) ? checked(CompletedCount() * 100 / TotalCount()) : 0);
		if (num < 0)
		{
			num = 0;
		}
		if (num > 100)
		{
			num = 100;
		}
		return num;
	}

	/// <summary>
	/// Blocks only while the queue's GetIsPaused reports true, until OnQueueCompleted sets the
	/// event. The Reset then drops any signal that arrived with no waiter, so a later call does not
	/// return early on an old completion. Pending history is flushed in either case.
	/// </summary>
	public void WaitForCompletion()
	{
		if (queue.GetIsPaused())
		{
			completedEvent.WaitOne();
		}
		completedEvent.Reset();
		HistoryQueue.FlushPending();
	}

	public void Disposed(EventHandler handler)
	{
		EventHandler current = disposed;
		EventHandler previous;
		do
		{
			previous = current;
			EventHandler combined = (EventHandler)Delegate.Combine(previous, handler);
			current = Interlocked.CompareExchange(ref disposed, combined, previous);
		}
		while (current != previous);
	}

	public void Disposed2(EventHandler handler)
	{
		EventHandler current = disposed;
		EventHandler previous;
		do
		{
			previous = current;
			EventHandler removed = (EventHandler)Delegate.Remove(previous, handler);
			current = Interlocked.CompareExchange(ref disposed, removed, previous);
		}
		while (current != previous);
	}

	/// <summary>
	/// The queue is disposed first, and the disposed event, including handlers added through
	/// AddFinishedHandler, is raised only after that call returns.
	/// </summary>
	public void Dispose()
	{
		queue.Dispose();
		if (disposed != null)
		{
			disposed(this, EventArgs.Empty);
		}
	}

	public void FlushQueue()
	{
		queue.Cancel();
	}

	/// <summary>Stops the operation: the queue is cancelled, as by FlushQueue.</summary>
	public void Stop()
	{
		queue.Cancel();
	}

	private void OnFileCompleted(object sender, ResultEventArgs args)
	{
		try
		{
			// The finished file's history entry is deleted using its history path, modify date and
			// the IsSimple and IsDifferential flags; any failure is logged, and listeners are
			// still told.
			database.DeleteFileVersion(((BackupItem2)args.Result).HistoryPath, args.Result.ModifyDate, args.Result.IsSimple, args.Result.IsDifferential);
		}
		catch (Exception ex)
		{
			Log2.Error2(StringTable.DT(), ex);
		}
		if (itemCompleted != null)
		{
			itemCompleted(this, new PayloadEventArgs2(args.Result));
		}
	}

	private void OnQueueChanged(object sender, EventArgs args)
	{
		if (queueChanged != null)
		{
			queueChanged(this, args);
		}
	}

	private void OnItemFailed(object sender, FailureEventArgs args)
	{
		try
		{
			// A 404 on a file version deletes its history entry the same way a success does, and
			// is neither stored as LastException nor passed to itemFailed.
			if (args.Error is Status404Exception && args.Context is FileVersionItem)
			{
				Log2.ErrorFormat5(StringTable.Dt(), (object)args.Message);
				database.DeleteFileVersion(args.Context.HistoryPath, args.Context.ModifyDate, args.Context.IsSimple, args.Context.IsDifferential);
			}
			else if (args.Error is Status404Exception && args.Context is BackupVersion)
			{
				// A 404 on a backup version deletes the SQL backup record of each of its nodes.
				Log2.ErrorFormat5(StringTable.DU(), (object)args.Message);
				foreach (BackupNode node in ((BackupVersion)args.Context).Date.DisplayName)
				{
					database.DeleteSQLBackup(node.GetId());
				}
			}
			else
			{
				Log2.Error2(StringTable.Du(), args.Error);
				LastException(args.Error);
				if (itemFailed != null)
				{
					itemFailed(this, args);
				}
			}
			// Every branch removes the failed item from the queue by its message; any exception in
			// this handler is logged and does not propagate to the queue.
			queue.RemoveItem(args.Message);
		}
		catch (Exception ex)
		{
			Log2.Error2(StringTable.DV(), ex);
		}
	}

	private void OnQueueCompleted(object sender, EventArgs args)
	{
		// Wakes WaitForCompletion; the AutoResetEvent releases one waiter, or stays set if none is
		// waiting.
		completedEvent.Set();
	}

	// The console's names for the members above.
	public event EventHandler Progress { add { ErrorOccurred(value); } remove { ErrorOccurred2(value); } }
	/// <summary>
	/// DeleteFilesFromVersions and DeleteVersions both enqueue through EnqueueFiles, and
	/// CancelDelete and Cancel both cancel the queue as FlushQueue does.
	/// </summary>
	public void DeleteFilesFromVersions(BaseConnection con, IEnumerable<StoredVersion> versions) { EnqueueFiles(con, versions); }
	public bool IsExecuting() { return IsRunning(); }
	public void CancelDelete() { FlushQueue(); }
	public int CountDeleted() { return CompletedCount(); }
	public int TotalToDelete() { return TotalCount(); }
	public int GetProgress() { return PercentComplete(); }
	/// <summary>
	/// ErrorAmount returns the last stored failure, not a count.
	/// </summary>
	public Exception ErrorAmount { get { return LastException(); } }
	// The names the console's deleted-files dialog calls.
	public event EventHandler Initialized { add { ErrorOccurred(value); } remove { ErrorOccurred2(value); } }
	public void DeleteVersions(BaseConnection con, IEnumerable<StoredVersion> versions) => EnqueueFiles(con, versions);
	public void Cancel() => FlushQueue();
	/// <summary>
	/// ProcessedBytes returns the percentage from PercentComplete, ProcessedFiles returns
	/// CompletedCount, and ProcessedFilesSize returns TotalCount.
	/// </summary>
	public int ProcessedBytes => PercentComplete();
	public int ProcessedFiles => CompletedCount();
	public int ProcessedFilesSize => TotalCount();
	// The worker's names for the subscriptions above.
	public void AddFileProgressHandler(EventHandler<InfoEventArgs> handler) { ErrorOccurred(handler); }
	/// <summary>
	/// Finished handlers are added to the disposed event, so they run on Dispose rather than when
	/// the queue empties.
	/// </summary>
	public void AddFinishedHandler(EventHandler handler) { Disposed(handler); }
	/// <summary>
	/// Fatal-error handlers go to itemFailed, and file-deleted handlers go to itemCompleted.
	/// </summary>
	public void AddFatalErrorHandler(EventHandler<FailureEventArgs> handler) { ErrorOccurred(handler); }
	public void AddFileDeletedHandler(EventHandler<PayloadEventArgs2> handler) { ErrorOccurred(handler); }
	public void Add(FileVersionItem item) { EnqueueTask(item); }
	public int Count() { return TotalCount(); }
	public void A(IEnumerable<FileVersionItem> items) { EnqueueItems(items); }
}
