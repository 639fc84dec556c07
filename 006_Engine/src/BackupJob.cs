/*
 * Scans plan items and turns the files found into backup items. BackupItemsWithExtra keeps only
 * root items, meaning those not inside another item, and passes each root to the abstract
 * AddFileEntry that subclasses implement. Files come back into UploadFile through TryBackupFile,
 * AddFileToHistoryPath, AddStreamFile and the report and config entry points. UploadFile waits on
 * the plan mutex and the pause event, then applies size, filter, date and data-limit checks, picks
 * a differential or full version, and raises TaskFinished or VersionSkipped. Counters are kept in
 * the optional PlanStatus and mirrored in local fields. Cancellation through ICancelable sets
 * Cancelled, after which UploadFile returns null.
 */
using System;
using System.IO;
using System.Threading;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.PlanHistory;
using TorbeRo.Backup.Engine.Properties;
using TorbeRo.Backup.Engine.Status;
using TorbeRo.Backup.Engine.Utils.Report;
using TorbeRo.Base.StreamImpl;
using Obfuscated.Strings;
using File = TorbeRo.Backup.Engine.PlanHistory.File;
using TorbeRo.Client.Command;
using TorbeRo.Client;

/// <summary>
/// Subclasses supply AddFileEntry and may override the virtual hooks, such as
/// CreateDifferentialFile, RestoreDifferentialBase, UseVssSnapshot and CanBackupFile, to enable
/// differential uploads, snapshots or per-entry vetoes.
/// </summary>
public abstract class BackupJob : IDisposable
{
    #region Properties
    /// <summary>
    /// Supplies the filter, excluded folders, size and date limits, custom path, and the
    /// differential, compression and encryption switches that UploadFile consults for every file.
    /// </summary>
    protected readonly IBackupFileSettings BackupFileSettings;
    /// <summary>
    /// Taken from the history database in the constructor, so it is tied to the context passed
    /// there. It decides zero-length support and the differential limits, and builds cloud folder
    /// paths.
    /// </summary>
    protected readonly BaseConnection Connection;
    /// <summary>
    /// Plan Mutex
    /// </summary>
    protected readonly Mutex PlanMutex;
    /// <summary>
    /// Plan status for calculating process
    /// </summary>
    protected readonly PlanStatus Status;
    /// <summary>
    /// Plan items that lie inside other plan items
    /// </summary>
    protected readonly PlanItems NestedItems;
    /// <summary>
    /// List target plan item
    /// </summary>
    protected readonly PlanItems CollectedItems;
    /// <summary>
    /// Marker for backup cancellation
    /// </summary>
    protected bool Cancelled;
    /// <summary>
    /// Only mirrors the state of _pauseEvent for IsPaused; the event itself is what blocks uploads.
    /// </summary>
    private bool _isPaused;
    /// <summary>
    /// Created signaled, so UploadFile passes straight through until Pause resets it.
    /// </summary>
    private readonly ManualResetEvent _pauseEvent;
    /// <summary>
    /// Items and ExtraItems are set at the start of each run by BackupItemsWithExtra and are null
    /// before the first run; TryBackupFile checks plan membership against them.
    /// </summary>
    protected PlanItems Items;
    protected PlanItems ExtraItems;
    /// <summary>
    /// Set per root item during the scan loop; CreateFullFile copies the current value onto each
    /// BackupFile2 it builds.
    /// </summary>
    private bool _fileNameConflict;
    /// <summary>
    /// Local counters used when no PlanStatus is given; the property setters below write them even
    /// when a status exists.
    /// </summary>
    private int _scannedFileCount;
    private long _scannedFileSize;
    private int _fileCount;
    protected ICancelable Cancelable;
    /// <summary>
    /// Both events start with an empty delegate, so raising them with no subscribers does not
    /// throw.
    /// </summary>
    private event EventHandler<PayloadEventArgs<BackupItem2>> TaskFinished = delegate { };
    private event EventHandler<PayloadEventArgs<FileVersionNode>> VersionSkipped = delegate { };
    /// <summary>
    /// History database of the plan; FindFileByPath on it yields the version list, or null when a
    /// path has no history yet.
    /// </summary>
    private CloudHistoryDatabase _context;
    /// <summary>
    /// Identifier of the current run; it tags every history record written during uploads.
    /// </summary>
    private Guid _operationId;
    /// <summary>
    /// Byte budget for the run; the constructor sets it to long.MaxValue, so no budget applies
    /// until SetDataLimit is called.
    /// </summary>
    private long _dataLimit;
    /// <summary>
    /// Becomes true when a file is skipped for exceeding the data limit; it starts false.
    /// </summary>
    private bool _fullMode;
    private int _missingFileCount;
    private int _accessDeniedCount;

    /// <summary>
    /// AddFile calls this with DateTime.MinValue and passes its willBeAddedToBackupHistory flag as
    /// checkPlan.
    /// </summary>
    public abstract void AddFileEntry(string name, string path, DateTime modifyDate, bool checkPlan = true);

    protected CloudHistoryDatabase GetContext()
    {
        return _context;
    }

    protected void SetContext(CloudHistoryDatabase context)
    {
        _context = context;
    }

    protected Guid GetOperationId()
    {
        return _operationId;
    }

    protected void SetOperationId(Guid operationId)
    {
        _operationId = operationId;
    }

    /// <summary>
    /// Reads PlanStatus when one exists and otherwise the local field. The setter writes both, so
    /// the local copy stays current if reads later fall back to it.
    /// </summary>
    private int ScannedFileCount
    {
        get
        {
            if (Status != null)
                return Status.ScannedFileCount;
            return _scannedFileCount;
        }
        set
        {
            if (Status != null)
                Status.ScannedFileCount = value;
            _scannedFileCount = value;
        }
    }

    private long ScannedFileSize
    {
        get
        {
            if (Status != null)
                return Status.ScannedFileSize;
            return _scannedFileSize;
        }
        set
        {
            if (Status != null)
                Status.ScannedFileSize = value;
            _scannedFileSize = value;
        }
    }

