/*
 * Runs one file backup plan from scan to notification. ExecuteBackup() resolves any
 * import-to-device state, then wires an upload session (ArchiveWriter) to the transfer runner:
 * found items are queued through OnItemFound, and BalanceUploadQueue pauses or resumes scanning by
 * queue length. After the upload it deletes outdated files, may hand over to the real-time loop,
 * and records import progress. OnCompleted then calls ExecuteBackup(false), which uploads the
 * detailed report, builds the error summary and sends the mail and Windows event log
 * notifications. The post action receives a Cyleno report on standard input. Every phase reads the
 * shared planStatus totals, and InterruptReason gates whether later phases run.
 */
extern alias Engine;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Xsl;
using System.Xml.XPath;

using TorbeRo.Backup.BackupService;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine.PlanHistory;
using TorbeRo.Backup.Engine.Plan;
using static TorbeRo.Backup.Engine.PlanHistory.SqliteDatabaseAccessor;
using TorbeRo.Backup.Engine.Status;
using TorbeRo.Backup.Engine.Status.Error;
using TorbeRo.Backup.Engine.Utils.Report;
using TorbeRo.Backup.Engine.Utils.Schedule;
using TorbeRo.Backup.Engine.Cyleno.CylenoReport;
using TorbeRo.Backup.Engine.WebService;
using TorbeRo.S3Client.ImportExport;
using TorbeRo.S3Client.ImportExport.Data;

using LogMessages = Localization.LogMessages;
using CylenoJobResult = ShareAccess;
using HistoryCleanupScanner = HistoryScanner;
using FileToDelete = FileVersionItem;
using BackupRunner = Engine::BackupJob;
using FormatHelper = BackupConvert;
using DurationFormatter = BackupConvert;
using LicenseChecker = LicenseManager;
using BackupNotification = NotificationReporter;
using CylenoJobSerializer = CylenoReportFormatter;
using ShutdownHelper = BackupDatabase;
using StatusHelper = ArrayHelper;
using UploadQueueSession = FileListCollector;
using BackupSession2 = BackupJob2;
using ConnectionPathBuilder = SettingsExporter;
using CancelSignal = VssSnapshotManager;
using QueueChangedEventArgs = ItemEventArgs;
using UploadErrorEventArgs = FailureEventArgs;
using FileOperation = TransferQueue;
using BackupOptions = BackupSettings;
using VmRestoreEvent = BackupFile2;
using ReportService = HistoryQueue;
using ReportEntry = BackupHistoryEntry;
using BackupEngine = CloudHistoryDatabase;

/// <summary>
/// Runs a file backup plan: scanning, uploading, deleting outdated files and notifications
/// </summary>
internal abstract class BackupJob : BackupPlanRunner {
    /// <summary>
    /// Set by ExecuteBackup from CreateTransferRunner and null until then, so Interrupt,
    /// ComputeExecutionStatus and CalculateFailedFilesCount check it for null before stopping it or
    /// asking it for error counts.
    /// </summary>
    protected BackupRunner transferJob;
    /// <summary>
    /// Created in the constructor for the plan's ID and handed to SetStatus; its totals feed the
    /// log lines, notifications, Cyleno report and detailed report.
    /// </summary>
    protected readonly PlanStatus planStatus = null;
    /// <summary>
    /// True when the stored import state is None or Calculated, meaning this run writes data to an
    /// import device; it blocks the real-time watch and loop and drives the import status update
    /// after upload. ExecuteBackup(bool) overwrites it from the import info on the SMTP path.
    /// </summary>
    private bool importToDisk;
    /// <summary>
    /// When set, the end of ExecuteBackup replaces the status description with the plan's import
    /// status text.
    /// </summary>
    private bool showImportStatus;
    /// <summary>
    /// Built only when import is supported and the plan has import settings; otherwise it stays
    /// null, and the file notification receives null import info.
    /// </summary>
    private ImportBackupPlanInfo importPlanInfo;
    /// <summary>
    /// Written at the end of GetFilesToDelete only when that enumeration runs to its end; the event
    /// log prints it only when it lies strictly between 0 and int.MaxValue.
    /// </summary>
    private int daysLeftToDelete;

    /// <summary>
    /// Gets inner backup plan object
    /// </summary>
    private readonly TorbeRo.Backup.Engine.Plan.Plan operationPlan = null;

    /// <summary>
    /// Reset to empty by each UploadDetailedReport call and set only when the report upload
    /// completes; an empty value means the notifications carry no report link.
    /// </summary>
    private string detailedReportUrl = string.Empty;

    /// <summary>
    /// Creates the runner that scans and transfers the plan files
    /// </summary>
    protected abstract BackupRunner CreateTransferRunner();

    /// <summary>
    /// Starts watching for changes of a real-time plan
    /// </summary>
    protected abstract void StartWatchingChanges();

    /// <summary>
    /// Runs the real-time backup loop after the first pass
    /// </summary>
    protected abstract void RunInstantBackupLoop();

    /// <summary>
    /// The run's status (BackupPlanRunner2.Status), where BackupPlanRunner.Status() gives the copy
    /// options
    /// </summary>
    protected new XmlStatus Status() { return ((BackupPlanRunner2)this).Status; }

    /// <summary>
    /// The plan's mutex (BackupPlanRunner2.GetMutex), where BackupPlanRunner.GetMutex() gives the
    /// error counter
    /// </summary>
    protected new Mutex GetMutex() { return ((BackupPlanRunner2)this).GetMutex(); }

    /// <summary>
    /// Initializes a new instance of the BackupJob class
    /// </summary>
    /// <param name="plan">The plan to run</param>
    public BackupJob(TorbeRo.Backup.Engine.Plan.Plan plan)
        : base(plan) {
        // Kept so later steps can read the plan's encryption, import, upload and delete options
        // directly.
        operationPlan = plan;
        // A fresh status bound to this plan's ID is registered through SetStatus before Status()
        // is read on the following lines.
        planStatus = new PlanStatus(plan.ID);
        SetStatus(planStatus);
        Status().SetEngineMode();

        // Scanning counts as unfinished here; ExecuteBackup sets this to true once the transfer
        // runner's Run returns.
        planStatus.SearchFinished = false;

        ((CopyStatus)Status()).Save(ExecutionStatus.Scanning);
    }

    /// <summary>
    /// The file name key is generated from the plan password after the base setup; plans without
    /// file name encryption skip key generation.
    /// </summary>
    protected override void SetupEnvironment() {
        base.SetupEnvironment();

        if (operationPlan.UseFileNameEncryption) {
            EncryptionSetup.GenerateKey(operationPlan.EncryptionPassword);
        }
    }

    /// <summary>
    /// Empty overrides: this runner adds nothing before or after initialization.
    /// </summary>
    protected override void OnInitializing() {
    }

    protected override void OnInitialized() {
    }

    /// <summary>
    /// Adds one line to the base connection details, passing the plan's compression flag as its
    /// argument.
    /// </summary>
    protected override void LogConnectionDetails() {
        base.LogConnectionDetails();

        Log2.Message(LogMessages.PlanDeleteSettings(), operationPlan.UseCompression);
    }

