using System;
using System.Collections.Generic;
using System.Threading;

namespace TorbeRo.Client.Command.CommandQueue
{
    /// <summary>
    /// Runs queued commands on worker threads (QueueManager.ThreadCount at a time) and reports
    /// every status change. When nothing is left to run it raises the idle event.
    /// </summary>
    public class QueueEngine
    {
        private readonly QueueManager manager;
        private readonly bool stopOnCancel;
        /// <summary>
        /// The list doubles as the lock for started, paused and running; the byte counters use
        /// counterLock instead.
        /// </summary>
        private readonly List<QueuedItem> items = new List<QueuedItem>();
        /// <summary>
        /// When both locks are taken, items is locked first and counterLock inside it.
        /// </summary>
        private readonly object counterLock = new object();
        /// <summary>
        /// A cancelled source cannot be reset, so RetryFailed replaces it; items already running
        /// keep the token they were given.
        /// </summary>
        private CancellationTokenSource cancel = new CancellationTokenSource();
        private bool started;
        private bool paused;
        private int running;
        private long bytesTotal;
        private long bytesDone;

        private QueueEventHandler restarted;
        private ItemStatusHandler statusChanged;
        private ItemExceptionHandler itemFailed;
        private ItemExceptionHandler queueUpdated;
        private EventHandler idle;

        internal QueueEngine(QueueManager manager, bool autoStart, bool stopOnCancel)
        {
            this.manager = manager;
            this.stopOnCancel = stopOnCancel;
            // Without autoStart nothing runs until Start is called.
            started = autoStart;
        }

        #region events

        public void AddRestartedHandler(QueueEventHandler handler) { restarted += handler; }
        public void RemoveRestartedHandler(QueueEventHandler handler) { restarted -= handler; }
        public void AddStatusChangedHandler(ItemStatusHandler handler) { statusChanged += handler; }
        public void RemoveStatusChangedHandler(ItemStatusHandler handler) { statusChanged -= handler; }
        /// <summary>Adds a handler for an item that failed.</summary>
        public void AddItemFailedHandler(ItemExceptionHandler handler) { itemFailed += handler; }
        public void RemoveItemFailedHandler(ItemExceptionHandler handler) { itemFailed -= handler; }
        /// <summary>Adds a handler for any change of the queue.</summary>
        public void AddQueueUpdatedHandler(ItemExceptionHandler handler) { queueUpdated += handler; }
        public void RemoveQueueUpdatedHandler(ItemExceptionHandler handler) { queueUpdated -= handler; }
        /// <summary>Adds a handler for "nothing left to run".</summary>
        public void AddIdleHandler(EventHandler handler) { idle += handler; }
        public void RemoveIdleHandler(EventHandler handler) { idle -= handler; }

        #endregion

        /// <summary>The queued items; lock it while changing it.</summary>
        public List<QueuedItem> GetItems()
        {
            // The live list, not a copy.
            return items;
        }

        /// <summary>Starts running items.</summary>
        public void Start()
        {
            lock (items)
            {
                started = true;
            }
            Pump();
        }

        /// <summary>Adds items and runs them.</summary>
        public void AddAndRun(List<QueuedItem> newItems)
        {
            lock (items)
            {
                foreach (QueuedItem item in newItems)
                {
                    items.Add(item);
                    // Only items that are waiting when added count toward bytesTotal.
                    if (item.Status == QueueItemStatus.Waiting)
                    {
                        lock (counterLock)
                        {
                            bytesTotal += item.Command.TotalBytes;
                        }
                    }
                }
            }
            Pump();
        }

        internal int UnfinishedCount
        {
            get
            {
                lock (items)
                {
                    // running covers items in Preparing and Processing; waiting items are added to
                    // it.
                    int count = running;
                    foreach (QueuedItem item in items)
                    {
                        if (item.Status == QueueItemStatus.Waiting)
                        {
                            count++;
                        }
                    }
                    return count;
                }
            }
        }