    /// <summary>
    /// Counts files that ended in an error in UploadFile; each catch block adds one.
    /// </summary>
    protected int GetFileCount()
    {
        if (Status != null)
            return Status.FileCount;
        return _fileCount;
    }

    protected void SetFileCount(int count)
    {
        if (Status != null)
            Status.FileCount = count;
        _fileCount = count;
    }

    /// <summary>
    /// Bytes already accounted for by the status; without a PlanStatus it is 0, so the data-limit
    /// test compares only the single file's length to the limit.
    /// </summary>
    private long DataSize
    {
        get
        {
            if (Status != null)
                return Status.DataSize;
            return 0L;
        }
    }

    public long GetDataLimit()
    {
        return _dataLimit;
    }

    /// <summary>
    /// Compared in UploadFile against DataSize plus the file length. For example, with limit 1000,
    /// DataSize 900 and a file of 200, the sum 1100 is over the limit and the file is skipped.
    /// </summary>
    public void SetDataLimit(long limit)
    {
        _dataLimit = limit;
    }

    public bool GetFullMode()
    {
        return _fullMode;
    }

    public void SetFullMode(bool fullMode)
    {
        _fullMode = fullMode;
    }

    /// <summary>
    /// Incremented on FileNotFoundException in UploadFile and reset at the start of each run.
    /// </summary>
    public int GetMissingFileCount()
    {
        return _missingFileCount;
    }

    public void SetMissingFileCount(int count)
    {
        _missingFileCount = count;
    }

    /// <summary>
    /// Incremented both for UnauthorizedAccessException and for any other exception caught in
    /// UploadFile, and reset at the start of each run.
    /// </summary>
    public int GetAccessDeniedCount()
    {
        return _accessDeniedCount;
    }

    protected void SetAccessDeniedCount(int count)
    {
        _accessDeniedCount = count;
    }

    /// <summary>The files that failed scanning: access was denied, or reading them failed.</summary>
    public int ScanErrorCount()
    {
        // Because every exception except a missing file raises the access-denied count, this total
        // covers denied files and all other processing failures.
        return GetAccessDeniedCount();
    }

    public int GetScanErrorCount()
    {
        return ScanErrorCount();
    }

    /// <summary>The plan's paths and masks that matched nothing, and files that were gone.</summary>
    public int MaskErrorCount()
    {
        // Returns the missing-file count, which grows only when UploadFile catches
        // FileNotFoundException.
        return GetMissingFileCount();
    }

    /// <summary>Every file the scan failed on: scan errors and missing files.</summary>
    public int GetErrorCount()
    {
        // Sum of the two counters; for example, 2 failed files and 3 missing files give 5.
        return ScanErrorCount() + MaskErrorCount();
    }

    /// <summary>
    /// Returns backup cancelation instance
    /// </summary>
    public ICancelable GetCancelable()
    {
        // May be null when the constructor received no cancel object and SetCancelable was never
        // called.
        return Cancelable;
    }

    public void SetCancelable(ICancelable cancelable)
    {
        // Subscribes the handler to the given instance, so a null argument throws here. Dispose
        // later detaches from whichever instance is held at that time.
        Cancelable = cancelable;
        Cancelable.WasCancelled += OnOperationCancelled;
    }

    public void AddTaskFinished(EventHandler<PayloadEventArgs<BackupItem2>> handler)
    {
        // TaskFinished fires once for every file or folder item produced, including items marked
        // Deleted after a snapshot failure.
        TaskFinished += handler;
    }

    public void RemoveTaskFinished(EventHandler<PayloadEventArgs<BackupItem2>> handler)
    {
        TaskFinished -= handler;
    }

    /// <summary>
    /// Despite the shared name, this overload subscribes to VersionSkipped, which fires when an
    /// unchanged file with history is not uploaded again.
    /// </summary>
    public void AddTaskFinished(EventHandler<PayloadEventArgs<FileVersionNode>> handler)
    {
        VersionSkipped += handler;
    }

    public void RemoveTaskFinished(EventHandler<PayloadEventArgs<FileVersionNode>> handler)
    {
        VersionSkipped -= handler;
    }

    #endregion

    #region Init
    /// <summary>
    /// Init backup instance by backup settings, history context and plan status calculator.
    /// </summary>
    /// <param name="backupFileSettings">Backup settings, including backup filter</param>
    /// <param name="context">History database of the plan</param>
    /// <param name="cancel">For cancel operation by user request</param>
    /// <param name="planMutex">Mutex that is shared with UI thread</param>
    /// <param name="planStatus">Status calculator</param>
    public BackupJob(IBackupFileSettings backupFileSettings, CloudHistoryDatabase context, ICancelable cancel,
        Mutex planMutex = null, PlanStatus planStatus = null)
    {
        // The context must be a DatabaseBase, because the connection is taken from it by a cast; a
        // null context throws on that call.
        NestedItems = new PlanItems();
        CollectedItems = new PlanItems();
        // Created signaled, so uploads run until Pause is called.
        _pauseEvent = new ManualResetEvent(true);

        this.Status = planStatus;
        Cancelable = cancel;
        // The cancellation handler is attached only when a cancel object is given; SetCancelable
        // can attach one later.
        if (cancel != null)
            Cancelable.WasCancelled += OnOperationCancelled;
        PlanMutex = planMutex;
        BackupFileSettings = backupFileSettings;
        Connection = ((DatabaseBase)context).GetConnection();
        SetContext(context);
        SetFullMode(false);
        // No byte budget by default; the caller narrows it through SetDataLimit or SetSizeLimit.
        SetDataLimit(long.MaxValue);
        SetAccessDeniedCount(0);
        SetMissingFileCount(0);

        // A VSS status change moves the plan status to CreatingVSSSnapshot with the message, and
        // clearing moves it back to UpdatedFileSearch.
        VssSnapshotManager.SetVssInitialized(backupFileSettings.UseVSSFullMode);
        VssSnapshotManager.AddStatusChangedHandler(OnAllowRetryOperation);
        VssSnapshotManager.AddStatusClearedHandler(OnMoveForward);
    }