    /// <summary>
    /// Logs the totals of the run
    /// </summary>
    protected override void LogRunInfo() {
        // Logs six totals in a fixed order: scanned count, scanned size, uploaded count, uploaded
        // size, deleted count and failed count, with sizes passed through FormatBytes. Any
        // exception is caught and logged, so summary logging cannot fail the run.
        try {
            base.LogRunInfo();

            string message = LogMessages.PlanTotals();
            object[] args = new object[6];
            args[0] = planStatus.TotalScannedFileCount;
            args[1] = FormatHelper.FormatBytes(planStatus.TotalScannedFileSize);
            args[2] = planStatus.TotalUploadedFileCount;
            args[3] = FormatHelper.FormatBytes(planStatus.TotalUploadedFileSize);
            args[4] = planStatus.TotalDeletedFileCount;
            args[5] = planStatus.TotalFailedFileCount;
            Log2.Message(message, args);

            // The upload session exists only after ExecuteBackup created it, so a run stopped
            // earlier logs only the plan totals. The session's uploaded size is passed twice, once
            // raw and once formatted.
            if (ArchiveWriter != null) {
                message = LogMessages.PlanPlanTotalsFormat();
                args = new object[3];
                args[0] = ArchiveWriter.UploadedCount();
                args[1] = ArchiveWriter.UploadedSize();
                args[2] = FormatHelper.FormatBytes(ArchiveWriter.UploadedSize());
                Log2.Message(message, args);
            }
        } catch (Exception ex) {
            Log2.Error(LogMessages.PlanFailedLogFinal(), ex);
        }
    }

    /// <summary>
    /// Three files the plan saves beside its data: the plan file, the engine settings and the UI
    /// settings. ExecuteBackup uploads them under these names, and GetFilesToDelete uses the same
    /// names to find their older versions in history.
    /// </summary>
    private IEnumerable<string> ConfigurationFileNames {
        get {
            var result = new List<string>();
            result.Add(ConnectionInfo.GetPlanFileName(Plan));
            result.Add(EngineSettings.FileName);
            result.Add(EngineSettings.UISettings);
            return result;
        }
    }

    /// <summary>
    /// Lazily yields local history items first, then versions of the saved configuration files,
    /// while ProcessFilesToDelete adds them to the delete operation. An interruption ends the
    /// enumeration at once, which also skips the configuration part and the days-left update.
    /// </summary>
    private IEnumerable<FileToDelete> GetFilesToDelete() {
        // The scanner shares this run's mutex and observes the same cancel token.
        HistoryCleanupScanner fileScanner = new HistoryCleanupScanner(operationPlan, BackupJob2, GetMutex());
        fileScanner.SetCancelToken(CancelToken);
        foreach (FileToDelete currentItem in fileScanner.GetLocalFiles()) {
            if (IsInterrupted()) {
                yield break;
            }
            yield return currentItem;
        }

        if (operationPlan.SavePlanInCloud) {
            foreach (string settingsName in ConfigurationFileNames) {
                // Each history path is built from the configuration folder name plus only the file
                // name part of the setting path; a file that is not in the cloud history is
                // skipped.
                string configPath = string.Format(LogMessages.ConfigurationPathFormat(), HistoryPathHelper.ConfigurationFolderName, PathBuilder.GetFileName(settingsName));
                var historyFile = ((BackupEngine)BackupJob2).GetHistory().FindFile(configPath);
                if (historyFile == null) {
                    continue;
                }
                // The versions the scanner returns for this history file are passed on as deletion
                // candidates.
                foreach (FileToDelete cloudItem in fileScanner.GetFileVersions(historyFile, true)) {
                    yield return cloudItem;
                }
            }
        }

        daysLeftToDelete = fileScanner.DaysLeftToDelete();
    }

    /// <summary>
    /// The normal completion path sends the notifications; false is the argument passed here.
    /// </summary>
    protected override void OnCompleted() {
        ExecuteBackup(false);
    }

