using System;
using System.Collections.Generic;
using System.Threading;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.PlanHistory;
using TorbeRo.Backup.Engine.Utils;
using TorbeRo.Backup.Engine.Status;
using TorbeRo.Backup.Engine.Utils.Report;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine.Properties;

/// <summary>
/// Static, process-wide history writer. Each entry is stamped with the plan and history ID set by
/// the last SetCopyStatus call.
/// </summary>
public static class HistoryQueue
{
    private static int historyId;
    private static Guid planId = Guid.Empty;
    private static BackupDatabase historyDatabase;
    private static Timer flushTimer;

    private static List<BackupHistoryEntry> cache = new List<BackupHistoryEntry>();
    private static object cacheSync = new object();

    // SQLite result codes on which a history write is tried again (busy, locked), and the wait
    // between the tries.
    private static readonly List<int> retryCodes = new List<int> { 5, 6 };
    /// <summary>
    /// Zero until SetRetryDelay is called, so retries follow each other without a pause.
    /// </summary>
    private static TimeSpan retryDelay = TimeSpan.Zero;

    static BackupDatabase HistoryDatabase
    {
        get
        {
            if (historyDatabase == null)
            {
                // Created on first use and dropped again by UnloadReportSourceSwitchHandler.
                historyDatabase = SqliteDatabaseAccessor.BaseDatabaseUtil;
            }

            return historyDatabase;
        }
    }

    /// <summary>
    /// Enables the cache.
    /// </summary>
    public static void StartFlushTimer()
    {
        // First flush after 10 seconds, then every 10 seconds. Starting it again replaces the
        // field without disposing the earlier timer.
        flushTimer = new Timer(FlushCache, null, TimeSpan.FromSeconds(10), TimeSpan.FromSeconds(10));
    }

    /// <summary>
    /// Flushes the cache.
    /// </summary>
    public static void FlushPending()
    {
        try
        {
            // The write runs inside the lock, so AddRecord waits while a flush is in progress.
            lock (cacheSync)
            {
                if (cache.Count > 0)
                {
                    WriteWithRetry(() => HistoryDatabase.SaveExecutions(cache));
                    // The cache is cleared only after a successful write. On failure the entries
                    // stay and are tried again on the next flush.
                    cache.Clear();
                }
            }
        }
        catch (Exception ex)
        {
            Log2.Error2(Resources.strCantSaveHistory, ex);
        }
    }

    private static void FlushCache(object state)
    {
        FlushPending();
    }

    /// <summary>
    /// Disables the cache.
    /// </summary>
    public static void StopFlushTimer()
    {
      try
      {
            if (flushTimer != null)
            {
                // Pending entries are written before the timer stops. Once the field is null,
                // AddRecord writes each entry straight away.
                FlushCache(null);
                flushTimer.Dispose();
                flushTimer = null;
            }
      }
      catch (Exception ex)
      {
          Log2.Error2(Resources.strCantSaveHistory, ex);
      }
    }
    /// <summary>
    /// Sets the connection whose history database is used.
    /// </summary>
    /// <param name="connection">The connection.</param>
    public static void SetConnection(BaseConnection connection)
    {
        historyDatabase = SqliteDatabaseAccessor.GetDatabaseUtil(connection, false);
    }

    /// <summary>
    /// Adds to history.
    /// </summary>
    /// <param name="history">The history.</param>
    public static void AddRecord(BackupHistoryEntry history)
    {
        history.HistoryId = historyId;
        history.PlanId = planId;
        // Entries are cached only while a plan ID is set and the timer runs. All other entries are
        // written immediately, with retries.
        if (planId != Guid.Empty)
        {
            if (flushTimer != null)
            {
                lock (cacheSync)
                {
                    cache.Add(history);
                }

                return;
            }
        }
        WriteWithRetry(() => HistoryDatabase.SaveExecution(history));
    }

    /// <summary>
    /// A history write that SQLite aborts (result code 4, e.g. when another process rolls back
    /// its transaction) is tried again too.
    /// </summary>
    public static void AppendAbortedRetryCodes()
    {
        // retryCodes is locked because WriteWithRetry can read it from timer threads while this
        // adds to it.
        lock (retryCodes)
        {
            if (!retryCodes.Contains(4))
            {
                retryCodes.Add(4);
            }
        }
    }

    /// <summary>
    /// Waits the engine's retry interval (milliseconds) between the tries of a history write.
    /// </summary>
    public static void SetRetryDelay()
    {
        // Negative intervals are clamped to zero, which gives back-to-back retries.
        retryDelay = TimeSpan.FromMilliseconds(Math.Max(0, EngineSettings.Instance.RetryInterval));
    }

    /// <summary>
    /// Ends the use of the database that SetConnection switched to: pending records are saved to
    /// it, and later ones go to the default history database.
    /// </summary>
    public static void UnloadReportSourceSwitchHandler()
    {
        // Stopping first flushes pending entries to the switched database. Clearing the field only
        // after that sends later entries to the default one.
        StopFlushTimer();
        historyDatabase = null;
    }

