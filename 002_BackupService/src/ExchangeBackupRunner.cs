/*
 * Runs an Exchange backup plan. ExecuteBackup proceeds in four phases. First, for each database it
 * uploads the data file and its log files (through GetRelatedFiles) and records the results in an
 * ExchangeBackupData. Second, it uploads the plan files and cycles the ArchiveWriter. Third, for
 * each successful database it serialises the data to a temporary JSON metadata file, uploads it
 * and saves it to history. Fourth, it deletes orphaned files. A local list variable, captured by
 * the item-added handler, decides which database or storage group records each upload. The VSS and
 * archive-writer handlers share m_exchangeDatas under locks. OnCompleted then tallies copied and
 * failed databases and sends notifications and an event-log entry.
 */
using TorbeRo.Backup.BackupService;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.BackupBrowser.Exchange;
using TorbeRo.Backup.Engine.Plan.Exchange;
using TorbeRo.Backup.Engine.PlanHistory;
using TorbeRo.Backup.Engine.Status;
using TorbeRo.Backup.Engine.Status.Error;
using TorbeRo.Backup.Engine.Utils;
using TorbeRo.Backup.Engine.WebService;
using TorbeRo.Base.StreamImpl;
using ExchangeFilesCleanup = ExchangeDatabaseSource;
using BackupArchiveWriter = FileListCollector;
using BackupEngine = CloudHistoryDatabase;
using FileOperation = TransferQueue;
using StorageOperation = FileVersionItem;
using CancelSignal = VssSnapshotManager;
using FormatHelper = BackupConvert;
using DurationFormatter = BackupConvert;
using RemoteFolders = FileSystemHelper2;
using FileTimes = LocalFile;
using VmRestoreEvent = BackupFile2;
using BackupOptions = BackupSettings;
using ExchangeHistoryPaths = BackupPaths;
using ConnectionPathBuilder = SettingsExporter;
using BackupDataFile = LocalFile;
using BackupNotification = NotificationReporter;
using StatusMessageEventArgs = StatusEventArgs;
using VssStatusEventArgs = TorbeRo.Base.StreamImpl.RetryEventArgs;
using System;
using System.Collections.Generic;
using System.Text;