    /// <summary>
    /// Sends the notifications about the finished plan
    /// </summary>
    protected void ExecuteBackup(bool deleteOldFiles) {
        // Order matters: the detailed report is uploaded first so its URL is ready, and a failed
        // report upload adds its item to the session items. The error summary is then built from
        // those items before they are cleared a few lines below.
        UploadDetailedReport();
        string errors = CollectErrorSummary();
        object objectToKeep = importPlanInfo;
        int daysLeft = daysLeftToDelete;
        // After this clear, a later summary finds no per-file failures in the session.
        if (ArchiveWriter != null) {
            ArchiveWriter.Items().Clear();
        }

        FailureException = null;

        Log2.Message(LogMessages.PlanStartSending());

        try {
            // Without a plan, status or connection nothing is sent, but the finally block still
            // records the notification time.
            if (Plan == null || Status() == null) {
                return;
            }

            // Stays -1 and is passed as the files count to the SMTP notification.
            int filesCount = -1;

            if (Connection == null) {
                return;
            }

            // -1 means no differential figure. It becomes the uploaded size only if the plan uses
            // differential upload and the connection supports that mode for the plan type.
            // Example: an advanced plan on a connection that supports only simple differential
            // keeps -1, and the event log omits the line because it needs a value above 0.
            long diffDataToBackupSize = -1;
            if (operationPlan.UseDifferentialUpload) {
                if ((operationPlan.IsSimple && Connection.IsSupportSimpleDifferential)
                    || (!operationPlan.IsSimple && Connection.IsSupportAdvancedDifferential)) {
                    diffDataToBackupSize = planStatus.TotalUploadedFileSize;
                }
            }

            // Upload failures plus the runner's mask and scan error counts.
            var filesFailed = CalculateFailedFilesCount();

            // Two delivery paths: when SMTP is allowed and enabled, the mail is built from flat
            // values; otherwise a BackupNotificationFiles object is filled and passed to
            // Notifications. A mail error is logged and does not stop the event log step.
            if (ShouldSendNotification()) {
                try {
                    Log2.Message(LogMessages.MailStartPreparing());

                    if (EnvironmentChecks.CanSendSmtpNotification() && EngineSettings.Instance.NotificationSettings.UseSMTPServer) {
                        var isAWSUsed = false;
                        var importJobStatus = string.Empty;
                        var importJobID = string.Empty;
                        var importCreationDate = string.Empty;
                        var importDeviceLocationStatus = string.Empty;
                        var importProgressStatus = string.Empty;

                        // The import fields stay empty strings and false unless the run built
                        // import info; importToDisk is refreshed from that info here.
                        if (objectToKeep is ImportBackupPlanInfo) {
                            isAWSUsed = ((ImportBackupPlanInfo)objectToKeep).IsAWSUsed;
                            importToDisk = ((ImportBackupPlanInfo)objectToKeep).ImportBackupToDisk;
                            importJobStatus = ((ImportBackupPlanInfo)objectToKeep).ImportBackupPlanStatus.ToString();
                            importJobID = ((ImportBackupPlanInfo)objectToKeep).JobID;
                            importCreationDate = ((ImportBackupPlanInfo)objectToKeep).JobCreationDate.ToString();
                            importDeviceLocationStatus = ((ImportBackupPlanInfo)objectToKeep).ImportDeviceLocationStatus.ToString();
                            importProgressStatus = ((ImportBackupPlanInfo)objectToKeep).ImportJobProgressStatus.ToString();
                        }

                        BackupNotification notification = BuildNotification(errors, true);
                        notification.CreateBackupNotification(planStatus.TotalUploadedFileCount, filesFailed, planStatus.TotalScannedFileCount, planStatus.TotalFileCount, planStatus.TotalUploadedFileSize,
                            planStatus.TotalDataSize, planStatus.TotalScannedFileSize, filesCount, daysLeft, diffDataToBackupSize, isAWSUsed, importToDisk,
                            importJobStatus, importJobID, importCreationDate, importDeviceLocationStatus, importProgressStatus, detailedReportUrl);
                    }
                    else {
                        BackupNotificationFiles notification = new BackupNotificationFiles();
                        FillNotification(notification, errors, true);
                        notification.FilesCopied = planStatus.TotalUploadedFileCount;
                        notification.FilesFailed = filesFailed;
                        notification.FilesScanned = planStatus.TotalScannedFileCount;
                        notification.FilesToBackup = planStatus.TotalFileCount;
                        notification.DataCopied = planStatus.TotalUploadedFileSize;
                        notification.DataToBackup = planStatus.TotalDataSize;
                        notification.DataScanned = planStatus.TotalScannedFileSize;
                        notification.DiffDataToBackup = diffDataToBackupSize;
                        notification.DetailedReportUrl = detailedReportUrl;
                        notification.DaysLeftToDelete = daysLeft;
                        // A run without import info passes null here.
                        notification.ImportBackupPlanInfo = (ImportBackupPlanInfo)objectToKeep;

                        Notifications.BackupFilesNotification(notification);
                    }
                } catch (Exception e) {
                    Log2.Error(LogMessages.SendMailFailed(), e);
                }
            }

            // The event log entry is written only when that notification is configured and
            // enabled, and then on every run, or with OnlyOnFailure only when GetBackupStatus is
            // Failed. Errors here are logged apart from mail errors.
            try {
                if (Plan.WindowsEventLogNotification != null) {
                    if (Plan.WindowsEventLogNotification.SendNotification) {
                        Log2.Message(LogMessages.MailStartSendingLog());
                        if ((Plan.WindowsEventLogNotification.OnlyOnFailure
                            && GetBackupStatus() == BackupStatuses.Failed) || !Plan.WindowsEventLogNotification.OnlyOnFailure) {

                            // Plain text body: product and version, plan, source path and bucket,
                            // elapsed time, optional user and email, file counts, data sizes,
                            // status, then optional days-left and pre/post action lines, with
                            // blank lines between the groups.
                            StringBuilder eventLogBody = new StringBuilder();
                            eventLogBody.Append(LogMessages.MailProduction());
                            eventLogBody.Append(EngineSettings.ProductName);
                            eventLogBody.Append(Environment.NewLine);
                            eventLogBody.Append(LogMessages.MailVersion());
                            eventLogBody.Append(EngineSettings.GetEngineVersion());
                            eventLogBody.Append(Environment.NewLine);
                            eventLogBody.Append(LogMessages.MailPlanName());
                            eventLogBody.Append(Plan.Name);
                            eventLogBody.Append(Environment.NewLine);
                            eventLogBody.Append(LogMessages.MailSourcePath());
                            eventLogBody.Append(Plan.GetActualConnection().BackupPath);
                            eventLogBody.Append(Environment.NewLine);
                            eventLogBody.Append(LogMessages.MailBucket());
                            eventLogBody.Append(Plan.GetActualConnection().Bucket);
                            eventLogBody.Append(Environment.NewLine);
                            eventLogBody.Append(Environment.NewLine);
                            eventLogBody.Append(LogMessages.MailOperationCompletedAt());
                            eventLogBody.Append(DurationFormatter.Format(((CopyStatus)Status()).ElapsedTime));
                            eventLogBody.Append(Environment.NewLine);
                            // The user and email lines appear only when those settings are
                            // non-empty.
                            if (!string.IsNullOrEmpty(EngineSettings.Instance.NotificationSettings.UserName)) {
                                eventLogBody.Append(LogMessages.MailUser());
                                eventLogBody.Append(EngineSettings.Instance.NotificationSettings.UserName);
                                eventLogBody.Append(Environment.NewLine);
                            }
                            if (!string.IsNullOrEmpty(EngineSettings.Instance.NotificationSettings.Email)) {
                                eventLogBody.Append(LogMessages.MailNotificationEmail());
                                eventLogBody.Append(EngineSettings.Instance.NotificationSettings.Email);
                                eventLogBody.Append(Environment.NewLine);
                            }
                            eventLogBody.Append(Environment.NewLine);
                            eventLogBody.Append(LogMessages.MailFilesScanned());
                            eventLogBody.Append(planStatus.TotalScannedFileCount);
                            eventLogBody.Append(Environment.NewLine);
                            eventLogBody.Append(LogMessages.MailFilesToBackup());
                            eventLogBody.Append(planStatus.TotalFileCount);
                            eventLogBody.Append(Environment.NewLine);
                            eventLogBody.Append(LogMessages.MailFilesCopied());
                            eventLogBody.Append(planStatus.TotalUploadedFileCount);
                            eventLogBody.Append(Environment.NewLine);
                            eventLogBody.Append(LogMessages.MailFilesErrors());
                            eventLogBody.Append(filesFailed);
                            eventLogBody.Append(Environment.NewLine);
                            eventLogBody.Append(Environment.NewLine);
                            eventLogBody.Append(LogMessages.MailDataScanned());
                            // Sizes are written as raw byte numbers, unlike the log totals, which
                            // use FormatBytes.
                            eventLogBody.Append(planStatus.TotalScannedFileSize);
                            eventLogBody.Append(Environment.NewLine);
                            eventLogBody.Append(LogMessages.MailDataToBackup());
                            eventLogBody.Append(planStatus.TotalDataSize);
                            eventLogBody.Append(Environment.NewLine);
                            eventLogBody.Append(LogMessages.MailDataCopied());
                            eventLogBody.Append(planStatus.TotalUploadedFileSize);
                            eventLogBody.Append(Environment.NewLine);
                            if (diffDataToBackupSize > 0) {
                                eventLogBody.Append(LogMessages.MailDiffBackupSize());
                                eventLogBody.Append(diffDataToBackupSize);
                                eventLogBody.Append(Environment.NewLine);
                            }
                            eventLogBody.Append(Environment.NewLine);
                            eventLogBody.Append(LogMessages.MailStatus());
                            eventLogBody.Append(GetBackupStatus());
                            eventLogBody.Append(Environment.NewLine);
                            eventLogBody.Append(Environment.NewLine);
                            // Both bounds are excluded: 30 days prints a line, while 0, negatives
                            // and int.MaxValue print nothing.
                            if (daysLeft > 0 && daysLeft < int.MaxValue) {
                                eventLogBody.AppendFormat(LogMessages.MailDaysLeftToDelete(), daysLeft);
                                eventLogBody.Append(Environment.NewLine);
                                eventLogBody.Append(Environment.NewLine);
                            }

                            // Pre and post actions are listed only when enabled and executed; the
                            // closing blank line is added only if at least one of them was
                            // written.
                            if (Plan.Actions != null) {
                                bool output = false;
                                if (Plan.Actions.Pre != null && Plan.Actions.Pre.Enabled && Plan.Actions.Pre.Executed) {
                                    eventLogBody.AppendFormat(LogMessages.MailExecutedPreCommand(), Plan.Actions.Pre.CommandLine);
                                    eventLogBody.Append(Environment.NewLine);
                                    eventLogBody.AppendFormat(LogMessages.MailPreAction(), Plan.Actions.Pre.Failed ? LogMessages.MailFailed() : LogMessages.MailSuccessfull());
                                    eventLogBody.Append(Environment.NewLine);
                                    output = true;
                                }

                                if (Plan.Actions.Post != null && Plan.Actions.Post.Enabled && Plan.Actions.Post.Executed) {
                                    eventLogBody.AppendFormat(LogMessages.MailExecutedPostCommand(), Plan.Actions.Post.CommandLine);
                                    eventLogBody.Append(Environment.NewLine);
                                    eventLogBody.AppendFormat(LogMessages.MailPostAction(), Plan.Actions.Post.Failed ? LogMessages.MailFailed() : LogMessages.MailSuccessfull());
                                    eventLogBody.Append(Environment.NewLine);
                                    output = true;
                                }

                                if (output) {
                                    eventLogBody.Append(Environment.NewLine);
                                }
                            }

                            Log2.Message(LogMessages.MailWriteEntry());
                            try {
                                // The product name serves as the event source, and the entry type
                                // is derived from the backup status.
                                EventLog.WriteEntry(EngineSettings.ProductName, eventLogBody.ToString(), ToEventLogType(GetBackupStatus()));
                            } catch (Exception e) {
                                // Argument, invalid-operation and Win32 errors from the event log
                                // are logged as a message and execution goes on to the next log
                                // line; any other exception is rethrown to the outer catch.
                                if (e is ArgumentException || e is InvalidOperationException || e is System.ComponentModel.Win32Exception) {
                                    Log2.Message(LogMessages.MailFailedAtEventLogWrite(), e);
                                } else {
                                    throw;
                                }
                            }
                            Log2.Message(LogMessages.MailEntryWritten());
                        }
                    }
                }
            } catch (Exception e) {
                Log2.Error(LogMessages.MailFailOnLogWrite(), e);
            }
        } catch (Exception ex) {
            Log2.Error(LogMessages.MailFailedPlanSending(), ex);
        } finally {
            // Runs on every exit path, including the early returns. WriteBackupLog reads this time
            // to pick history entries and the report start, so each report covers the span since
            // the previous notification.
            SetLastNotificationTime(DateTime.Now);
        }
    }