    /// <summary>
    /// Runs a history write, trying it again up to the engine's retry attempts while SQLite
    /// answers with one of the retry codes.
    /// </summary>
    private static void WriteWithRetry(Action write)
    {
        // attempt starts at 1, so RetryAttempts is the total number of tries. With a value of 3
        // there are at most 3 writes and 2 waits; with 1 or less a failure is thrown at once.
        for (int attempt = 1; ; attempt++)
        {
            try
            {
                write();
                return;
            }
            catch (System.Data.SQLite.SQLiteException ex)
            {
                bool retry;
                lock (retryCodes)
                {
                    retry = retryCodes.Contains(ex.ErrorCode);
                }
                // Other SQLite errors, and other exception types, are passed on at once.
                if (!retry || attempt >= EngineSettings.Instance.RetryAttempts)
                {
                    throw;
                }
                Thread.Sleep(retryDelay);
            }
        }
    }

    /// <summary>
    /// Adds to history.
    /// </summary>
    /// <param name="historyEntities">The history entities.</param>
    public static void SaveRecords(IList<BackupHistoryEntry>historyEntities)
    {
        // Bypasses both the cache and the retries.
        HistoryDatabase.SaveExecutions(historyEntities);
    }

    /// <summary>
    /// Gets the history entities.
    /// </summary>
    /// <param name="type">The type.</param>
    /// <param name="result">if set to <c>true</c> [result].</param>
    /// <param name="since">The since.</param>
    /// <returns></returns>
    public static List<BackupHistoryEntry> LoadRecords(OperationTypes type, bool result, DateTime since)
    {
        return HistoryDatabase.GetOperations(type, result, since);
    }
    /// <summary>
    /// Queries the history.
    /// </summary>
    /// <param name="planId"></param>
    /// <param name="type">The type.</param>
    /// <param name="result">if set to <c>true</c> [result].</param>
    /// <param name="errors">if set to <c>true</c> [errors].</param>
    /// <param name="warnings">if set to <c>true</c> [warnings].</param>
    /// <param name="since">The since.</param>
    /// <returns></returns>
    public static List<BackupHistoryEntry> LoadRecordsForPlan(Guid planId, OperationTypes type, bool result, bool errors, bool warnings, DateTime since)
    {
        return HistoryDatabase.QueryOperations(planId, type, result, errors, warnings, since);
    }

    /// <summary>
    /// Applies the retention policy to the history database.
    /// </summary>
    public static void Compact()
    {
        HistoryDatabase.ApplyRetentionPolicy();
    }

    /// <summary>
    /// Sets the history plan id.
    /// </summary>
    /// <param name="planId">The plan id.</param>
    /// <param name="status">The status.</param>
    /// <param name="runningTime">The running time.</param>
    /// <param name="bytes">The bytes.</param>
    public static void SetCopyStatus(Guid planId, CopyStatus status, TimeSpan runningTime, long bytes)
    {
        // The plan ID is set before the type check, so on the fatal-log path it changes while the
        // history ID keeps its old value.
        HistoryQueue.planId = planId;

        if (HistoryDatabase is DatabaseUtil)
        {
            HistoryQueue.historyId = ((DatabaseUtil)HistoryDatabase).UpdateHistory(planId, status, runningTime, bytes);
            return;
        }
        Log2.FatalFormat3("FOperationHistory expected", new object[0]);
    }

    /// <summary>
    /// Gets the custom history version.
    /// </summary>
    /// <returns></returns>
    public static ExecutionReport GetSingleRecord()
    {
        try
        {
            IEnumerable<ExecutionReport> versions = HistoryDatabase.GetRecentExecutions(1);
            List<ExecutionReport> es = new List<ExecutionReport>(versions);
            // Returns null both on a read error and when no execution is recorded.
            if(es.Count == 1)
            {
                return es[0];
            }
        }
        catch (Exception)
        {
            Log2.Error3("Cant get version info");
        }
        return null;
    }

    // The worker's names (ReportService) for the calls above.
    public static void Queue(BackupHistoryEntry entry) { AddRecord(entry); }
    public static void Add(BackupHistoryEntry entry) { AddRecord(entry); }
    public static void SaveConnection(BaseConnection connection) { SetConnection(connection); }
    public static void Save(Guid planId, CopyStatus status, TimeSpan runningTime, long bytes) { SetCopyStatus(planId, status, runningTime, bytes); }
    public static List<BackupHistoryEntry> GetEntries(Guid planId, OperationTypes type, bool result, bool errors, bool warnings, DateTime since) { return LoadRecordsForPlan(planId, type, result, errors, warnings, since); }
    public static void Report(BackupHistoryEntry entry) { AddRecord(entry); }
    public static void A(BackupHistoryEntry entry) { AddRecord(entry); }
    public static List<BackupHistoryEntry> A(Guid planId, OperationTypes type, bool result, bool errors, bool warnings, DateTime since) { return LoadRecordsForPlan(planId, type, result, errors, warnings, since); }
}