        private int Count(QueueItemStatus status)
        {
            lock (items)
            {
                int count = 0;
                foreach (QueuedItem item in items)
                {
                    if (item.Status == status)
                    {
                        count++;
                    }
                }
                return count;
            }
        }

        /// <summary>Percent of the bytes (or, without bytes, of the items) that are done.</summary>
        public int GetPercentDone()
        {
            lock (counterLock)
            {
                if (bytesTotal > 0)
                {
                    // Bytes take precedence: 300 of 1200 bytes gives 25. bytesDone is never reset
                    // on a retry, so it can pass bytesTotal; the result is capped at 100.
                    return (int)Math.Min(100, bytesDone * 100 / bytesTotal);
                }
            }
            lock (items)
            {
                if (items.Count == 0)
                {
                    return 0;
                }
                // Finished counts done, failed, skipped and cancelled items alike: 10 items with 3
                // unfinished gives 70.
                int finished = items.Count - UnfinishedCount;
                return finished * 100 / items.Count;
            }
        }

        /// <summary>Items waiting to run.</summary>
        public int GetWaitingCount() { return Count(QueueItemStatus.Waiting); }

        /// <summary>Bytes of all items.</summary>
        public long GetTotalBytes()
        {
            lock (counterLock)
            {
                return bytesTotal;
            }
        }

        /// <summary>Bytes not moved yet.</summary>
        public long GetBytesLeft()
        {
            lock (counterLock)
            {
                // Never negative, even once bytesDone has passed bytesTotal.
                return Math.Max(0, bytesTotal - bytesDone);
            }
        }

        /// <summary>Items that failed.</summary>
        public int GetFailedCount() { return Count(QueueItemStatus.Error); }

        /// <summary>Items running now.</summary>
        public int GetRunningCount() { return Count(QueueItemStatus.Processing) + Count(QueueItemStatus.Preparing); }

        /// <summary>Items skipped.</summary>
        public int GetSkippedCount() { return Count(QueueItemStatus.Skipped); }

        /// <summary>Items done.</summary>
        public int GetDoneCount() { return Count(QueueItemStatus.Done); }

        /// <summary>Cancels running items; waiting items are cancelled too when the engine stops on cancel.</summary>
        public void CancelRunning()
        {
            List<QueuedItem> dropped = new List<QueuedItem>();
            lock (items)
            {
                // Running items see the cancel only where they check the token.
                cancel.Cancel();
                if (stopOnCancel)
                {
                    foreach (QueuedItem item in items)
                    {
                        if (item.Status == QueueItemStatus.Waiting)
                        {
                            item.Status = QueueItemStatus.Cancelled;
                            dropped.Add(item);
                        }
                    }
                }
            }
            // Status events are raised after the lock has been released.
            foreach (QueuedItem item in dropped)
            {
                RaiseStatus(item);
            }
            CheckIdle();
        }

        /// <summary>Pauses: running items finish, no new ones start.</summary>
        public void Pause()
        {
            lock (items)
            {
                paused = true;
            }
        }

        /// <summary>Resumes after a pause.</summary>
        public void Resume()
        {
            lock (items)
            {
                paused = false;
            }
            Pump();
        }

        /// <summary>Runs the failed and cancelled items again.</summary>
        public void RetryFailed()
        {
            int count = 0;
            lock (items)
            {
                if (cancel.IsCancellationRequested)
                {
                    // Retried items would otherwise get a token that is already cancelled and stop
                    // at once.
                    cancel = new CancellationTokenSource();
                }
                foreach (QueuedItem item in items)
                {
                    if (item.Status == QueueItemStatus.Error || item.Status == QueueItemStatus.Cancelled)
                    {
                        // The previous error is cleared so a retried item does not carry it.
                        item.Command.SetError(null);
                        item.Status = QueueItemStatus.Waiting;
                        count++;
                    }
                }
            }
            // Copying the delegate first keeps a handler removed between the test and the call
            // from leaving a null.
            QueueEventHandler handler = restarted;
            if (handler != null)
            {
                handler(this, new QueueStatusArgs(count));
            }
            Pump();
        }