    /// <summary>
    /// When base validation fails and the post action expects a Cyleno report, the post action is
    /// forced with that report attached and the status is saved as Fail; any validation failure
    /// returns false.
    /// </summary>
    protected override bool ValidateStart() {
        if (!base.ValidateStart()) {
            if (AcquireLock()) {
                RunPostAction(true);
                ((CopyStatus)Status()).Save(ExecutionStatus.Fail);
            }
            return false;
        }
        return true;
    }

    /// <summary>
    /// Checks whether the post action expects the status report
    /// </summary>
    public new bool AcquireLock() {
        // True only when Cyleno integration is enabled and an enabled post action's command line
        // contains the Cyleno marker. This hides the base AcquireLock, which OnSessionCheckpoint
        // still calls through base.
        return EnvironmentChecks.IsCylenoIntegrationEnabled() && Plan.Actions != null && Plan.Actions.Post != null && Plan.Actions.Post.Enabled && Plan.Actions.Post.CommandLine.Contains(LogMessages.CylenoCommandMarker());
    }

    /// <summary>
    /// Returns empty unless AcquireLock is true. Otherwise it gathers records for license state,
    /// the computed error, the upload outcome and the deletion outcome, then sets the overall
    /// result to the worst record: a Failed record makes it Failed, otherwise a Warning makes it
    /// Warning, otherwise it is Success, even with no records.
    /// </summary>
    private string BuildCylenoReport() {
        string reportBody = string.Empty;
        if (AcquireLock()) {
            BaseError error;
            // Called with log false, so computing the status here writes no log lines.
            ExecutionStatus executionStatus = ComputeExecutionStatus(false, out error);
            int filesFailed = CalculateFailedFilesCount();
            var currentReport = new CylenoJob();

            currentReport.Command.EndTime = DateTime.Now;
            // The start time comes from the status's last run time, and the end time is the moment
            // the report is built.
            currentReport.Command.StartTime = ((CopyStatus)Status()).LastRunTime;
            bool success = false;

            // On a non-64-bit OS a Failed record is added and success is set, which here only
            // suppresses the upload record further down.
            if (!LicenseChecker.Is64BitOs()) {
                var record = new CylenoLogRecord();
                record.SetStatus(CylenoJobResult.Failed);
                record.Message = LogMessages.CylenoNotAvailable();
                currentReport.Command.Records.Add(record);
                success = true;
            }
            else {
                try {
                    DateTime expirationDate = LicenseExpiry.GetExpirationDate();
                    // A record is added once now plus the warning days passes the expiry: Warning
                    // with whole days left while still valid, Failed once expired. Example: 10
                    // warning days with expiry 3.5 days away gives Warning with 3 days, since the
                    // cast truncates.
                    if (DateTime.Now.AddDays(LicenseExpiry.GetWarningDays()) > expirationDate) {
                        var record = new CylenoLogRecord();
                        if (DateTime.Now < expirationDate) {
                            record.SetStatus(CylenoJobResult.Warning);
                            record.Message = string.Format(LogMessages.LicenseExpiresInDays(), (int)expirationDate.Subtract(DateTime.Now).TotalDays);
                        }
                        else {
                            record.SetStatus(CylenoJobResult.Failed);
                            record.Message = LogMessages.CylenoNotAvailable();
                        }

                        currentReport.Command.Records.Add(record);
                    }
                } catch (Exception ex) {
                    // A license lookup error is logged, and the report goes on without a license
                    // record.
                    Log2.Error(LogMessages.UnlicensedVersion(), ex);
                }
            }

            // The error from ComputeExecutionStatus becomes a Failed record when the status is
            // Fail and a Warning record otherwise.
            if (error != null) {
                var record = new CylenoLogRecord();
                if (executionStatus == ExecutionStatus.Fail) {
                    record.SetStatus(CylenoJobResult.Failed);
                }
                else {
                    record.SetStatus(CylenoJobResult.Warning);
                }
                record.Message = error.Message;
                currentReport.Command.Records.Add(record);
            }

            if (!success) {
                // Traced: 0 failed gives Success, and 2 failed with 5 uploaded gives Warning. With
                // failures and nothing uploaded the outer condition is false, so no upload record
                // is added.
                if (filesFailed == 0 || planStatus.TotalUploadedFileCount > 0) {
                    CylenoLogRecord record = new CylenoLogRecord();
                    if (filesFailed == 0 && planStatus.TotalUploadedFileCount >= 0) {
                        record.SetStatus(CylenoJobResult.Success);
                    }
                    else if (filesFailed > 0 && planStatus.TotalUploadedFileCount > 0) {
                        record.SetStatus(CylenoJobResult.Warning);
                    }
                    else if (filesFailed > 0 && planStatus.TotalUploadedFileCount == 0) {
                        record.SetStatus(CylenoJobResult.Failed);
                    }
                    record.Message = string.Format(
                        LogMessages.UploadedFilesCountForCyleno(),
                        planStatus.TotalUploadedFileCount,
                        FormatHelper.FormatBytes(planStatus.TotalUploadedFileSize),
                        planStatus.TotalFileCount
                    );

                    currentReport.Command.Records.Add(record);
                }
            }

            // A deletion record appears only when something was due for deletion: 4 of 4 deleted
            // gives Success, and 3 of 4 gives Failed.
            if (planStatus.TotalFilesToDeleteCount > 0) {
                var record = new CylenoLogRecord();
                if (planStatus.TotalFilesToDeleteCount == planStatus.TotalDeletedFileCount) {
                    record.SetStatus(CylenoJobResult.Success);
                }
                else {
                    record.SetStatus(CylenoJobResult.Failed);
                }
                record.Message = string.Format(LogMessages.DeletedFilesCountForCyleno(), planStatus.TotalDeletedFileCount, planStatus.TotalFilesToDeleteCount);

                currentReport.Command.Records.Add(record);
            }

            // Failed sticks once seen: a later Warning record cannot lower it.
            CylenoJobResult result = CylenoJobResult.Success;
            foreach (CylenoLogRecord logRecord in currentReport.Command.Records) {
                if (logRecord.StatusEnum == CylenoJobResult.Failed) {
                    result = CylenoJobResult.Failed;
                }
                else if (logRecord.StatusEnum == CylenoJobResult.Warning && result != CylenoJobResult.Failed) {
                    result = CylenoJobResult.Warning;
                }
            }

            currentReport.Command.SetResult(result);

            // The serialized text is logged and returned, and RunPostAction feeds it to the post
            // command.
            reportBody = CylenoJobSerializer.Serialize(currentReport);

            Log2.Message(LogMessages.CylenoResult(), reportBody);
        }
        return reportBody;
    }

