using System;
using System.Threading;
using TorbeRo.Backup.Engine.Cloud.Connection;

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
/// progress of long database work is logged and raised to listeners.
/// </summary>
public class DatabaseSync
{
    private static readonly Mutex SyncLock = new Mutex();

    private readonly BaseConnection _connection;
    private readonly string _dbPath;

    /// <summary>Raised with the percent done and a message of long database work.</summary>
    public static event Action<int, int, LogLevel, string> Progress;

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

    public static void ReportProgress(int percent, int totalPercent, LogLevel level, string message)
    {
        Log2.InfoFormat3("{0}% {1}", percent, message);
        var handler = Progress;
        if (handler != null)
        {
            handler(percent, totalPercent, level, message);
        }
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
