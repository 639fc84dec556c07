extern alias Engine;
using System;
using System.Collections.Generic;
using System.IO;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.PlanHistory;

/// <summary>A licence event that ends the run (LicenseNotifier).</summary>
internal class LicenseEventArgs : EventArgs
{
}

/// <summary>
/// The worker's subscription to licence events: a run subscribes when it starts and any event
/// raised while it runs stops it.
/// </summary>
internal class LicenseNotifier
{
    private static readonly LicenseNotifier instance = new LicenseNotifier();
    private EventHandler<LicenseEventArgs> handlers;

    public static LicenseNotifier Instance()
    {
        return instance;
    }

    public void Subscribe(EventHandler<LicenseEventArgs> handler)
    {
        handlers += handler;
    }

    public void Raise()
    {
        EventHandler<LicenseEventArgs> current = handlers;
        if (current != null)
            current(this, new LicenseEventArgs());
    }
}

/// <summary>A file the real-time planner saw change or go away.</summary>
internal class SelectedFile
{
    /// <summary>The name the file is uploaded under (its local path).</summary>
    public string Folder;
    /// <summary>The local path.</summary>
    public string Path;
    /// <summary>The history path of the file.</summary>
    public string Key;
}

/// <summary>The changes the planner collected since the last pass.</summary>
internal class FileSelection
{
    public readonly List<SelectedFile> Changed = new List<SelectedFile>();
    public readonly List<SelectedFile> Removed = new List<SelectedFile>();
}

/// <summary>
/// Watches the folders of a real-time plan and collects the files changed, created, renamed or
/// deleted between two passes of the instant backup loop.
/// </summary>
internal class BackupPlanner
{
    private readonly Plan plan;
    private readonly List<FileSystemWatcher> watchers = new List<FileSystemWatcher>();
    private readonly Dictionary<string, bool> changes = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
    private bool hasDeletedFiles;

    public BackupPlanner(Plan plan)
    {
        this.plan = plan;
    }

    public void Start()
    {
        foreach (PlanItem item in plan.Items)
        {
            string folder = Directory.Exists(item.Path) ? item.Path : System.IO.Path.GetDirectoryName(item.Path);
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
                continue;
            var watcher = new FileSystemWatcher(folder);
            watcher.IncludeSubdirectories = true;
            watcher.Changed += (s, e) => Note(e.FullPath, false);
            watcher.Created += (s, e) => Note(e.FullPath, false);
            watcher.Deleted += (s, e) => Note(e.FullPath, true);
            watcher.Renamed += (s, e) => { Note(e.OldFullPath, true); Note(e.FullPath, false); };
            watcher.EnableRaisingEvents = true;
            watchers.Add(watcher);
        }
    }

    private void Note(string path, bool removed)
    {
        lock (changes)
        {
            changes[path] = removed;
        }
    }

    /// <summary>The changes since the last call; the list starts empty again.</summary>
    public FileSelection GetSelection()
    {
        var selection = new FileSelection();
        lock (changes)
        {
            foreach (KeyValuePair<string, bool> change in changes)
            {
                var file = new SelectedFile();
                file.Folder = change.Key;
                file.Path = change.Key;
                file.Key = HistoryPathHelper.GetHistoryPathFromLocal(change.Key, null, null);
                if (change.Value)
                    selection.Removed.Add(file);
                else
                    selection.Changed.Add(file);
            }
            changes.Clear();
        }
        hasDeletedFiles = selection.Removed.Count > 0;
        return selection;
    }

    /// <summary>Whether the last selection held removed files.</summary>
    public bool HasDeletedFiles()
    {
        return hasDeletedFiles;
    }
}

/// <summary>
/// The AWS key check of editions below professional: it applies wherever the product runs
/// outside an Amazon workspace (the caller checks the edition and the workspace).
/// </summary>
internal static class SessionChecker
{
    public static bool CanCheckAws()
    {
        return true;
    }
}

/// <summary>The state of an item of the upload queue as the runners report it.</summary>
internal enum EventKind
{
    Queued,
    InProgress,
    Completed,
    Failed,
    Locked,
    Removed,
    FileSizeExceeded,
    BackupFailed,
    Backuped,
    Finished,
    // The names the SQL Server restore gives the same states.
    NotStarted = Queued,
    Succeeded = Completed,
    Success = Completed,
    Uploaded = Completed
}

/// <summary>
/// The runners' state of a queue item: a state set on the item (SetKind) wins; otherwise an item
/// with an error has failed (locked when another process holds the file), a deleted one is
/// removed, and any other item still waits in the queue.
/// </summary>
internal static class EventKindExtensions
{
    public static void SetKind(this BackupItem2 item, EventKind kind)
    {
        item.Tag = kind;
    }

    public static void SetEventKind(this BackupItem2 item, EventKind kind) { item.SetKind(kind); }