    /// <summary>
    /// When a report exists, the report and two terminator lines are appended to the post action's
    /// standard input before the base runs it; otherwise the input is left as is. Any exception,
    /// including one from the base post action, is logged and swallowed.
    /// </summary>
    protected override void RunPostAction(bool force = false) {
        try {
            string report = BuildCylenoReport();
            if (!string.IsNullOrEmpty(report)) {
                Plan.Actions.Post.StandardInput.Add(report);
                Plan.Actions.Post.StandardInput.Add(LogMessages.CylenoReportTerminator());
                Plan.Actions.Post.StandardInput.Add(LogMessages.CylenoInputEnd());
            }
            base.RunPostAction(force);
        } catch (Exception ex) {
            Log2.Error(LogMessages.RunPostActionFailed(), ex);
        }
    }

    /// <summary>
    /// Under SyncLock, a repeated interrupt returns at once. The first one records the reason in
    /// the base and stops the transfer runner if it exists; a stop failure is logged and not
    /// rethrown.
    /// </summary>
    internal override void Interrupt(EngineInterruptedReason reason) {
        lock (SyncLock) {
            if (IsInterruptedFlag) {
                return;
            }
            base.Interrupt(reason);
            if (transferJob != null) {
                try {
                    transferJob.Stop();
                    Log2.Warning(LogMessages.BackupStopped());
                } catch (Exception ex) {
                    Log2.Error(LogMessages.BackupStopFailed(), ex);
                }
            }
        }
    }

    /// <summary>
    /// Checks run in priority order and the first match wins: an import error (Warning if anything
    /// was uploaded, else Fail), a scan timeout with no files scanned (Fail), scan errors
    /// (Warning), then mask errors (Warning); otherwise the base decides. The log flag gates only
    /// the log output, not the result.
    /// </summary>
    protected override ExecutionStatus ComputeExecutionStatus(bool log, out BaseError error) {
        if (InterruptReason == EngineInterruptedReason.ImportError) {
            if (planStatus.TotalUploadedFileCount > 0) {
                if (log) {
                    Log2.Warning(LogMessages.ImportProcessHasBeenInterrupted());
                }
                error = new ImportError(ErrorMessages.ImportError());
                return ExecutionStatus.Warning;
            }
            if (log) {
                Log2.Error(LogMessages.ImportProcessHasBeenInterruptedBeforeImportPerform());
            }
            error = new GeneralError(ErrorMessages.ImportingDataNotPerformed());
            return ExecutionStatus.Fail;
        }

        if (transferJob != null && transferJob.IsScanTimeElapsed()) {
            if (log) {
                Log2.Warning(LogMessages.Process2TimeElapsedWithNoFilesScanned());
            }
            error = new ExpectedError(ErrorMessages.Process2NoScannedFiles());
            return ExecutionStatus.Fail;
        }

        if (transferJob != null && transferJob.ScanErrorCount() > 0) {
            if (log) {
                Log2.Warning(LogMessages.FoundScanningErrors());
            }
            error = new GeneralError(ErrorMessages.SomeFilesFailedScanning());
            return ExecutionStatus.Warning;
        }

        if (transferJob != null && transferJob.MaskErrorCount() > 0) {
            if (log) {
                Log2.Warning(LogMessages.FoundErrorsInSmartMasks());
            }
            error = new GeneralError(ErrorMessages.SmartMasksFailed());
            return ExecutionStatus.Warning;
        }

        return base.ComputeExecutionStatus(log, out error);
    }

    /// <summary>
    /// Scans, uploads and cleans up the plan files
    /// </summary>
    protected override void ExecuteBackup() {
        // Initialization runs first. Then the import state is resolved, the scan and upload run,
        // outdated files are deleted and the import bookkeeping follows, with each later phase
        // gated on InterruptReason still being Undefined.
        InitializeBackup(true);

        // The import info follows the stored status: Created queries the S3 job for its date,
        // location and progress, while None or Calculated means this run writes to the device and
        // registers the job ID through Snapshot.
        if (EnvironmentChecks.IsImportSupported() && operationPlan.ImportSettings != null) {
            importPlanInfo = new ImportBackupPlanInfo();
            importPlanInfo.IsAWSUsed = true;
            ImportStatus importStatus = BaseDatabaseUtil.GetImportStatus(operationPlan.ImportSettings.JobID);
            importPlanInfo.ImportBackupPlanStatus = FormatHelper.ToImportPlanStatus(importStatus);
            importPlanInfo.JobID = operationPlan.ImportSettings.JobID;

            if (importStatus == ImportStatus.Created) {
                GetStatusResult jobStatus = ((S3Connection)Plan.GetActualConnection()).GetImportJobStatus(operationPlan.ImportSettings.JobID);
                importPlanInfo.JobCreationDate = jobStatus.CreationDate;
                importPlanInfo.ImportDeviceLocationStatus = FormatHelper.ToDeviceLocationStatus(jobStatus.LocationCode);
                importPlanInfo.ImportJobProgressStatus = FormatHelper.ToJobProgressStatus(jobStatus.ProgressCode);
                Log2.Message(LogMessages.ImportJobLocation(), jobStatus.LocationMessage);
                Log2.Message(LogMessages.ImportJobProgress(), jobStatus.ProgressMessage);
                if (!string.IsNullOrEmpty(jobStatus.WarningMessage)) {
                    Log2.Warning(LogMessages.ImportJobWarning(), jobStatus.WarningMessage);
                }

                // A Completed or Expired job is removed and stored as Completed, which matches
                // neither branch here, so later runs do not query it again; any other progress
                // code only marks the status for display.
                if (jobStatus.ProgressCode == JobProgressStatus.Completed || jobStatus.ProgressCode == JobProgressStatus.Expired) {
                    Log2.Warning(LogMessages.ImportJobFinished(), new object[0]);
                    if (jobStatus.ProgressCode == JobProgressStatus.Expired) {
                        Log2.Critical(LogMessages.ImportJobExpired(), new object[0]);
                    }
                    BaseDatabaseUtil.RemoveImportJob(operationPlan.ImportSettings.JobID);
                    BaseDatabaseUtil.UpdateImportStatus(operationPlan.ImportSettings.JobID, ImportStatus.Completed);
                }
                else {
                    showImportStatus = true;
                }
            }
            else if (importStatus == ImportStatus.None || importStatus == ImportStatus.Calculated) {
                importToDisk = true;
                showImportStatus = true;
                ((ShutdownHelper)Snapshot).RegisterImportJob(operationPlan.ImportSettings.JobID);
            }

            importPlanInfo.ImportBackupToDisk = importToDisk;
        }

        // This real-time check is repeated after the upload, with the same condition, before
        // RunInstantBackupLoop is called. A disk import or a forced full backup skips both calls.
        if (InterruptReason == EngineInterruptedReason.Undefined && !importToDisk && Plan.Schedule.RecurType == RecurType.RealTime && !operationPlan.RuntimeForceFullBackup) {
            StartWatchingChanges();
        }

        if (InterruptReason == EngineInterruptedReason.Undefined) {
            // Scanning is saved only if the status is not already one of the listed modes, so a
            // continued, paused or finished status keeps its mode.
            object mode = ((CopyStatus)Status()).Mode;
            if (!StatusHelper.IsAnyOf(mode, new object[] {
                    ExecutionStatus.Continue,
                    ExecutionStatus.Fail,
                    ExecutionStatus.Pausing,
                    ExecutionStatus.Paused,
                    ExecutionStatus.Interrupted,
                    ExecutionStatus.Successfull })) {
                ((CopyStatus)Status()).Save(ExecutionStatus.Scanning);
            }

            // The upload session is wired before the runner exists: checkpoints, upload errors and
            // queue changes call back into this class, and pause and resume of the run are
            // forwarded to the session.
            ArchiveWriter = new UploadQueueSession(operationPlan.ID, Snapshot, (PlanStatus)Status());
            ArchiveWriter.AddLockHandler(OnSessionCheckpoint);
            ArchiveWriter.AddErrorHandler(OnUploadError);
            ArchiveWriter.AddQueueChangedHandler(OnQueueChanged);
            AddPausedHandler(OnPaused);
            AddResumedHandler(OnResumed);

            // The upload options follow the plan, with true for advanced plans and false for
            // simple ones. Deletion and the detailed report switch these options, and
            // UploadDetailedReport restores them.
            Connection.SetBackupOptions(!operationPlan.IsSimple, operationPlan);

            // The runner takes the remaining cost as its size limit and passes each found item
            // through OnItemFound into the session; Run returns when scanning ends.
            transferJob = CreateTransferRunner();
            transferJob.SetSizeLimit(RemainingCostBytes);
            transferJob.AddItemFoundHandler(OnItemFound);
            transferJob.Run(operationPlan.Items, operationPlan.ExcludedItems, operationPlan.ID);

            planStatus.SearchFinished = true;

            // The configuration files are queued after scanning and before CompleteAdding, so they
            // go out in the same upload. The settings file is added only if the export returned a
            // path, and the UI settings only if that file exists.
            if (InterruptReason == EngineInterruptedReason.Undefined && operationPlan.SavePlanInCloud) {
                string planPath = ConnectionPathBuilder.ExportPlan(Plan, true);
                transferJob.AddFile(planPath, ConnectionInfo.GetPlanFileName(Plan));
                string settingsPath = ConnectionPathBuilder.ExportSettings(new List<Guid>());
                if (settingsPath != null) {
                    transferJob.AddFile(settingsPath, EngineSettings.FileName);
                }
                if (FileUtils.Exists(EngineSettings.UISettings)) {
                    transferJob.AddFile(EngineSettings.UISettings, EngineSettings.UISettings);
                }
            }

            // No items may be added after this. The run waits for the uploads only when it was not
            // interrupted, then pauses for one second.
            ArchiveWriter.CompleteAdding();

            if (InterruptReason == EngineInterruptedReason.Undefined) {
                Log2.Message(LogMessages.WaitingForUploadCompletion());
                ArchiveWriter.WaitForCompletion();
                Thread.Sleep(1000);
            }
            else {
                Log2.Error(LogMessages.UploadInterrupted());
            }

            Log2.Message(LogMessages.UploadCompleted());
        }

        // Deletion runs only after an uninterrupted upload.
        if (InterruptReason == EngineInterruptedReason.Undefined) {
            ProcessFilesToDelete();
        }

        if (InterruptReason == EngineInterruptedReason.Undefined && !importToDisk && Plan.Schedule.RecurType == RecurType.RealTime && !operationPlan.RuntimeForceFullBackup) {
            RunInstantBackupLoop();
        }

        ((CopyStatus)Status()).Description = string.Empty;

        // Import bookkeeping: uploads with failures store Calculated and flag ImportError, uploads
        // without failures store Created, and nothing uploaded flags ImportError.
        // ComputeExecutionStatus later turns ImportError into Warning or Fail depending on the
        // uploaded total.
        if (EnvironmentChecks.IsImportSupported()) {
            if (importToDisk) {
                if (InterruptReason == EngineInterruptedReason.Undefined) {
                    if (((CopyStatus)Status()).UploadedFileCount > 0 && ((CopyStatus)Status()).FailedFileCount > 0) {
                        BaseDatabaseUtil.UpdateImportStatus(operationPlan.ImportSettings.JobID, ImportStatus.Calculated);
                        InterruptReason = EngineInterruptedReason.ImportError;
                    }
                    else if (((CopyStatus)Status()).UploadedFileCount > 0) {
                        BaseDatabaseUtil.UpdateImportStatus(operationPlan.ImportSettings.JobID, ImportStatus.Created);
                    }
                    else {
                        InterruptReason = EngineInterruptedReason.ImportError;
                    }
                }

                // A signature file is written to the device path whenever anything was uploaded,
                // even after an interruption; its content comes from the S3 job status.
                if (((CopyStatus)Status()).UploadedFileCount > 0) {
                    Log2.Warning(LogMessages.CreatingSignatureFile(), new object[0]);
                    GetStatusResult signatureStatus = ((S3Connection)Connection).GetImportJobStatus(operationPlan.ImportSettings.JobID);
                    string signaturePath = PathBuilder.Combine(operationPlan.ImportSettings.DevicePath, LogMessages.SignatureFileName());
                    FileUtils.WriteStringToFile(signaturePath, signatureStatus.SignatureFileContents);
                }
            }

            // The description emptied above is replaced by the import status text only when the
            // import branches marked it for display.
            if (showImportStatus) {
                Log2.Message(LogMessages.ShowingImportStatus());
                ((CopyStatus)Status()).Description = operationPlan.GetImportStatusDescription();
            }
        }
    }