internal class ExchangeBackupRunner : BackupPlanRunner
{
    /// <summary>
    /// Registered as the ArchiveWriter's completed handler in ExecuteBackup and removed again after
    /// the writer is cycled. Both m_exchangeDatas and each Operations list are locked, so this
    /// handler cannot interleave with other code that locks them. Only databases that recorded at
    /// least one operation get CancelSignal.EndBackup. The VSSCompleteCalled flag makes a repeated
    /// invocation log instead of ending the same database twice.
    /// </summary>
    private void EndVssBackup(object sender, EventArgs e)
    {
        lock (m_exchangeDatas)
        {
            foreach (ExchangeBackupData backupData in m_exchangeDatas)
            {
                lock (backupData.Operations)
                {
                    if (backupData.Operations.Count > 0)
                    {
                        if (!backupData.VSSCompleteCalled)
                        {
                            Log2.DebugFormat(Localization.LogMessages.EndVssBackup(), backupData.DatabaseName, backupData.Success);
                            CancelSignal.EndBackup(backupData.StorageGroupName, backupData.DatabaseName, backupData.Success);
                            backupData.VSSCompleteCalled = true;
                        }
                        else
                        {
                            Log2.Debug(Localization.LogMessages.EndVssBackupAlreadyCalled());
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Holds the databases, storage groups, instance name and options that drive every phase of the
    /// run.
    /// </summary>
    private readonly BackupExchangePlan m_plan;
    /// <summary>
    /// One entry per database processed, in plan order. It is filled in ExecuteBackup and read by
    /// EndVssBackup, by the metadata phase and by OnCompleted.
    /// </summary>
    private readonly List<ExchangeBackupData> m_exchangeDatas = new List<ExchangeBackupData>();
    /// <summary>
    /// Created in the constructor with the plan ID. It supplies the uploaded, deleted and failed
    /// file totals used in the log summary and in notifications.
    /// </summary>
    private readonly PlanStatus m_backupPlanStatus;
    /// <summary>
    /// Temporary JSON files written by MoveDatabaseMetadatatoStorage. They are deleted after the
    /// metadata phase, and a failed delete is only logged.
    /// </summary>
    private readonly List<string> m_metadataFiles = new List<string>(); //all generated metadata files
    /// <summary>
    /// Incremented at the start of each database iteration, before any upload, so a database whose
    /// processing later throws still counts as scanned.
    /// </summary>
    private int m_scanned; //database count processed by this plan
    /// <summary>
    /// m_copied and m_failed stay zero until OnCompleted counts Success across m_exchangeDatas.
    /// ComputeExecutionStatus and LogRunInfo therefore see whatever values exist when they run.
    /// </summary>
    private int m_copied;
    private int m_failed;

    public ExchangeBackupRunner(BackupExchangePlan plan)
        : base(plan)
    {
        // The status object is created, attached and saved as InProgress inside the constructor,
        // so the plan reports progress before ExecuteBackup starts.
        m_plan = plan;
        m_backupPlanStatus = new PlanStatus(plan.ID);

        this.SetStatus(m_backupPlanStatus);
        ((BackupPlanRunner2)this).Status().SetEngineMode();
        ((BackupPlanRunner2)this).Status().Save(ExecutionStatus.InProgress);
    }

    /// <summary>The run's lock object (BackupPlanRunner2.SyncLock).</summary>
    private new object SyncLock() { return base.SyncLock; }

    /// <summary>
    /// True once the base class records any interrupt reason. ExecuteBackup checks it before each
    /// phase and before each database, so an interrupt stops work at the next boundary rather than
    /// mid-upload.
    /// </summary>
    private bool IsInterrupted
    {
        get { return InterruptReason != EngineInterruptedReason.None; }
    }

    /// <summary>
    /// Adds the instance name and every plan database to the base connection log. Storage groups
    /// are listed only when the plan has any.
    /// </summary>
    protected override void LogConnectionDetails()
    {
        base.LogConnectionDetails();
        Log2.InfoFormat(Localization.LogMessages.ExchangeBackupStarted(), this.m_plan.InstanceName);
        Log2.Info(Localization.LogMessages.DatabasesHeader()); foreach (Database database in m_plan.Databases) { Log2.VerboseFormat(database.Name); }
        if (this.m_plan.StorageGroups.Count > 0) { Log2.Info(Localization.LogMessages.StorageGroupsHeader()); foreach (StorageGroup storageGroup in m_plan.StorageGroups) { Log2.VerboseFormat(storageGroup.Name); } }
    }

    protected override void LogRunInfo()
    {
        // Any exception from building the summary is logged and swallowed, so a logging failure
        // cannot change the run's outcome.
        try
        {
            base.LogRunInfo();
            Log2.InfoFormat(Localization.LogMessages.DatabasesCopiedFormat(), m_copied);
            // The failed line is written only when m_failed is positive.
            if (m_failed > 0) Log2.InfoFormat(Localization.LogMessages.DatabasesFailedFormat(), m_failed);
            Log2.InfoFormat(Localization.LogMessages.FilesSummaryFormat(), m_backupPlanStatus.TotalUploadedFileCount, FormatHelper.GetStringFromFileSize(m_backupPlanStatus.TotalUploadedFileSize), m_backupPlanStatus.TotalDeletedFileCount, m_backupPlanStatus.TotalFailedFileCount);
        }
        catch (Exception ex)
        {
            Log2.Error(Localization.LogMessages.LogRunInfoFailed(), ex);
        }
    }

    /// <summary>
    /// Lists files matching the two log patterns under searchDirectory and uploads each to
    /// historyDirectory plus its file name. It returns an ExchangeFile per file with the source's
    /// last-write UTC time. Each upload raises the item-added handler, so the resulting operations
    /// land in whatever list the captured operations variable points to at that moment.
    /// </summary>
    private List<ExchangeFile> GetRelatedFiles(string searchDirectory, string historyDirectory)
    {
        List<ExchangeFile> res = new List<ExchangeFile>();

        List<string> allfiles = new List<string>();
        // The files for both patterns are combined into one list before any upload starts.
        allfiles.AddRange(RemoteFolders.GetFilesIfDirExists(searchDirectory, Localization.LogMessages.FlogFilePattern()));
        allfiles.AddRange(RemoteFolders.GetFilesIfDirExists(searchDirectory, Localization.LogMessages.LogFilePattern()));
        foreach (string fi in allfiles)
        {
            ExchangeFile exchFile = new ExchangeFile();

            exchFile.DateModifiedUTC = FileTimes.GetLastWriteTimeUtc(fi);
            // The history path keeps only the source file name, so the folder structure beneath
            // searchDirectory is not reproduced.
            exchFile.HistoryPath = string.Format(Localization.LogMessages.RelatedFileHistoryPathFormat(), historyDirectory, PathBuilder.GetFileName(fi));

            this.FileBackup.BackupFile(fi, exchFile.HistoryPath, false);

            res.Add(exchFile);
        }

        return res;
    }

    protected override void ExecuteBackup()
    {
        List<VmRestoreEvent> operations = null;

        #region Collect backup-data

        // Initializes the base backup before the settings below are read from the status.
        this.InitializeBackup(true);

        // Create backup file options.
        BackupOptions settings = this.Status();

        // The settings restrict the upload to an explicit file list, as each file is named in the
        // calls below. They also force VSS full mode and enable differential upload without VSS
        // for the differential part.
        settings.BackupEmptyFolders = false;
        settings.BackupFilter.FilterType = FilterTypes.ByExplicitFileList;
        //Volume shadow
        settings.IsSimple = false;
        settings.UseVSSFullMode = true;
        settings.RuntimeForceFullBackup = m_plan.RuntimeForceFullBackup;
        settings.AlwaysUseVSS = false;
        settings.UseVSSForDifferentialUpload = false;
        settings.UseDifferentialUpload = true;

        // Pushes the adjusted settings to the connection before the writer and session are built.
        Connection.SetBackupOptions(true, settings);

        ArchiveWriter = new BackupArchiveWriter(m_plan.ID, this.Snapshot,
                                         (PlanStatus)((BackupPlanRunner2)this).Status());
        ((BackupArchiveWriter)ArchiveWriter).AddCompletedHandler(EndVssBackup);

        if (!IsInterrupted)
        {
            // The session is created only when the run is not already interrupted. If it is,
            // FileBackup keeps whatever value the base holds when the later plan-file upload block
            // is reached.
            FileBackup = new BackupSession(settings, BackupJob2, CancelToken, null, null);

            // These handlers mirror VSS abort, abort-reset and progress messages into the plan
            // status.
            CancelSignal.AddAbortHandler(OnVssAborted);
            CancelSignal.AddAbortResetHandler(OnVssAbortReset);
            VssSnapshotManager.SnapshotProgress += OnVssStatusChanged;

            // Handles every item the session adds. Only VmRestoreEvent items are recorded, and
            // only while operations is non-null. Every item, of any type, goes through
            // CheckSizeLimit.
            EventHandler<PayloadEventArgs<BackupItem2>> operationAdded = (sender, e) =>
            {
                VmRestoreEvent op = e.Item as VmRestoreEvent;
                if (op != null)
                {
                    // Strips the Exchange folder name and the single separator after it. For
                    // example, a path of ExchangeFolderName, then a separator, then "db/file"
                    // becomes "db/file".
                    if (op.Path.StartsWith(HistoryPathHelper.ExchangeFolderName))
                    {
                        op.Path = op.Path.Substring(HistoryPathHelper.ExchangeFolderName.Length + 1);
                    }

                    if (operations != null) operations.Add(op);
                }

                CheckSizeLimit(e.Item);
            };

            FileBackup.AddItemHandler(operationAdded);

            #region clear cache for affected volumes
            // Collects each distinct volume root that holds database files, database logs or
            // storage-group logs. The set keeps shared volumes from being cleared more than once.
            // Each database is also registered with CancelSignal here.
            HashSet<string> affectedVolumes = new HashSet<string>();

            foreach (Database database in m_plan.Databases)
            {
                affectedVolumes.Add(CancelSignal.GetVolumeRoot(database.DataFilePath));

                if (!String.IsNullOrEmpty(database.LogFolderPath))
                {
                    affectedVolumes.Add(CancelSignal.GetVolumeRoot(database.LogFolderPath));
                }

                if (!string.IsNullOrEmpty(database.StorageGroupName))
                {
                    // A database in a storage group contributes that group's log volume as well.
                    // The group is looked up by name in the plan.
                    affectedVolumes.Add(CancelSignal.GetVolumeRoot(m_plan.GetStorageGroupByName(database.StorageGroupName).LogPath));
                }

                CancelSignal.AddDatabase(database.StorageGroupName, database.Name);
            }

            foreach (StorageGroup storageGroup in m_plan.StorageGroups)
            {
                affectedVolumes.Add(CancelSignal.GetVolumeRoot(storageGroup.LogPath));
            }

            // Clears the cache for all collected volumes at once, before any file is read.
            CancelSignal.ClearCacheForVolumes(affectedVolumes, CancelToken);
            #endregion

            //Filter files
            Dictionary<string, StorageGroupFiles> operationCache = new Dictionary<string, StorageGroupFiles>();

            foreach (Database databaseObj in m_plan.Databases)
            {
                // An interrupt stops the loop before the next database. Databases already added
                // stay in m_exchangeDatas.
                if (IsInterrupted) break;

                m_scanned++;

                ExchangeBackupData b = new ExchangeBackupData(databaseObj.Name, databaseObj.StorageGroupName);
                b.HostName = m_plan.InstanceName;
                b.Compressed = m_plan.UseCompression;
                b.Encrypted = m_plan.UseEncryption;
                b.CreateDateUTC = FormatHelper.RemoveMilliseconds(DateTime.UtcNow);

                // Uploads from here on are recorded in this database's Operations list.
                operations = b.Operations;

                string relativeNameOfDataFile = PathBuilder.GetFileName(databaseObj.DataFilePath);
                string srcFile = CancelSignal.ExpandPath(databaseObj.DataFilePath, CancelToken);
                string destFile = ExchangeHistoryPaths.CreateDataFilePath(true, m_plan.InstanceName, databaseObj.StorageGroupName, databaseObj.Name, relativeNameOfDataFile);

                // The source path is expanded through CancelSignal, and the file is uploaded under
                // the history path built from instance, storage group, database and file name.
                FileBackup.BackupExchangeFile(srcFile, destFile, b.CreateDateUTC, false);

                DateTime srcModifyTime;

                // When the data-file upload recorded exactly one operation, that operation's
                // modify time is used. Otherwise, such as when none or several were recorded, the
                // time comes from the last version in the history snapshot. If there is no such
                // version the run throws.
                if (operations.Count == 1)
                {
                    srcModifyTime = operations[0].ModifyDateUTC;
                }
                else
                {
                    TorbeRo.Backup.Engine.PlanHistory.File file = this.Snapshot.GetFileInfo(destFile);

                    if (file != null && file.LastVersion != null)
                    {
                        srcModifyTime = file.LastVersion.ModifyDateUTC;
                    }
                    else
                    {
                        throw new Exception(string.Format(Localization.LogMessages.DataFileVersionNotFound(), relativeNameOfDataFile));
                    }
                }

                b.AddDataFile(new ExchangeFile { DateModifiedUTC = srcModifyTime, HistoryPath = destFile });

                // A missing source only flags PathNotFoundError. The data-file entry was already
                // added above.
                if (!FileUtils.Exists(srcFile))
                {
                    b.PathNotFoundError = true;
                }

                // A database without a storage group uses its own log folder, if one is set. A
                // database in a group uses the group's shared log folder.
                if (string.IsNullOrEmpty(databaseObj.StorageGroupName))
                {
                    if (!String.IsNullOrEmpty(databaseObj.LogFolderPath))
                    {
                        string logPath = CancelSignal.ExpandPath(databaseObj.LogFolderPath, CancelToken);

                        // An inaccessible log folder flags the path error, but the file listing
                        // and upload below still run.
                        if (!RemoteFolders.VerifyAccessToPath(logPath))
                        {
                            b.PathNotFoundError = true;
                        }

                        string hlogPath = ExchangeHistoryPaths.CreateLogsDirectory(true, m_plan.InstanceName, databaseObj.Name, false, null);

                        var relatedFiles = GetRelatedFiles(logPath, hlogPath);

                        b.Files.AddRange(relatedFiles);
                    }
                }
                else //backup storagegroup \ db data
                {
                    // Only the first database of each storage group uploads the group logs.
                    // Operations is redirected to the cache's own list, so the resulting
                    // operations are stored there.
                    if (!operationCache.ContainsKey(databaseObj.StorageGroupName))
                    {
                        var mgOps = new StorageGroupFiles();
                        operations = mgOps.GetOperations();

                        string storageGroupLogFolder = CancelSignal.ExpandPath(m_plan.GetStorageGroupByName(databaseObj.StorageGroupName).LogPath, CancelToken);
                        string storageGroupLogsHistoryDirectory = ExchangeHistoryPaths.CreateStorageGroupLogsDirectory(true, m_plan.InstanceName, databaseObj.StorageGroupName, false);

                        if (!RemoteFolders.VerifyAccessToPath(storageGroupLogFolder))
                        {
                            mgOps.SetPathError(true);
                        }

                        mgOps.SetFiles(GetRelatedFiles(storageGroupLogFolder, storageGroupLogsHistoryDirectory));

                        operationCache[databaseObj.StorageGroupName] = mgOps;
                    }

                    // Every database in the group, the first included, receives copies of the
                    // cached operations, files and path-error flag. For example, two databases in
                    // one group both list the same log operations.
                    b.Operations.AddRange(operationCache[databaseObj.StorageGroupName].GetOperations());
                    b.Files.AddRange(operationCache[databaseObj.StorageGroupName].GetFiles());
                    if (operationCache[databaseObj.StorageGroupName].HasPathError())
                    {
                        b.PathNotFoundError = true;
                    }
                }

                // The logged count includes the data-file operations and any log operations
                // appended above.
                Log2.InfoFormat(Localization.LogMessages.DatabaseOperationsFormat(), databaseObj.Name, b.Operations.Count);
                m_exchangeDatas.Add(b);
            }
        }
        #endregion

        #region Backup needed files
        // Detaching the list stops the plan and settings files below, and any later uploads, from
        // being added to the last database's operations.
        operations = null;

        // Uploads the plan XML and, when available, the UI settings XML and the UI settings file.
        // This happens only when the plan asks to save itself in the cloud.
        if (!IsInterrupted && m_plan.SavePlanInCloud)
        {
            string plan = ConnectionPathBuilder.GetPlanXml(Plan, true);
            FileBackup.BackupFile(plan, ConnectionInfo.GetPlanFileName(Plan));

            string uiSettings = ConnectionPathBuilder.GetUISettingsXml(new List<Guid>());
            if (uiSettings != null)
            {
                FileBackup.BackupFile(uiSettings, EngineSettings.FileName);
            }

            if (FileUtils.Exists(EngineSettings.UISettings))
            {
                FileBackup.BackupFile(EngineSettings.UISettings, EngineSettings.UISettings);
            }
        }

        // Update status.
        ((BackupPlanRunner2)this).Status().Description = string.Empty;
        ((BackupPlanRunner2)this).Status().Save(ExecutionStatus.Uploading);

        // Closing the writer ends the upload phase. It is reopened only when the run continues.
        // The completed handler is removed afterwards, so later close and open cycles do not reach
        // EndVssBackup.
        ArchiveWriter.Close();
        if (!IsInterrupted)
        {
            ArchiveWriter.Open();
        }
        ((BackupArchiveWriter)ArchiveWriter).RemoveCompletedHandler(EndVssBackup);
        #endregion

        #region Backup collected files.
        if (!IsInterrupted)
        {
            // Encryption is turned off for the metadata files that follow, and the change is
            // applied to the connection before they are uploaded.
            settings.UseEncryption = false;

            Connection.SetBackupOptions(true, settings);

            bool needUpdateBackup = false;
            // The writer is cleared before metadata uploads, so it holds only what this phase
            // adds.
            ArchiveWriter.Clear();

            foreach (ExchangeBackupData data in m_exchangeDatas)
            {
                // The non-short-circuit |= makes every database's metadata be attempted, even
                // after one has already returned true.
                needUpdateBackup |= this.MoveDatabaseMetadatatoStorage(data);
            }

            // The writer is cycled only if at least one metadata file was uploaded.
            if (needUpdateBackup)
            {
                ArchiveWriter.Close();
                ArchiveWriter.Open();
            }

            foreach (ExchangeBackupData backupObj in m_exchangeDatas)
            {
                // Only successful databases gain a metadata entry, dated with the database's
                // creation time, and are saved to the history database. Failed ones are left out
                // of history.
                if (backupObj.Success)
                {
                    ExchangeFile backupInfo = new ExchangeFile();

                    backupInfo.DateModifiedUTC = backupObj.CreateDateUTC;
                    backupInfo.HistoryPath = ExchangeHistoryPaths.CreateMetadataFilePath(true, m_plan.InstanceName, backupObj.StorageGroupName, backupObj.DatabaseName);

                    backupObj.Files.Add(backupInfo);

                    //save result in history DB 
                    this.Snapshot.NotifyBackupInMemory(backupObj, true);

                    this.Snapshot.SaveBackupData(backupObj);
                }
            }

            //delete temp metadata files

            foreach (string file in m_metadataFiles)
            {
                // Each temporary metadata file is deleted separately, so one failed delete is
                // logged and the rest are still attempted.
                try
                {
                    System.IO.File.Delete(file);
                }
                catch (Exception ex)
                {
                    Log2.Error(Localization.LogMessages.TempFileDeleteFailed(), ex);
                }
            }
        }
        #endregion

        #region Delete orphaned files from backup and from history
        // Orphan cleanup runs only when the run was not interrupted. Progress is set to 85 both
        // before and after the orphan list is built.
        if (!IsInterrupted)
        {
            // Update status.
            ((BackupPlanRunner2)this).Status().Save(ExecutionStatus.DeletingInProgress);
            ((BackupPlanRunner2)this).Status().Progress = 85;

            ((BackupEngine)BackupJob2).BeginUpdate();

            List<StorageOperation> filesListToDelete = new List<StorageOperation>();

            // The cleaner receives the instance, databases, plan, snapshot, engine and the
            // runner's mutex. It cleans directories first and then returns the file versions that
            // have become orphans.
            ExchangeFilesCleanup filesDeletion = new ExchangeFilesCleanup(m_plan.InstanceName, m_plan.Databases, m_plan, this.Snapshot, BackupJob2, ((BackupPlanRunner2)this).GetMutex());
            filesDeletion.CleanDirectories(CancelToken);
            filesListToDelete.AddRange(filesDeletion.DeleteOrphanedFiles());

            // Recorded on the status so progress can be reported against the number of deletions.
            m_backupPlanStatus.FilesToDeleteCount = filesListToDelete.Count;
            ((BackupPlanRunner2)this).Status().Progress = 85;

            Log2.InfoFormat(Localization.LogMessages.FilesToDeleteFormat(), filesListToDelete.Count);

            // The operation is disposed in the finally block even if Execute or the wait throws.
            FileOperation operationCursor = this.CreateFileOperation(this.Snapshot, true);

            try
            {
                operationCursor.Execute(filesListToDelete);
                this.WaitForFileOperation();
            }
            finally
            {
                if (operationCursor != null) ((IDisposable)operationCursor).Dispose();
            }

            Log2.Info(Localization.LogMessages.DeletionCompleted());
        }
        #endregion
    }

    /// <summary>
    /// Uploads one database's metadata at most once and only for a successful database. It returns
    /// true when an upload happened, which tells ExecuteBackup to cycle the writer. The lock on the
    /// data object keeps two calls from uploading it twice.
    /// </summary>
    private bool MoveDatabaseMetadatatoStorage(ExchangeBackupData exchangeData)
    {
        lock (exchangeData)
        {
            if (exchangeData.MetadataIsBackedUp || !exchangeData.Success)
            {
                return false;
            }

            // The history snapshot is notified before serializing, and the resulting data is what
            // gets written to the temporary JSON.
            this.Snapshot.NotifyBackupInMemory(exchangeData, true);
            string tmp = PathBuilder.GetTempFile();

            JsonSerializer<ExchangeBackupData>.Serialize(tmp, exchangeData, null, false);
            (new BackupDataFile(tmp)).SetDateUTC(exchangeData.CreateDateUTC);
            FileBackup.BackupFile(tmp, tmp, ExchangeHistoryPaths.CreateMetadataFilePath(true, m_plan.InstanceName, exchangeData.StorageGroupName, exchangeData.DatabaseName), false);

            // The temp path is tracked so the metadata phase can delete it once uploads are saved.
            m_metadataFiles.Add(tmp);

            exchangeData.MetadataIsBackedUp = true;

            return true;
        }
    }

    /// <summary>
    /// Failed databases take precedence and yield BackupError with a null lastError. A stored VSS
    /// abort exception comes next and yields Error with its message. Otherwise the base decides.
    /// </summary>
    protected override ExecutionStatus ComputeExecutionStatus(bool writeLog, out BaseError lastError)
    {
        lastError = null;

        if (this.m_failed > 0)
        {
            if (writeLog)
            {
                Log2.ErrorFormat(Localization.LogMessages.DatabasesFailedError(), m_failed);
            }
            return ExecutionStatus.BackupError;
        }

        if (CancelSignal.AbortException != null)
        {
            lastError = new GeneralError(CancelSignal.AbortException.Message);

            return ExecutionStatus.Error;
        }

        return base.ComputeExecutionStatus(writeLog, out lastError);
    }

    /// <summary>
    /// CancelSignal is reset after the base dispose, which clears the per-run state used by this
    /// runner.
    /// </summary>
    public override void Dispose()
    {
        base.Dispose();

        CancelSignal.Reset();
    }

    /// <summary>
    /// The flag is checked under the run's lock, so a second interrupt returns without calling the
    /// base again.
    /// </summary>
    internal override void Interrupt(EngineInterruptedReason reason)
    {
        lock (this.SyncLock())
        {
            if (this.IsInterruptedFlag)
            {
                return;
            }

            base.Interrupt(reason);
        }
    }

    protected override void OnInitializing()
    {
    }

    protected override void OnInitialized()
    {
    }

    /// <summary>
    /// Tallies results and sends notifications. Every failure inside is logged rather than thrown,
    /// so completion cannot fail the run.
    /// </summary>
    protected override void OnCompleted()
    {
        try
        {
            string error = ((BackupPlanRunner2)this).Status().Error == null ? string.Empty : ((BackupPlanRunner2)this).Status().Error.Message;
            List<ExchangeDatabaseBackupInfo> databasesInfo = new List<ExchangeDatabaseBackupInfo>();

            // Counting happens only when ArchiveWriter exists, so without a writer every count
            // stays zero and the database list is empty.
            if (this.ArchiveWriter != null)
            {
                foreach (ExchangeBackupData data in m_exchangeDatas)
                {
                    databasesInfo.Add(data.GetNotificationExchangeBackupInfo());

                    if (!data.Success)
                    {
                        this.m_failed++;
                    }
                    else
                    {
                        this.m_copied++;
                    }
                }
            }

            // When the notification server is enabled and SMTP is selected, the run uses the base
            // notification builder. Otherwise it builds an Exchange-specific notification and
            // sends it through Notifications.
            if (this.ShouldSendNotification())
            {
                if (EnvironmentChecks.IsNotificationServerEnabled()
                    && EngineSettings.Instance.NotificationSettings.UseSMTPServer)
                {
                    BackupNotification notification = this.BuildNotification(error, true);

                    notification.SetNotificationParams(m_plan.InstanceName, m_plan.ExchangeVersion,
                                                       m_scanned,
                                                       m_copied, m_failed,
                                                       databasesInfo);
                }
                else
                {
                    BackupNotificationExchangeServer notification = new BackupNotificationExchangeServer();
                    this.FillNotification(notification, error, true);

                    notification.Databases = databasesInfo.ToArray();
                    notification.DatabasesCopied = m_copied;
                    notification.DatabasesFailed = m_failed;
                    notification.DatabasesScanned = m_scanned;
                    notification.ExchangeVersion = m_plan.ExchangeVersion;
                    notification.InstanceName = m_plan.InstanceName;

                    Notifications.BackupExchangeNotification(notification);
                }
            }

            try
            {
                if (Plan.WindowsEventLogNotification != null && Plan.WindowsEventLogNotification.SendNotification)
                {
                    Log2.Info(Localization.LogMessages.WritingEventLog());

                    // Writes an event-log entry in two cases: when OnlyOnFailure is off, or when
                    // it is on and the backup status is Failed.
                    if (Plan.WindowsEventLogNotification.OnlyOnFailure && this.GetBackupStatus() == BackupStatuses.Failed ||
                        !Plan.WindowsEventLogNotification.OnlyOnFailure)
                    {
                        StringBuilder notificationBuilder = new StringBuilder();

                        notificationBuilder.Append(Localization.LogMessages.ProductLabel());
                        notificationBuilder.Append(EngineSettings.ProductName);
                        notificationBuilder.Append(Environment.NewLine);

                        notificationBuilder.Append(Localization.LogMessages.VersionLabel());
                        notificationBuilder.Append(System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString());
                        notificationBuilder.Append(Environment.NewLine);

                        notificationBuilder.Append(Localization.LogMessages.PlanNameLabel());
                        notificationBuilder.Append(Plan.Name);
                        notificationBuilder.Append(Environment.NewLine);

                        notificationBuilder.Append(Localization.LogMessages.BackupPathLabel());
                        notificationBuilder.Append(Plan.GetActualConnection().BackupPath);
                        notificationBuilder.Append(Environment.NewLine);

                        notificationBuilder.Append(Localization.LogMessages.BucketLabel());
                        notificationBuilder.Append(Plan.GetActualConnection().Bucket);
                        notificationBuilder.Append(Environment.NewLine);
                        notificationBuilder.Append(Environment.NewLine);

                        notificationBuilder.Append(Localization.LogMessages.DurationLabel());
                        notificationBuilder.Append(DurationFormatter.Format(((BackupPlanRunner2)this).Status().ElapsedTime));
                        notificationBuilder.Append(Environment.NewLine);

                        if (!string.IsNullOrEmpty(EngineSettings.Instance.NotificationSettings.UserName))
                        {
                            notificationBuilder.Append(Localization.LogMessages.UserNameLabel());
                            notificationBuilder.Append(EngineSettings.Instance.NotificationSettings.UserName);
                            notificationBuilder.Append(Environment.NewLine);
                        }

                        if (!string.IsNullOrEmpty(EngineSettings.Instance.NotificationSettings.Email))
                        {
                            notificationBuilder.Append(Localization.LogMessages.EmailLabel());
                            notificationBuilder.Append(EngineSettings.Instance.NotificationSettings.Email);
                            notificationBuilder.Append(Environment.NewLine);
                        }

                        notificationBuilder.Append(Environment.NewLine);

                        notificationBuilder.Append(Localization.LogMessages.DatabasesCopiedLabel());
                        notificationBuilder.Append(m_copied);
                        notificationBuilder.Append(Environment.NewLine);

                        notificationBuilder.Append(Localization.LogMessages.FilesUploadedLabel());
                        notificationBuilder.Append(m_backupPlanStatus.TotalUploadedFileCount);
                        notificationBuilder.Append(Environment.NewLine);

                        notificationBuilder.Append(Localization.LogMessages.DatabasesFailedLabel());
                        notificationBuilder.Append(m_failed);
                        notificationBuilder.Append(Environment.NewLine);

                        notificationBuilder.Append(Localization.LogMessages.FilesDeletedLabel());
                        notificationBuilder.Append(m_backupPlanStatus.TotalDeletedFileCount);
                        notificationBuilder.Append(Environment.NewLine);
                        notificationBuilder.Append(Environment.NewLine);

                        notificationBuilder.Append(Localization.LogMessages.UploadedSizeLabel());
                        notificationBuilder.Append(m_backupPlanStatus.TotalUploadedFileSize);
                        notificationBuilder.Append(Environment.NewLine);

                        notificationBuilder.Append(Localization.LogMessages.StatusLabel());
                        notificationBuilder.Append(this.GetBackupStatus());
                        notificationBuilder.Append(Environment.NewLine);
                        notificationBuilder.Append(Environment.NewLine);

                        // Pre and post action lines appear only for actions that are enabled and
                        // executed, and one blank line follows them only if any were written.
                        if (Plan.Actions != null)
                        {
                            bool actionLog = false;

                            if (Plan.Actions.Pre != null && Plan.Actions.Pre.Enabled && Plan.Actions.Pre.Executed)
                            {
                                notificationBuilder.AppendFormat(Localization.LogMessages.PreActionFormat(),
                                    Plan.Actions.Pre.CommandLine);
                                notificationBuilder.Append(Environment.NewLine);
                                notificationBuilder.AppendFormat(Localization.LogMessages.PreActionResultFormat(),
                                      Plan.Actions.Pre.Failed ? Localization.LogMessages.ActionFailed() : Localization.LogMessages.ActionSucceeded());

                                notificationBuilder.Append(Environment.NewLine);
                                actionLog = true;
                            }

                            if (Plan.Actions.Post != null && Plan.Actions.Post.Enabled && Plan.Actions.Post.Executed)
                            {
                                notificationBuilder.AppendFormat(Localization.LogMessages.PostActionFormat(),
                                    Plan.Actions.Post.CommandLine);

                                notificationBuilder.Append(Environment.NewLine);
                                notificationBuilder.AppendFormat(Localization.LogMessages.PostActionResultFormat(),
                                      Plan.Actions.Post.Failed ? Localization.LogMessages.ActionFailed() : Localization.LogMessages.ActionSucceeded());
                                notificationBuilder.Append(Environment.NewLine);
                                actionLog = true;
                            }

                            if (actionLog)
                            {
                                notificationBuilder.Append(Environment.NewLine);
                            }
                        }

                        Log2.Info(Localization.LogMessages.EventLogWriteStarted());

                        try
                        {
                            System.Diagnostics.EventLog.WriteEntry(
                                EngineSettings.ProductName, notificationBuilder.ToString(),
                                this.ToEventLogType(this.GetBackupStatus()));
                        }
                        catch (Exception ex)
                        {
                            // Argument, invalid-operation and Win32 errors from the event log are
                            // logged as info and the run continues. Any other exception is
                            // rethrown to the catch below, which logs it as an error.
                            if (ex is ArgumentException
                                || ex is InvalidOperationException
                                || ex is System.ComponentModel.Win32Exception)
                            {
                                Log2.Info(Localization.LogMessages.EventLogWriteFailed(), ex);
                            }
                            else
                            {
                                throw;
                            }
                        }

                        Log2.Info(Localization.LogMessages.EventLogWriteCompleted());
                    }
                }
            }
            catch (Exception ex)
            {
                Log2.Error(Localization.LogMessages.EventLogNotificationFailed(), ex);
            }
        }
        catch (Exception ex)
        {
            Log2.Error(Localization.LogMessages.CompletionFailed(), ex);
        }
    }

    /// <summary>
    /// A VSS abort moves the status back to Preparing and shows the abort message.
    /// </summary>
    private void OnVssAborted(object sender, StatusMessageEventArgs e)
    {
        ((BackupPlanRunner2)this).Status().Description = e.Message;
        ((BackupPlanRunner2)this).Status().Save(ExecutionStatus.Preparing);
    }

    /// <summary>
    /// An abort reset returns the status to InProgress with the reset message.
    /// </summary>
    private void OnVssAbortReset(object sender, StatusMessageEventArgs e)
    {
        ((BackupPlanRunner2)this).Status().Description = e.Message;
        ((BackupPlanRunner2)this).Status().Save(ExecutionStatus.InProgress);
    }

    /// <summary>
    /// VSS progress messages are shown while the status is held at Preparing.
    /// </summary>
    private void OnVssStatusChanged(object sender, VssStatusEventArgs e)
    {
        ((BackupPlanRunner2)this).Status().Description = e.Message;
        ((BackupPlanRunner2)this).Status().Save(ExecutionStatus.Preparing);
    }

    /// <summary>
    /// Per-storage-group cache of the log upload's operations, files and path-error flag. It lets
    /// each database in the group copy them without uploading the logs again.
    /// </summary>
    private class StorageGroupFiles
    {
        private List<VmRestoreEvent> m_operations;
        private List<ExchangeFile> m_files;
        private bool m_pathError;

        public List<VmRestoreEvent> GetOperations()
        {
            return m_operations;
        }

        private void SetOperations(List<VmRestoreEvent> operations)
        {
            m_operations = operations;
        }

        public List<ExchangeFile> GetFiles()
        {
            return m_files;
        }

        public void SetFiles(List<ExchangeFile> files)
        {
            m_files = files;
        }

        public bool HasPathError()
        {
            return m_pathError;
        }

        public void SetPathError(bool pathError)
        {
            m_pathError = pathError;
        }

        /// <summary>
        /// Both lists start empty and non-null, so GetOperations can be used at once as the upload
        /// target and AddRange never receives null.
        /// </summary>
        public StorageGroupFiles()
        {
            this.SetOperations(new List<VmRestoreEvent>());
            this.SetFiles(new List<ExchangeFile>());
        }
    }
}