    #endregion

    #region Public API

    /// <summary>
    /// Performs backup operation.
    /// </summary>
    public void BackupItems(PlanItems itemsToBackup)
    {
        // Runs with no extra items and a fresh run identifier.
        BackupItemsWithExtra(itemsToBackup, new PlanItems(), Guid.NewGuid());
    }

    /// <summary>
    /// Performs backup operation.
    /// </summary>
    public void BackupItemsWithExtra(PlanItems itemsToBackup, PlanItems targetItemsToBackup, Guid listBackupId)
    {
        // File and scan counters are reset here; the missing and access-denied counters are reset
        // just below, after the status switches to file search.
        ResetCounters();
        Items = itemsToBackup;
        ExtraItems = targetItemsToBackup;
        UpdateStatus(ExecutionStatus.UpdatedFileSearch, string.Empty);
        SetMissingFileCount(0);
        SetAccessDeniedCount(0);

        // Set before any file is handled, so every history record of this run carries the
        // identifier; the database progress identifier receives the same value on the next line.
        SetOperationId(listBackupId);
        Log2.Info3(StringTable.ScanStarted());
        ((DatabaseBase)GetContext()).GetDatabase().SetProgressIdentificator(listBackupId);

        #region Debug info
        // Logs the filter type, the filters and whether system and hidden files are included,
        // which helps explain later filter skips.
        Log2.InfoFormat3("FilterType: {0}, filters: {1}",
            BackupFileSettings.BackupFilter.FilterType.ToString(),
            BackupConvert.JoinStrings(BackupFileSettings.BackupFilter.Filters));
        Log2.InfoFormat4("IncludeSystemAndHidden: {0}", BackupFileSettings.BackupFilter.IncludeSystemAndHidden);
        #endregion

        #region Setting original
        if (BackupFileSettings.ExcludeFodlerList.Count > 0)
            Log2.InfoFormat4("Excluded folders: {0}", BackupConvert.JoinStrings(BackupFileSettings.ExcludeFodlerList));
        // Collects the root items that will actually be scanned; items lying inside another item
        // go to NestedItems instead.
        PlanItems OriginalsForRemove = new PlanItems();
        bool itemIsOptimizable = true;

        #region Remove unnecessary plan items
        // Source item must be removed from list, compare with other items
        foreach (var source in itemsToBackup)
        {
            // A source is nested when another item's ComparablePath is a case-insensitive prefix
            // of its own and is strictly shorter. For example, with C:\Data and C:\Data\Docs, only
            // C:\Data is scanned. Items are compared by reference, so two distinct items with
            // equal paths are both kept as roots.
            itemIsOptimizable = true;
            foreach (var item in itemsToBackup)
            {
                if ((object)item == (object)source)
                    continue;
                if (source.ComparablePath.StartsWith(item.ComparablePath, true, System.Globalization.CultureInfo.CurrentCulture)
                    && source.ComparablePath.Length > item.ComparablePath.Length)
                {
                    itemIsOptimizable = false;
                    break;
                }
            }
            if (itemIsOptimizable)
                OriginalsForRemove.Add(source);
            else
                NestedItems.Add(source);
        }
        #endregion

        // The extra items are recorded as collected and are not scanned in the loop below.
        CollectedItems.AddRange(targetItemsToBackup);
        #endregion

        foreach (var source in OriginalsForRemove)
        {
            Log2.InfoFormat4("Scanning file {0}", source.Path);
            // Reset for each root so a conflict found for one root does not carry over to the
            // next.
            _fileNameConflict = false;
            // Only with a custom path can two roots collide. Their final names are compared
            // ignoring case, so C:\A\Docs and D:\Docs set the conflict flag for each other.
            if (BackupFileSettings.CustomPath != null)
            {
                var sourceName = HistoryPathHelper.GetFileNameFromHistoryPath(source.Path);
                foreach (var sourceToCheck in OriginalsForRemove)
                {
                    if ((object)sourceToCheck != (object)source
                        && string.Compare(sourceName, HistoryPathHelper.GetFileNameFromHistoryPath(sourceToCheck.Path), StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        Log2.WarnFormat4("File name conflict! Cann't use customized path for all sources. Conflict between: {0}. and {1}..",
                            source.Path, sourceToCheck.Path);
                        _fileNameConflict = true;
                        break;
                    }
                }
            }
            // The resolved long-form path is passed as both the total and the target path, with
            // plan checking on.
            string source_canonical = LongPathResolver.ResolveLongPath(source.Path);
            AddFile(source_canonical, source_canonical, true);
        }
        Log2.Info3(StringTable.ScanFinished());
    }

    /// <summary>
    /// Build backup item object
    /// </summary>
    /// <param name="totalPath">Canonical full path</param>
    /// <param name="targetFullPath">Target path</param>
    /// <param name="willBeAddedToBackupHistory">This backup item will be added to backup history</param>
    public void AddFile(string totalPath, string targetFullPath, bool willBeAddedToBackupHistory = true)
    {
        // A DateTime.MinValue modify date tells the implementation to use the file's own time.
        AddFileEntry(totalPath, targetFullPath, DateTime.MinValue, willBeAddedToBackupHistory);
    }

    /// <summary>
    /// Virtual so subclasses can clear extra state; only the file count and the scanned count and
    /// size are reset here.
    /// </summary>
    public virtual void ResetCounters()
    {
        SetFileCount(0);
        ScannedFileCount = 0;
        ScannedFileSize = 0L;
    }

    /// <summary>
    /// Backs up the file when it belongs to the plan
    /// </summary>
    public BackupFile2 TryBackupFile(string cloudName, string localPath, string fullPath, bool checkPlan = true)
    {
        // With checkPlan false the plan test is skipped. Otherwise the path must belong to Items
        // or ExtraItems under the filter and excluded folders of the last run.
        bool belongsToPlan = !checkPlan || TorbeRo.Backup.Engine.Plan.Plan.IsPathBelongsToPlan(fullPath, Items, ExtraItems,
            BackupFileSettings.BackupFilter, BackupFileSettings.ExcludeFodlerList, false, true);
        if (belongsToPlan)
        {
            // Maps the local path to its history path using the custom path and cloud name, then
            // looks up existing versions; null means the file is treated as new.
            string historyPath = HistoryPathHelper.GetHistoryPathFromLocal(fullPath, BackupFileSettings.CustomPath, cloudName);
            return AddFileWithMode(cloudName, localPath, fullPath, GetContext().FindFileByPath(historyPath), TransferDirection.Upload, false);
        }
        return null;
    }

    /// <summary>Stops the backup (FinishBackup).</summary>
    public void Stop()
    {
        // Goes through FinishBackup, so it logs the cancel message and sets Cancelled just as a
        // user cancellation does.
        FinishBackup();
    }

    public virtual void FinishBackup()
    {
        // Resume sets the pause event so a thread waiting in UploadFile is released; Cancelled
        // then makes later UploadFile calls return null.
        Resume();
        Log2.Error3(StringTable.BackupCancelled());
        Cancelled = true;
    }

    public bool IsPaused()
    {
        return _isPaused;
    }

    public void Pause()
    {
        Log2.Info3(StringTable.BackupPaused());
        // UploadFile blocks on this event before doing any of its checks, so a file already past
        // that point continues.
        _pauseEvent.Reset();
        _isPaused = true;
    }

    public void Resume()
    {
        Log2.Info3(StringTable.BackupResumed());
        _pauseEvent.Set();
        _isPaused = false;
    }

    protected void RaiseTaskFinished(BackupItem2 item)
    {
        // Handlers run synchronously on the thread that produced the item.
        TaskFinished(this, new PayloadEventArgs<BackupItem2>(item));
    }

    /// <summary>
    /// Update engine status
    /// </summary>
    /// <param name="status"></param>
    /// <param name="fixStatus"></param>
    protected virtual void UpdateStatus(ExecutionStatus status, string fixStatus)
    {
        // Without a PlanStatus, status updates are dropped. The description is set before Save so
        // the saved status carries it.
        if (Status != null)
        {
            Status.Description = fixStatus;
            Status.Save(status);
        }
    }

    /// <summary>Backs up a file of a plan's run (its report) under the plan's report folder.</summary>
    public void BackupFile(string path, Guid planId)
    {
        // The plan id is used as the run id that names the report folder entry.
        AddReportFolder(path, planId);
    }

    public void AddReportFolder(string path, Guid listBackupId)
    {
        // Uploads use direction Both, for which GetHistoryPath returns this built path unchanged
        // instead of mapping a local path.
        string historyPath = string.Format(StringTable.ReportFolderPathFormat(), HistoryPathHelper.ReportFolderName, listBackupId.ToString());
        BackupVersionList versions = GetContext().FindFileByPath(historyPath);
        AddFileWithMode(path, path, historyPath, versions, TransferDirection.Both, false);
    }

    public void AddConfigFolder(string path, string configPath)
    {
        // Direction Download also keeps the built config history path as it is; the name comes
        // from the file name of configPath.
        string historyPath = string.Format(StringTable.ConfigFolderPathFormat(), HistoryPathHelper.ConfigurationFolderName, PathHelper.GetFileName(configPath));
        BackupVersionList versions = GetContext().FindFileByPath(historyPath);
        AddFileWithMode(path, path, historyPath, versions, TransferDirection.Download, false);
    }

    /// <summary>
    /// Uploads a local file under the given history path (an Exchange data, log or metadata file),
    /// dated modifyDate, or with the file's own time when that is DateTime.MinValue.
    /// </summary>
    public BackupFile2 AddFileToHistoryPath(string localPath, string historyPath, DateTime modifyDate)
    {
        BackupVersionList versions = GetContext().FindFileByPath(historyPath);
        // Direction Both keeps historyPath unchanged, and the filter is not applied.
        return AddFileWithTime(localPath, localPath, historyPath, versions, modifyDate, TransferDirection.Both, false);
    }

    protected BackupFile2 AddFileWithMode(string cloudName, string localPath, string fullPath, BackupVersionList versions, TransferDirection direction, bool checkFilter)
    {
        return AddFileWithTime(cloudName, localPath, fullPath, versions, DateTime.MinValue, direction, checkFilter);
    }

    /// <summary>
    /// DateTime.MinValue means the timestamp is read from the file through ParseTimestamp; length
    /// and attributes always come from the file on disk.
    /// </summary>
    protected virtual BackupFile2 AddFileWithTime(string cloudName, string localPath, string fullPath, BackupVersionList versions, DateTime modifyDate, TransferDirection direction, bool checkFilter)
    {
        DatabaseFile fileInfo = new DatabaseFile(localPath);
        DateTime fileTime;
        if (modifyDate != DateTime.MinValue)
            fileTime = modifyDate;
        else
            fileTime = FileSystemHelper.ParseTimestamp(fileInfo);
        // A FileEntry lets CreateFullFile consider a VSS snapshot and lets RestoreDifferentialBase
        // run; stream entries skip both.
        PathEntry entry = new FileEntry(localPath);
        return UploadFile(cloudName, entry, fullPath, versions, fileTime, fileInfo.Length, ((FileMetadataBase)fileInfo).Attributes, direction, checkFilter);
    }

    public BackupFile2 AddStreamFile(Stream stream, string cloudName, string fullPath, BackupVersionList versions, DateTime modifyDate, long length, TransferDirection direction)
    {
        PathEntry entry = new StreamEntry(fullPath, stream);
        // cloudName is passed as UploadFile's fullPath, and the stream gets Normal attributes with
        // no filter check.
        return UploadFile(cloudName, entry, cloudName, versions, modifyDate, length, FileAttributes.Normal, direction, false);
    }

    protected virtual string GetHistoryPath(string cloudName, string fullPath, TransferDirection direction)
    {
        // Upload maps a local path through the custom path and cloud name; Download and Both treat
        // fullPath as an existing history path.
        if (direction != TransferDirection.Download && direction != TransferDirection.Both)
            return HistoryPathHelper.GetHistoryPathFromLocal(fullPath, BackupFileSettings.CustomPath, cloudName);
        return fullPath;
    }

    protected BackupFolder2 CreateFolderBackup(string cloudName, string fullPath)
    {
        // The folder is raised immediately, with no size, filter or date checks.
        string historyPath = GetHistoryPath(cloudName, fullPath, TransferDirection.Upload);
        BackupFolder2 folder = CreateCloudFolder(historyPath, fullPath);
        RaiseTaskFinished(folder);
        return folder;
    }

    /// <summary>
    /// Initialize object, send file to provider stream
    /// </summary>
    protected BackupFile2 UploadFile(string cloudName, PathEntry entry, string fullPath, BackupVersionList versions, DateTime modifyDate, long length,
        FileAttributes attributes, TransferDirection direction, bool checkFilter)
    {
        // Taking and at once releasing the mutex makes this thread wait while another holder, such
        // as the UI thread, keeps the plan locked.
        if (PlanMutex != null)
        {
            FileLockHelper.WaitMutex(PlanMutex);
            FileLockHelper.ReleaseMutex(PlanMutex);
        }
        // Blocks while paused, then drops the file if cancellation arrived during the wait.
        _pauseEvent.WaitOne();
        if (Cancelled)
            return null;

        try
        {
            //checks if file is accessible
            if (!Connection.IsSupportBackupZeroLengthFiles && length == 0L)
            {
                Log2.InfoFormat3("Skipping zero length file {0}. Connection cloud type: {1}", entry.Path, Connection.CloudType);
                return null;
            }

            //checks if file excceeds maximum allowed size
            if (length > BackupFileSettings.MaxFileSize
                || length > TorbeRo.Backup.Engine.EngineSettings.Instance.MaxFileSize)
            {
                Log2.InfoFormat3("File {0} skipped because it is too big {1}.", entry.Path, length);
                return null;
            }

            string targetHistoryPath = GetHistoryPath(cloudName, fullPath, direction);
            // Null versions means the path has no history, which the checks below treat as a new
            // file.
            bool hasHistory = versions != null;
            // A subclass veto returns null before the filter and counting.
            if (!CanBackupFile(entry))
                return null;

            // Without checkFilter, every file passes straight to counting.
            if (!checkFilter || entry.MatchesFilter(BackupFileSettings.BackupFilter))
            {
                // Checked arithmetic throws OverflowException, which the general catch below
                // records as an error.
                ScannedFileCount = checked(ScannedFileCount + 1);
                ScannedFileSize = checked(ScannedFileSize + length);

                File file = null;
                if (hasHistory)
                {
                    // Updates the stored drive id when the volume serial of the target path is
                    // known and differs, so the history follows a remounted or replaced drive.
                    file = ((FileNode)(object)versions).Id;
                    string currentStorageId = DrivePathResolver.GetVolumeSerial(targetHistoryPath);
                    if (!String.IsNullOrEmpty(currentStorageId) && string.CompareOrdinal(currentStorageId, file.DriveID) != 0)
                    {
                        file.DriveID = currentStorageId;
                        ((DatabaseBase)GetContext()).GetDatabase().Save(file);
                    }
                }

                // skip files after specified date
                if (modifyDate < BackupFileSettings.GetRealBackupOnlyAfterUTC())
                {
                    return null;
                }
                // When positive, files modified within that many days return null. For example,
                // with 7, a file changed 3 days ago is skipped and one changed 10 days ago
                // continues.
                if (BackupFileSettings.BackupOnlyModifiedDaysAgo > 0)
                {
                    if (DateTime.UtcNow.Subtract(modifyDate).TotalDays <= BackupFileSettings.BackupOnlyModifiedDaysAgo)
                        return null;
                }

                #region Differential backup check
                bool diffBackup = false;
                // && binds tighter than ||, so either simple mode without compression or
                // encryption, with connection support and a length over SimpleDifferentialLimit,
                // or advanced mode with connection support. Both cases also need the upload switch
                // on, a length over the engine's differential limit and an Upload direction.
                diffBackup = BackupFileSettings.UseDifferentialUpload &&
                             (BackupFileSettings.IsSimple &&
                                    !BackupFileSettings.UseCompression && !BackupFileSettings.UseEncryption && Connection.IsSupportSimpleDifferential && length > Connection.SimpleDifferentialLimit ||
                              !BackupFileSettings.IsSimple && Connection.IsSupportAdvancedDifferential) &&
                             length > TorbeRo.Backup.Engine.EngineSettings.Instance.DifferentialBackupFileLimit &&
                             direction == TransferDirection.Upload;
                #endregion

                #region Skip non modified scipped files
                // For an unchanged file whose last version is intact with no MD5 calculated, and
                // the last version can serve as a differential base, the base is prepared. The
                // file then goes on to the new-version test below.
                if (hasHistory && file.ModifyDate == modifyDate && file.LastVersion != null && !file.LastVersion.IsMd5Calculated &&
                    !file.LastVersionBroken)
                {
                    if (diffBackup && (
                        (BackupFileSettings.IsSimple && file.LastVersion.isSimple && file.LastVersion.IsCompressed != true && file.LastVersionSize > Connection.SimpleDifferentialLimit) ||
                        (!BackupFileSettings.IsSimple && !file.LastVersion.isSimple && !file.LastVersion.IsDifferential && Connection.IsSupportAdvancedDifferential)))
                    {
                        Log2.InfoFormat4("Check file already was uploaded and is valid: {0}", targetHistoryPath);
                        if (BackupFileSettings.IsSimple)
                        {
                            // Unknown compression or encryption flags are read from the stored
                            // cloud file and saved. A compressed result, or a failed fetch, drops
                            // the file.
                            if (!file.LastVersion.IsCompressed.HasValue || !file.LastVersion.IsEncrypted.HasValue)
                            {
                                CloudFile2 dummyFile = ((DatabaseBase)GetContext()).GetConnection().GetFile(file.LastVersion, false, null);
                                if (dummyFile != null)
                                {
                                    file.LastVersion.IsCompressed = dummyFile.isCompressed();
                                    file.LastVersion.IsEncrypted = dummyFile.isEncrypted();
                                    ((DatabaseBase)GetContext()).GetDatabase().Save(file, file.LastVersion);
                                    if (file.LastVersion.IsCompressed == true)
                                    {
                                        Log2.InfoFormat4("Check file perform in not simple mode as now compression. File considered as version is already changed: {0}", targetHistoryPath);
                                        return null;
                                    }
                                }
                                else
                                {
                                    Log2.WarnFormat5("Downloading of file {0}, that is considered as version, is unexpectedly failed.", targetHistoryPath);
                                    return null;
                                }
                            }
                        }

                        // Only local files can have their base restored; stream entries skip this
                        // step.
                        if (entry is FileEntry)
                        {
                            RestoreDifferentialBase(((FileEntry)entry).Path, fullPath, file);
                        }
                    }
                }
                #endregion

                #region Like a new file, create new revision and perform backup
                // A new version is made when there is no history, the file is newer, the last
                // version is broken, or a forced full run meets a differential or broken last
                // version. For example, history at 10:00 and the file at 10:05 qualifies.
                if (!hasHistory || file.ModifyDate < modifyDate || file.LastVersionBroken ||
                    (BackupFileSettings.RuntimeForceFullBackup && (file.LastVersion.IsDifferential || file.LastVersion.IsBroken)))
                {
                    bool skipBackupingFile = false;
                    FileVersion lastFileVersionDuringBackup = null;
                    // A broken last version with the same timestamp is handed to CreateFullFile as
                    // the version to overwrite; the differential path does not receive it.
                    if (hasHistory && file.LastVersionBroken && file.ModifyDate == modifyDate)
                    {
                        skipBackupingFile = true;
                        lastFileVersionDuringBackup = file.LastVersion;
                    }

                    // Downloads report the display name of the history path, and other directions
                    // report the local path.
                    string reportPath = direction == TransferDirection.Download ? BackupFile2.GetDisplayName(fullPath) : entry.Path;
                    // The file is skipped once DataSize plus its length exceeds the limit. It is
                    // recorded in history and full mode is switched on for the caller.
                    if (GetDataLimit() < checked(DataSize + length))
                    {
                        Log2.WarnFormat3("Request limit for file size exceeded. File {0} will be skipped. File size: {1} Scanned size: {2}.",
                            entry.Path, BackupConvert.FormatByteSize(length), BackupConvert.FormatByteSize(GetDataLimit()));
                        HistoryQueue.AddRecord(new BackupHistoryEntry(Connection, Resources.strMessageFileSizeLimitExceeded, OperationTypes.Backup, reportPath, length, GetOperationId(), DateTime.Now, 0));
                        SetFullMode(true);
                        return null;
                    }

                    Log2.DebugFormat2("Perform backup for file: {0}, cloudName: {1}, file time: {2}, file history time: {3}",
                        new object[] { entry.Path, hasHistory, modifyDate, hasHistory ? file.ModifyDate.ToString() : string.Empty });
                    if (skipBackupingFile)
                        Log2.InfoFormat4("Going to overwrite last version because it is broken: {0}", entry.Path);
                    BackupFile2 backupItem;
                    if (diffBackup)
                    {
                        backupItem = CreateDifferentialFile(hasHistory, file, targetHistoryPath, reportPath, entry, direction, modifyDate, length);
                    }
                    else
                    {
                        backupItem = CreateFullFile(file, targetHistoryPath, reportPath, entry, direction, modifyDate, length, lastFileVersionDuringBackup);
                    }

                    // A null result, for example when snapshot preparation returns false, ends
                    // here without raising TaskFinished.
                    if (backupItem == null)
                        return null;

                    backupItem.Attributes = attributes;
                    // Items marked Deleted by a failed snapshot skip the upload mode and import
                    // handling but are still raised below.
                    if (((BackupItem2)backupItem).Status != FileSystemEvent.Deleted)
                    {
                        backupItem.UploadMode = direction;
                        Log2.DebugFormat5("File was uploaded: {0}", entry.Path);

                        // Import handling applies only with the feature flag and import settings
                        // on, and while the import job is not completed. The cast below requires
                        // an S3Connection; any other type throws into the general catch.
                        if (ProductFeatures.IsEnabledFlag() && BackupFileSettings.ImportSettings != null)
                        {
                            ImportStatus jobStatus = TorbeRo.Backup.Engine.PlanHistory.SqliteDatabaseAccessor.BaseDatabaseUtil.GetImportStatus(BackupFileSettings.ImportSettings.JobID);
                            if (jobStatus != ImportStatus.ImportJobCompleted)
                            {
                                if (jobStatus != ImportStatus.InitialBackupFinished)
                                {
                                    string existingFileName = PathHelper.CombinePath(
                                        ((S3Connection)(object)Connection).GetImportFolderPath(backupItem.ResolveCloudPath, BackupFileSettings.ImportSettings),
                                        backupItem.CompressedSize);
                                    // An existing import file with the same length, whose time is
                                    // less than 3 seconds behind modifyDate, is marked imported
                                    // and skipped as already present, with status Changed.
                                    if (FileHelper.Exists(existingFileName))
                                    {
                                        DatabaseFile existingFile = new DatabaseFile(existingFileName);
                                        if (modifyDate.Subtract(((FileMetadataBase)existingFile).LastWriteTimeUtc).TotalSeconds < 3d &&
                                            length == existingFile.Length)
                                        {
                                            Log2.InfoFormat4("File already uploaded to S3 Bucket: {0}", entry.Path);
                                            backupItem.IsImported = true;
                                            backupItem.SkippedSinceExisting = true;
                                            ((BackupItem2)backupItem).Status = FileSystemEvent.Changed;
                                        }
                                    }
                                    backupItem.SetImportSettings(BackupFileSettings.ImportSettings);
                                }
                                else if (((BackupItem2)backupItem).IsSimple)
                                {
                                    if (hasHistory && file.IsContainBrokenVersions())
                                    {
                                        Log2.WarnFormat5("Previously uploaded file in backup set broken: {0}", backupItem.CompressedSize);
                                        return null;
                                    }
                                }
                            }
                        }
                    }

                    RaiseTaskFinished(backupItem);
                    return backupItem;
                }
                #endregion

                #region Skip file cause of it was not modified
                // Reached only when the file has history and is not newer; subscribers get the
                // version list's Label and no item is returned.
                if (VersionSkipped != null)
                {
                    if (hasHistory)
                    {
                        Log2.InfoFormat4("We could skip uploading of file, since it was not modified: {0}", targetHistoryPath);
                        VersionSkipped(this, new PayloadEventArgs<FileVersionNode>((FileVersionNode)(object)versions.Label));
                    }
                }
                #endregion
            }
            else
            {
                // Filtered-out files are logged only; they add to no counter.
                Log2.DebugFormat5(StringTable.FileSkippedByFilter(), entry.Path);
            }
        }
        catch (UnauthorizedAccessException)
        {
            // An access-denied file gets a history record and adds one to both the access-denied
            // count and the file count.
            Log2.Warn3(string.Format("Access to {0} denied. File will be skipped.", entry.Path));
            HistoryQueue.AddRecord(new BackupHistoryEntry(Connection, Resources.strMessageFileAccessDenied, OperationTypes.Backup, entry.Path, 0L, GetOperationId(), DateTime.Now, 0));
            SetAccessDeniedCount(checked(GetAccessDeniedCount() + 1));
            SetFileCount(checked(GetFileCount() + 1));
        }
        catch (FileNotFoundException e)
        {
            // A missing file adds to the missing count, which MaskErrorCount reports, and to the
            // file count.
            Log2.Warn2(string.Format("File can't be found by path {0}", entry.Path), e);
            HistoryQueue.AddRecord(new BackupHistoryEntry(Connection, e.Message, OperationTypes.Backup, entry.Path, 0L, GetOperationId(), DateTime.Now, 0));
            SetMissingFileCount(checked(GetMissingFileCount() + 1));
            SetFileCount(checked(GetFileCount() + 1));
        }
        catch (Exception e)
        {
            // Any other failure, including overflow or a NotSupportedException from a hook, is
            // counted under access denied as well, so it shows up in ScanErrorCount.
            Log2.Warn2(string.Format("Error occured while trying to process file {0}.", entry.Path), e);
            HistoryQueue.AddRecord(new BackupHistoryEntry(Connection, e.Message, OperationTypes.Backup, entry.Path, 0L, GetOperationId(), DateTime.Now, 0));
            SetAccessDeniedCount(checked(GetAccessDeniedCount() + 1));
            SetFileCount(checked(GetFileCount() + 1));
        }

        // Every route except a created backup item ends in null.
        return null;
    }
    #endregion

    #region Abstract
    /// <summary>
    /// Throws unless overridden; if a subclass enables differential uploads without overriding, the
    /// general catch in UploadFile records each such file as an error.
    /// </summary>
    protected virtual BackupFile2 CreateDifferentialFile(bool hasHistory, File file, string historyPath, string reportPath, PathEntry entry, TransferDirection direction, DateTime modifyDate, long length)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// For local files, a snapshot is prepared only when UseVssSnapshot allows it and AlwaysUseVSS
    /// is set. A false result drops the file, while an exception returns the item marked Deleted
    /// with its error.
    /// </summary>
    protected virtual BackupFile2 CreateFullFile(File file, string historyPath, string reportPath, PathEntry entry, TransferDirection direction, DateTime modifyDate, long length, FileVersion lastFileVersionDuringBackup)
    {
        BackupFile2 backupFile;
        if (entry is FileEntry)
        {
            string localPath = ((FileEntry)entry).Path;
            backupFile = new BackupFile2(historyPath, localPath, reportPath, modifyDate, length, Connection, BackupFileSettings, file, lastFileVersionDuringBackup);
            bool useVss = UseVssSnapshot(direction, localPath);
            if (useVss && BackupFileSettings.AlwaysUseVSS)
            {
                try
                {
                    if (!backupFile.PrepareSnapshot(Cancelable))
                        return null;
                }
                catch (Exception e)
                {
                    HistoryQueue.AddRecord(new BackupHistoryEntry((BackupItem2)backupFile, e.Message));
                    ((BackupItem2)backupFile).Status = FileSystemEvent.Deleted;
                    ((BackupItem2)backupFile).Error = e;
                    return backupFile;
                }
            }
        }
        else if (entry is StreamEntry)
        {
            StreamEntry streamEntry = (StreamEntry)entry;
            backupFile = new BackupFile2(historyPath, streamEntry.Path, reportPath, modifyDate, length, Connection, BackupFileSettings, file, lastFileVersionDuringBackup);
        }
        else
        {
            // Entries that are neither file nor stream entries throw, and UploadFile's general
            // catch records them.
            throw new NotSupportedException();
        }
        // Snapshot-failure items return before this line, so only items that reach it carry the
        // conflict flag.
        backupFile.HasNameConflict = _fileNameConflict;
        return backupFile;
    }

    protected virtual BackupFolder2 CreateCloudFolder(string historyPath, string fullPath)
    {
        // The cloud path is computed for upload with the current UTC time and the plan's file-name
        // encryption settings.
        BackupFolder2 folder = new BackupFolder2(historyPath, fullPath, Connection);
        folder.CloudPath = Connection.GetCloudPath(historyPath, DateTime.UtcNow, true, BackupFileSettings.UseFileNameEncryption,
            BackupFileSettings.EncryptionPassword, string.Empty, TransferDirection.Upload, null);
        return folder;
    }

    /// <summary>
    /// Returning false here means the base class never prepares a snapshot; subclasses opt in.
    /// </summary>
    protected virtual bool UseVssSnapshot(TransferDirection direction, string fullPath)
    {
        return false;
    }

    /// <summary>
    /// Called for unchanged local files that qualify as differential bases; throws unless
    /// overridden.
    /// </summary>
    protected virtual void RestoreDifferentialBase(string localPath, string fullPath, File file)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Subclasses can veto an entry before filtering, in which case it is skipped without being
    /// counted.
    /// </summary>
    protected virtual bool CanBackupFile(PathEntry entry)
    {
        return true;
    }
    #endregion

    #region Helper methods
    /// <summary>
    /// Release resources. Remove cancel event
    /// </summary>
    public void Dispose()
    {
        // Detaches the cancel handler and clears the reference, so later cancellations no longer
        // reach FinishBackup.
        if (GetCancelable() != null)
        {
            Cancelable.WasCancelled -= OnOperationCancelled;
            Cancelable = null;
        }
    }
    #endregion

    #region Event Handlers
    /// <summary>
    /// Operation was cancelled, all attempts to input stream should be ended
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnOperationCancelled(object sender, EventArgs e)
    {
        // User cancellation runs the same path as Stop: resume, log, then set Cancelled.
        FinishBackup();
    }

    private void OnAllowRetryOperation(object sender, StatusEventArgs args)
    {
        // The VSS message becomes the status description under the snapshot state.
        UpdateStatus(ExecutionStatus.CreatingVSSSnapshot, args.GetStatusMessage());
    }

    private void OnMoveForward(object sender, StatusEventArgs args)
    {
        // Returns the status to file search with an empty description once the VSS status clears.
        UpdateStatus(ExecutionStatus.UpdatedFileSearch, String.Empty);
    }

    #endregion

    // The worker's names (BackupRunner) for the calls above.
    public void SetSizeLimit(long limit) { SetDataLimit(limit); }
    /// <summary>
    /// This alias and the next subscribe to TaskFinished, just as AddItemHandler does.
    /// </summary>
    public void AddItemFoundHandler(EventHandler<PayloadEventArgs<BackupItem2>> handler) { AddTaskFinished(handler); }
    public void AddItemCollectedHandler(EventHandler<PayloadEventArgs<BackupItem2>> handler) { AddTaskFinished(handler); }
    /// <summary>Backs up the items; excludedItems are left out of the plan (BackupItemsWithExtra).</summary>
    public void Run(PlanItems items, PlanItems excludedItems, Guid listBackupId) { BackupItemsWithExtra(items, excludedItems, listBackupId); }
    /// <summary>
    /// Resets only the file and scan counters, not the error counters.
    /// </summary>
    public void Reset() { ResetCounters(); }
    /// <summary>
    /// Goes through AddFile, so AddFileEntry receives DateTime.MinValue with plan checking on.
    /// </summary>
    public void UploadFile(string totalPath, string targetFullPath) { AddFile(totalPath, targetFullPath); }
    public void AddItemHandler(EventHandler<PayloadEventArgs<BackupItem2>> handler) { AddTaskFinished(handler); }
    public void BackupFile(string totalPath, string targetFullPath) { AddFile(totalPath, targetFullPath); }
    /// <summary>Backs up a local file under a history path, dated with the file's own time.</summary>
    public BackupFile2 BackupFile(string localPath, string historyPath, bool checkPlan) { return AddFileToHistoryPath(localPath, historyPath, DateTime.MinValue); }
    /// <summary>
    /// fullPath and checkPlan are not used; the file is dated with its own time.
    /// </summary>
    public BackupFile2 BackupFile(string localPath, string fullPath, string historyPath, bool checkPlan) { return AddFileToHistoryPath(localPath, historyPath, DateTime.MinValue); }
    /// <summary>
    /// checkPlan is not used; modifyDate is passed on, and DateTime.MinValue falls back to the
    /// file's time.
    /// </summary>
    public BackupFile2 BackupExchangeFile(string localPath, string historyPath, DateTime modifyDate, bool checkPlan) { return AddFileToHistoryPath(localPath, historyPath, modifyDate); }
    /// <summary>
    /// Forwards to AddStreamFile, so cloudName becomes the history path and no filter is applied.
    /// </summary>
    public BackupFile2 A(Stream stream, string cloudName, string fullPath, BackupVersionList versions, DateTime modifyDate, long length, TorbeRo.Client.Command.TransferDirection direction) { return AddStreamFile(stream, cloudName, fullPath, versions, modifyDate, length, direction); }
    /// <summary>
    /// fullPath and checkPlan are not used; the file is uploaded under historyPath, dated with its
    /// own time.
    /// </summary>
    public BackupFile2 A(string localPath, string fullPath, string historyPath, bool checkPlan) { return AddFileToHistoryPath(localPath, historyPath, DateTime.MinValue); }
    /// <summary>
    /// Same as AddFile with plan checking on.
    /// </summary>
    public void A(string totalPath, string targetFullPath) { AddFile(totalPath, targetFullPath); }
    /// <summary>
    /// Subscribes to VersionSkipped through a new wrapper each call, so RemoveTaskFinished with the
    /// original handler cannot detach it.
    /// </summary>
    public void AddFileUploadedHandler(EventHandler<ItemEventArgs<FileVersionNode>> handler) { AddTaskFinished((EventHandler<PayloadEventArgs<FileVersionNode>>)((s, e) => handler(s, new ItemEventArgs<FileVersionNode>(e.Value)))); }
    /// <summary>
    /// Returns the access-denied count, which also includes other processing failures but not
    /// missing files.
    /// </summary>
    public int GetErrorsCount() { return GetAccessDeniedCount(); }
    /// <summary>
    /// Returns the count of files that were not found during upload.
    /// </summary>
    public int GetFilesWithDifferentTimestampCount() { return GetMissingFileCount(); }
}
