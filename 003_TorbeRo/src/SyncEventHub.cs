using System;
using TorbeRo.Backup.Engine.Cloud.Connection;

/// <summary>Phase of a repository update, as the update dialog shows it.</summary>
public enum SyncPhase
{
    Initializing,
    Downloading,
    Comparing,
    Updating,
    Completed
}

/// <summary>
/// One progress message of a repository update (the engine's DatabaseSync progress).
/// A null connection means the message concerns every account; a null percentage means the
/// update has finished.
/// </summary>
public class SyncStatus : EventArgs
{
    private readonly BaseConnection m_connection;
    private readonly SyncPhase m_phase;
    private readonly int m_percent;
    private readonly string m_message;

    public SyncStatus(BaseConnection connection, SyncPhase phase, int percent, string message)
    {
        m_connection = connection;
        m_phase = phase;
        m_percent = percent;
        m_message = message;
    }

    public BaseConnection GetConnection()
    {
        return m_connection;
    }

    public SyncPhase GetPhase()
    {
        return m_phase;
    }

    public int GetPercent()
    {
        return m_percent;
    }

    public int? ProgressInPercent()
    {
        if (m_phase == SyncPhase.Completed)
            return null;
        return m_percent;
    }

    public string ServiceInfo
    {
        get { return m_message; }
    }

    public string GetUsageQuote()
    {
        return m_message;
    }

    public string GetDescription()
    {
        return m_message;
    }

    /// <summary>The text shown in place of the size while the size is being worked out.</summary>
    public string TotalSize()
    {
        return m_message;
    }
}

/// <summary>
/// Repository update for the console: runs the engine's DatabaseSync for one account and
/// passes the engine's progress on to subscribers as SyncStatus events.
/// </summary>
public class SyncEventHub
{
    private static event EventHandler<SyncStatus> progressChanged;
    private static int s_running;

    private readonly BaseConnection m_connection;
    private DatabaseSync m_sync;

    static SyncEventHub()
    {
        DatabaseSync.Progress += OnEngineProgress;
    }

    public SyncEventHub(BaseConnection connection, string dbPath)
    {
        m_connection = connection;
        m_sync = new DatabaseSync(connection, dbPath);
    }

    public static void Subscribe(EventHandler<SyncStatus> handler)
    {
        progressChanged += handler;
    }

    public static void Unsubscribe(EventHandler<SyncStatus> handler)
    {
        progressChanged -= handler;
    }

    public static bool IsSynchronizing()
    {
        return System.Threading.Volatile.Read(ref s_running) > 0;
    }

    /// <summary>Runs the update; returns when it has finished.</summary>
    public void Synchronize()
    {
        System.Threading.Interlocked.Increment(ref s_running);
        try
        {
            Raise(new SyncStatus(m_connection, SyncPhase.Initializing, 0, m_connection.DisplayName));
            m_sync.DownloadDB();
        }
        finally
        {
            System.Threading.Interlocked.Decrement(ref s_running);
        }
    }

    /// <summary>Releases the update; the engine's DatabaseSync holds nothing between runs.</summary>
    public void Release()
    {
        m_sync = null;
    }

    private static void OnEngineProgress(int percent, int totalPercent, LogLevel level, string message)
    {
        Raise(new SyncStatus(null, percent >= 100 ? SyncPhase.Completed : SyncPhase.Downloading, percent, message));
    }

    private static void Raise(SyncStatus status)
    {
        var handler = progressChanged;
        if (handler != null)
            handler(null, status);
    }

    // The names the storage browser and the update repository dialog call.
    public static void AddProgressChanged(EventHandler<SyncStatus> handler) => Subscribe(handler);
    public static void RemoveProgressChanged(EventHandler<SyncStatus> handler) => Unsubscribe(handler);
}