        private void Pump()
        {
            while (true)
            {
                QueuedItem next = null;
                CancellationToken token;
                lock (items)
                {
                    // At most QueueManager.ThreadCount items run at once; Pump stops when the
                    // engine is not started or is paused.
                    if (!started || paused || running >= QueueManager.ThreadCount)
                    {
                        break;
                    }
                    // The first waiting item in the list is taken, so items start in the order
                    // they were added.
                    foreach (QueuedItem item in items)
                    {
                        if (item.Status == QueueItemStatus.Waiting)
                        {
                            next = item;
                            break;
                        }
                    }
                    if (next == null)
                    {
                        break;
                    }
                    // The status change and the count happen under the same lock, so no other Pump
                    // can take the same item.
                    next.Status = QueueItemStatus.Preparing;
                    running++;
                    // The token is read under the lock, so it belongs to the source that is
                    // current at that moment.
                    token = cancel.Token;
                }
                QueuedItem work = next;
                var thread = new Thread(() => Run(work, token));
                // Background threads do not keep the process alive.
                thread.IsBackground = true;
                thread.Name = "QueueEngine";
                thread.Start();
            }
            CheckIdle();
        }

        private void Run(QueuedItem item, CancellationToken token)
        {
            RaiseStatus(item);
            var context = new TransferContext(token);
            // last holds the bytes already counted; each progress report adds only the difference.
            long last = 0;
            context.Progress += delegate
            {
                long now = context.Transferred;
                lock (counterLock)
                {
                    bytesDone += now - last;
                }
                last = now;
                item.Transferred = now;
            };
            try
            {
                item.Status = QueueItemStatus.Processing;
                RaiseStatus(item);
                // An item cancelled while it was preparing ends as Cancelled without executing.
                token.ThrowIfCancellationRequested();
                item.Command.Execute(context);
                item.Status = QueueItemStatus.Done;
            }
            catch (OperationCanceledException ex)
            {
                item.Command.SetError(ex);
                item.Status = QueueItemStatus.Cancelled;
            }
            catch (Exception ex)
            {
                item.Command.SetError(ex);
                item.Status = QueueItemStatus.Error;
            }
            lock (items)
            {
                // The slot is freed before the status event and Pump, so the next item can take
                // it.
                running--;
            }
            RaiseStatus(item);
            if (item.Status == QueueItemStatus.Error)
            {
                ItemExceptionHandler failed = itemFailed;
                if (failed != null)
                {
                    failed(this, new StatusChange(item));
                }
            }
            // Each finished item starts the next, and the last one to finish raises idle through
            // CheckIdle.
            Pump();
        }

        private void RaiseStatus(QueuedItem item)
        {
            var change = new StatusChange(item);
            ItemStatusHandler handler = statusChanged;
            if (handler != null)
            {
                handler(this, change);
            }
            ItemExceptionHandler updated = queueUpdated;
            if (updated != null)
            {
                updated(this, change);
            }
        }

        private void CheckIdle()
        {
            bool isIdle;
            lock (items)
            {
                // An empty queue is never idle, and neither is an engine that has not been
                // started.
                isIdle = started && running == 0 && (paused || UnfinishedCount == 0) && items.Count > 0;
            }
            // This check makes a paused engine that still has waiting items not idle.
            if (isIdle && UnfinishedCount == 0)
            {
                EventHandler handler = idle;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>Waits until no item is waiting or running. False on timeout.</summary>
        public bool WaitIdle(TimeSpan timeout)
        {
            DateTime end = DateTime.UtcNow + timeout;
            // Polls every 20 ms, so the timeout is only noticed between polls.
            while (UnfinishedCount > 0)
            {
                if (DateTime.UtcNow > end)
                {
                    return false;
                }
                Thread.Sleep(20);
            }
            return true;
        }
    }
}