    public static EventKind GetEventKind(this BackupItem2 item) { return item.GetState(); }

    public static EventKind GetStatus(this BackupItem2 item) { return item.GetState(); }

    /// <summary>A backed-up database's state for the SQL Server report: Deleted when it failed, Changed otherwise.</summary>
    public static void SetEventKind(this SqlDatabaseResult result, EventKind kind) { result.ResultStatus = kind == EventKind.Failed ? FileSystemEvent.Deleted : FileSystemEvent.Changed; }

    public static EventKind GetState(this BackupItem2 item)
    {
        if (item.Tag is EventKind)
            return (EventKind)item.Tag;
        if (item.Error != null)
            return item.Error is IOException && (System.Runtime.InteropServices.Marshal.GetHRForException(item.Error) & 0xFFFF) == 32 ? EventKind.Locked : EventKind.Failed;
        if (item.Status == FileSystemEvent.Deleted)
            return EventKind.Removed;
        return EventKind.Queued;
    }

    /// <summary>The state as the runners read it (GetState).</summary>
    extension(BackupItem2 item)
    {
        public EventKind EventType { get { return item.GetState(); } }
    }

    /// <summary>
    /// A restored database's state as the SQL Server report takes it (FileSystemEvent): Changed is
    /// a success, Deleted a failure, None not run.
    /// </summary>
    extension(SqlDatabaseResult result)
    {
        public EventKind Status { set { result.ResultStatus = value == EventKind.Completed ? FileSystemEvent.Changed : value == EventKind.Failed ? FileSystemEvent.Deleted : FileSystemEvent.None; } }
    }
}

/// <summary>The warning window before the licence expires, for the Cyleno report.</summary>
internal static class LicenseExpiry
{
    /// <summary>Days before the expiration date from which the report warns.</summary>
    public static int GetWarningDays()
    {
        return 30;
    }

    public static DateTime GetExpirationDate() { return LicenseManager.GetExpirationDateLocal(); }
    public static DateTime GetTrialExpirationDate() { return TorbeRo.Backup.Engine.LicenseData.Instance.TrialExpiresOnDate; }
}

/// <summary>
/// The encryption password of the run. The engine derives the file and name keys from the
/// password on every call, so setting up keeps the password for the run only.
/// </summary>
internal static class EncryptionSetup
{
    public static string Password { get; private set; }

    /// <summary>Before a backup that encrypts file names.</summary>
    public static void GenerateKey(string password)
    {
        Password = password;
    }

    /// <summary>Before a restore of encrypted files.</summary>
    public static void Prepare(string password)
    {
        Password = password;
    }
}

/// <summary>The scan of the engine's file backup job.</summary>
internal static class BackupJobExtensions
{
    /// <summary>
    /// Whether the scan ran out of its time without finding files. The engine's scan has no time
    /// limit, so it never runs out.
    /// </summary>
    public static bool IsScanTimeElapsed(this Engine::BackupJob job)
    {
        return false;
    }
}

/// <summary>
/// The storage paths a restore is asked for (GetPaths()), looked up in the account's history as folders
/// or files when the restore session takes them.
/// </summary>
internal class RestoreSelection
{
    private readonly CloudHistoryDatabase history;
    private readonly List<string> paths = new List<string>();

    public RestoreSelection(CloudHistoryDatabase history)
    {
        this.history = history;
    }

    /// <summary>The selected paths.</summary>
    public List<string> GetPaths()
    {
        return paths;
    }

    /// <summary>The history items of the selected paths; a path the history lacks is logged and left out.</summary>
    public IEnumerable<BackupItem> Items()
    {
        var items = new List<BackupItem>();
        foreach (string path in paths)
        {
            BackupItem item = history.FindItemByPath(HistoryPathHelper.GetHistoryPathFromLocal(path, null, null));
            if (item == null)
                item = history.FindItemByPath(path);
            if (item != null)
                items.Add(item);
            else
                Log2.Warning(path);
        }
        return items;
    }
}

/// <summary>The restore session takes a selection's items (Session.AddSelection(selection)).</summary>
internal static class RestoreSelectionEntries
{
    public static void AddSelection(this RestoreTask session, RestoreSelection selection) { session.AddEntries(selection.Items()); }
}

/// <summary>
/// The worker's file backup session (BackupSession): the engine's FileBackupEngine, under the name
/// the runners give it (the engine's own BackupSession, a Windows Server Backup wrapper, is not
/// used here).
/// </summary>
internal class BackupSession : FileBackupEngine
{
    public BackupSession(IBackupFileSettings settings, CloudHistoryDatabase history, TorbeRo.Base.StreamImpl.ICancelable cancel, System.Threading.Mutex mutex, TorbeRo.Backup.Engine.Status.PlanStatus status)
        : base(settings, history, cancel, mutex, status)
    {
    }
}
