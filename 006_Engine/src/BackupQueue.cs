/*
 * Runs backup sets through a shared queue engine and turns the engine's per-command status changes
 * into per-set events for listeners. ProcessItem asks a set for its commands, registers the set in
 * items under the request of its first command, then enqueues every command. The engine is created
 * on first use and calls back into StartOperations, UpdateQueue, OperationRestarted and
 * NotifyOperationToPerform. StartOperations moves a set into activeItems on the first qualifying
 * status change of its commands, and out again when a command fails or when every queued command
 * with the same request is done. Sets that fail to start wait in pendingItems until RetryFailed
 * resubmits them.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Threading;
using System.Xml.Serialization;
using TorbeRo.Backup.Engine;
using TorbeRo.Client.Command.CommandQueue;
using TorbeRo.Client.Common;
using Obfuscated.Strings;
using TorbeRo.Client.Command;

/// <summary>
/// Public members may be called from several threads: event fields change only through
/// compare-and-swap, activeItems is guarded by activeLock, items by itemsLock, and the engine's
/// item collection is locked while it is scanned or filled.
/// </summary>
public class BackupQueue : IDisposable {
    /// <summary>
    /// Guards activeItems
    /// </summary>
    private readonly Object activeLock = new Object();
    /// <summary>
    /// Maps the request of a set's first command to the set; StartOperations and BackupSetProcessed
    /// look a set up by the request of the reporting command, so only commands whose request equals
    /// this key are matched to it.
    /// </summary>
    private readonly Dictionary<BaseCommandArgs, BackupItem2> items = new Dictionary<BaseCommandArgs, BackupItem2>(); 
    private readonly object itemsLock = new object();
    /// <summary>
    /// Sets with started, unfinished commands, in the order they started; the first entry becomes
    /// currentItem when the current one leaves.
    /// </summary>
    private readonly List<BackupItem2> activeItems = new List<BackupItem2>();
    /// <summary>
    /// The set reported through TemporaryBackupSetChanged; after each UpdateActiveBackupSet it is
    /// null exactly when activeItems is empty.
    /// </summary>
    private BackupItem2 currentItem;
    private int initialItemCount;
    /// <summary>
    /// Sets that found no commands or threw while starting; RetryFailed empties it and resubmits
    /// each one.
    /// </summary>
    private List<BackupItem2> pendingItems = new List<BackupItem2>();
    /// <summary>
    /// Created by the first ProcessItem call that finds commands; until then Pause, Resume and the
    /// engine call in Cancel do nothing and the counters return zero.
    /// </summary>
    private QueueEngine queue;
    private EventHandler<StateEventArgs> backupSetAdded;
    private EventHandler<ResultEventArgs> backupSetsCompleted;
    private EventHandler<ItemEventArgs> closeConnectionRequested;
    private EventHandler<RecordEventArgs> connectionRequested;
    private EventHandler<FailureEventArgs> connectionRefused;

    private EventHandler<TransferEventArgs> operationRequested;
    private EventHandler currentItemChanged;
    private EventHandler<EventArgs> tempFolderReady;
    /// <summary>
    /// Read only by TryGetNextTime; StartBackupSet resets it to null each time commands are
    /// enqueued.
    /// </summary>
    private DateTime? queuedAt = null;
    private object syncRoot = new object();
    private bool isPaused;
    private EventHandler<InfoEventArgs> temporaryBackupSetChanged;
    /// <summary>
    /// StartBackupSet adds the number of commands it enqueues: sets of 3 and 2 commands bring it
    /// from 0 to 5, and the checked addition throws on overflow.
    /// </summary>
    private long bytesTransferred;
    private bool updateLastRunTime;
    private int retryCount;
    private bool isCancelled;

    public BackupQueue(bool updateLastExeTime) {
        RetryCount = 0;
        UpdateLastRunTime = updateLastExeTime;
    }

    private bool UpdateLastRunTime {
        get { return updateLastRunTime; }
        set { updateLastRunTime = value; }
    }

    /// <summary>
    /// Only a flag: ProcessItem and RetryFailed set it and NotifyOperationToPerform clears it; the
    /// engine itself is paused by Pause, not by this property.
    /// </summary>
    public bool IsPaused {
        get { return isPaused; }
        set { isPaused = value; }
    }

    /// <summary>
    /// Raised by BackupSetProcessed when a completed set is a BackupVersion. Subscription is
    /// lock-free: read the delegate, build the combined one, and store it with CompareExchange only
    /// if the field still holds what was read; if another thread changed it meanwhile, the loop
    /// retries with the new value, so no concurrent subscription is lost. The other events use the
    /// same pattern.
    /// </summary>
    public event EventHandler<StateEventArgs> BackupSetAdded {
        add {
            EventHandler<StateEventArgs> handler = backupSetAdded;
            EventHandler<StateEventArgs> assumed;
            do {
                assumed = handler;
                EventHandler<StateEventArgs> source = (EventHandler<StateEventArgs>)Delegate.Combine(assumed, (Delegate)value);
                handler = Interlocked.CompareExchange<EventHandler<StateEventArgs>>(ref backupSetAdded, source, assumed);
            }
            while (handler != assumed);
        }
        // Same loop with Delegate.Remove; removing a handler that was never added leaves the field
        // unchanged, and the first compare succeeds.
        remove {
            EventHandler<StateEventArgs> handler = backupSetAdded;
            EventHandler<StateEventArgs> assumed;
            do {
                assumed = handler;
                EventHandler<StateEventArgs> source = (EventHandler<StateEventArgs>)Delegate.Remove(assumed, (Delegate)value);
                handler = Interlocked.CompareExchange<EventHandler<StateEventArgs>>(ref backupSetAdded, source, assumed);
            }
            while(handler != assumed);
        }
    }
    
    /// <summary>
    /// Raised directly by ProcessItem for a FileVersionItem that has no commands and whose
    /// connection doesn't use file name encryption.
    /// </summary>
    public event EventHandler<ResultEventArgs> BackupSetsCompleted {
        add {
            EventHandler<ResultEventArgs> handler = backupSetsCompleted;
            EventHandler<ResultEventArgs> assumed;
            do {
                assumed = handler;
                EventHandler<ResultEventArgs> source = (EventHandler<ResultEventArgs>)Delegate.Combine(assumed, (Delegate)value);
                handler = Interlocked.CompareExchange<EventHandler<ResultEventArgs>>(ref backupSetsCompleted, source, assumed);
            }
            while(handler != assumed);
        }
        remove {
            EventHandler<ResultEventArgs> handler = backupSetsCompleted;
            EventHandler<ResultEventArgs> assumed;
            do {
                assumed = handler;
                EventHandler<ResultEventArgs> source = (EventHandler<ResultEventArgs>)Delegate.Remove(assumed, (Delegate)value);
                handler = Interlocked.CompareExchange<EventHandler<ResultEventArgs>>(ref backupSetsCompleted, source, assumed);
            }
            while(handler != assumed);
        }
    }
    
    /// <summary>
    /// Raised by BackupSetProcessed for a completed set that is neither a BackupVersion nor a
    /// BackupFolder2.
    /// </summary>
    public event EventHandler<ItemEventArgs> CloseConnectionRequested {
        add {
            EventHandler<ItemEventArgs> handler = closeConnectionRequested;
            EventHandler<ItemEventArgs> assumed;
            do {
                assumed = handler;
                EventHandler<ItemEventArgs> source = (EventHandler<ItemEventArgs>)Delegate.Combine(assumed, (Delegate)value);
                handler = Interlocked.CompareExchange<EventHandler<ItemEventArgs>>(ref closeConnectionRequested, source, assumed);
            }
            while(handler != assumed);
        }
        remove {
            EventHandler<ItemEventArgs> handler = closeConnectionRequested;
            EventHandler<ItemEventArgs> assumed;
            do {
                assumed = handler;
                EventHandler<ItemEventArgs> source = (EventHandler<ItemEventArgs>)Delegate.Remove(assumed, (Delegate)value);
                handler = Interlocked.CompareExchange<EventHandler<ItemEventArgs>>(ref closeConnectionRequested, source, assumed);
            }
            while(handler != assumed);
        }
    }
    
    /// <summary>
    /// Raised by BackupSetProcessed when a completed set is a BackupFolder2.
    /// </summary>
    public event EventHandler<RecordEventArgs> ConnectionRequested {
        add {
            EventHandler<RecordEventArgs> handler = connectionRequested;
            EventHandler<RecordEventArgs> assumed;
            do {
                assumed = handler;
                EventHandler<RecordEventArgs> source = (EventHandler<RecordEventArgs>)Delegate.Combine(assumed, (Delegate)value);
                handler = Interlocked.CompareExchange<EventHandler<RecordEventArgs>>(ref connectionRequested, source, assumed);
            }
            while(handler != assumed);
        }
        remove {
            EventHandler<RecordEventArgs> handler = connectionRequested;
            EventHandler<RecordEventArgs> assumed;
            do {
                assumed = handler;
                EventHandler<RecordEventArgs> source = (EventHandler<RecordEventArgs>)Delegate.Remove(assumed, (Delegate)value);
                handler = Interlocked.CompareExchange<EventHandler<RecordEventArgs>>(ref connectionRequested, source, assumed);
            }
            while(handler != assumed);
        }
    }
    
    /// <summary>
    /// Raised by StartingBackupSetProcessed for each failed or unstartable set; the set is marked
    /// Deleted and given its error only when this event has listeners.
    /// </summary>
    public event EventHandler<FailureEventArgs> ConnectionRefused {
        add {
            EventHandler<FailureEventArgs> handler = connectionRefused;
            EventHandler<FailureEventArgs> assumed;
            do {
                assumed = handler;
                EventHandler<FailureEventArgs> source = (EventHandler<FailureEventArgs>)Delegate.Combine(assumed, (Delegate)value);
                handler = Interlocked.CompareExchange<EventHandler<FailureEventArgs>>(ref connectionRefused, source, assumed);
            }
            while (handler != assumed);
        }
        remove {
            EventHandler<FailureEventArgs> handler = connectionRefused;
            EventHandler<FailureEventArgs> assumed;
            do {
                assumed = handler;
                EventHandler<FailureEventArgs> source = (EventHandler<FailureEventArgs>)Delegate.Remove(assumed, (Delegate)value);
                handler = Interlocked.CompareExchange<EventHandler<FailureEventArgs>>(ref connectionRefused, source, assumed);
            }
            while (handler != assumed);
        }
    }
    
    /// <summary>
    /// Request to start new operation.
    /// </summary>
    public event EventHandler<TransferEventArgs> OperationRequested {
        // Raised by the single-command StartBackupSet after the set joins activeItems, carrying
        // the command that started it.
        add {
            EventHandler<TransferEventArgs> handler = operationRequested;
            EventHandler<TransferEventArgs> assumed;
            do {
                assumed = handler;
                EventHandler<TransferEventArgs> source = (EventHandler<TransferEventArgs>)Delegate.Combine(assumed, (Delegate)value);
                handler = Interlocked.CompareExchange<EventHandler<TransferEventArgs>>(ref operationRequested, source, assumed);
            }
                while(handler != assumed);
        }
        remove {
            EventHandler<TransferEventArgs> handler = operationRequested;
            EventHandler<TransferEventArgs> assumed;
            do {
                assumed = handler;
                EventHandler<TransferEventArgs> source = (EventHandler<TransferEventArgs>)Delegate.Remove(assumed, (Delegate)value);
                handler = Interlocked.CompareExchange<EventHandler<TransferEventArgs>>(ref operationRequested, source, assumed);
            }
            while(handler != assumed);
        }
    }
    
    /// <summary>
    /// Raised by NotifyAll after engine updates, restarts and handled status changes, but only once
    /// the engine exists; exceptions from handlers are logged, not thrown.
    /// </summary>
    public event EventHandler CurrentItemChanged {
        add {
            EventHandler handler = currentItemChanged;
            EventHandler assumed;
            do {
                assumed = handler;
                EventHandler source = (EventHandler)Delegate.Combine(assumed, (Delegate)value);
                handler = Interlocked.CompareExchange<EventHandler>(ref currentItemChanged, source, assumed);
            }
            while (handler != assumed);
        }
        remove {
            EventHandler handler = currentItemChanged;
            EventHandler assumed;
            do {
                assumed = handler;
                EventHandler source = (EventHandler)Delegate.Remove(assumed, (Delegate)value);
                handler = Interlocked.CompareExchange<EventHandler>(ref currentItemChanged, source, assumed);
            }
            while (handler != assumed);
        }
    }
    
    /// <summary>
    /// Raised by NotifyOperationToPerform when the engine goes idle and either the queue is
    /// cancelled or no unfinished work remains.
    /// </summary>
    public event EventHandler<EventArgs> TempFolderReady {
        add {
            EventHandler<EventArgs> handler = tempFolderReady;
            EventHandler<EventArgs> assumed;
            do {
                assumed = handler;
                EventHandler<EventArgs> source = (EventHandler<EventArgs>)Delegate.Combine(assumed, (Delegate)value);
                handler = Interlocked.CompareExchange<EventHandler<EventArgs>>(ref tempFolderReady, source, assumed);
            }
            while(handler != assumed);
        }
        remove {
            EventHandler<EventArgs> handler = tempFolderReady;
            EventHandler<EventArgs> assumed;
            do {
                assumed = handler;
                EventHandler<EventArgs> source = (EventHandler<EventArgs>)Delegate.Remove(assumed, (Delegate)value);
                handler = Interlocked.CompareExchange<EventHandler<EventArgs>>(ref tempFolderReady, source, assumed);
            }
            while (handler != assumed);
        }
    }
    
    /// <summary>
    /// Raised when currentItem changes; its argument carries null once the last active set has
    /// left.
    /// </summary>
    public event EventHandler<InfoEventArgs> TemporaryBackupSetChanged {
        add {
            EventHandler<InfoEventArgs> handler = temporaryBackupSetChanged;
            EventHandler<InfoEventArgs> assumed;
            do {
                assumed = handler;
                EventHandler<InfoEventArgs> source = (EventHandler<InfoEventArgs>)Delegate.Combine(assumed, (Delegate)value);
                handler = Interlocked.CompareExchange<EventHandler<InfoEventArgs>>(ref temporaryBackupSetChanged, source, assumed);
            }
            while(handler != assumed);
        }
        remove {
            EventHandler<InfoEventArgs> handler = temporaryBackupSetChanged;
            EventHandler<InfoEventArgs> assumed;
            do {
                assumed = handler;
                EventHandler<InfoEventArgs> source = (EventHandler<InfoEventArgs>)Delegate.Remove(assumed, (Delegate)value);
                handler = Interlocked.CompareExchange<EventHandler<InfoEventArgs>>(ref temporaryBackupSetChanged, source, assumed);
            }
            while (handler != assumed);
        }
    }
    
    /// <summary>
    /// Add backup set to backup queue
    /// </summary>
    /// <param name="bset">Backup set</param>
    
    public void ProcessItem(BackupItem2 bset) {
        // Any failure here, including an exception from GetRestoreOperations or a duplicate key in
        // ConfigureNewBackupSet, ends in the catch, which parks the set for RetryFailed and
        // reports it through ConnectionRefused.
        try {
            List<BackupCommand> connectionConfigs = bset.GetRestoreOperations();
            Log2.InfoFormat4(StringTable.KL(), bset.GetDescription());
            if (connectionConfigs != null && connectionConfigs.Count > 0) {
                // Counts each set that reached the engine, retries included; checked arithmetic
                // turns an overflow into an exception handled below.
                RetryCount = checked(RetryCount + 1);
                
                // Registration comes before enqueueing so that StartOperations can already find
                // the set when the engine reports the first status of a new command.
                ConfigureNewBackupSet(bset, connectionConfigs[0].GetRequest());
                StartBackupSet(bset, connectionConfigs);

                // Cancel sets IsCancelled, so a set added after cancelling leaves IsPaused as it
                // was.
                if (!IsCancelled) {
                    IsPaused = true;
                }
            }
            else if (bset is FileVersionItem) {
                Log2.ErrorFormat5(StringTable.Kl(), bset.RemotePath);
                // With file name encryption on, no completion event is raised for the set here.
                if (!((FileVersionItem)bset).Connection.IsFileNameEncryptionIsUsed) {
                    backupSetsCompleted(this, new ResultEventArgs((FileVersionItem)bset));    
                }                
            }
            else {
                // A set with no commands that isn't a file version is kept for RetryFailed, then
                // reported as failed with a newly made exception.
                pendingItems.Add(bset);
                Log2.ErrorFormat5(StringTable.KM(), bset.GetDescription());
                
                // Invokes event with exception to operator know about not started operation
                StartingBackupSetProcessed(bset, new Exception(string.Format(StringTable.Km(), bset.GetDescription())));
            }
        } catch (System.Exception ex) {            
            pendingItems.Add(bset);
            Log2.Error2(string.Format(StringTable.KM(), bset.GetDescription()), ex);
            StartingBackupSetProcessed(bset, ex);
        }
    }
    public long BytesTransferred {
        get { return bytesTransferred; }
        set { bytesTransferred = value; }
    }
    public int PercentComplete {
        get {
            // This and the counters below report zero until the first set creates the engine.
            if (queue == null) {
                return 0;
            }
            // The engine's value is logged with the counters when out of range and then clamped:
            // 105 becomes 100 and -3 becomes 0.
            int percents = queue.GetPercentDone();
            if (percents <0 || percents >100) {
                Log2.FatalFormat3(StringTable.KN(), new object[] { percents, RetryCount, InitialItemCount, ErrorCount, queue.GetPercentDone() });
                if (percents <0) {
                    percents = 0;
                }
                if (percents >100) {
                    percents = 100;
                }
            }
            return percents;
        }
    }
    public int QueueLength {
        get {
            if(queue == null) {
                return 0;
            }
            return queue.GetWaitingCount();
        }
    }
    public long BytesTotal {
        get {
            if (queue == null) {
                return 0;
            }
            return queue.GetTotalBytes();
        }
    }
    public long BytesRemaining {
        get {
            if (queue == null) {
                return 0;
            }
            return queue.GetBytesLeft();
        }
    }
    
    public int ErrorCount {
        get {
            if (queue == null) {
                return 0;
            }
            return queue.GetFailedCount();
        }
    }
    
    public int ActiveCount {
        get {
            if (queue == null) {
                return 0;
            }
            return queue.GetRunningCount();
        }
    }
    
    public int SkippedCount {
        get {
            if (queue == null) {
                return 0;
            }
            return queue.GetSkippedCount();
        }
    }
    
    public int InitialItemCount {
        get {
            return initialItemCount;
        }
    }
    
    public int SuccessCount {
        get {
            if (queue == null) {
                return 0;
            }
            return queue.GetDoneCount();
        }
    }
    /// <summary>
    /// Returns number of operations connected
    /// </summary>
    public int RetryCount {
        // Incremented by ProcessItem once per call that found commands, so a set resubmitted by
        // RetryFailed is counted again.
        get { return retryCount; }
        private set { retryCount = value;}
    }

    /// <summary>
    /// Set by Cancel and not cleared in this class; once set, NotifyOperationToPerform signals
    /// TempFolderReady on idle even while work is unfinished.
    /// </summary>
    public bool IsCancelled { get { return isCancelled; } private set { isCancelled = value; } }

    /// <summary>
    /// Abort all operations
    /// </summary>
    public void Cancel() {    
        Log2.Info3(StringTable.Kn());
        // The flag is set before the engine cancels, so an idle notification raised during the
        // cancellation already sees it.
        IsCancelled = true;
        if (queue != null) {
            queue.CancelRunning();
        }
    }

    public int ThreadLimit {
        // Counts unfinished work across QueueManager.Instance, not only this queue's engine;
        // NotifyOperationToPerform raises TempFolderReady only when it is zero or below, or after
        // cancelling.
        get { return QueueManager.Instance.GetUnfinishedCount(); }
    }

    /// <summary>
    /// The time the queue next looks at its waiting sets (a set whose data must first be made
    /// ready at the storage); false while no such time is set.
    /// </summary>
    public bool TryGetNextTime(out DateTime time) {
        // The field is read once so the value tested and the value returned can't differ; without
        // a time, the out value is DateTime.MaxValue.
        DateTime? next = queuedAt;
        time = next ?? DateTime.MaxValue;
        return next.HasValue;
    }

    public bool GetNextStatusCheck(out DateTime time) { return TryGetNextTime(out time); }

    // The same counters and flags read as methods.
    public long GetBytesTransferred() { return BytesTransferred; }
    public int GetPercentComplete() { return PercentComplete; }
    public int GetQueueLength() { return QueueLength; }
    public long GetBytesTotal() { return BytesTotal; }
    public int GetErrorCount() { return ErrorCount; }
    public int GetActiveCount() { return ActiveCount; }
    public int GetSkippedCount() { return SkippedCount; }
    public int GetInitialItemCount() { return InitialItemCount; }
    public int GetRetryCount() { return RetryCount; }
    public int GetThreadLimit() { return ThreadLimit; }
    public bool GetIsPaused() { return IsPaused; }
    public bool GetIsCancelled() { return IsCancelled; }

    // Each listener goes to the event of its arguments' type.
    public void AddCurrentItemChanged(EventHandler<StateEventArgs> handler) { BackupSetAdded += handler; }
    public void AddCurrentItemChanged(EventHandler<ResultEventArgs> handler) { BackupSetsCompleted += handler; }
    public void AddCurrentItemChanged(EventHandler<ItemEventArgs> handler) { CloseConnectionRequested += handler; }
    public void AddCurrentItemChanged(EventHandler<RecordEventArgs> handler) { ConnectionRequested += handler; }
    public void AddCurrentItemChanged(EventHandler<FailureEventArgs> handler) { ConnectionRefused += handler; }
    public void AddCurrentItemChanged(EventHandler<TransferEventArgs> handler) { OperationRequested += handler; }
    /// <summary>
    /// This is the only overload that reaches CurrentItemChanged; the next one, despite its
    /// EventArgs type, subscribes to TempFolderReady.
    /// </summary>
    public void AddCurrentItemChanged(EventHandler handler) { CurrentItemChanged += handler; }
    public void AddCurrentItemChanged(EventHandler<EventArgs> handler) { TempFolderReady += handler; }
    public void AddCurrentItemChanged(EventHandler<InfoEventArgs> handler) { TemporaryBackupSetChanged += handler; }

    /// <summary>
    /// Errors that retrying can't mend: the storage refuses the account, its credentials, its
    /// bucket or the clock, or the encryption key is wrong.
    /// </summary>
    public static bool IsFatalError(Exception error) {
        // Walks the whole InnerException chain, so a wrapper counts too: an exception whose inner
        // exception is a Status403Exception returns true. A null error returns false.
        for (Exception e = error; e != null; e = e.InnerException) {
            if (e is TorbeRo.Base.Exceptions.NotSignedUpException
                || e is TorbeRo.Base.Exceptions.Status403Exception
                || e is TorbeRo.Base.Exceptions.Status407Exception
                || e is TorbeRo.Base.Exceptions.SecurityGateway403Exception
                || e is TorbeRo.Base.Exceptions.ContainerDoesNotExistException
                || e is TorbeRo.Base.Exceptions.InvalidBucketNameException
                || e is TorbeRo.Base.Exceptions.RequestTooSkewedException
                || e is TorbeRo.Base.Encryption.InvalidKeyException) {
                return true;
            }
        }
        return false;
    }

    public void Pause() {
        if (queue != null) {
            Log2.Info3(StringTable.KO());
            queue.Pause();
        }        
    }

    
    public void Resume() {
        if(queue != null) {
            Log2.Info3(StringTable.Ko());
            queue.Resume();
        }        
    }

    public void RemoveItem(string backupSetId) {
        if (queue != null) {
            bool found;
            // The engine's item collection serves as the lock, as in StartBackupSet and
            // BackupSetProcessed.
            lock(queue.GetItems()) {
                found = false;
                foreach (QueuedItem item in queue.GetItems()) {
                    // Ordinal comparison against the data id of each queued command's source; only
                    // the first match is removed.
                    if (string.CompareOrdinal(item.Command.Source.GetDataId(), backupSetId) == 0) {
                        Log2.InfoFormat4(StringTable.KP(), item.Command.Source.GetDataId());
                        queue.GetItems().Remove(item);
                        found = true;
                        // Leaving the loop right after Remove is needed, since the collection is
                        // being enumerated.
                        break;
                    }
                }
            }
            // An id with no queued command is only logged.
            if (!found) {
                Log2.ErrorFormat5(StringTable.Kp(), backupSetId);
            }
        }
    }
    
    public void RetryFailed(string encryptionKey = null) {        
        Log2.WarnFormat2(StringTable.KQ(), new object[0]);
        // The list is copied and cleared first because ProcessItem adds a set back to pendingItems
        // when it fails again; enumerating the list itself would see it grow.
        BackupItem2[] restartingBackupsets = pendingItems.ToArray();
        pendingItems.Clear();
        foreach (BackupItem2 restartedBackupSet in restartingBackupsets) {
            // A non-empty key is given only to versioned sets; other sets are resubmitted
            // unchanged.
            if (!string.IsNullOrEmpty(encryptionKey) 
                && restartedBackupSet is VersionedBackupItem) {
                ((VersionedBackupItem)restartedBackupSet).EncryptionKey = encryptionKey;
                ((VersionedBackupItem)restartedBackupSet).HasEncryption = true;
            }
            ProcessItem(restartedBackupSet);
        }
        if (queue != null) {
            IsPaused = true;
            lock (itemsLock) {
                foreach (BackupItem2 item in items.Values) {
                    // Deleted marks sets reported through ConnectionRefused; resetting EndTime to
                    // DateTime.MaxValue lets StartOperations treat them as not started and put
                    // them back in activeItems on their next status change.
                    if (item.Status == FileSystemEvent.Deleted) {
                        item.EndTime = DateTime.MaxValue;
                    }
                }                
            }
            // The engine retries its own failed commands only after the sets are reset, so the
            // first status change already finds EndTime reset.
            queue.RetryFailed();
        }        
    }
    /// <summary>
    /// Returns active backup set instance by id 
    /// </summary>
    /// <param name="backupSetId">Backup set id</param>
    /// <returns>Backup set instance</returns>
    public BackupItem2 FindItem(BaseCommandArgs backupSetId) {
        // An unknown request gives null, which StartOperations treats as a status change to
        // ignore.
        lock (itemsLock) {
            if (items.ContainsKey(backupSetId)) {
                return items[backupSetId];
            }
            return null;
        }
    }

    private void OperationRestarted(object sender, QueueStatusArgs e) {        
        // An engine restart only refreshes listeners through CurrentItemChanged.
        NotifyAll();
    }

    /// <summary>
    /// Fires TemporaryBackupSetChanged event with the current item
    /// </summary>
    private void NotifyAboutTemporaryBackupSetChanged() {
        if(temporaryBackupSetChanged != null) {            
            temporaryBackupSetChanged(this, new InfoEventArgs(currentItem));    
        }        
    }

    /// <summary>
    /// Update active backup set based on running backupSets list
    /// </summary>
    private void UpdateActiveBackupSet() {
        // Callers hold activeLock, so TemporaryBackupSetChanged listeners run under that lock.
        // With active [A, B] and no current item, A is selected; after A leaves, B; after both
        // leave, null, still with a notification.
        if (currentItem == null) { // operation not selected at the moment
            if (activeItems.Count > 0) { // select first operation if exists
                // notify about new operation
                currentItem = activeItems[0];
                NotifyAboutTemporaryBackupSetChanged();
            }
        }
        else { // if there is selected operation notify about if it is absent in the list
            // A current item that is still active stays current and raises nothing, even when
            // other sets join.
            if (!activeItems.Contains(currentItem)) {
                if (activeItems.Count > 0) {
                    currentItem = activeItems[0];
                }
                else {
                    currentItem = null;
                }
                // notify about new operation
                NotifyAboutTemporaryBackupSetChanged();
            }
        }
    }

    /// <summary>
    /// Add backup set to the active list and request its operation
    /// </summary>
    /// <param name="backupSet">Backup set for Operation</param>
    /// <param name="current">Current operation to start</param>
    private void StartBackupSet(BackupItem2 backupSet, BackupCommand current) {
        bool createdLocked = false;
        try {
            // The Monitor.Enter overload reports whether the lock was taken, so finally releases
            // only a lock actually held.
            Monitor.Enter(activeLock, ref createdLocked);
       
            // Add new operation to Operations array
            activeItems.Add(backupSet);    
            UpdateActiveBackupSet();
        }
        finally {
            if (createdLocked) {
                Monitor.Exit(activeLock);
            }
        }
        
        // notify about new operation
        if (operationRequested != null) {
            // Raised after activeLock is released, so its handlers don't run under that lock.
            operationRequested(this,new TransferEventArgs(backupSet, current));
        }    
    }

    private void StartOperations(object sender, StatusChange e) {
        // Status changes and engine item failures both arrive here; a null change and the
        // Processing status are ignored.
        if (e == null || e.GetItem().Status == QueueItemStatus.Processing ) {
            return;
        }
        BackupItem2 backupSet = null;
        try {
            // Sets are found by the request of the reporting command; commands of unregistered
            // sets are ignored.
            backupSet = FindItem(e.GetItem().Command.GetRequest());
            if (backupSet == null) {
                return;
            }
            // EndTime equal to DateTime.MaxValue marks a set not yet started; the first status
            // other than Processing, Preparing or Warning stamps the start time and moves the set
            // into activeItems, setting Created only while Status still has its default value.
            if (e.GetItem().Status != QueueItemStatus.Preparing
                && e.GetItem().Status != QueueItemStatus.Warning
                && backupSet.EndTime == DateTime.MaxValue) { // just start processing
                backupSet.EndTime = DateTime.Now;
                if (backupSet.Status == default(FileSystemEvent))
                    backupSet.Status = FileSystemEvent.Created;
                StartBackupSet(backupSet, e.GetItem().Command);
            }

            // Error reports the command's own error, Done may complete the set, and Warning
            // reports an OperationCanceledException; other statuses only refresh listeners.
            if (QueueItemStatus.Error == e.GetItem().Status) {
                StartingBackupSetProcessed(backupSet, e.GetItem().Command.GetError());
            }
            else if (QueueItemStatus.Done == e.GetItem().Status) {
                BackupSetProcessed(backupSet, e.GetItem().Command.GetRequest());
            }
            else if (QueueItemStatus.Warning == e.GetItem().Status) {                             
                StartingBackupSetProcessed(backupSet, new OperationCanceledException());
            }
            NotifyAll();
        } catch (System.Exception ee) {
            Log2.Error2(StringTable.Kq(), ee);
            // backupSet is still null when the failure came before the lookup, and then goes to
            // listeners as the failed item.
            StartingBackupSetProcessed(backupSet, ee);
        }
    }

    private void StartingBackupSetProcessed(BackupItem2 backupSet, Exception ex) {        
        bool createdLocked = false;
        try {
            Monitor.Enter(activeLock, ref createdLocked);
            // Removes operation from active list    
            activeItems.Remove(backupSet);
            UpdateActiveBackupSet();
        }
        finally {
            if (createdLocked) {
                Monitor.Exit(activeLock);
            }
        }
        // Status and Error are written only when ConnectionRefused has listeners, so RetryFailed's
        // Deleted check finds only sets reported this way.
        if(connectionRefused != null) {
            if (backupSet != null) {
                backupSet.Status = FileSystemEvent.Deleted;
                backupSet.Error = ex;
            }
            FailureEventArgs ll = new FailureEventArgs(ex, backupSet);
            connectionRefused(this, ll);
        }
    }

    /// <summary>
    /// A command of the set is done. Once every command of the set is done, the set leaves the
    /// active list as succeeded and its listeners are told: versions through BackupSetAdded,
    /// folders through ConnectionRequested, every other item through CloseConnectionRequested.
    /// </summary>
    private void BackupSetProcessed(BackupItem2 backupSet, BaseCommandArgs backupSetId) {
        // Any command with the same request that isn't Done means the set is unfinished; the scan
        // holds the same lock StartBackupSet takes while adding commands.
        lock (queue.GetItems()) {
            foreach (QueuedItem item in queue.GetItems()) {
                if (Equals(item.Command.GetRequest(), backupSetId) && item.Status != QueueItemStatus.Done) {
                    return;
                }
            }
        }
        bool createdLocked = false;
        try {
            Monitor.Enter(activeLock, ref createdLocked);
            // Commands that finish together may all find the set complete; only the one that
            // removes it from the active list reports it.
            if (!activeItems.Remove(backupSet)) {
                return;
            }
            UpdateActiveBackupSet();
        }
        finally {
            if (createdLocked) {
                Monitor.Exit(activeLock);
            }
        }
        // Changed marks success, as Deleted marks failure in StartingBackupSetProcessed.
        backupSet.Status = FileSystemEvent.Changed;
        if (backupSet is BackupVersion) {
            if (backupSetAdded != null) {
                backupSetAdded(this, new StateEventArgs((BackupVersion)backupSet));
            }
        }
        else if (backupSet is BackupFolder2) {
            if (connectionRequested != null) {
                connectionRequested(this, new RecordEventArgs((BackupFolder2)backupSet));
            }
        }
        else if (closeConnectionRequested != null) {
            closeConnectionRequested(this, new ItemEventArgs(backupSet));
        }
    }

    private void UpdateQueue(object sender, StatusChange e) {
        NotifyAll();
    }

    private void NotifyAll() {
        try {
            if (currentItemChanged != null && queue != null) {
                currentItemChanged(this, EventArgs.Empty);
            }
        } catch (System.Exception error) {
            Log2.Error2(StringTable.KR(), error);
        }
    }
    /// <summary>
    /// Enqueue the commands of a backup operation
    /// </summary>
    /// <param name="backupSet">Backup set</param>
    /// <param name="connectionConfigs">Commands to enqueue</param>
    private void StartBackupSet(BackupItem2 backupSet, List<BackupCommand> connectionConfigs) {
        // The engine is made once and kept; handlers are attached right after it starts,
        // StartOperations serves both status changes and item failures, and Dispose detaches them.
        if (queue == null) {
            queue = QueueManager.Instance.CreateEngine(true, true);
            queue.Start();            
            queue.AddRestartedHandler(new QueueEventHandler(OperationRestarted));
            queue.AddStatusChangedHandler(new ItemStatusHandler(StartOperations));
            queue.AddItemFailedHandler(new ItemExceptionHandler(StartOperations));
            queue.AddQueueUpdatedHandler(new ItemExceptionHandler(UpdateQueue));           
            queue.AddIdleHandler(new EventHandler(NotifyOperationToPerform));
        }      
        // An empty command list still creates the engine but enqueues nothing.
        if (connectionConfigs.Count == 0) {
            Log2.ErrorFormat5(StringTable.Kr(), backupSet.GetDescription());
            return;
        }
  
        List<QueuedItem> queuedItems = new List<QueuedItem>();
        foreach (BackupCommand command in connectionConfigs) {
            queuedItems.Add(new QueuedItem(command, false));
        }
        BytesTransferred = checked(BytesTransferred + connectionConfigs.Count); 

        // Commands are added under the lock that RemoveItem and BackupSetProcessed take on the
        // same collection.
        lock(queue.GetItems()) {
            queue.AddAndRun(queuedItems);
            queuedAt = null;
        }
    }
    
    private void NotifyOperationToPerform(object sender, EventArgs e) {
        try {
            // While not cancelled and any unfinished work remains anywhere in QueueManager, the
            // idle signal is only logged.
            if (!IsCancelled && ThreadLimit > 0) {
                Log2.InfoFormat4(StringTable.KU(), ThreadLimit);
                return;
            }
            
            Log2.Info3(StringTable.Ku());
            // Idle with no work left, or after cancelling, clears IsPaused and signals
            // TempFolderReady; a negative count is logged as an error but still signals.
            IsPaused = false;
            if (ThreadLimit < 0) {
                Log2.Error3(StringTable.KV());
            }

            if (tempFolderReady != null) {
                tempFolderReady(this,e);
            }
        }
        catch (System.Exception ee) {
            Log2.Fatal2(StringTable.Kv(), ee);
        }
    }
      
    /// <summary>
    /// Registers backup set under the id of its operation.
    /// </summary>
    /// <param name="backupSet">Backup set</param>
    /// <param name="backupSetId">Current operation uid</param>
    private void ConfigureNewBackupSet(BackupItem2 backupSet, BaseCommandArgs backupSetId) {
        bool createdLocked = false;
        try {
            Monitor.Enter(itemsLock, ref createdLocked);
            Log2.DebugFormat5(StringTable.KW(), backupSet.HistoryPath);
            // Dictionary.Add throws on a request already registered; the exception leaves through
            // finally, which releases the lock, and ProcessItem's catch parks the set.
            items.Add(backupSetId, backupSet);
        }
        finally {
            if (createdLocked) {
                Monitor.Exit(itemsLock);
            }
        }
    }
    
    public void Dispose() {
        try {
            if (queue != null) {
                // New delegate instances remove the handlers added in StartBackupSet, because
                // delegates compare equal by target and method.
                queue.RemoveRestartedHandler(new QueueEventHandler(OperationRestarted));
                queue.RemoveStatusChangedHandler(new ItemStatusHandler(StartOperations));
                queue.RemoveItemFailedHandler(new ItemExceptionHandler(StartOperations));
                queue.RemoveQueueUpdatedHandler(new ItemExceptionHandler(UpdateQueue));
                queue.RemoveIdleHandler(new EventHandler(NotifyOperationToPerform));               
            }
            
            // Disposable sets are disposed in turn; an exception from one is logged and skips the
            // rest.
            foreach(BackupItem2 item in items.Values) {
                if (item is IDisposable) {
                    ((IDisposable)item).Dispose();    
                }                
            }
        } catch (System.Exception e) {
            Log2.Error2(StringTable.Kw(), e);
        }
    }

    public static bool IsFatal(Exception error) { return IsFatalError(error); }
} // class BackupQueue
