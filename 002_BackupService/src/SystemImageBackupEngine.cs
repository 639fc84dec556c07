/*
 * Runs a system-image backup plan from start to finish. ExecuteBackup takes a machine-wide lock,
 * has the image written to the plan's target folder, then queues that machine's image folders and
 * files on an upload session and uploads them. The collector and upload handlers pass each stored
 * file version to AddFileVersion, which builds up a SystemImageBackupData record. When every data
 * file succeeded, that record is uploaded as JSON, committed to the snapshot, and old history is
 * pruned. ComputeExecutionStatus turns upload errors or a kept exception into a failed result,
 * OnCompleted reports totals from the same record, and Dispose releases the lock and the session.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using TorbeRo.Backup.BackupService;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.BackupBrowser;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.PlanHistory;
using TorbeRo.Backup.Engine.Status;
using TorbeRo.Backup.Engine.Status.Error;
using TorbeRo.Backup.Engine.Utils;
using TorbeRo.Backup.Engine.WebService;
using TorbeRo.Backup.Engine.WindowsServer;
using TorbeRo.Base;
using TorbeRo.Base.StreamImpl;
using TorbeRo.Client;
using LogMessages = Localization.LogMessages;
using EngineSettingsProvider = TorbeRo.Client.Options.AppConfiguration;
using FileFilters = SystemImagePaths;
using RemoveHistoryFilesHelper = HistoryScanner;
using HistoryPlan = IPlanPathSettings;
using IFileVersionInformation = FileVersionItem;
using FormatHelper = BackupConvert;
using DurationFormatter = BackupConvert;
using BackupSubjectEnumerator = BackupProvider;
using BackupOptions = BackupSettings;
using BackupSession2 = FileListCollector;
using RemoteFolders = FileSystemHelper2;
using ConnectionPathBuilder = SettingsExporter;
using BackupDataFile = LocalFile;
using FilePreprocessedEventArgs = TorbeRo.Base.StreamImpl.RetryEventArgs;
using CancelSignal = VssSnapshotManager;
using FileStoreProcessedEventArgs = ItemEventArgs;
using VmRestoreEvent = BackupFile2;
using UploadedFile = FileVersionNode;

internal class SystemImageBackupEngine : BackupPlanRunner
{
    /// <summary>
    /// Typed view of the plan also passed to the base constructor; read for target path, image
    /// kind, compression, encryption, cloud saving and cleanup options.
    /// </summary>
    private readonly TorbeRo.Backup.Engine.Plan.BackupSystemImagePlan backupPlan;
    /// <summary>
    /// Status for this plan's ID, registered with the base in the constructor; its totals feed the
    /// run log and the event-log summary.
    /// </summary>
    private readonly PlanStatus _planStatus;
    /// <summary>
    /// Upload session created in ExecuteBackup only when the run is not interrupted; it stays null
    /// otherwise, which is why ComputeExecutionStatus and Dispose test it before use.
    /// </summary>
    private BackupSession _uploadStorage;
    /// <summary>
    /// Failure kept without ending the run, set when removing the image folder from the target
    /// fails; ComputeExecutionStatus reports it as Failed unless an upload error is found first.
    /// </summary>
    private Exception ex;
    /// <summary>
    /// Set back to null in ExecuteBackup when the lock could not be taken; the null test in Dispose
    /// relies on that.
    /// </summary>
    private Mutex _backupMutex;
    /// <summary>
    /// Cancelled by Interrupt, once per run.
    /// </summary>
    private readonly IBackupCancellation _backupReport = new CancellationController();
    /// <summary>
    /// Record of the image being backed up: ExecuteBackup sets its kind, flags and creation time,
    /// and AddFileVersion adds files and sizes as versions arrive from the upload handlers.
    /// </summary>
    private SystemImageBackupData systemImageData = new SystemImageBackupData();
    /// <summary>
    /// Last progress text written to status, so repeated events with the same text cause no extra
    /// log entry or status save.
    /// </summary>
    private string lastDescription = string.Empty;

    /// <summary>
    /// Registers a fresh PlanStatus for the plan and saves it as Initialized in engine mode, so the
    /// run has a saved status before ExecuteBackup starts.
    /// </summary>
    public SystemImageBackupEngine(BackupSystemImagePlan plan)
        : base(plan)
    {
        backupPlan = plan;
        _planStatus = new PlanStatus(plan.ID);

        SetStatus(_planStatus);
        ((BackupPlanRunner2)this).Status().SetEngineMode();
        ((BackupPlanRunner2)this).Status().Save(ExecutionStatus.Initialized);
    }

    protected override void LogConnectionDetails()
    {
        base.LogConnectionDetails();
        // Adds the plan's instance name after the base connection details.
        Log2.Info(LogMessages.BackupSystemImageStart(), backupPlan.InstanceName);
    }

    protected override void LogRunInfo()
    {
        // Statistics logging is best effort: a failure here, including one in the base log, is
        // only logged as a warning, so it cannot fail a finished run.
        try
        {
            base.LogRunInfo();
            Log2.Info(LogMessages.BackupSystemImageFinish(), _planStatus.TotalUploadedFileCount,
            FormatHelper.FormatSize(_planStatus.TotalUploadedFileSize), _planStatus.TotalDeletedFileCount,
                _planStatus.TotalFailedFileCount);
        }
        catch (Exception e)
        {
            Log2.Warn(LogMessages.WriteBackupStatisticsError(), e);
        }
    }

    /// <summary>
    /// Adds one stored file version to systemImageData. Versions whose history path begins with the
    /// configuration or report folder name are neither listed nor counted in the sizes.
    /// </summary>
    public void AddFileVersion(FileVersion version)
    {
        if (version.HistoryPath.StartsWith(HistoryPathHelper.ConfigurationFolderName))
        {
            return;
        }

        if (version.HistoryPath.StartsWith(HistoryPathHelper.ReportFolderName))
        {
            return;
        }

        var file = new SystemImageFile();
        file.DatabaseID = version.DBId;
        file.DateModifiedUTC = version.ModifyDateUTC;
        file.HistoryPath = version.HistoryPath;
        systemImageData.Files.Add(file);
        // Checked arithmetic throws OverflowException instead of wrapping if the running total
        // overflows its type. Two versions of 300 and 200 compressed bytes leave CompressedSize at
        // 500.
        systemImageData.CompressedSize = checked(systemImageData.CompressedSize + version.CompressedSize);
        // A version with no original size adds to the compressed total only. For example, versions
        // (100 compressed, 250 original) and (80, null) give CompressedSize 180 and OriginalSize
        // 250.
        if (version.OriginalSize != null)
        {
            systemImageData.OriginalSize = checked(systemImageData.OriginalSize + version.OriginalSize.Value);
        }
    }

    /// <summary>
    /// Steps run in a fixed order: create the image, set up uploads, find the machine's image
    /// folder, queue and upload it, verify, upload the record, delete the source if asked, commit,
    /// and prune history. Each later step checks InterruptReason, so an interruption skips what
    /// remains. Cancellation exceptions end the method quietly. Any other exception leaves the
    /// method, such as the one thrown for a missing or ambiguous image folder.
    /// </summary>
    protected override void ExecuteBackup()
    {
        try
        {
            // Only one system-image plan may run on a machine at a time. The wait timeout of 0
            // fails at once instead of queuing behind another run, and Dispose releases the lock.
            // The lock file (InstanceLock.IsHeldElsewhere: true when another process holds it) is what other
            // processes see under Mono, whose named mutex is seen only inside this process.
            _backupMutex = InstanceLock.GetMutex(LogMessages.SystemImageBackupPlan());
            if (InstanceLock.IsHeldElsewhere(LogMessages.SystemImageBackupPlan()) || !_backupMutex.WaitOne(0))
            {
                _backupMutex = null;
                throw new Exception(TorbeRo.Backup.Engine.Properties.Resources.errorAnotherSystemImageBackupPlanIsRunning);
            }
            InitializeBackup(true);

            // Both stay null when no stored share matches the target path, and are then passed as
            // null to StartNewBackup.
            var login = (string)null;
            var password = (string)null;
            var share = EngineSettings.Instance.FindShare(backupPlan.TargetPath);
            if (share != null)
            {
                // The share is connected before the image is written, using its stored login.
                share.Connect();
                login = share.Login;
                password = share.Password;
            }

            // When the bit with value 2 is set in TestMode, image creation is skipped and only
            // what already exists on the target is uploaded. For example, TestMode 3 skips it and
            // TestMode 1 does not.
            if ((EngineSettings.Instance.TestMode & 2) != 2)
            {
                using (var bs = BackupSubjectEnumerator.Create())
                {
                    // Progress descriptions raised during image creation go to
                    // BackupFileSystemPreprocessed, which logs and saves each new one.
                    bs.AddPreprocessedHandler(BackupFileSystemPreprocessed);

                    bs.StartNewBackup(bs.GetFilteredSubjects(backupPlan.BackupSubjects),
                        backupPlan.BackupTarget, backupPlan.TargetPath, login, password, CancelToken);
                }
            }

            ((BackupPlanRunner2)this).Status().Description = string.Empty;
            ((BackupPlanRunner2)this).Status().Save();
            // This changes the shared app configuration, not only this run's settings, so file
            // transfers are synchronous from here on.
            EngineSettingsProvider.GetInstance().GetConfiguration().AdvancedOptions.UseSynchronousTransferForFiles = true;

            systemImageData.Kind = backupPlan.SystemImageBackupKind;
            systemImageData.Compressed = backupPlan.UseCompression;
            systemImageData.Encrypted = backupPlan.UseEncryption;
            systemImageData.CreateDateUTC = DateTime.UtcNow;
            BackupOptions settings = Status();

            // These settings turn off empty-folder backup, VSS and differential upload and make
            // the filter exclusive, so the image files are uploaded whole from the target folder.
            if (InterruptReason == EngineInterruptedReason.None)
            {
                settings.BackupEmptyFolders = false;
                settings.BackupFilter.FilterType = FilterTypes.Exclusive;
                settings.IsSimple = false;
                settings.UseVSSFullMode = false;
                settings.AlwaysUseVSS = false;
                settings.UseVSSForDifferentialUpload = false;
                settings.UseDifferentialUpload = false;

                Connection.SetBackupOptions(true, settings);

                // The collector's processed events add file versions to systemImageData through
                // OnBackupFileProcessed.
                ArchiveWriter = new BackupSession2(Plan.ID, Snapshot, (PlanStatus)((BackupPlanRunner2)this).Status());
                ArchiveWriter.SetupTarget(false);

                ArchiveWriter.AddFileProcessedHandler(OnBackupFileProcessed);

                // The session is built from the adjusted settings. Its uploaded events also go to
                // AddFileVersion, so versions reach the record by both paths.
                _uploadStorage = CreateFileBackup(settings);
                _uploadStorage.AddFileUploadedHandler(OnUploadStorageFileUploaded);
            }

            // Trailing backslashes are trimmed so the appended subfolder path does not follow a
            // separator; a target of D:\Images\ becomes D:\Images first. Below it come the history
            // folder and then one folder named after this machine's host name.
            var customTargetFolder = backupPlan.TargetPath.TrimEnd('\\') + LogMessages.SystemImageSubFolderPath();
            var historyFolder = PathBuilder.Combine(customTargetFolder, LogMessages.SystemImageFromScratchFolderName());
            var backupFolder = PathBuilder.Combine(historyFolder, Dns.GetHostName());
            string backupFolderName = string.Empty;
            if (InterruptReason == EngineInterruptedReason.None)
            {
                // A missing machine folder is fatal. The log first lists what the history folder
                // holds so a wrong target can be spotted, and the exception then leaves
                // ExecuteBackup, since only cancellations are caught.
                if (!RemoteFolders.Exists(backupFolder))
                {
                    Log2.Warn(LogMessages.BackupFolderIsNotExists(), backupFolder);

                    if (RemoteFolders.Exists(historyFolder))
                    {
                        Log2.Warn(LogMessages.AvailableBackupFolder(), historyFolder);
                        foreach (var folder in Directory.GetDirectories(historyFolder))
                        {
                            Log2.Warn(LogMessages.FoundBackupFolder(), folder);
                        }
                    }
                    else
                    {
                        Log2.Warn(LogMessages.TargetFolderNotFound());
                    }
                    throw new Exception(LogMessages.CurrentMachineNotFoundInTarget());
                }

                // Exactly one info folder must match. None or several both throw, because the loop
                // below needs one folder to treat as the image information folder.
                var computerBackupFolders = RemoteFolders.GetMatchedFolders(backupFolder, LogMessages.SystemImageInfoFolderSuffix());
                if (computerBackupFolders.Length != 1)
                {
                    Log2.Warn(LogMessages.FoundMoreThanOneInfoFolders());
                    foreach (var folder in computerBackupFolders)
                    {
                        Log2.Warn(LogMessages.FoundBackupFolder(), folder);
                    }
                    throw new Exception(LogMessages.BackupTargetFolderSelectedIsWrong());
                }

                backupFolderName = computerBackupFolders[0];
                // The record keeps only the history folder name of that info folder, not its full
                // path.
                systemImageData.BackupFolderName = PathBuilder.GetHistoryFolderName(backupFolderName);
            }
            if (InterruptReason == EngineInterruptedReason.None)
            {
                // Each subfolder of the machine folder is queued whole. The info folder, found by
                // exact ordinal path comparison, goes under the image information name, and every
                // other folder keeps its own history folder name.
                foreach (var backupDate in Directory.GetDirectories(backupFolder))
                {
                    if (string.CompareOrdinal(backupDate, backupFolderName) == 0)
                    {
                        _uploadStorage.AddDirectory(backupFolder, backupFolderName,
                            FileFilters.Create(true, LogMessages.ImageInformation()), false);
                    }
                    else
                    {
                        _uploadStorage.AddDirectory(backupFolder, backupDate,
                            FileFilters.Create(true, PathBuilder.GetHistoryFolderName(backupDate)), false);
                    }
                }

                // Loose files in the machine folder are queued too, each under its own history
                // name.
                foreach (var backupFile in Directory.GetFiles(backupFolder))
                {
                    _uploadStorage.AddFile(backupFolder, backupFile, FileFilters.Create(true, PathBuilder.GetHistoryFolderName(backupFile)), false);
                }

                //configs backup
                if (InterruptReason == EngineInterruptedReason.None && backupPlan.SavePlanInCloud)
                {
                    var backupPlanIds = ConnectionPathBuilder.GetSerializeFileId(Plan, true);
                    _uploadStorage.AddFile(backupPlanIds, ConnectionInfo.GetFileName(Plan));

                    var serializeFileIds = ConnectionPathBuilder.GetSerializeFileId(new List<Guid>());
                    _uploadStorage.AddFile(serializeFileIds, EngineSettings.FileName);
                    if (PathHelper.FileExists(EngineSettings.UISettings))
                    {
                        _uploadStorage.AddFile(EngineSettings.UISettings, EngineSettings.UISettings);
                    }
                }
            }
            // EndWork is called before UploadAll and even after an interruption, but the upload
            // itself runs only when none happened.
            ArchiveWriter.EndWork();
            if (InterruptReason == EngineInterruptedReason.None)
            {
                ArchiveWriter.UploadAll();
            }

            //backup internal image data
            var backupSuccessful = false;

            // The run counts as successful only if it was not interrupted, at least one file was
            // uploaded, and every data file reports Success; the loop stops at the first other
            // status. With zero uploads it stays false, so nothing later is uploaded, deleted or
            // committed.
            if (InterruptReason == EngineInterruptedReason.None && ((BackupPlanRunner2)this).Status().UploadedFileCount > 0)
            {
                backupSuccessful = true;
                foreach (var df in ArchiveWriter.GetDataFiles())
                {
                    if (df.GetStatus() != EventKind.Success)
                    {
                        backupSuccessful = false;
                        break;
                    }
                }
            }

            if (InterruptReason == EngineInterruptedReason.None)
            {
                if (backupSuccessful)
                {
                    // The record is written to a temporary JSON file, whose dates are set to the
                    // record's creation time, and uploaded without encryption as a configuration
                    // settings file. systemImageData is serialized before this second upload, so
                    // versions that arrive during it are not in the uploaded record.
                    var tempFileName = PathBuilder.GenerateTempFile();
                    JsonSerializer<SystemImageBackupData>.Serialize(tempFileName, systemImageData, null, false);
                    new BackupDataFile(tempFileName).PreserveDates(systemImageData.CreateDateUTC);

                    // Encryption is switched off in the shared settings, which are then applied
                    // again, before the record is queued.
                    settings.UseEncryption = false;
                    Connection.SetBackupOptions(true, settings);

                    _uploadStorage.AddFile(tempFileName, tempFileName, FileFilters.Create(true, FileFilters.CreateConfigurationSettings()), false);

                    ArchiveWriter.UploadAll();

                    //cleanup
                    try
                    {
                        // A temporary file that cannot be deleted is left behind with a warning
                        // and does not fail the run.
                        System.IO.File.Delete(tempFileName);
                    }
                    catch (Exception e)
                    {
                        Log2.Warn(LogMessages.ErrorWhileDeletingTemporaryFile(), e);
                    }
                }
            }

            if (InterruptReason == EngineInterruptedReason.None)
            {
                // The image folder on the target is removed only after a fully successful upload
                // and only when the plan asks for it. A failed delete is logged and kept in the ex
                // field (written as this.ex because the catch variable shadows it). The run then
                // ends as Failed while the later steps still run.
                if (backupSuccessful && backupPlan.RemoveFilesFromTarget)
                {
                    Log2.Info(LogMessages.RemovingFilesFromBackupTarget(), backupFolder);
                    try
                    {
                        Directory.Delete(backupFolder, true);
                    }
                    catch (Exception ex)
                    {
                        Log2.Warn(string.Format(LogMessages.ErrorWhileRemovingBackupFiles(), backupFolder), ex);
                        this.ex = ex;
                    }
                }
            }

            if (InterruptReason == EngineInterruptedReason.None)
            {
                if (backupSuccessful)
                {
                    // The record is committed to the snapshot only for a successful run, after any
                    // folder removal.
                    Snapshot.Commit(systemImageData);
                }
            }

            // History pruning runs whenever the run was not interrupted, even when
            // backupSuccessful is false. Progress is set to 85 both before and after the files to
            // remove are gathered.
            if (InterruptReason == EngineInterruptedReason.None)
            {
                ((BackupPlanRunner2)this).Status().Save(ExecutionStatus.DataUploaded);
                ((BackupPlanRunner2)this).Status().Progress = 85;

                BackupJob2.Prepare();

                var historyToDelete = new List<IFileVersionInformation>();

                // The scanner works from the plan's history settings, the snapshot and the
                // prepared job under the runner's mutex, and it honours the cancel token. The
                // versions it returns are removed in one operation, and WaitForFileOperation
                // blocks until that ends before the operation is disposed.
                var removeFilesProcessor = new RemoveHistoryFilesHelper((HistoryPlan)backupPlan, Snapshot, BackupJob2, ((BackupPlanRunner2)this).GetMutex());
                removeFilesProcessor.SetCancelToken(CancelToken);
                historyToDelete.AddRange(removeFilesProcessor.GetFilesToRemove());

                _planStatus.FilesToDeleteCount = historyToDelete.Count;

                ((BackupPlanRunner2)this).Status().Progress = 85;

                Log2.Info(LogMessages.UploadingHistory(), historyToDelete.Count);

                using (var fileOperation = CreateFileOperation(Snapshot, true))
                {
                    fileOperation.RemoveHistory(historyToDelete);
                    WaitForFileOperation();
                }
                Log2.Info(LogMessages.HistoryUploadCompleted());
            }
        }
        catch (OperationCanceledException)
        { }
    }

    /// <summary>
    /// Image creation can raise many events with the same text. Only a change of description is
    /// logged and saved to status, and lastDescription is updated after the save. string.Compare
    /// here is culture-sensitive, not ordinal.
    /// </summary>
    private void BackupFileSystemPreprocessed(object sender, FilePreprocessedEventArgs e)
    {
        if (string.Compare(lastDescription, e.GetDescription()) != 0)
        {
            Log2.Info(e.GetDescription());
            ((BackupPlanRunner2)this).Status().Description = e.GetDescription();
            ((BackupPlanRunner2)this).Status().Save();
            lastDescription = e.GetDescription();
        }
    }

    /// <summary>
    /// Checks run in a fixed order and the first that applies decides: upload errors, then files
    /// whose timestamp differs, then the exception kept by ExecuteBackup, then the base result.
    /// Messages are logged only when verbose is true, but the returned error is set either way.
    /// </summary>
    protected override ExecutionStatus ComputeExecutionStatus(bool verbose, out BaseError error)
    {
        if (_uploadStorage != null && _uploadStorage.GetErrorsCount() > 0)
        {
            if (verbose)
            {
                Log2.Error(LogMessages.ExecutionCompletedWithErrors());
            }
            error = new GeneralError(ErrorMessages.GetUploadFailedMessage());
            return ExecutionStatus.Failed;
        }
        if (_uploadStorage != null && _uploadStorage.GetFilesWithDifferentTimestampCount() > 0)
        {
            if (verbose)
            {
                Log2.Error(LogMessages.ExecutionCompleteWithDiffTimestamp());
            }
            error = new GeneralError(ErrorMessages.GetUploadFailedFilesWithDifferentTimestamp());
            return ExecutionStatus.Failed;
        }
        if (ex != null)
        {
            if (verbose)
            {
                Log2.Error(ex.Message);
            }
            error = new GeneralError(ex.Message);
            return ExecutionStatus.Failed;
        }
        return base.ComputeExecutionStatus(verbose, out error);
    }

    /// <summary>
    /// The base class is disposed first, and then the cancel signal, the instance lock and the
    /// upload session are released. The lock is released only if it was taken.
    /// </summary>
    public override void Dispose()
    {
        base.Dispose();
        CancelSignal.Release();
        if (_backupMutex != null)
        {
            _backupMutex.ReleaseMutex();
            InstanceLock.Release(LogMessages.SystemImageBackupPlan());
        }
        if (_uploadStorage != null)
        {
            _uploadStorage.Dispose();
        }
    }

    internal override void Interrupt(EngineInterruptedReason reason)
    {
        // Under SyncLock, a call after the interrupted flag is set returns at once. The base
        // interruption and the cancellation of the backup report therefore happen once per run,
        // with the base call first.
        lock (SyncLock)
        {
            if (IsInterruptedFlag)
            {
                return;
            }
            base.Interrupt(reason);
            _backupReport.Cancel();
        }
    }

    /// <summary>
    /// No extra work is done at initialization for this plan type.
    /// </summary>
    protected override void OnInitializing()
    { }

    protected override void OnInitialized()
    { }

    /// <summary>
    /// Reports the finished run in two parts: a notification, then an event log entry. An exception
    /// in the first part is caught by the outer handler and also skips the event log part; this
    /// covers, for example, an image kind other than Full or Incremental reaching the switch.
    /// Errors in the event log part are caught separately.
    /// </summary>
    protected override void OnCompleted()
    {
        try
        {
            // Empty text when the status holds no error.
            var errorText = ((BackupPlanRunner2)this).Status().Error == null ? string.Empty : ((BackupPlanRunner2)this).Status().Error.Message;
            if (ShouldSendNotification())
            {
                // The SMTP path is taken only when direct sending is possible and the settings ask
                // for an SMTP server. Otherwise the notification goes through the service call
                // below.
                if (EnvironmentChecks.CanSendDirectNotification() &&
                    EngineSettings.Instance.NotificationSettings.UseSMTPServer)
                {
                    var mailMessage = BuildNotification(errorText, true);
                    mailMessage.FillImageBackupDetails(systemImageData.CreateDateUTC.ToString(), backupPlan.SystemImageBackupKind,
                        systemImageData.OriginalSize, systemImageData.CompressedSize, systemImageData.Compressed, systemImageData.Encrypted, systemImageData.Files.Count);
                }
                else
                {
                    var notification = new BackupNotificationSystemImage();
                    FillNotification(notification, errorText, true);
                    // Incremental image backups are reported as Differential, and any kind other
                    // than the two listed throws.
                    switch (backupPlan.SystemImageBackupKind)
                    {
                        case SystemImageBackupKinds.Incremental:
                            notification.BackupType = SystemImageBackupType.Differential;
                            break;
                        case SystemImageBackupKinds.Full:
                            notification.BackupType = SystemImageBackupType.Full;
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                    notification.Compressed = systemImageData.Compressed;
                    notification.Encrypted = systemImageData.Encrypted;
                    notification.CompressedSize = systemImageData.CompressedSize;
                    // The date is sent as text from DateTime.ToString, so its format follows the
                    // current culture.
                    notification.CreateDateUTC = systemImageData.CreateDateUTC.ToString();
                    notification.FilesCount = systemImageData.Files.Count;
                    notification.OriginalSize = systemImageData.OriginalSize;

                    Notifications.BackupSystemImageNotification(notification);
                }
            }

            try
            {
                if (Plan.WindowsEventLogNotification != null && Plan.WindowsEventLogNotification.SendNotification)
                {
                    Log2.Info(LogMessages.SendingEventLogNotification());
                    // The entry is written when OnlyOnFailure is off, or when it is on and the
                    // backup status is Failed.
                    if ((Plan.WindowsEventLogNotification.OnlyOnFailure &&
                         GetBackupStatus() == BackupStatuses.Failed) || !Plan.WindowsEventLogNotification.OnlyOnFailure)
                    {
                        StringBuilder textSb = new StringBuilder();
                        textSb.Append(LogMessages.EventLogSummaryProduct());
                        textSb.Append(EngineSettings.ProductName);
                        textSb.Append(Environment.NewLine);

                        textSb.Append(LogMessages.EventLogSummaryProductVersion());
                        // Version of the running assembly.
                        textSb.Append(Assembly.GetExecutingAssembly().GetName().Version.ToString());
                        textSb.Append(Environment.NewLine);

                        textSb.Append(LogMessages.EventLogSummaryBackupPlan());
                        textSb.Append(Plan.Name);
                        textSb.Append(Environment.NewLine);

                        textSb.Append(LogMessages.EventLogSummaryBackupTarget());
                        textSb.Append(Plan.GetActualConnection().BackupPath);
                        textSb.Append(Environment.NewLine);

                        textSb.Append(LogMessages.EventLogSummaryBucket());
                        textSb.Append(Plan.GetActualConnection().Bucket);
                        textSb.Append(Environment.NewLine);

                        textSb.Append(Environment.NewLine);
                        textSb.Append(LogMessages.EventLogSummaryCompletedIn());
                        textSb.Append(DurationFormatter.Format(((BackupPlanRunner2)this).Status().ElapsedTime));
                        textSb.Append(Environment.NewLine);

                        if (!string.IsNullOrEmpty(EngineSettings.Instance.NotificationSettings.UserName))
                        {
                            textSb.Append(LogMessages.EventLogSummaryUserName());
                            textSb.Append(EngineSettings.Instance.NotificationSettings.UserName);
                            textSb.Append(Environment.NewLine);
                        }

                        if (!string.IsNullOrEmpty(EngineSettings.Instance.NotificationSettings.Email))
                        {
                            textSb.Append(LogMessages.EventLogSummaryEmail());
                            textSb.Append(EngineSettings.Instance.NotificationSettings.Email);
                            textSb.Append(Environment.NewLine);
                        }

                        textSb.Append(Environment.NewLine);
                        textSb.Append(LogMessages.EventLogSummaryUploadedFiles());
                        textSb.Append(_planStatus.TotalUploadedFileCount);
                        textSb.Append(Environment.NewLine);
                        textSb.Append(LogMessages.EventLogSummaryDeletedFiles());
                        textSb.Append(_planStatus.TotalDeletedFileCount);
                        textSb.Append(Environment.NewLine);

                        textSb.Append(Environment.NewLine);
                        textSb.Append(LogMessages.EventLogSummaryUploadedSize());
                        textSb.Append(_planStatus.TotalUploadedFileSize);
                        textSb.Append(Environment.NewLine);

                        textSb.Append(LogMessages.EventLogSummaryStatus());
                        textSb.Append(GetBackupStatus());
                        textSb.Append(Environment.NewLine);

                        textSb.Append(Environment.NewLine);

                        // Pre and post actions appear only if each one exists, is enabled and was
                        // executed. A blank line follows them only if at least one was written.
                        if (Plan.Actions != null)
                        {
                            bool actionOutput = false;

                            if (Plan.Actions.Pre != null && Plan.Actions.Pre.Enabled &&
                                Plan.Actions.Pre.Executed)
                            {
                                textSb.AppendFormat(LogMessages.EventLogSummaryPreBackupActionExecuted(), Plan.Actions.Pre.CommandLine);
                                textSb.Append(Environment.NewLine);
                                textSb.AppendFormat(LogMessages.EventLogSummaryPreBackupActionResult(), Plan.Actions.Pre.Failed ? LogMessages.EventLogSummaryBackupActionFailed() : LogMessages.EventLogSummaryBackupActionSuccessful());
                                textSb.Append(Environment.NewLine);
                                actionOutput = true;
                            }
                            if (Plan.Actions.Post != null && Plan.Actions.Post.Enabled &&
                                Plan.Actions.Post.Executed)
                            {
                                textSb.AppendFormat(LogMessages.EventLogSummaryPostBackupActionExecuted(), Plan.Actions.Post.CommandLine);
                                textSb.Append(Environment.NewLine);
                                textSb.AppendFormat(LogMessages.EventLogSummaryPostBackupActionResult(), Plan.Actions.Post.Failed ? LogMessages.EventLogSummaryBackupActionFailed() : LogMessages.EventLogSummaryBackupActionSuccessful());
                                textSb.Append(Environment.NewLine);
                                actionOutput = true;
                            }

                            if (actionOutput)
                            {
                                textSb.Append(Environment.NewLine);
                            }
                        }

                        Log2.Info(LogMessages.WriteBackupStatisticsIntoEventLog());
                        try
                            {
                                EventLog.WriteEntry(EngineSettings.ProductName, textSb.ToString(), ToEventLogType(GetBackupStatus()));
                            }
                            catch (Exception ex)
                            {
                                // ArgumentException, InvalidOperationException and Win32Exception
                                // from the write are logged at info level and skipped. Any other
                                // exception is rethrown to the warning handler below.
                                if (ex is ArgumentException || ex is InvalidOperationException || ex is Win32Exception)
                                {
                                    Log2.Info(LogMessages.ErrorWhileCreatingEventSource(), ex);
                                }
                                else
                                    throw;
                            }

                        Log2.Info(LogMessages.EventLogNotificationFinished());
                    }
                }
            }
            catch (Exception ex)
            {
                Log2.Warn(LogMessages.ErrorWhileWritingEventLog(), ex);
            }
        }
        catch (Exception e)
        {
            Log2.Warn(LogMessages.ErrorWhileSendingReport(), e);
        }
    }

    private void OnBackupFileProcessed(object sender, FileStoreProcessedEventArgs e)
    {
        // Each file processed by the collector adds its version to the record. The item must be a
        // VmRestoreEvent, or the cast throws.
        AddFileVersion(((VmRestoreEvent)e.GetItem()).GetVersion());
    }

    /// <summary>A file that was not modified is not uploaded again; its stored version is part of the image.</summary>
    private void OnUploadStorageFileUploaded(object sender, ItemEventArgs<UploadedFile> e)
    {
        // Same route as OnBackupFileProcessed, so both events feed AddFileVersion.
        AddFileVersion(e.GetItem().GetVersion());
    }
}