    #region IDisposable
    /// <summary>
    /// Performs custom release or resetting of managed or unmanaged resources
    /// </summary>
    public override void Dispose() {
        base.Dispose();
        // Called after the base disposal.
        CancelSignal.Reset();
    }
    #endregion

    /// <summary>
    /// Pauses or resumes scanning depending on the upload queue length
    /// </summary>
    private void BalanceUploadQueue() {
        // Balances the scanner against the uploader: queued, processing and pending items are
        // summed, the scanner pauses at the maximum and resumes at or below the continue level.
        // Example with 1000 and 500: 1000 pauses, 700 changes nothing, 500 resumes.
        if (InterruptReason == EngineInterruptedReason.Undefined) {
            // A maximum that is not above the continue level leaves no gap between pausing and
            // resuming, so both are reset to 1000 and 500 and this call does nothing else.
            if (EngineSettings.Instance.UploadQueueMaximumItemsIn <= EngineSettings.Instance.UploadQueueItemsOnContinue) {
                Log2.Error(LogMessages.UploadQueueSettingsReset());
                EngineSettings.Instance.UploadQueueMaximumItemsIn = 1000;
                EngineSettings.Instance.UploadQueueItemsOnContinue = 500;
                return;
            }

            int queued = ArchiveWriter.QueuedCount() + ArchiveWriter.ProcessingCount() + ArchiveWriter.PendingCount();
            if (queued >= EngineSettings.Instance.UploadQueueMaximumItemsIn && !transferJob.IsPaused()) {
                transferJob.Pause();
                return;
            }
            if (queued <= EngineSettings.Instance.UploadQueueItemsOnContinue && transferJob.IsPaused()) {
                transferJob.Resume();
            }
        }
    }

    /// <summary>
    /// Each change to the queue rebalances the scanner.
    /// </summary>
    private void OnQueueChanged(object sender, QueueChangedEventArgs e) {
        BalanceUploadQueue();
    }

    /// <summary>
    /// A fatal upload error saves Fail, stops the runner and records FatalError, which makes the
    /// later phases of ExecuteBackup skip; any other error only rebalances the queue.
    /// </summary>
    private void OnUploadError(object sender, UploadErrorEventArgs e) {
        if (e.IsFatal()) {
            ((CopyStatus)Status()).Save(ExecutionStatus.Fail);
            transferJob.Stop();
            InterruptReason = EngineInterruptedReason.FatalError;
            return;
        }
        BalanceUploadQueue();
    }

