/*
 * Backs up cloud objects and cleans up versions that fall out of retention. BackupWalker walks the
 * children of a cloud path and skips those under excluded folders. It hands each file to the
 * inherited upload logic with a history path whose slashes become backslashes and which may be
 * rebased onto a custom path. PathEntry, FileEntry and StreamEntry wrap what is backed up as a
 * name, a local file or a stream. VersionProviderBase picks backups past the version-count or age
 * limit and the file versions no kept backup needs; PathVersionSource deletes the former per file
 * and yields the latter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.BackupBrowser;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.PlanHistory;
using TorbeRo.Backup.Engine.Properties;
using TorbeRo.Backup.Engine.Status;
using TorbeRo.Backup.Engine.Utils;
using TorbeRo.Base.StreamImpl;
using TorbeRo.Backup.Engine.Utils.Report;
using TorbeRo.Client.Common;
using TorbeRo.Client.Command;
using TorbeRo.Client;


#region For_Cloud_Version
public class BackupWalker : BackupJob
{
    /// <summary>
    /// Connection the walker lists cloud objects through; CreateFullFile also attaches it to the
    /// backup file of each upload.
    /// </summary>
    private readonly BaseConnection conn;
    /// <summary>
    /// Filter handed to GetChildren when listing the children of a backed-up path.
    /// </summary>
    protected readonly ScanOptions selectionFilter = new CloudScanOptions();

    public BackupWalker(BaseConnection conn, IBackupFileSettings backupOptions, CloudHistoryDatabase history, ICancelable cs, Mutex signalFinished, TorbeRo.Backup.Engine.Status.PlanStatus status)
        : base(backupOptions, history, cs, signalFinished, status)
    {
        this.conn = conn;

        // System and hidden objects are included for both the backup and the compression filter,
        // and this changes the settings object passed in.
        backupOptions.BackupFilter.IncludeSystemAndHidden = true;
        backupOptions.CompressionFilter.IncludeSystemAndHidden = true;
    }

    /// <summary>
    /// Backups file or folder on server.
    /// </summary>
    public override void AddFileEntry(string fileHistory, string id, DateTime time, bool recursive = true)
    {
        // Exceptions are not rethrown: a failure counts the path as missing and records the
        // message in the history queue, without raising the file count as the not-found branch
        // does.
        try
        {
            var obj = conn.GetServer().GetObjectFromCloudPath(id, true);
            var done = false;
            foreach (CloudFile file in obj.GetChildren(selectionFilter))
            {
                // Set for every child, even one skipped below by folder exclusion, so a folder
                // whose children are all excluded never falls into the single-file lookup.
                done = true;
                if (BackupFileSettings.ExcludeFodlerList.Count > 0)
                {
                    // Path relative to the backed-up root. Example: id "bucket/data" and file
                    // "bucket/data/logs/2020/a.txt" give "/logs/2020/a.txt". For a file the name
                    // is cut off, leaving "/logs/2020". Trimming and splitting then yield
                    // ["logs","2020"], and the file is skipped if either segment matches an
                    // exclude mask.
                    var relativeFilePath = file.Path.Substring(id.Length);
                    if (file is CloudFile2)
                    {
                        var index = relativeFilePath.LastIndexOf('/');
                        if (index >= 0)
                        {
                            relativeFilePath = relativeFilePath.Substring(0, index);
                        }
                    }

                    relativeFilePath = relativeFilePath.Trim('/');
                    var parts = relativeFilePath.Split('/');

                    if (parts.Any(IsExcludedFolder))
                    {
                        continue;
                    }
                }
                string fileHistoryName = GetHistoryPath(id, file.Path, TransferDirection.Upload);
                if (file is CloudFile2)
                {
                    // The cloud time is turned to UTC by ToUniversalTime and then by
                    // BackupConvert.AsUtcDateTime before it goes to UploadFile with the history
                    // record found for this path.
                    DateTime modificationDate = BackupConvert.AsUtcDateTime(file.LastModifiedDateUTC.ToUniversalTime());
                    var cloudFile = (CloudFile2) file;


                    UploadFile(id, new FileEntry(file.Path), file.Path, GetContext().FindFileByPath(fileHistoryName), modificationDate, cloudFile.Size, FileAttributes.Normal, TransferDirection.Upload, true);
                }
                else if (file is CloudFolder && BackupFileSettings.BackupEmptyFolders)
                {
                    // Empty folders are backed up only when the settings ask for it and the folder
                    // has no history record yet, so a folder already recorded is not stored again.
                    var folder = GetContext().FindFolderByPath(fileHistoryName);
                    if (folder == null)
                    {
                        CreateFolderBackup(id, file.Path);
                    }
                }
            }


            // No children were listed, so id may name a single file. The text after the last
            // backslash, or else after the last slash, is looked up by name in its parent, with a
            // whole-path search as fallback.
            if (!done)
            {
                var index = id.LastIndexOf('\\');
                if (index < 0)
                {
                    index = id.LastIndexOf('/');
                }
                CloudFile2 obj1 = null;
                if (index >= 0)
                {
                    // The parent path keeps its trailing separator, because the substring length
                    // index + 1 includes it.
                    var parentObj = conn.GetServer().GetObjectFromCloudPath(id.Substring(0, index + 1), false);
                    var objChilds = parentObj.FindByName(id.Substring(index + 1));
                    if (objChilds.Length > 0)
                        obj1 = objChilds[0];
                }
                if (obj1 == null)
                    obj1 = conn.GetServer().FindFirstByPath(id, false);

                if (obj1.IsFile)
                {
                    done = true;
                    string fileHistoryName = GetHistoryPath(id, obj1.Path, TransferDirection.Upload);
                    DateTime modificationDate = BackupConvert.AsUtcDateTime(obj1.LastModifiedDateUTC.ToUniversalTime());
                    UploadFile(id, new FileEntry(obj1.Path), obj1.Path, GetContext().FindFileByPath(fileHistoryName), modificationDate, obj1.Size, FileAttributes.Normal, TransferDirection.Upload, true);
                }
            }

            // Still nothing found: the path is logged, recorded in the history queue as not found,
            // and counted both as missing and as a processed file.
            if (!done)
            {
                Log2.WarnFormat5(Errors.strMessagePathNotFound, fileHistory);
                HistoryQueue.AddRecord(new BackupHistoryEntry(Connection, Resources.strMessagePathNotFound, OperationTypes.Backup, id, 0L, GetOperationId(), DateTime.Now, 0));
                SetMissingFileCount(GetMissingFileCount() + 1);
                SetFileCount(GetFileCount() + 1);
            }
        }
        catch (Exception ex)
        {
            SetMissingFileCount(GetMissingFileCount() + 1);
            HistoryQueue.AddRecord(new BackupHistoryEntry(Connection, ex.Message, OperationTypes.Backup, id, 0L, GetOperationId(), DateTime.Now, 0));
        }
    }

    /// <summary>
    /// Only uploads get the walker's connection on the backup file; for other directions the file
    /// is returned as the base class built it.
    /// </summary>
    protected override BackupFile2 CreateFullFile(TorbeRo.Backup.Engine.PlanHistory.File file, string fileHistoryName, string fileName, PathEntry entry, TransferDirection direction, DateTime lastModified, long size, FileVersion version)
    {
        BackupFile2 backupFile = base.CreateFullFile(file, fileHistoryName, fileName, entry, direction, lastModified, size, version);
        if (direction == TransferDirection.Upload)
            backupFile.Connection2 = conn;
        return backupFile;
    }

    /// <summary>
    /// Both paths get their separators turned to backslashes. Downloads, two-way transfers and
    /// plans without a custom path then use the base layout. Otherwise the path is rebuilt under
    /// the custom path and formatted with the cloud folder name.
    /// </summary>
    protected override string GetHistoryPath(string beginPath, string fileName, TransferDirection direction)
    {
        if (conn is OpenStackConnection)
        { // Replacing temporary region paths to default
            beginPath = HistoryPathHelper.RemoveOpenstackRegionFromPath(beginPath);
            fileName = HistoryPathHelper.RemoveOpenstackRegionFromPath(fileName);
        }
        beginPath = HistoryPathHelper.ReplaceSlashToBackSlash(beginPath);
        fileName = HistoryPathHelper.ReplaceSlashToBackSlash(fileName);

        if (ArrayHelper.IsAny(direction, new object[] { TransferDirection.Download, TransferDirection.Both }) || BackupFileSettings.CustomPath == null)
        {
            return base.GetHistoryPath(beginPath, fileName, direction);
        }

        string customHistoryPath = HistoryPathHelper.GetHistoryPathFromLocal(fileName, BackupFileSettings.CustomPath, beginPath);
        return String.Format(Default.CloudHistoryFormat, HistoryPathHelper.CloudFolderName, customHistoryPath);
    }

    /// <summary>
    /// Tests one folder segment against the plan's exclude masks.
    /// </summary>
    private bool IsExcludedFolder(string path)
    {
        return FilesFilter.MatchesAnyMask(path, BackupFileSettings.ExcludeFodlerList);
    }
}
#endregion

/// <summary>
/// Wrapper to backup any file
/// </summary>
public class PathEntry
{
    private string path;

    public PathEntry(string path)
    {
        Path = path;
    }

    public string Path { get => path; set => path = value; }

    /// <summary>
    /// The base wrapper passes every filter, so only subclasses that override this are filtered.
    /// </summary>
    public virtual bool MatchesFilter(FilesFilter filter)
    {
        return true;
    }
}

/// <summary>A file on this machine (the scheduler reads its time).</summary>
public interface IFileEntry
{
    DateTime GetUtcModificationTime();
}

/// <summary>
/// Wrapper to backup file
/// </summary>
public class FileEntry : PathEntry, IFileEntry
{
    /// <summary>
    /// Hides the base Path with its own field. The constructor sets both to the same string, so
    /// code holding the entry as PathEntry or as FileEntry sees the same path until one is
    /// reassigned.
    /// </summary>
    private string path;

    public new string Path { get => path; set => path = value; }

    public override bool MatchesFilter(FilesFilter filter)
    {
        return filter.IsIncluded(Path);
    }

    public FileEntry(string path)
        : base(path)
    {
        Path = path;
    }

    /// <summary>
    /// Read from the local file system on each call, and reachable only through the explicit
    /// interface, so callers must hold the entry as IFileEntry.
    /// </summary>
    DateTime IFileEntry.GetUtcModificationTime() { return System.IO.File.GetLastWriteTimeUtc(Path); }
}
/// <summary>
/// Wrapper to backup stream content
/// </summary>
public class StreamEntry : PathEntry
{
    private Stream m_stream;
    /// <summary>
    /// Hides the string Path with the stream; the name given to the constructor stays reachable
    /// only through PathEntry.Path.
    /// </summary>
    public new Stream Path { get => m_stream; private set => m_stream = value; }

    public StreamEntry(string path, Stream stream)
        : base(path)
    {
        Path = stream;
    }
}

#region For_Cloud_Version

public abstract partial class VersionProviderBase
{
    protected readonly BaseConnection connection;
    protected readonly Mutex mutex;
    protected readonly CloudHistoryDatabase context;
    protected readonly IRetentionSettings retentionSettings;

    /// <summary>
    /// Static, so WarnOnce logs once for all providers in the process, not once per instance.
    /// </summary>
    private static bool warned = false;
    /// <summary>
    /// Set to int.MaxValue by the constructor; only subclasses may change it.
    /// </summary>
    private int limit;
    private ICancelable cancelable;

    public abstract IEnumerable<FileVersionItem> GetVersions();

    /// <summary>
    /// Each of these three retention getters reads the engine-wide default when the settings say to
    /// use defaults, and the plan's own value otherwise.
    /// </summary>
    protected bool ShouldDeleteLastVersion
    {
        get
        {
            if (retentionSettings.RetentionUseDefaultSettings)
            {
                return EngineSettings.Instance.DefaultRetentionDeleteLastVersion;
            }
            return retentionSettings.RetentionDeleteLastVersion;
        }
    }

    protected int GetMaxVersions
    {
        get
        {
            if (retentionSettings.RetentionUseDefaultSettings)
            {
                return EngineSettings.Instance.DefaultRetentionNumberOfVersions;
            }
            return retentionSettings.RetentionNumberOfVersions;
        }
    }

    protected TimeSpan GetRetentionTime
    {
        get
        {
            if (retentionSettings.RetentionUseDefaultSettings)
            {
                return EngineSettings.Instance.DefaultRetentionTime;
            }
            return retentionSettings.RetentionAge;
        }
    }


    /// <summary>
    /// Generator that wraps file versions into items
    /// </summary>
    protected IEnumerable<FileVersionItem> WrapVersions(IEnumerable<FileVersion> enumerator)
    {
        // Lazy: nothing is created or logged until the caller enumerates. Each version is logged
        // as it is yielded, with the plural word for differential ones. A version without a parent
        // makes CreateEntry throw, which ends the enumeration.
        foreach (var version in enumerator)
        {
            var reportItem = CreateEntry(version);
            if (reportItem == null)
                continue;
            string plural = version.IsDifferential ? Resources.strPluralWord : string.Empty;
            Log2.WarnFormat2(Resources.strMessageCopyFilePluralDifferentialSimple, new object[] { version.HistoryPath, version.ModifyDateUTC, version.isSimple, plural });
            yield return reportItem;
        }
    }

    /// <summary>
    /// The versions of a file that no kept backup holds: all but the ids given, and but a version
    /// that a kept differential version is based on.
    /// </summary>
    protected IEnumerable<FileVersionItem> GetFileVersionsFiltered(TorbeRo.Backup.Engine.PlanHistory.File file, HashSet<int> keptVersionIds)
    {
        // Two passes: first collect every version not kept, then remove the parent of each kept
        // differential version. Example: versions 1 (full), 2 (differential on 1) and 3, with kept
        // ids {2}, give [1, 3] and then [3], so version 1 survives because 2 needs it.
        var versions = new List<FileVersion>();
        foreach (FileVersion version in file.Versions)
        {
            if (!keptVersionIds.Contains(version.DBId))
                versions.Add(version);
        }
        foreach (FileVersion version in file.Versions)
        {
            if (keptVersionIds.Contains(version.DBId) && version.IsDifferential && version.DifferentialParent is FileVersion)
                versions.Remove((FileVersion)version.DifferentialParent);
        }
        return WrapVersions(versions);
    }

    private FileVersionItem CreateEntry(FileVersion version)
    {
        return CreateEntry(version, connection);
    }

    protected static void WarnOnce(string message)
    {
        if (!warned)
        {
            warned = true;
            Log2.WarnFormat5(Resources.strMessageWarning, message);
        }
    }


    /// <summary>
    /// Generator of backup data that is out of retention by number of versions or by age
    /// </summary>
    protected internal IEnumerable<TorbeRo.Backup.Engine.BackupBrowser.BaseBackupData> WrapBackupData(List<TorbeRo.Backup.Engine.BackupBrowser.BaseBackupData> backups)
    {
        // Sorts the caller's list in place by BaseBackupData's own ordering.
        backups.Sort();
        for (var j = 0; j < backups.Count; j++)
        {
            // Count rule, off when the maximum is 0 or int.MaxValue: an item is yielded while more
            // than the maximum remain from it to the end. Example: 5 backups with a maximum of 3
            // yield indices 0 and 1; at index 2 exactly three remain, which is not more than 3.
            if (GetMaxVersions != int.MaxValue && GetMaxVersions != 0 && GetMaxVersions < backups.Count - j)
            {
                yield return backups[j];
                continue;
            }
            // Age rule, off for zero or TimeSpan.MaxValue: an item older than the retention time
            // is yielded, except the last item when the last version must be kept. For a positive
            // maximum the count rule never reaches the last item, so only this rule can yield it.
            if (GetRetentionTime != TimeSpan.Zero && GetRetentionTime != TimeSpan.MaxValue && DateTime.UtcNow.Subtract(backups[j].CreateDateUTC) > GetRetentionTime)
                if (!(j == backups.Count - 1 && !ShouldDeleteLastVersion))
                    yield return backups[j];
        }
    }

    public int Limit { get => limit; protected set => limit = value; }

    public ICancelable Cancelable { get => cancelable; set => cancelable = value; }

    public VersionProviderBase(IRetentionSettings retentionSettings, CloudHistoryDatabase context, Mutex mutex)
    {
        // The context must be a DatabaseBase, because the connection is taken by casting it.
        // Cancelable starts as a fresh token that callers may replace before enumerating.
        this.connection = ((DatabaseBase)context).GetConnection();
        this.context = context;
        this.mutex = mutex;
        this.Limit = int.MaxValue;

        this.retentionSettings = retentionSettings;
        this.Cancelable = new CancelToken();
    }

    public static FileVersionItem CreateEntry(TorbeRo.Backup.Engine.PlanHistory.FileVersion version, BaseConnection Connection)
    {
        // A version with no parent is logged as an error and raised as an exception rather than
        // wrapped.
        if (version.Parent == null)
        {
            Log2.Error3(Errors.strMessageEmptyParent);
            throw new Exception(Errors.strMessageEmptyParent);
        }
        else
        {
            Log2.DebugFormat3(Resources.strMessageCopyFile2, version.HistoryPath, version.ModifyDateUTC, version.isSimple);
            return new FileVersionItem(version, Connection);
        }
    }

    // The VMware runner's names for the members above.
    public void A(ICancelable cancelable) { Cancelable = cancelable; }
    public IEnumerable<FileVersionItem> bv() { return GetVersions(); }
    /// <summary>
    /// The plan must also implement IRetentionSettings, or the cast throws InvalidCastException.
    /// </summary>
    public VersionProviderBase(IPlanPathSettings plan, CloudHistoryDatabase context, Mutex mutex) : this((IRetentionSettings)plan, context, mutex) { }
}

public class PathVersionSource : VersionProviderBase
{
    /// <summary>
    /// Paths of the files to clean up, looked up in the database together with the plan name.
    /// </summary>
    private IEnumerable<string> Files;
    private DatabaseUtil database;
    private string planName;

    public PathVersionSource(string planName, IEnumerable<string> files, IRetentionSettings retentionSettings, DatabaseUtil database, CloudHistoryDatabase g, Mutex mutex)
        : base(retentionSettings, g, mutex)
    {
        this.planName = planName;
        this.Files = files;
        this.database = database;
    }
    /// <summary>
    /// Lazy and with side effects: backups out of retention are deleted only while the caller
    /// enumerates, and stopping early leaves later files untouched. Cancellation is checked before
    /// each file, history path, history file and item. It ends the sequence at once and keeps the
    /// deletions already made.
    /// </summary>
    public override IEnumerable<FileVersionItem> GetVersions()
    {
        // A set of history paths, so a file listed twice is scanned for versions only once.
        var AllChildrens = new HashSet<string>();
        foreach (string file in Files)
        {
            // Check cleanup thread cancellation
            if (Cancelable.Cancelled)
            {
                yield break;
            }
            // Copied into a new list that WrapBackupData can sort in place without touching the
            // cached result.
            var key = new List<TorbeRo.Backup.Engine.BackupBrowser.BaseBackupData>(database.FindFileDataAndCloudFilesDataByListCached(planName, file));
           
            // Each selected item is cast to VMBackupData, so any other BaseBackupData type makes
            // the cast throw InvalidCastException.
            foreach (var version in WrapBackupData(key).Select(a => (TorbeRo.Backup.Engine.BackupBrowser.VM.VMBackupData)a))
            {
                if (Cancelable.Cancelled)
                {
                    yield break;
                }
                database.DeleteBackupData(version);
            }

            AllChildrens.Add(BackupPaths2.BuildFilePath(true, planName, file, null));
        }

        foreach (string history in AllChildrens)
        {
            // Check cleanup thread cancellation
            if (Cancelable.Cancelled)
            {
                yield break;
            }

            // A non-positive id means the path has no history record, and the path is skipped.
            int fileid = database.GetIdFromHistoryCached(history);
            if (fileid <= 0)
                continue;
            var versionIdsByDbId = database.FindFilesDataByFileId(fileid);
            foreach (var historyFile in database.FindFilesById(fileid))
            {
                // Check cleanup thread cancellation
                if (Cancelable.Cancelled)
                {
                    yield break;
                }
                // A history file with no kept-version entry gets an empty set, so all of its
                // versions become candidates.
                var versionIds = versionIdsByDbId.ContainsKey(historyFile.DBId) ? versionIdsByDbId[historyFile.DBId] : new HashSet<int>();
                foreach (var item in GetFileVersionsFiltered(historyFile, versionIds))
                {
                    if (Cancelable.Cancelled)
                    {
                        yield break;
                    }
                    yield return item;
                }
            }
        }
    }


}
#endregion
