/*
 * Executes a restore plan and then reports its outcome. ExecuteBackup opens a backup history,
 * either through the standard initialization or rooted at RestoreSourcePrefix. It then fills
 * Session from one of three sources: failed restore entries, a system image version at
 * PointInTime, or the plan's listed items and versions. After applying the plan's restore options,
 * it starts the restore unless the run was interrupted. OnCompleted then sends an e-mail or file
 * notification and an optional Windows event log report built from Status4's totals, and always
 * records the notification time.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using TorbeRo.Backup.BackupService;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Cloud;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.PlanHistory;
using TorbeRo.Backup.Engine.Properties;
using TorbeRo.Backup.Engine.Status;
using TorbeRo.Backup.Engine.Utils;
using TorbeRo.Backup.Engine.Utils.Report;
using TorbeRo.Backup.Engine.WebService;
using TorbeRo.Backup.Engine.WindowsServer;
using BackupConnection = CloudHistoryDatabase;
using BackupEngine = CloudHistoryDatabase;
using ReportEntry = BackupHistoryEntry;
using ReportService = HistoryQueue;
using IFileItem = BackupItem;
using ParentFolder = BackupVersionList;
using RemoteFile = StoredVersion;
using SystemImageCatalog = SystemImageBackupCatalog;
using SystemImageVersion = SystemImageBackupEntry;
using BackupNotification = NotificationReporter;

internal class RestorePlanWorker : RestoreExecutionBase {
    /// <summary>
    /// Hides the base member with the concrete RestorePlan type, so restore-specific settings are
    /// read without casts.
    /// </summary>
    private new readonly TorbeRo.Backup.Engine.Plan.RestorePlan RestorePlan;

    /// <summary>
    /// Creates a new status for the plan ID and saves it as Running at once, before ExecuteBackup
    /// begins.
    /// </summary>
    public RestorePlanWorker(RestorePlan plan) : base(plan) {
        RestorePlan = plan;
        Status4 = new PlanStatus(plan.ID);
        Status4.SetEngineMode();
        SetStatus(Status4);
        ((CopyStatus) ((BackupPlanRunner2)this).Status).Save(ExecutionStatus.Running);
    }

    protected override void ExecuteBackup() {
        // Without a prefix, the standard initialization builds the history. With a prefix, the
        // plan's connection gets the prefix as its backup path, and a history object is built over
        // it. That object includes the config, Exchange, database, system image and VM folders but
        // leaves out the data folder.
        if (string.IsNullOrEmpty(RestorePlan.RestoreSourcePrefix)) {
            InitializeBackup(false);
        } else {
            BaseConnection connection = Plan.GetActualConnection();
            connection.BackupPath = RestorePlan.RestoreSourcePrefix;
            BackupJob2 = new BackupConnection(connection, false, true);
            BackupJob2.IsConfigFolderIncluded(true);
            BackupJob2.IsExchangeFolderIncluded(true);
            BackupJob2.IsDatabaseFolderIncluded(true);
            BackupJob2.IsSystemImageFolderIncluded(true);
            BackupJob2.IsVmFolderIncluded(true);
            BackupJob2.IsDataFolderIncluded(false);
        }

        // Clears any earlier description and re-saves Running, but only when nothing has
        // interrupted the run so far.
        if (InterruptReason == EngineInterruptedReason.Ok) {
            ((CopyStatus) ((BackupPlanRunner2)this).Status).Description = string.Empty;
            ((CopyStatus) ((BackupPlanRunner2)this).Status).Save(ExecutionStatus.Running);
        }

        if (InterruptReason == EngineInterruptedReason.Ok) {
            // Retrieval limits are set on the connection before any file lookup below.
            Connection.SetRestoreOptions(RestorePlan.LimitRestore, RestorePlan.PeakRetrievalRateLimit);
            try {
                Status();
                List<ReportEntry> failedEntries;
                // Restart mode reloads this plan's failed restore entries from history, with
                // DateTime.MinValue as the time bound, and retries each of them.
                if (IsMarked2()) {
                    failedEntries = ReportService.A(Plan.ID, OperationTypes.Restore, true, false, true, DateTime.MinValue);
                    List<IFileItem> filesToRestore = new List<IFileItem>();
                    foreach (ReportEntry entry in failedEntries) {
                        ParentFolder folder = BackupJob2.FindFileByPath(entry.c());
                        // A path that is no longer on storage is recorded as a new restore history
                        // entry with size 0 and strErrorFileDoesNotExistOnStorage; the rest of the
                        // list is still processed.
                        if (folder == null) {
                            ReportService.A(new ReportEntry(((BackupEngine) BackupJob2).a(), Resources.strErrorFileDoesNotExistOnStorage,
                                OperationTypes.Restore,
                                entry.c(), 0L, Plan.ID, DateTime.Now, 0));
                        } else {
                            // The version is chosen by the entry's EndTime. When none comes back,
                            // the entry is skipped without any record.
                            StoredVersion file = folder.FindVersionOrLatest(entry.EndTime);
                            if (file != null) {
                                filesToRestore.Add(file);
                            }
                        }
                    }

                    Session.A(filesToRestore);
                } else if (RestorePlan.RestorePlanType == RestorePlanType.RestoreFileSystem ||
                           RestorePlan.RestorePlanType == RestorePlanType.RestoreFileSystemHyperV) {
                    // File-system restore from a system image. Only the system image folder is
                    // selected, and the catalog is searched for the matching kind at PointInTime
                    // converted to UTC. For example, a RestoreFileSystemHyperV plan looks for
                    // HyperVVm instead of Full.
                    RestoreSelection imageSelection = new RestoreSelection(BackupJob2);
                    imageSelection.GetPaths().Add(HistoryPathHelper.SystemImageFolderName);
                    SystemImageCatalog catalog = SystemImageCatalog.A(((BackupEngine) BackupJob2).a(), ((BackupEngine) BackupJob2).A());
                    SystemImageBackupKinds imageKind = SystemImageBackupKinds.Full;
                    if (RestorePlan.RestorePlanType == RestorePlanType.RestoreFileSystemHyperV) {
                        imageKind = SystemImageBackupKinds.HyperVVm;
                    }

                    SystemImageVersion imageVersion = catalog.A(imageKind, RestorePlan.PointInTime.ToUniversalTime());
                    // Finding no image at that time aborts the restore. The finally block still
                    // disposes Session before the exception leaves this method.
                    if (imageVersion == null)
                        throw new Exception(Localization.LogMessages.cD());

                    Session.a(imageVersion.B());
                    Session.AddSelection(imageSelection);
                } else {
                    // Default mode needs at least one item or one version. When both lists are
                    // filled, both selections are added to the same session.
                    if (RestorePlan.Items.Count == 0 && RestorePlan.Versions.Count == 0)
                        throw new Exception(Localization.LogMessages.cd());

                    if (RestorePlan.Items.Count > 0) {
                        // Every plan item path goes into a single selection as given, without any
                        // lookup.
                        RestoreSelection itemSelection = new RestoreSelection(BackupJob2);
                        foreach (PlanItem item in RestorePlan.Items) {
                            itemSelection.GetPaths().Add(item.Path);
                        }

                        Session.AddSelection(itemSelection);
                    }

                    if (RestorePlan.Versions.Count > 0) {
                        List<RemoteFile> versionFiles = new List<RemoteFile>();
                        foreach (VersionInfo version in RestorePlan.Versions) {
                            // Versions carry local paths, so each is mapped to its history path
                            // first. Unlike the restart branch, only the version at exactly
                            // ModifyDate is taken, and a miss at that date is skipped without a
                            // record.
                            ParentFolder versionFolder = BackupJob2.FindFileByPath(HistoryPathHelper.GetHistoryPathFromLocal(version.Path, null, null));
                            if (versionFolder == null) {
                                ReportService.A(new ReportEntry(((BackupEngine) BackupJob2).a(), Resources.strErrorFileDoesNotExistOnStorage,
                                    OperationTypes.Restore,
                                    version.Path, 0L, Plan.ID, DateTime.Now, 0));
                            } else {
                                StoredVersion versionFile = versionFolder.FindVersionAt(version.ModifyDate);
                                if (versionFile != null) {
                                    versionFiles.Add(versionFile);
                                }
                            }
                        }

                        Session.A(versionFiles);
                    }
                }

                // These options apply to whichever selection the branches above built.
                Session.A(RestorePlan.Destination);
                Session.a(RestorePlan.RenameExistingFilesBeforeOverride);
                Session.b(RestorePlan.OnlyNewFiles);
                Session.B(RestorePlan.RestoreToOriginalLocation);
                Session.A(RestorePlan.PointInTime);
                Session.A(RestorePlan.SkipExistingFiles);

                // The restore itself starts only if no interrupt arrived while the selection was
                // being built.
                if (InterruptReason == EngineInterruptedReason.Ok) {
                    Session.i();
                }
            } finally {
                // Session is disposed on every exit from the block, including the exceptions
                // thrown above.
                if (Session != null)
                    Session.Dispose();
            }
        }
    }

    /// <summary>
    /// Never lets an exception out. Each reporting step has its own catch that logs a warning, and
    /// a missing plan, status or connection ends the method early.
    /// </summary>
    protected override void OnCompleted() {
        Log2.Info((object) Localization.LogMessages.af());
        // Captured once so both notification paths get the same text. It is an empty string when
        // there is no status or no error.
        string errorMessage = ((BackupPlanRunner2)this).Status != null && ((CopyStatus) ((BackupPlanRunner2)this).Status).Error != null
            ? ((CopyStatus) ((BackupPlanRunner2)this).Status).Error.Message
            : string.Empty;
        try {
            try {
                if (Plan == null || ((BackupPlanRunner2)this).Status == null)
                    return;

                // Both counters are fixed at -1 here and are reported without change.
                int deletedFileCount = -1;
                if (Connection == null)
                    return;

                GetStorageProvider(Connection);
                long diffDataSize = -1L;
                if (ShouldSendNotification()) {
                    try {
                        Log2.Info((object) Localization.LogMessages.aG());
                        // SMTP mail is sent only when the environment check passes and SMTP is
                        // enabled in settings. Otherwise the same Status4 totals go into a
                        // BackupNotificationFiles object sent through Notifications.
                        if (EnvironmentChecks.CanSendSmtpNotification() && EngineSettings.Instance.NotificationSettings.UseSMTPServer) {
                            BackupNotification mailNotification = BuildNotification(errorMessage, false);
                            mailNotification.A(Status4.TotalUploadedFileCount, Status4.TotalFailedFileCount,
                                Status4.TotalScannedFileCount, Status4.TotalFileCount, Status4.TotalUploadedFileSize,
                                Status4.TotalDataSize, Status4.TotalScannedFileSize, deletedFileCount, 0, diffDataSize,
                                false, false, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, null);
                        } else {
                            BackupNotificationFiles filesNotification = new BackupNotificationFiles();
                            FillNotification(filesNotification, errorMessage, false);
                            filesNotification.FilesCopied = Status4.TotalUploadedFileCount;
                            filesNotification.FilesFailed = Status4.TotalFailedFileCount;
                            filesNotification.FilesScanned = Status4.TotalScannedFileCount;
                            filesNotification.FilesToBackup = Status4.TotalFileCount;
                            filesNotification.DataCopied = Status4.TotalUploadedFileSize;
                            filesNotification.DataToBackup = Status4.TotalDataSize;
                            filesNotification.DataScanned = Status4.TotalScannedFileSize;
                            // Fields not taken from Status4 get fixed values: -1 for the
                            // differential size, 0 days left, and null for the report URL and
                            // import info.
                            filesNotification.DiffDataToBackup = -1L;
                            filesNotification.DetailedReportUrl = null;
                            filesNotification.DaysLeftToDelete = 0;
                            filesNotification.ImportBackupPlanInfo = null;
                            Notifications.BackupFilesNotification(filesNotification);
                        }
                    } catch (Exception notificationError) {
                        Log2.Warn((object) Localization.LogMessages.ag(), notificationError);
                    }
                }

                try {
                    if (Plan.WindowsEventLogNotification != null && Plan.WindowsEventLogNotification.SendNotification) {
                        Log2.Info((object) Localization.LogMessages.aH());
                        // Writes when OnlyOnFailure is off, or when it is on and the status is
                        // Failed. For example, OnlyOnFailure on with a non-failed status writes
                        // nothing.
                        if (Plan.WindowsEventLogNotification.OnlyOnFailure && GetBackupStatus() == BackupStatuses.Failed ||
                            !Plan.WindowsEventLogNotification.OnlyOnFailure) {
                            StringBuilder report = new StringBuilder();
                            report.Append(Localization.LogMessages.ah());
                            report.Append(EngineSettings.ProductName);
                            report.Append(Environment.NewLine);
                            report.Append(Localization.LogMessages.aI());
                            report.Append(EngineSettings.GetEngineVersion());
                            report.Append(Environment.NewLine);
                            report.Append(Localization.LogMessages.ai());
                            report.Append(Plan.Name);
                            report.Append(Environment.NewLine);
                            report.Append(Localization.LogMessages.aJ());
                            report.Append(Plan.GetActualConnection().BackupPath);
                            report.Append(Environment.NewLine);
                            report.Append(Localization.LogMessages.aj());
                            report.Append(Plan.GetActualConnection().Bucket);
                            report.Append(Environment.NewLine);
                            report.Append(Environment.NewLine);
                            report.Append(Localization.LogMessages.aK());
                            report.Append(BackupConvert.FormatDuration(((CopyStatus) ((BackupPlanRunner2)this).Status).ElapsedTime));
                            report.Append(Environment.NewLine);
                            // The user name and e-mail lines appear only when they are set in the
                            // notification settings.
                            if (!string.IsNullOrEmpty(EngineSettings.Instance.NotificationSettings.UserName)) {
                                report.Append(Localization.LogMessages.ak());
                                report.Append(EngineSettings.Instance.NotificationSettings.UserName);
                                report.Append(Environment.NewLine);
                            }

                            if (!string.IsNullOrEmpty(EngineSettings.Instance.NotificationSettings.Email)) {
                                report.Append(Localization.LogMessages.aL());
                                report.Append(EngineSettings.Instance.NotificationSettings.Email);
                                report.Append(Environment.NewLine);
                            }

                            report.Append(Environment.NewLine);
                            report.Append(Localization.LogMessages.cE());
                            report.Append(Status4.TotalFileCount);
                            report.Append(Environment.NewLine);
                            report.Append(Localization.LogMessages.ce());
                            report.Append(Status4.TotalUploadedFileCount);
                            report.Append(Environment.NewLine);
                            report.Append(Localization.LogMessages.aN());
                            report.Append(Status4.TotalFailedFileCount);
                            report.Append(Environment.NewLine);
                            report.Append(Environment.NewLine);
                            report.Append(Localization.LogMessages.cF());
                            report.Append(Status4.TotalDataSize);
                            report.Append(Environment.NewLine);
                            report.Append(Localization.LogMessages.cf());
                            report.Append(Status4.TotalUploadedFileSize);
                            report.Append(Environment.NewLine);
                            report.Append(Localization.LogMessages.ap());
                            report.Append((object) GetBackupStatus());
                            report.Append(Environment.NewLine);
                            report.Append(Environment.NewLine);
                            // Pre and post actions are listed only when they are enabled and were
                            // executed. Each shows its command line and one of two outcome texts
                            // picked by its Failed flag. An extra blank line follows only if at
                            // least one action was listed.
                            if (Plan.Actions != null) {
                                bool actionsReported = false;
                                if (Plan.Actions.Pre != null && Plan.Actions.Pre.Enabled && Plan.Actions.Pre.Executed) {
                                    report.AppendFormat(Localization.LogMessages.aq(), (object) Plan.Actions.Pre.CommandLine);
                                    report.Append(Environment.NewLine);
                                    report.AppendFormat(Localization.LogMessages.aR(),
                                        (object) (Plan.Actions.Pre.Failed ? Localization.LogMessages.aS() : Localization.LogMessages.ar()));
                                    report.Append(Environment.NewLine);
                                    actionsReported = true;
                                }

                                if (Plan.Actions.Post != null && Plan.Actions.Post.Enabled && Plan.Actions.Post.Executed) {
                                    report.AppendFormat(Localization.LogMessages.@as(), (object) Plan.Actions.Post.CommandLine);
                                    report.Append(Environment.NewLine);
                                    report.AppendFormat(Localization.LogMessages.aT(),
                                        (object) (Plan.Actions.Post.Failed ? Localization.LogMessages.aS() : Localization.LogMessages.ar()));
                                    report.Append(Environment.NewLine);
                                    actionsReported = true;
                                }

                                if (actionsReported) {
                                    report.Append(Environment.NewLine);
                                }
                            }

                            Log2.Info((object) Localization.LogMessages.at());
                            try {
                                // The entry type comes from the same backup status shown in the
                                // report text.
                                EventLog.WriteEntry(EngineSettings.ProductName, report.ToString(), ToEventLogType(GetBackupStatus()));
                            } catch (Exception writeError) {
                                // These three exception types are logged at info and the report is
                                // dropped. Any other type is rethrown to the warning catch below.
                                if (writeError is ArgumentException || writeError is InvalidOperationException ||
                                    writeError is Win32Exception) {
                                    Log2.Info((object) Localization.LogMessages.aU(), writeError);
                                } else {
                                    throw;
                                }
                            }

                            Log2.Info((object) Localization.LogMessages.cG());
                        }
                    }
                } catch (Exception eventLogError) {
                    Log2.Warn((object) Localization.LogMessages.aV(), eventLogError);
                }
            } catch (Exception completionError) {
                Log2.Warn((object) Localization.LogMessages.av(), completionError);
            }
        } finally {
            // Runs even after the early returns, so the time is recorded whether or not anything
            // was sent.
            SetLastNotificationTime(DateTime.Now);
        }
    }
}