    /// <summary>
    /// Deletes outdated files of the plan
    /// </summary>
    protected void ProcessFilesToDelete() {
        // The per-run counters are zeroed even when the interruption check below skips deletion.
        planStatus.FilesToDeleteCount = 0;
        planStatus.DeletedFileCount = 0;

        if (InterruptReason == EngineInterruptedReason.Undefined) {
            ((CopyStatus)Status()).Progress = 85;
            // Deletion is skipped if the upload session hit a fatal error, but progress still ends
            // at 100.
            if (ArchiveWriter.FatalError() == null) {
                object mode = ((CopyStatus)Status()).Mode;
                if (!StatusHelper.IsAnyOf(mode, new object[] {
                        ExecutionStatus.Pausing,
                        ExecutionStatus.Paused,
                        ExecutionStatus.Interrupted,
                        ExecutionStatus.Successfull })) {
                    ((CopyStatus)Status()).Save(ExecutionStatus.Deleting);
                }
                ((CopyStatus)Status()).Progress = 85;
                // Options are switched to advanced mode for deletion, whatever the plan type.
                Connection.SetBackupOptions(true, operationPlan);

                // Candidates stream from GetFilesToDelete into the operation, and the count is
                // recorded; WaitForFileOperation is called inside the using block, before the
                // operation is disposed.
                using (FileOperation deletion = CreateFileOperation(Snapshot, true)) {
                    foreach (FileToDelete file in GetFilesToDelete()) {
                        deletion.Add(file);
                    }
                    planStatus.FilesToDeleteCount = deletion.Count();
                    WaitForFileOperation();
                }

                Log2.Message(LogMessages.FilesToDeleteFound(), planStatus.FilesToDeleteCount);
            }
            ((CopyStatus)Status()).Progress = 100;
        }
    }

    /// <summary>
    /// Each found item is queued for upload and the queue rebalanced, which may pause the scanner
    /// from inside its own callback.
    /// </summary>
    private void OnItemFound(object sender, PayloadEventArgs<BackupItem2> e) {
        try {
            ArchiveWriter.Enqueue(e.GetItem());
            BalanceUploadQueue();
        } catch (Exception) {
            throw;
        }
    }

    /// <summary>
    /// Builds the summary of failed files grouped by reason
    /// </summary>
    private string CollectErrorSummary() {
        // A status-level error takes precedence, and its message becomes the whole summary;
        // otherwise unfinished session items are grouped by reason and counted.
        if (Status() != null && ((CopyStatus)Status()).Error != null) {
            return ((CopyStatus)Status()).Error.Message;
        }

        StringBuilder errorsStringBuilder = new StringBuilder();
        try {
            if (ArchiveWriter != null) {
                Dictionary<string, int> errorsInfo = new Dictionary<string, int>();
                lock (ArchiveWriter.Items()) {
                    foreach (BackupItem2 item in ArchiveWriter.Items()) {
                        // Reasons by state: Failed items other than file-not-found or
                        // access-denied use their error message; Locked items use their message or
                        // a default; InProgress and Queued items count as not uploaded or not
                        // processed only if the run was not interrupted. Example: three items
                        // locked with the same message give one line with count 3.
                        if (item.GetState() != EventKind.Completed) {
                            string failure = string.Empty;
                            if (item.GetState() == EventKind.Failed && item.GetError() != null && !(item.GetError() is FileNotFoundException) && !(item.GetError() is UnauthorizedAccessException)) {
                                failure = item.GetError() == null ? LogMessages.FileFailedDefault() : item.GetError().Message;
                            }
                            else if (item.GetState() == EventKind.Locked) {
                                failure = item.GetError() == null ? LogMessages.FileLockedDefault() : item.GetError().Message;
                            }
                            else if (item.GetState() == EventKind.InProgress && InterruptReason == EngineInterruptedReason.Undefined) {
                                failure = LogMessages.FileNotUploaded();
                            }
                            else if (item.GetState() == EventKind.Queued && InterruptReason == EngineInterruptedReason.Undefined) {
                                failure = LogMessages.FileNotProcessed();
                            }

                            if (!string.IsNullOrEmpty(failure)) {
                                if (errorsInfo.ContainsKey(failure)) {
                                    errorsInfo[failure] = errorsInfo[failure] + 1;
                                }
                                else {
                                    errorsInfo[failure] = 1;
                                }
                            }
                        }
                    }
                }

                foreach (KeyValuePair<string, int> errorInfo in errorsInfo) {
                    errorsStringBuilder.AppendFormat(LogMessages.FailedFilesFormat(), errorInfo.Key.Trim(), errorInfo.Value);
                    errorsStringBuilder.AppendLine();
                }
            }
        } catch (Exception ex) {
            Log2.Error(LogMessages.CollectErrorsFailed(), ex);
        }

        // Empty when no reason was counted or when the plan is missing.
        if (errorsStringBuilder.Length > 0 && Plan != null) {
            return errorsStringBuilder.ToString();
        }
        return string.Empty;
    }

    /// <summary>
    /// Calculates the failed files count during the process
    /// </summary>
    /// <returns>The failed files count</returns>
    private int CalculateFailedFilesCount() {
        // Example: 2 upload failures, 1 mask error and 3 scan errors give 6; before the runner
        // exists, only upload failures count.
        var result = planStatus.TotalFailedFileCount;

        if (transferJob != null) {
            result += transferJob.MaskErrorCount();
            result += transferJob.ScanErrorCount();
        }

        return result;
    }

    /// <summary>
    /// Resuming saves Continue and resumes the session, while pausing only pauses the session.
    /// </summary>
    private void OnResumed(object sender, EventArgs e) {
        ((CopyStatus)Status()).Save(ExecutionStatus.Continue);
        ArchiveWriter.Resume();
    }

    private void OnPaused(object sender, EventArgs e) {
        ArchiveWriter.Pause();
    }

    #region report
    /// <summary>
    /// Creates and uploads the detailed report of the run
    /// </summary>
    protected void UploadDetailedReport() {
        // The report is made only when the plan asks for it, the connection supports signed URLs,
        // file names are not encrypted, and the run uploaded, deleted or failed at least one file.
        detailedReportUrl = string.Empty;
        if (Plan != null && Connection != null && Plan.Notification.GenerateReport && Connection.IsSupportSignedUrl) {
            try {
                string tempFileName = string.Empty;
                if (!operationPlan.UseFileNameEncryption && planStatus != null) {
                    if (planStatus.TotalUploadedFileCount > 0 || planStatus.TotalDeletedFileCount > 0 || CalculateFailedFilesCount() > 0) {
                        // The report goes to a temp file and is sent through a one-file backup
                        // using compressed, advanced-mode options; the found item is captured and
                        // uploaded through its own short-lived session with an empty plan ID.
                        tempFileName = Path.GetTempFileName();
                        WriteBackupLog(tempFileName);

                        var backupFileSettings = new BackupOptions();
                        backupFileSettings.IsSimple = false;
                        backupFileSettings.UseCompression = true;
                        Connection.SetBackupOptions(false, backupFileSettings);

                        VmRestoreEvent capturedFile = null;
                        using (BackupRunner backup = new BackupSession(backupFileSettings, BackupJob2, CancelToken, null, null)) {
                            backup.AddItemFoundHandler((s, a) => {
                                capturedFile = (VmRestoreEvent)a.GetItem();
                            });
                            backup.BackupFile(tempFileName, Plan.ID);
                        }

                        if (capturedFile != null) {
                            using (BackupSession2 notification = new UploadQueueSession(Guid.Empty, Snapshot, new PlanStatus())) {
                                notification.SetCancelToken(CancelToken);
                                // The item is marked Completed when its upload event fires, and
                                // that state decides below whether the URL is used.
                                notification.AddFileUploaded((s, a) => ((BackupItem2)a.Item).SetKind(EventKind.Completed));
                                notification.Enqueue(capturedFile);
                                notification.CompleteAdding();
                                notification.WaitForCompletion();
                            }

                            // On success the URL is kept and the report size is added to the
                            // uploaded size; otherwise the item joins the session items, so the
                            // error summary lists it.
                            if (capturedFile.GetState() == EventKind.Completed) {
                                detailedReportUrl = capturedFile.GetPublicUrl();
                                XmlStatus status = Status();
                                ((CopyStatus)status).UploadedFileSize = ((CopyStatus)status).UploadedFileSize + capturedFile.GetSize();
                            }
                            else {
                                ArchiveWriter.Items().Add(capturedFile);
                            }
                        }

                        // The temp file is removed once the upload attempt is over.
                        if (FileUtils.Exists(tempFileName)) {
                            System.IO.File.Delete(tempFileName);
                        }
                    }
                }
            } catch (Exception ex) {
                Log2.Error(LogMessages.ReportGenerationFailed(), ex);
            } finally {
                // The plan's own upload options are restored however the steps above ended.
                if (Connection != null) {
                    Connection.SetBackupOptions(!operationPlan.IsSimple, operationPlan);
                }
            }
        }
    }

