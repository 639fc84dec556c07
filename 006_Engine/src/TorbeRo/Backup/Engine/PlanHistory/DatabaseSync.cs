using System;
using System.Threading;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine.PlanHistory;

/// <summary>Severity of a database progress message.</summary>
public enum LogLevel
{
    Debug,
    Info,
    Warning,
    Error
}

/// <summary>
/// Brings an account's history database up to date. The static lock serializes the syncs of all
/// threads (SqliteDatabaseAccessor.GetDatabaseUtil takes it around the check and the download);
/// progress of long database work is logged and raised to listeners, and a listener of
/// AddProgressHandler can cancel a sync.
/// </summary>
public class DatabaseSync
{
    private static readonly Mutex SyncLock = new Mutex();

    private readonly BaseConnection _connection;
    private readonly string _dbPath;

    /// <summary>Raised with the percent done and a message of long database work.</summary>
    public static event Action<int, int, LogLevel, string> Progress;

    private static EventHandler<ProgressEventArgs> progressHandlers;

    /// <summary>Raised like Progress; a handler that sets Cancel stops the running sync.</summary>
    public static void AddProgressHandler(EventHandler<ProgressEventArgs> handler)
    {
        progressHandlers += handler;
    }

    public DatabaseSync(BaseConnection connection, string dbPath)
    {
        _connection = connection;
        _dbPath = dbPath;
    }

    public static void WaitOne()
    {
        SyncLock.WaitOne();
    }

    public static void ReleaseMutex()
    {
        SyncLock.ReleaseMutex();
    }

    /// <summary>Returns true when a listener asked to cancel.</summary>
    public static bool ReportProgress(int percent, int totalPercent, LogLevel level, string message)
    {
        Log2.InfoFormat3("{0}% {1}", percent, message);
        var handler = Progress;
        if (handler != null)
        {
            handler(percent, totalPercent, level, message);
        }
        var handlers = progressHandlers;
        if (handlers == null)
        {
            return false;
        }
        var args = new ProgressEventArgs(message, percent, 0, 0, 0);
        handlers(null, args);
        return args.GetCancel();
    }

    /// <summary>
    /// Brings the account's history database up to date before a run: it is made when the account
    /// has none yet (DownloadDB). A listener that cancels at the first progress point stops it.
    /// </summary>
    public void Synchronize()
    {
        if (ReportProgress(0, 0, LogLevel.Info, _connection.DisplayName))
        {
            return;
        }
        SqliteDatabaseAccessor.GetDatabaseUtil(_connection, _dbPath ?? string.Empty, true);
        ReportProgress(100, 100, LogLevel.Info, _connection.DisplayName);
    }

    /// <summary>
    /// Called when the account has no local history yet. The history of an account is kept
    /// locally only, so there is no copy in the storage to bring down: the database starts empty
    /// and fills with the next backup.
    /// </summary>
    public void DownloadDB()
    {
        ReportProgress(100, 100, LogLevel.Info, "No history database to download for " + _connection.DisplayName);
    }
}
