/*
 * Restores backed-up items from storage to local disk. Callers first add folders, file version
 * lists, stored versions or pending files, set options such as destination, existing-file handling
 * and point in time, and then call Run. Run's PrepareLists walks each collection, turns every
 * selected stored version into a RestorePathItem, applies the existing-file rules and queues it on
 * the BackupQueue transferer. Transferer events update a shared PlanStatus, which is saved after
 * each change and relayed to StatusChanged subscribers; failures are counted and written to
 * HistoryQueue. Cancel sets a flag that is checked between items and releases any thread blocked
 * on the completion event; Resume retries failed transfers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.PlanHistory;
using TorbeRo.Backup.Engine.Status;
using TorbeRo.Backup.Engine.Utils.Report;
using Obfuscated.Strings;
using TorbeRo.Client.Options;
using Resources = TorbeRo.Backup.Engine.Properties.Resources;
using ItemReference = NetworkShareConnector;

public class RestoreTask : IDisposable
{
    /// <summary>
    /// Guards the add/remove accessors so that attaching and detaching the handler on PlanStatus
    /// stays in step with the subscriber count.
    /// </summary>
    private readonly object _statusLock = new object();

    private event EventHandler<PayloadEventArgs<PlanStatus>> StatusUpdated;

    /// <summary>
    /// The handler on PlanStatus is attached when the first subscriber arrives and detached when
    /// the last one leaves, so with no subscribers this task keeps no handler on the status object.
    /// </summary>
    public event EventHandler<PayloadEventArgs<PlanStatus>> StatusChanged
    {
        add
        {
            lock (_statusLock)
            {
                if (StatusUpdated == null)
                {
                    PlanStatus.StatusUpdated += Status_StatusUpdated;
                }
                StatusUpdated += value;
            }
        }
        remove
        {
            lock (_statusLock)
            {
                StatusUpdated -= value;
                if (StatusUpdated == null)
                {
                    PlanStatus.StatusUpdated -= Status_StatusUpdated;
                }
            }
        }
    }

    /// <summary>
    /// Re-raises the change with this task as sender and the current PlanStatus as payload,
    /// whatever object raised the original event.
    /// </summary>
    private void Status_StatusUpdated(object sender, EventArgs e)
    {
        if (StatusUpdated != null)
        {
            StatusUpdated(this, new PayloadEventArgs<PlanStatus>(PlanStatus));
        }
    }

    /// <summary>
    /// Raised from TransfererExceptionHandler for each transfer failure reported while the task is
    /// not cancelled.
    /// </summary>
    public event EventHandler<FailureEventArgs> FileError;

    public PlanStatus PlanStatus { get; set; }

    public int ProgressStart { get; set; }

    public int ProgressEnd { get; set; }

    public bool SkipExisting { get; set; }

    public bool RenameExisting { get; set; }

    public bool UseOriginalPaths { get; set; }

    public int CompletedFileCount { get; private set; }

    public int FailedFileCount { get; private set; }

    /// <summary>
    /// Returns the live _failedFiles list, not a copy: TransfererExceptionHandler adds to it and
    /// Resume clears it.
    /// </summary>
    public List<BackupVersion3> DownloadedFiles
    {
        get { return _failedFiles; }
    }

    public bool IsPaused
    {
        get { return false; }
    }

    public bool CompareByDate { get; set; }

    /// <summary>
    /// With force copy an existing file is overwritten whatever its date: the dates are not
    /// compared (CompareByDate is off).
    /// </summary>
    public void SetForceCopy(bool value)
    {
        CompareByDate = !value;
    }

    public string DestinationPath { get; set; }

    public string RestoreRootName { get; set; }

    public string DecryptionPassword { get; set; }

    /// <summary>
    /// DateTime.MaxValue, set by the constructor, means restore the latest unexpired version; any
    /// earlier value makes SevenZipPrepareFiles pick the version that was current at that moment.
    /// </summary>
    public DateTime PointInTime { get; set; }

    /// <summary>
    /// Set by RestorePlan when one of the requested paths has no entry in the storage database.
    /// </summary>
    public bool IsFinished { get; set; }

    /// <summary>
    /// Wildcard mask ("*.doc"); when set, only files whose name matches it are restored.
    /// </summary>
    public string FileMask { get; set; }

    /// <summary>
    /// Transfer failures whose context is a BackupVersion3, collected by
    /// TransfererExceptionHandler.
    /// </summary>
    private readonly List<BackupVersion3> _failedFiles = new List<BackupVersion3>();
    /// <summary>
    /// Each of these input lists is consumed and cleared by PrepareLists, so a later Run does not
    /// restore the same entries again.
    /// </summary>
    private readonly List<FolderNode> _folders = new List<FolderNode>();
    private readonly List<BackupVersionList> _fileVersionLists = new List<BackupVersionList>();
    private readonly List<StoredVersion> _versions = new List<StoredVersion>();
    /// <summary>
    /// Pending files go straight to the transferer in PrepareLists, without path resolution or the
    /// existing-file checks of PrepareRestoreItem.
    /// </summary>
    private readonly List<BackupVersion3> _pendingFiles = new List<BackupVersion3>();

    /// <summary>
    /// Stays Guid.Empty when the parameterless constructor is used; it is written into every
    /// history record this class creates.
    /// </summary>
    private Guid _restoreId = Guid.Empty;
    /// <summary>
    /// Set by OperationStatusHandler once the transferer has drained, and by Cancel and Dispose;
    /// Run and Resume block on it. Being auto-reset, it releases one waiter and then resets itself.
    /// </summary>
    private readonly AutoResetEvent _completed = new AutoResetEvent(false);
    /// <summary>
    /// Checked between items in every preparation loop; Run and Resume clear it again when they
    /// finish.
    /// </summary>
    private bool _cancelled;
    /// <summary>
    /// Stays false during preparation, so a transferer that drains early cannot signal _completed
    /// before Run resets the event and starts waiting.
    /// </summary>
    private bool _waitingForCompletion;
    private readonly BackupQueue _transferer;

    /// <summary>
    /// A UTC time; MaxValue means no status check is scheduled.
    /// </summary>
    private DateTime _nextStatusCheck = DateTime.MaxValue;
    /// <summary>
    /// Created only by the Guid constructor, so a task built with the parameterless constructor has
    /// no status timer.
    /// </summary>
    private Timer _statusTimer;

    /// <summary>
    /// A null sequence is ignored; entries are appended as given, duplicates included.
    /// </summary>
    public void AddEntries(IEnumerable<FolderNode> folders)
    {
        if (folders != null)
        {
            _folders.AddRange(folders);
        }
    }

    public void AddEntries(IEnumerable<BackupVersionList> files)
    {
        if (files != null)
        {
            _fileVersionLists.AddRange(files);
        }
    }

    public void AddEntries(IEnumerable<StoredVersion> versions)
    {
        if (versions != null)
        {
            _versions.AddRange(versions);
        }
    }

    public void AddPendingFile(BackupVersion3 file)
    {
        _pendingFiles.Add(file);
    }

    /// <summary>
    /// Sorts mixed items by runtime type into the three lists; an item that is none of the three
    /// types is dropped without notice.
    /// </summary>
    public void AddEntries(IEnumerable<BackupItem> items)
    {
        foreach (var item in items)
        {
            if (item is FolderNode)
            {
                _folders.Add((FolderNode)item);
            }
            else if (item is BackupVersionList)
            {
                _fileVersionLists.Add((BackupVersionList)item);
            }
            else if (item is StoredVersion)
            {
                _versions.Add((StoredVersion)item);
            }
        }
    }

    /// <summary>
    /// Only fills the lists; nothing is restored until Run. Each local path is mapped to its
    /// history path and looked up in the database, which is reset first.
    /// </summary>
    public void RestorePlan(ScanRequest request)
    {
        request.Database().Reset();
        foreach (var path in request.LocalPaths)
        {
            Log2.DebugFormat5(StringTable.jt(), path);
            if (_cancelled)
            {
                break;
            }
            try
            {
                var entry = request.Database().FindItemByPath(HistoryPathHelper.GetHistoryPathFromLocal(path, null, null));
                // A missing path is recorded as a failed restore in history and flags IsFinished,
                // but the loop goes on with the remaining paths.
                if (entry == null)
                {
                    HistoryQueue.AddRecord(new BackupHistoryEntry(((DatabaseBase)request.Database()).GetConnection(), Resources.strErrorFileDoesNotExistOnStorage, OperationTypes.Restore, path, 0L, _restoreId, DateTime.Now, 0));
                    IsFinished = true;
                }
                else if (entry is FolderNode)
                {
                    _folders.Add((FolderNode)entry);
                }
                else if (entry is BackupVersionList)
                {
                    _fileVersionLists.Add((BackupVersionList)entry);
                }
                else if (entry is StoredVersion)
                {
                    _versions.Add((StoredVersion)entry);
                }
            }
            catch (Exception ex)
            {
                Log2.WarnFormat5(StringTable.jU(), path);
                Log2.ErrorFormat2(ex.Message, new object[0]);
            }
        }
    }

    /// <summary>
    /// Chains to the parameterless constructor first, so PlanStatus and the transferer exist before
    /// the timer's first tick, which comes after 10 s and then every 10 s.
    /// </summary>
    public RestoreTask(Guid restoreId)
        : this()
    {
        _restoreId = restoreId;
        _statusTimer = new Timer(Timer_Callback, null, 10000, 10000);
    }

    /// <summary>
    /// Shows and clears the transferer's next-status-check message. When the scheduled time has
    /// passed, the message is cleared and the schedule reset to MaxValue; then, if a check is still
    /// scheduled or Speed is 0, the transferer is asked again. For example, at zero speed with no
    /// schedule, a true result with time T shows the message; the first tick after T clears it and
    /// asks again.
    /// </summary>
    private void Timer_Callback(object state)
    {
        try
        {
            if (DateTime.UtcNow > _nextStatusCheck)
            {
                PlanStatus.Description = string.Empty;
                _nextStatusCheck = DateTime.MaxValue;
            }

            if (_nextStatusCheck < DateTime.MaxValue || PlanStatus.Speed == 0)
            {

                if (_transferer.GetNextStatusCheck(out _nextStatusCheck))
                {

                    PlanStatus.Description = String.Format(Resources.strNextRestoreStatusCheck);

                    PlanStatus.Save();
                }
            }
        }
        catch (Exception ex)
        {
            Log2.Error2("Check next status", ex);
            if (_statusTimer != null)
            {
                _statusTimer.Dispose();
                _statusTimer = null;
            }
            PlanStatus.Description = string.Empty;
        }
    }

    /// <summary>
    /// Besides the explicit defaults, CompareByDate and UseOriginalPaths start false. The five
    /// handlers are registered through AddCurrentItemChanged overloads that differ only by delegate
    /// type.
    /// </summary>
    public RestoreTask()
    {
        PlanStatus = new PlanStatus();
        PlanStatus.Save(ExecutionStatus.Preparing);
        SkipExisting = true;
        RenameExisting = false;
        PointInTime = DateTime.MaxValue;
        _transferer = ConnectionFactory.CreateWithFlag(false);
        _transferer.AddCurrentItemChanged(new EventHandler<InfoEventArgs>(UploadStatusHandler));
        _transferer.AddCurrentItemChanged(new EventHandler<FailureEventArgs>(TransfererExceptionHandler));
        _transferer.AddCurrentItemChanged(new EventHandler<ItemEventArgs>(DownloadStatusHanlder));
        _transferer.AddCurrentItemChanged(new EventHandler(ProgressChangedHandler));
        _transferer.AddCurrentItemChanged(new EventHandler<EventArgs>(OperationStatusHandler));
    }

    private void UploadStatusHandler(object sender, InfoEventArgs e)
    {
        PlanStatus.LastFile = e.GetInfoText();
        PlanStatus.Save();
    }

    /// <summary>
    /// Completion needs all three counts, queued, active and thread limit, to be zero, and only
    /// counts while Run is waiting. Any other call only logs the current state as a warning.
    /// </summary>
    private void OperationStatusHandler(object sender, EventArgs e)
    {
        if (_waitingForCompletion && _transferer.GetQueueLength() == 0 &&
            _transferer.GetActiveCount() == 0 &&
            _transferer.GetThreadLimit() == 0)
        {
            Log2.Info3("Finishing restore");

            _completed.Set();
            return;
        }
        Log2.WarnFormat2(StringTable.jv(), new object[] { _waitingForCompletion, _transferer.GetQueueLength(), _transferer.GetActiveCount(), _transferer.GetThreadLimit() });
    }

    /// <summary>
    /// Maps the transferer's 0-100 percentage into the ProgressStart..ProgressEnd band. With a band
    /// of 20..80 and 50 %, this gives 20 + 50*60/100 = 50. Multiplying before the integer division
    /// keeps precision: 33 % gives 20 + 1980/100 = 39.
    /// </summary>
    private void ProgressChangedHandler(object sender, EventArgs e)
    {
        int percent = _transferer.GetPercentComplete();
        PlanStatus.Progress = ProgressStart + percent * (ProgressEnd - ProgressStart) / 100;
        PlanStatus.UploadedFileCount = _transferer.GetInitialItemCount();
        PlanStatus.Save();
    }

    /// <summary>
    /// Runs once an item has been transferred. For a RestorePathItem, it writes the backed-up
    /// modify date onto the restored file and adds Hidden and ReadOnly when the version had them.
    /// Attributes are only added here, never removed, and the file's full name goes into Tag.
    /// </summary>
    void DownloadStatusHanlder(object sender, ItemEventArgs e)
    {
        PlanStatus.FilesInProgress = _transferer.GetActiveCount();
        ((BackupItem2)e.Item).Error = null;
        try
        {
            if (e.Item is RestorePathItem)
            {
                var item = (RestorePathItem)e.Item;
                var nativeFileInfo = new DatabaseFile(item.RemotePath);
                nativeFileInfo.SetLastWriteTime(item.ModifyDate);
                if ((item.Version.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden)
                {
                    nativeFileInfo.Attributes = nativeFileInfo.Attributes | FileAttributes.Hidden;
                }
                if ((item.Version.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    nativeFileInfo.Attributes = nativeFileInfo.Attributes | FileAttributes.ReadOnly;
                }
                ((BackupItem2)e.Item).Tag = nativeFileInfo.FullName;
            }
        }
        catch (Exception ex)
        {
            Log2.Error2(string.Format(StringTable.jW(), ((RestorePathItem)e.Item).HistoryPath), ex);
        }
        HistoryQueue.AddRecord(new BackupHistoryEntry((BackupItem2)e.Item));
        PlanStatus.UploadedFileSize += e.Item.CompressedSize;
        PlanStatus.Save();
    }

    /// <summary>
    /// Failures after Cancel are ignored, so cancelled transfers are neither counted nor reported.
    /// The history record needs both a context and an error.
    /// </summary>
    void TransfererExceptionHandler(object sender, FailureEventArgs e)
    {
        if (!_cancelled)
        {
            if (e.Context is BackupVersion3)
            {
                _failedFiles.Add((BackupVersion3)e.Context);
            }
            // Taken from the transferer's own error count rather than incremented here.
            PlanStatus.FailedFileCount = _transferer.GetErrorCount();
            PlanStatus.Save();
            if (FileError != null)
            {
                FileError(this, e);
            }
            Log2.Error2(StringTable.jw(), e.Error);
            if (e.Context != null && e.Error != null)
            {
                HistoryQueue.AddRecord(new BackupHistoryEntry(e.Context, e.Error.Message));
            }
        }
    }

    /// <summary>
    /// Works through the lists in a fixed order: folders, file version lists, stored versions, then
    /// pending files. Each item's exception is logged, counted in FailedFileCount and recorded in
    /// history, and the loop continues. A cancel breaks out of a loop, but that list is still
    /// cleared.
    /// </summary>
    private void PrepareLists()
    {
        Log2.Info3(StringTable.jX());
        if (UseOriginalPaths)
        {
            Log2.Info3(StringTable.jx());
        }
        else
        {
            Log2.InfoFormat4(StringTable.jY(), DestinationPath);
        }

        Log2.InfoFormat4(StringTable.jy(), SkipExisting);
        PlanStatus.Save(ExecutionStatus.Preparing);

        // The share list must be set before any ResolveSharePath call below, and each resolved
        // path is connected before anything is written to it.
        ItemReference.SetNetworkShares(EngineSettings.Instance.GetSortedNetworkShares());

        EngineSettings.Instance.FindShareAndConnect(DestinationPath);
        foreach (var folder in _folders)
        {
            try
            {
                if (_cancelled)
                {
                    break;
                }
                if (!folder.CanLoad && !folder.Database.GetEnabled())
                    folder.GetAllFiles();
                // With original paths, the folder's own Id is the target and no folder name is
                // added. Otherwise DestinationPath is used and keepFolders adds the folder's name
                // under it.
                var restorePathTemp = DrivePathResolver.ResolveSharePath(UseOriginalPaths
                            ? ((BackupItem)folder).Id
                            : DestinationPath);
                EngineSettings.Instance.FindShareAndConnect(restorePathTemp);

                PreparePathToRestore(folder, restorePathTemp, !UseOriginalPaths);
            }
            catch (Exception ex)
            {
                Log2.Error2(string.Format(StringTable.jZ(), folder.HistoryPath), ex);
                FailedFileCount = FailedFileCount + 1;
                HistoryQueue.AddRecord(new BackupHistoryEntry(folder.Database.GetConnection(), ex.Message, OperationTypes.Restore, ((BackupItem)folder).Id, 0L, _restoreId, DateTime.Now, 0));
            }
        }

        _folders.Clear();

        foreach (var file in _fileVersionLists)
        {
            try
            {
                if (_cancelled)
                {
                    break;
                }
                // For a single file, the original location is the directory part of its Id.
                var restorePathTemp = DrivePathResolver.ResolveSharePath(UseOriginalPaths ? PathHelper.GetDirectoryName(file.Id) : DestinationPath);
                EngineSettings.Instance.FindShareAndConnect(restorePathTemp);
                SevenZipPrepareFiles(file, restorePathTemp);
            }
            catch (Exception ex)
            {
                Log2.Error2(string.Format(StringTable.jz(), file.HistoryPath), ex);
                FailedFileCount = FailedFileCount + 1;
                HistoryQueue.AddRecord(new BackupHistoryEntry(file.Database.GetConnection(), ex.Message, OperationTypes.Restore, file.Id, 0L, _restoreId, DateTime.Now, 0));
            }
        }

        _fileVersionLists.Clear();

        foreach (var version in _versions)
        {
            if (_cancelled)
            {
                break;
            }
            try
            {
                var restorePathTemp = DrivePathResolver.ResolveSharePath(UseOriginalPaths ? PathHelper.GetDirectoryName(((BackupItem)version).Id) : DestinationPath);
                EngineSettings.Instance.FindShareAndConnect(restorePathTemp);

                ExtractFilesFromClassicBackup(version, restorePathTemp, null);

            }
            catch (Exception ex)
            {
                Log2.Error2(string.Format(StringTable.KA(), version.HistoryPath), ex);
                FailedFileCount = FailedFileCount + 1;
                HistoryQueue.AddRecord(new BackupHistoryEntry(((BackupItem)version).Database.GetConnection(), ex.Message, OperationTypes.Restore, ((BackupItem)version).Id, 0L, _restoreId, DateTime.Now, 0));
            }
        }
        _versions.Clear();

        // HandleFile logs and rethrows, so a failed pending file counts only as failed; DataSize
        // and CompletedFileCount grow only for files that were queued.
        foreach (var element in _pendingFiles)
        {
            try
            {
                HandleFile(element);
            }
            catch (Exception)
            {
                FailedFileCount = FailedFileCount + 1;
                continue;
            }
            PlanStatus.DataSize += element.CompressedSize;
            PlanStatus.FileCount = ++CompletedFileCount;
            PlanStatus.Save();
        }
        _pendingFiles.Clear();
        PlanStatus.Save();
    }

    /// <summary>
    /// Applies the rules in this order: FileMask, SkipExisting, CompareByDate, RenameExisting. A
    /// file rejected by the mask is dropped without any count or history record. Since SkipExisting
    /// is tested first, CompareByDate only takes effect when SkipExisting is false, so SetForceCopy
    /// alone does not overwrite while SkipExisting stays true.
    /// </summary>
    private void PrepareRestoreItem(RestorePathItem item)
    {
        if (_cancelled)
        {
            return;
        }

        string path = item.RemotePath;
        if (!string.IsNullOrEmpty(FileMask) && !TorbeRo.Backup.Engine.Utils.FilesFilter.MatchesMask(Path.GetFileName(path), FileMask))
        {
            return;
        }
        bool exists = FileHelper.Exists(path);
        if (exists && SkipExisting)
        {
            PlanStatus.ExistingFilesSkipCount = PlanStatus.ExistingFilesSkipCount + 1;
            item.Status = FileSystemEvent.Renamed;
            item.Error = new FileExistsSkippedException(path);
            HistoryQueue.AddRecord(new BackupHistoryEntry(item, item.Error.Message));
            PlanStatus.Save();
        }
        else
        {
            // The existing file is kept unless the backed-up copy is strictly newer. A backup
            // dated 10:00 over a file dated 10:00 is skipped; one dated 10:01 is restored.
            if (exists && CompareByDate)
            {
                DateTime existingDate = FileSystemHelper.ParseTimestamp(path);
                if (item.ModifyDate <= existingDate)
                {
                    PlanStatus.ExistingFilesSkipCount = PlanStatus.ExistingFilesSkipCount + 1;
                    item.Status = FileSystemEvent.Renamed;
                    item.Error = new FileExistsSkippedException(path);
                    HistoryQueue.AddRecord(new BackupHistoryEntry(item, item.Error.Message));
                    Log2.InfoFormat4(StringTable.Ka(), path);
                    PlanStatus.Save();
                    return;
                }
            }
            // The existing file is moved aside under a suffixed name, and any earlier copy with
            // that name is deleted first, so File.Move cannot fail because the target exists.
            if (exists && RenameExisting)
            {
                string renamedPath = path + StringTable.KB();
                if (FileHelper.Exists(renamedPath))
                {
                    System.IO.File.Delete(renamedPath);
                }
                System.IO.File.Move(path, renamedPath);
            }
            HandleFile(item);
        }
        PlanStatus.Save();
    }

    /// <summary>
    /// Logs the failure and records it in history, then rethrows so that callers such as
    /// PrepareLists can count it.
    /// </summary>
    private void HandleFile(BackupVersion3 file)
    {
        try
        {
            _transferer.ProcessItem(file);
        }
        catch (Exception ex)
        {
            Log2.Error2(StringTable.Kb(), ex);
            HistoryQueue.AddRecord(new BackupHistoryEntry(file, ex.Message));
            throw;
        }
    }

    /// <summary>
    /// Puts the password into the shared application settings for the run and clears it at the end
    /// of the normal path. If preparation was cancelled, the status becomes Interrupted and no
    /// download wait happens.
    /// </summary>
    public void Run()
    {
        _waitingForCompletion = false;
        Log2.Info3(StringTable.KC());
        AppConfiguration.Instance.Settings.AdvancedOptions.DecryptionPassword = DecryptionPassword;
        PrepareLists();
        if (_cancelled)
        {
            _cancelled = false;
            PlanStatus.UploadedFileCount = _transferer.GetInitialItemCount();
            PlanStatus.Save(ExecutionStatus.Interrupted);
            return;
        }
        PlanStatus.Save(ExecutionStatus.Downloading);
        Log2.InfoFormat4(StringTable.Kc(), CompletedFileCount);
        // Resetting before setting _waitingForCompletion discards any signal left over from an
        // earlier run or a Cancel.
        _completed.Reset();
        _waitingForCompletion = true;
        // Blocks on _completed only when the transferer reports itself paused; otherwise Run
        // finishes right after queueing.
        if (_transferer.GetIsPaused())
        {
            if (_cancelled)
            {
                return;
            }
            Log2.Info3(StringTable.KD());
            _completed.WaitOne();
        }
        else
        {
            Log2.Info3(StringTable.Kd());
        }
        // From here the run is counted as finished: the progress is set to ProgressEnd and the
        // cancel flag is cleared for the next run.
        _cancelled = false;
        PlanStatus.Progress = ProgressEnd;
        PlanStatus.LastFile = string.Empty;
        PlanStatus.UploadedFileCount = _transferer.GetInitialItemCount();
        AppConfiguration.Instance.Settings.AdvancedOptions.DecryptionPassword = null;
        Log2.Info3(StringTable.KE());
        Log2.InfoFormat2(StringTable.Ke(), PlanStatus.UploadedFileCount, BackupConvert.FormatByteSize(PlanStatus.UploadedFileSize), DownloadedFiles.Count);
    }

    /// <summary>
    /// The flag is set first so preparation loops stop at their next check. The final Set releases
    /// a thread blocked in Run or Resume even if the transferer never reports completion.
    /// </summary>
    public void Cancel()
    {
        _cancelled = true;
        _transferer.Cancel();
        _completed.Set();
    }

    /// <summary>
    /// Starts a retry pass: it resets the counters and the failed list and asks the transferer to
    /// retry failed items with the current password. Unlike Run, it waits whenever anything is
    /// queued, active or has a nonzero thread limit, and it leaves the status at Preparing.
    /// </summary>
    public void Resume()
    {
        AppConfiguration.Instance.Settings.AdvancedOptions.DecryptionPassword = DecryptionPassword;
        CompletedFileCount = 0;
        FailedFileCount = 0;
        _failedFiles.Clear();
        PlanStatus.Save(ExecutionStatus.Downloading);
        Log2.WarnFormat2(StringTable.KF(), new object[0]);
        _completed.Reset();
        _transferer.RetryFailed(DecryptionPassword);
        if (_transferer.GetQueueLength() > 0 || _transferer.GetActiveCount() > 0 || _transferer.GetThreadLimit() > 0)
        {
            Log2.Info3(StringTable.Kf());
            _completed.WaitOne();
        }
        else
        {
            Log2.Info3(StringTable.KG());
        }
        _cancelled = false;
        PlanStatus.Progress = ProgressEnd;
        PlanStatus.LastFile = string.Empty;
        PlanStatus.UploadedFileCount = _transferer.GetInitialItemCount();
        PlanStatus.Save(ExecutionStatus.Preparing);
        AppConfiguration.Instance.Settings.AdvancedOptions.DecryptionPassword = null;
        Log2.Info3(StringTable.Kg());
    }

    public void Resume(string password)
    {
        DecryptionPassword = password;
        Resume();
    }

    /// <summary>
    /// Recurses through the folder tree, building the target path level by level. Child folders
    /// always keep their names, whatever keepFolders was for the top folder.
    /// </summary>
    private void PreparePathToRestore(FolderNode folder, string restorePathTemp, bool keepFolders)
    {
        if (_cancelled)
        {
            return;
        }

        Log2.DebugFormat5(StringTable.KH(), ((BackupItem)folder).Label);
        if (!FileSystemHelper2.DirectoryExists(restorePathTemp))
        {
            try
            {
                Directory.CreateDirectory(restorePathTemp);
            }
            catch (IOException ex)
            {
                Log2.Error2(string.Format(StringTable.Kh(), restorePathTemp), ex);
                if (FileHelper.Exists(restorePathTemp))
                {
                    Log2.ErrorFormat5(StringTable.KI(), restorePathTemp);
                    return;
                }
                FailedFileCount = FailedFileCount + 1;
                HistoryQueue.AddRecord(new BackupHistoryEntry(folder.Database.GetConnection(), ex.Message, OperationTypes.Restore, restorePathTemp, 0L, _restoreId, DateTime.Now, 0));
                return;
            }
        }
        // The folder's label becomes a subdirectory. When RestoreRootName is set, the system image
        // folder is named after this machine and the label matched below is replaced by
        // RestoreRootName.
        if (keepFolders)
        {
            string folderName = ((BackupItem)folder).Label.Replace(StringTable.o(), string.Empty);
            if (RestoreRootName != null)
            {
                if (string.CompareOrdinal(((BackupItem)folder).Label, HistoryPathHelper.SystemImageFolderName) == 0)
                {
                    folderName = String.Format(StringTable.Ki(), Environment.MachineName);
                }
                if (string.CompareOrdinal(((BackupItem)folder).Label, StringTable.KJ()) == 0)
                {
                    folderName = RestoreRootName;
                }
            }
            restorePathTemp = Path.Combine(restorePathTemp, folderName);
        }
        foreach (var childFolder in folder.GetFolders())
        {
            PreparePathToRestore(childFolder, restorePathTemp, true);
            if (_cancelled)
            {
                return;
            }
        }

        foreach (var file in folder.GetFiles())
        {
            SevenZipPrepareFiles(file, restorePathTemp);
            if (_cancelled)
            {
                return;
            }
        }

        // Directories are otherwise created only on the way to a file, so this makes a folder with
        // no children and no files appear on disk too.
        if (folder.GetFolders().Length == 0 && folder.GetFiles().Length == 0 && !FileSystemHelper2.DirectoryExists(restorePathTemp))
        {
            Directory.CreateDirectory(restorePathTemp);
        }
    }

    /// <summary>
    /// Selects at most one version per file. With a point in time, the first version from
    /// GetVersions that was created before the point and expires after it is restored. For example,
    /// if A is created at T1 and expires at T2, and B is created at T2 and never expires, a point
    /// between T1 and T2 selects A.
    /// </summary>
    private void SevenZipPrepareFiles(BackupVersionList zipFile, string restorePath)
    {
        if (_cancelled)
        {
            return;
        }

        try
        {
            Log2.DebugFormat5(StringTable.Kj(), zipFile.Label);

            if (!FileSystemHelper2.DirectoryExists(restorePath))
            {
                Directory.CreateDirectory(restorePath);
            }

            if (PointInTime < DateTime.MaxValue)
            {
                foreach (var zipInfoFile in zipFile.GetVersions())
                {
                    if (zipInfoFile.Id() < PointInTime)
                    {
                        if (zipInfoFile.DisplayName().ExpirationTime > PointInTime.ToUniversalTime())
                        {
                            ExtractFilesFromClassicBackup(zipInfoFile, restorePath, null);
                            break;
                        }
                    }
                }
            }
            else
            {
                if (zipFile.LatestVersion != null && zipFile.LatestVersion.DisplayName().ExpirationTime == DateTime.MaxValue)
                {
                    ExtractFilesFromClassicBackup(zipFile.LatestVersion, restorePath, null);
                }
            }

        }
        catch (Exception ex)
        {
            Log2.Error2(string.Format(StringTable.KK(), zipFile.HistoryPath), ex);
            FailedFileCount = FailedFileCount + 1;
            HistoryQueue.AddRecord(new BackupHistoryEntry(zipFile.Database.GetConnection(), ex.Message, OperationTypes.Restore, zipFile.Id, 0L, _restoreId, DateTime.Now, 0));
        }
    }

    /// <summary>
    /// Prepares and queues a single version at once, outside the Run lists, optionally under
    /// another file name; it returns the created item, or null if cancelled.
    /// </summary>
    public RestorePathItem RestoreShareEntry(StoredVersion zipInfoFile, string restorePathTemp, string fileName)
    {
        return ExtractFilesFromClassicBackup(zipInfoFile, restorePathTemp, fileName);
    }

    private RestorePathItem ExtractFilesFromClassicBackup(StoredVersion zipInfoFile, string restorePathTemp, string fileName = null)
    {
        if (_cancelled)
        {
            return null;
        }

        Log2.DebugFormat4(StringTable.Kk(), ((BackupItem)zipInfoFile).Label, zipInfoFile.Id().ToString());
        if (!FileSystemHelper2.DirectoryExists(restorePathTemp))
        {
            Directory.CreateDirectory(restorePathTemp);
        }

        // Ensures exactly one trailing backslash: "D:\R" and "D:\R\\" both become "D:\R\".
        restorePathTemp = restorePathTemp.TrimEnd(new[] { '\\' }) + '\\';
        var fi = new RestorePathItem(restorePathTemp, DecryptionPassword, zipInfoFile);
        if (!string.IsNullOrEmpty(fileName))
        {
            fi.SetFileName(fileName);
        }

        // Counted before PrepareRestoreItem applies the mask and existing-file rules, so skipped
        // files also increase DataSize and CompletedFileCount.
        PlanStatus.DataSize += fi.CompressedSize;
        PlanStatus.FileCount = ++CompletedFileCount;
        PrepareRestoreItem(fi);
        PlanStatus.Save();
        return fi;
    }

    /// <summary>
    /// Stops the timer and transferer, then sets _completed so that a thread still blocked in Run
    /// or Resume returns.
    /// </summary>
    public void Dispose()
    {
        if (_statusTimer != null)
        {
            _statusTimer.Dispose();
        }
        _transferer.Dispose();
        _completed.Set();
    }

    // The worker's names (RestoreSession2) for the members above.
    public void Interrupt() { Cancel(); }
    public void SetStatus(PlanStatus status) { PlanStatus = status; }
    public void SetPassword(string password) { DecryptionPassword = password; }
    /// <summary>The files whose transfer failed (each with its error).</summary>
    public List<BackupVersion3> GetFailedToStorageBackupFilePathes() { return _failedFiles; }
    /// <summary>The files and folders that failed before their transfer.</summary>
    public int GetCountFailedFilesFromStorage() { return FailedFileCount; }
    /// <summary>Whether a path to restore was not found on the storage.</summary>
    public bool IsCurrentFileFileNotExistOnStorage() { return IsFinished; }
    public void SetPointInTime(DateTime pointInTime) { PointInTime = pointInTime; }
    public void SetStopAtStrategy(bool value) { RenameExisting = value; }
    public void SetExecutionStatistic(bool value) { CompareByDate = value; }
    /// <summary>In restart-failed mode the files already downloaded are kept (SkipExisting).</summary>
    public bool DownloadPath { get { return SkipExisting; } set { SkipExisting = value; } }
    public string UploadPath { get { return DestinationPath; } }
    public void SetUploadPath(string path) { DestinationPath = path; }
    /// <summary>
    /// Unlike the AddEntries overloads, this queues the file immediately through RestoreShareEntry
    /// instead of waiting for Run.
    /// </summary>
    public RestorePathItem AddToDownload(StoredVersion file, string restorePath, string fileName) { return RestoreShareEntry(file, restorePath, fileName); }
    /// <summary>Downloads what was added and applies the counters (Run).</summary>
    public void ApplyCounterChanges() { Run(); }
    // The file restore's short names for the members above.
    public void A(IEnumerable<BackupItem> items) { AddEntries(items); }
    /// <summary>
    /// Several setters here write the same property (for example A(bool), SetSkipUnchanged and
    /// DownloadPath all set SkipExisting), so whichever call comes last wins.
    /// </summary>
    public void a(string restoreRootName) { RestoreRootName = restoreRootName; }
    public void A(string destinationPath) { DestinationPath = destinationPath; }
    public void a(bool renameExisting) { RenameExisting = renameExisting; }
    public void b(bool compareByDate) { CompareByDate = compareByDate; }
    public void B(bool useOriginalPaths) { UseOriginalPaths = useOriginalPaths; }
    public void A(DateTime pointInTime) { PointInTime = pointInTime; }
    public void A(bool skipExisting) { SkipExisting = skipExisting; }
    /// <summary>
    /// Like ApplyCounterChanges and Execute, this runs the whole blocking Run.
    /// </summary>
    public void i() { Run(); }
    public void AddFolders(IEnumerable<FolderNode> folders) { AddEntries(folders); }

    public void AddFiles(IEnumerable<BackupVersionList> files) { AddEntries(files); }

    /// <summary>
    /// Each FileError is passed on as a new ExceptionEventArgs with the same error and context.
    /// </summary>
    public void AddErrorHandler(EventHandler<ExceptionEventArgs> handler) { FileError += (s, e) => handler(s, new ExceptionEventArgs(e.Error, e.Context)); }

    public void SetSkipUnchanged(bool value) { SkipExisting = value; }

    public bool SkipUnchanged() { return SkipExisting; }

    public void SetFileMask(string value) { FileMask = value; }

    public void SetUseDefaultDestination(bool value) { UseOriginalPaths = value; }

    public void SetDestination(string value) { DestinationPath = value; }

    public void SetTimestamp(DateTime value) { PointInTime = value; }

    /// <summary>
    /// Blocks like Run itself; progress is reported through PlanStatus and StatusChanged while it
    /// runs.
    /// </summary>
    public void Execute() { Run(); }

    public PlanStatus Status() { return PlanStatus; }
}