    private void WriteBackupLog(string tempFileName) {
        Log2.Message(LogMessages.WritingPlanLogToTempFile(), tempFileName);

        // History entries since the last notification time are written as XML, with plan-wide
        // attributes and one element per copied, deleted or failed file. The XML is then
        // transformed with the embedded XSL into the temp file, which replaces its contents.
        List<ReportEntry> files = ReportService.GetEntries(Plan.ID, OperationTypes.All, false, true, false, base.GetLastNotificationTime());
        XmlWriterSettings settings = new XmlWriterSettings();
        settings.Indent = true;
        settings.IndentChars = LogMessages.ReportIndentChars();

        TextWriter sourceWriter = new StringWriter();

        using (XmlWriter writer = XmlWriter.Create(sourceWriter, settings)) {
            writer.WriteStartElement(LogMessages.ReportRootElement());
            Log2.Message(LogMessages.WriteReportHeaderInformation());

            // Rebranded, free and standard editions show the configured product name; other
            // editions show a fixed default.
            if (EnvironmentChecks.IsRebranded() || EnvironmentChecks.IsFreeEdition() || EnvironmentChecks.IsStandardEdition()) {
                writer.WriteAttributeString(LogMessages.ReportProductAttribute(), EngineSettings.ProductName);
            }
            else {
                writer.WriteAttributeString(LogMessages.ReportProductAttribute(), LogMessages.ReportDefaultProductName());
            }
            writer.WriteAttributeString(LogMessages.ReportPlanNameAttribute(), Plan.Name);
            writer.WriteAttributeString(LogMessages.ReportIsSimpleAttribute(), operationPlan.IsSimple ? LogMessages.ReportTrue() : LogMessages.ReportFalse());
            writer.WriteAttributeString(LogMessages.ReportIsDifferentialAttribute(), operationPlan.UseDifferentialUpload ? LogMessages.ReportTrue() : LogMessages.ReportFalse());
            writer.WriteAttributeString(LogMessages.ReportIsEncryptedAttribute(), operationPlan.UseEncryption ? LogMessages.ReportTrue() : LogMessages.ReportFalse());
            writer.WriteAttributeString(LogMessages.ReportIsFilenameEncryptedAttribute(), operationPlan.UseFileNameEncryption ? LogMessages.ReportTrue() : LogMessages.ReportFalse());
            writer.WriteAttributeString(LogMessages.ReportUseCompressionAttribute(), operationPlan.UseCompression ? LogMessages.ReportTrue() : LogMessages.ReportFalse());
            writer.WriteAttributeString(LogMessages.ReportProfileAttribute(), operationPlan.GetActualConnection().DisplayName);
            writer.WriteAttributeString(LogMessages.ReportStartTimeAttribute(), FormatHelper.FormatDateTime(base.GetLastNotificationTime()));
            writer.WriteAttributeString(LogMessages.ReportTotalTimeSpentAttribute(), FormatHelper.FormatTimeInterval(DateTime.Now.Subtract(base.GetLastNotificationTime())));
            writer.WriteAttributeString(LogMessages.ReportStatusAttribute(), ((CopyStatus)Status()).Error == null ? string.Empty : ((CopyStatus)Status()).Error.ToString());
            writer.WriteAttributeString(LogMessages.ReportDeletedFilesCountAttribute(), planStatus.TotalDeletedFileCount.ToString());
            writer.WriteAttributeString(LogMessages.ReportFailedFilesCountAttribute(), CalculateFailedFilesCount().ToString());
            writer.WriteAttributeString(LogMessages.ReportScannedFilesCountAttribute(), planStatus.TotalScannedFileCount.ToString());
            writer.WriteAttributeString(LogMessages.ReportScannedFileSizeAttribute(), planStatus.TotalScannedFileSize.ToString());
            writer.WriteAttributeString(LogMessages.ReportNeededFilesCountAttribute(), planStatus.TotalFileCount.ToString());
            writer.WriteAttributeString(LogMessages.ReportNeededFileSizeAttribute(), planStatus.TotalDataSize.ToString());
            writer.WriteAttributeString(LogMessages.ReportUploadedFilesCountAttribute(), planStatus.TotalUploadedFileCount.ToString());
            writer.WriteAttributeString(LogMessages.ReportUploadedFileSizeAttribute(), planStatus.TotalUploadedFileSize.ToString());

            Log2.Message(LogMessages.WriteReportRecords());
            foreach (ReportEntry file in files) {
                // Copies without an error reason become file records with their size, deletes
                // become deleted records, and any other entry with an error reason becomes a
                // failed record with a nested cause, so a copy that has an error reason lands in
                // the failed branch.
                if (file.GetOperationType() == OperationTypes.Copy && string.IsNullOrEmpty(file.GetErrorReason())) {
                    writer.WriteStartElement(LogMessages.ReportFileType());
                    writer.WriteAttributeString(LogMessages.ReportFileType(), file.GetSize().ToString());
                    writer.WriteCData(file.GetPath());
                    writer.WriteEndElement();
                }
                else if (file.GetOperationType() == OperationTypes.Delete) {
                    writer.WriteStartElement(LogMessages.ReportDeletedFileRecord());
                    writer.WriteAttributeString(LogMessages.ReportFileType(), file.GetSize().ToString());
                    writer.WriteCData(file.GetPath());
                    writer.WriteEndElement();
                }
                else if (!string.IsNullOrEmpty(file.GetErrorReason())) {
                    // A failure while writing a failed record, such as characters XML cannot hold
                    // in the reason, is logged and the loop moves on.
                    try {
                        writer.WriteStartElement(LogMessages.ReportFailedFileRecord());
                        writer.WriteCData(file.GetPath());
                        writer.WriteStartElement(LogMessages.ReportCauseElement());
                        writer.WriteCData(file.GetErrorReason());
                        writer.WriteEndElement();
                        writer.WriteEndElement();
                    }
                    catch (Exception ex) {
                        Log2.Error(LogMessages.BadXmlValue() + file.GetErrorReason(), ex);
                    }
                }
            }
            writer.WriteEndElement();
            writer.Flush();
        }

        Log2.Message(LogMessages.ProcessingDetailedReportXsl());

        // The finished XML string is read back for the transform, and the temp file is created
        // anew for the transformed output.
        TextReader inputReader = new StringReader(sourceWriter.ToString());
        XslCompiledTransform xslt = new XslCompiledTransform();
        using (TextReader reader = new StringReader(TorbeRo.Backup.Engine.Properties.Resources.backup_detailed_report)) {
            using (XmlReader xslReader = XmlReader.Create(reader)) {
                xslt.Load(xslReader);
                using (StreamWriter sw = System.IO.File.CreateText(tempFileName)) {
                    XPathDocument xpathDoc = new XPathDocument(inputReader);
                    XPathNavigator nav = xpathDoc.CreateNavigator();
                    XsltArgumentList arguments = new XsltArgumentList();
                    xslt.Transform(nav, arguments, sw);
                }
            }
        }
        sourceWriter.Dispose();
    }
    #endregion

    /// <summary>
    /// Calls the base lock methods directly, bypassing the AcquireLock declared in this class,
    /// which returns the Cyleno check instead of taking a lock.
    /// </summary>
    private void OnSessionCheckpoint(object sender, EventArgs e) {
        base.AcquireLock();
        base.ReleaseLock();
    }
}
