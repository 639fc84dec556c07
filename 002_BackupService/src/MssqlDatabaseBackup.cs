/*
 * Backs up the databases of one SQL Server instance to local files, registers each file for
 * upload, and then uploads plan settings, applies retention and reports the run. ExecuteBackup
 * drives the run: it picks the databases, works out for each whether a full backup is needed,
 * handles files that earlier runs left in progress, writes the new backup file and records it
 * through CheckSizeLimit. The nested ErrorCounter sorts failed items by exception type, and
 * ComputeExecutionStatus reads those counts together with the runner's own failure fields to
 * choose the final status. OnCompleted then turns the archive's pending items into a per-database
 * report for notifications and can also write a Windows event log entry. The shared cancellation
 * controller lets Interrupt stop a native backup that is already running.
 */
extern alias Engine;
using System;
using LogMessages = Localization.LogMessages;
using BackupEngine = CloudHistoryDatabase;
using BackupRunner = Engine::BackupJob;
using FileOperation = TransferQueue;
using StoredFile = BackupVersion;
using FormatHelper = BackupConvert;
using DurationFormatter = BackupConvert;
using ReportService = HistoryQueue;
using ReportEntry = BackupHistoryEntry;
using BackupHistoryArchive = FileListCollector;
using BackupOptions = BackupSettings;
using RestoreSession = BackupTree;
using InstanceBackups = ServerNode;
using DatabaseBackups = DatabaseNode;
using BackupSet = DateNode;
using IFileItem = BackupItem;
using NameBuilder = PathBuilder;
using DatabaseBackupEvent = BackupFileItem;
using VmRestoreEvent = BackupFile2;
using BackupDataFile = LocalFile;
using ConnectionPathBuilder = SettingsExporter;
using RetentionCleaner = RetentionManager;
using DatabaseInfo = SqlDatabaseResult;
using BackupNotification = NotificationReporter;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using TorbeRo.Backup.BackupService;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.PlanHistory;
using TorbeRo.Backup.Engine.Properties;
using TorbeRo.Backup.Engine.Status;
using TorbeRo.Backup.Engine.Status.Error;
using TorbeRo.Backup.Engine.Utils;
using TorbeRo.Backup.Engine.Utils.Report;
using TorbeRo.Backup.Engine.WebService;
using TorbeRo.Backup.MSSQL;
using TorbeRo.Backup.MSSQL.Server;
using TorbeRo.Backup.MSSQL.Exceptions;
using TorbeRo.Base;
using TorbeRo.Base.StreamImpl;
using TorbeRo.Backup.VM;
using TorbeRo.Client;

internal class MssqlDatabaseBackup : BackupPlanRunner
{
    #region Status
    /// <summary>
    /// Counts failed items by exception type: invalid database state, invalid recovery model and
    /// missed backups each get their own counter. Any other failure goes to the base counter.
    /// </summary>
    private class ErrorCounter : global::ErrorCounter
    {
        #region Properties
        /// <summary>
        /// Failures that carry InvalidDatabaseStateException; GetExceptionCounts returns this
        /// value.
        /// </summary>
        private int invalidDatabaseStateCount;
        /// <summary>
        /// Failures that carry InvalidRecoveryModelException; GetErrorCount returns this value.
        /// </summary>
        private int invalidRecoveryModelCount;
        /// <summary>
        /// Failures that carry MissedBackupException; GetAccessDenied returns this value.
        /// </summary>
        private int missedBackupCount;

        /// <summary>
        /// Declared new, so it hides the base member; callers reach it only through a reference
        /// typed as this nested class, as ComputeExecutionStatus does after its cast.
        /// </summary>
        public new int GetExceptionCounts()
        {
            return invalidDatabaseStateCount;
        }

        private void SetExceptionCounts(int count)
        {
            invalidDatabaseStateCount = count;
        }

        /// <summary>
        /// Hides the base member in the same way; it returns the invalid recovery model count, not
        /// a general error total.
        /// </summary>
        public new int GetErrorCount()
        {
            return invalidRecoveryModelCount;
        }

        private void SetErrorCount(int count)
        {
            invalidRecoveryModelCount = count;
        }

        /// <summary>
        /// Hides the base member; it returns the missed backup count.
        /// </summary>
        public new int GetAccessDenied()
        {
            return missedBackupCount;
        }

        private void SetAccessDenied(int count)
        {
            missedBackupCount = count;
        }

        #endregion
        #region Public
        /// <summary>
        /// Only items whose event kind is Failed and that carry an exception are sorted. The first
        /// matching exception type adds one to its own counter and the item is not passed to the
        /// base. For example, a failed item with MissedBackupException raises missedBackupCount
        /// from 0 to 1, and the base never sees it. Items of every other kind or exception go to
        /// base.RecordError unchanged.
        /// </summary>
        public override void RecordError(BackupItem2 item, EngineInterruptedReason reason)
        {
            if (item.GetEventKind() == EventKind.Failed && item.GetException() != null)
            {
                if (item.GetException() != null && item.GetException() is InvalidDatabaseStateException)
                {
                    SetExceptionCounts(invalidDatabaseStateCount + 1);
                }
                else if (item.GetException() != null && item.GetException() is InvalidRecoveryModelException)
                {
                    SetErrorCount(invalidRecoveryModelCount + 1);
                }
                else if (item.GetException() is MissedBackupException)
                {
                    SetAccessDenied(missedBackupCount + 1);
                }
                else
                {
                    base.RecordError(item, reason);
                }
            }
            else
            {
                base.RecordError(item, reason);
            }
        }

        #endregion
    }

    #endregion
    #region Members
    #region Fields
    /// <summary>
    /// The plan being run; its instance, selection, authentication, compression, verify and
    /// retention settings drive every step of ExecuteBackup.
    /// </summary>
    private readonly BackupDatabasePlan databasePlan;
    /// <summary>
    /// Status object for this plan, created in the constructor; its uploaded, deleted and failed
    /// totals feed the run log, the notification and the event log message.
    /// </summary>
    private readonly PlanStatus planStatus;
    /// <summary>
    /// Shared by the progress handler, the native backup call and Interrupt, so an interrupt can
    /// cancel a database backup that is already running.
    /// </summary>
    private readonly IBackupCancellation cancellation = new CancellationController();
    /// <summary>
    /// Databases whose backup threw an exception other than the invalid state and recovery model
    /// kinds; any nonzero value makes ComputeExecutionStatus return FinishWithError.
    /// </summary>
    private int failedDatabaseCount;
    /// <summary>
    /// Counts databases whose backup file was written and registered in the snapshot, even when the
    /// run is interrupted afterwards.
    /// </summary>
    private int backedUpDatabaseCount;
    /// <summary>
    /// Filled from the server in ExecuteBackup; it stays empty if the run fails before connecting.
    /// </summary>
    private string sqlServerVersion = String.Empty;
    /// <summary>
    /// Counts databases that got past the skip checks, including ones whose backup later failed; it
    /// is reported as the scanned total.
    /// </summary>
    private int scannedDatabaseCount;
    /// <summary>
    /// Set when a selected database name is not on the server; ComputeExecutionStatus then returns
    /// Failed before checking anything else.
    /// </summary>
    private bool databaseNotFound;
    /// <summary>
    /// Backup type requested for the run. Each database may be raised to Full on its own without
    /// changing this field.
    /// </summary>
    private BackupType currentBackupType;

    #endregion
    #region Properties
    /// <summary>
    /// Hides the base Status and returns the requested backup type, so unqualified Status() calls
    /// in this class mean the backup type. base.Status() still returns the backup options.
    /// </summary>
    public new BackupType Status()
    {
        return currentBackupType;
    }

    public void SetCurrentBackupType(BackupType type)
    {
        currentBackupType = type;
    }

    #endregion
    #endregion
    #region Methods
    #region Ctor
    /// <summary>
    /// Creates the plan's status object and installs it with SetStatus before putting the status
    /// into engine mode and saving it as Backuping, so status saves made later in the run go to
    /// this object.
    /// </summary>
    public MssqlDatabaseBackup(BackupDatabasePlan plan)
        : base(plan)
    {
        databasePlan = plan;
        planStatus = new PlanStatus(plan.ID);

        SetStatus(planStatus);

        ((BackupPlanRunner2)this).Status().SetEngineMode();
        ((CopyStatus)((BackupPlanRunner2)this).Status()).Save(ExecutionStatus.Backuping);
    }

    #endregion
    #region Protected
    /// <summary>
    /// Adds the instance, the database selection and the authentication mode to the base connection
    /// log. The user name is logged only for SQL Server authentication, and the selected names are
    /// logged only when the plan lists its databases.
    /// </summary>
    protected override void LogConnectionDetails()
    {
        base.LogConnectionDetails();
        Log2.Info(LogMessages.InstanceFormat(), databasePlan.InstanceName);
        Log2.Info(LogMessages.DatabaseSelectionFormat(), databasePlan.DatabaseSelectionType);

        if (databasePlan.DatabaseSelectionType == DatabaseSelectionType.SelectedDatabases)
        {
            Log2.Info(LogMessages.SelectedDatabasesFormat(), String.Join(LogMessages.DatabaseSeparator(), databasePlan.Databases.ToArray()));
        }

        Log2.Info(LogMessages.AuthenticationFormat(), databasePlan.WindowsAuthentication ? LogMessages.WindowsAuthentication() : LogMessages.SqlServerAuthentication());

        if (!databasePlan.WindowsAuthentication)
        {
            Log2.Info(LogMessages.UserNameFormat(), databasePlan.UserName);
        }

        Log2.Info(LogMessages.BackupTypeFormat(), Status());
        Log2.Info(LogMessages.VerifyFormat(), databasePlan.Verify);
    }


    /// <summary>
    /// Wrapped in try so that a failure while formatting the summary is logged and does not break
    /// the end of the run.
    /// </summary>
    protected override void LogRunInfo()
    {
        try
        {
            base.LogRunInfo();

            Log2.Info(LogMessages.SqlVersionAndBackedUpFormat(), sqlServerVersion, backedUpDatabaseCount);

            // The failed-database line is written only when at least one database failed.
            if (failedDatabaseCount > 0)
            {
                Log2.Info(LogMessages.FailedDatabasesFormat(), failedDatabaseCount);
            }

            Log2.Info(LogMessages.FileTotalsFormat(), planStatus.TotalUploadedFileCount, FormatHelper.FormatSize(planStatus.TotalUploadedFileSize),
                planStatus.TotalDeletedFileCount, planStatus.TotalFailedFileCount);

        } catch (Exception ex)
        {
            Log2.Error(LogMessages.RunInfoError(), ex);
        }
    }


    /// <summary>
    /// Runs the backup in stages: select databases, back each one up and register its file,
    /// optionally upload the plan and settings files, flush the history, then delete old files by
    /// retention. The cleanup stage and the database flush run only when nothing has interrupted
    /// the run.
    /// </summary>
    protected override void ExecuteBackup()
    {
        InitializeBackup(true);

        // Connection to the plan's instance. Login and password are set only when Windows
        // authentication is off.
        ISqlServer server = new SqlServerClient(databasePlan.InstanceName);
        server.IsWindowsAuthentication = databasePlan.WindowsAuthentication;

        if (!server.IsWindowsAuthentication)
        {
            server.Login = databasePlan.UserName;
            server.Password = databasePlan.Password;
        }

        // Kept as text for the run log, the notification and the report.
        sqlServerVersion = server.GetVersion().ToString();
        

        // Databases for this run, chosen below by the plan's selection type.
        List<Database> databases = new List<Database>();
        Database foundDatabase;
        // Assigned in the loop before each backup and read by the progress handler, so progress
        // text always names the database currently being backed up.
        string databaseName = string.Empty;

        switch (databasePlan.DatabaseSelectionType)
        {
            case DatabaseSelectionType.AllDatabase:
                databases.AddRange(server.GetDatabases());
                break;
            case DatabaseSelectionType.AllUserDatabase:
                // Keeps only databases for which IsSystem() is false; the next case keeps the
                // rest.
                databases.AddRange(server.GetDatabases().FindAll(delegate(Database candidate) { return !candidate.IsSystem(); }));
                break;
            case DatabaseSelectionType.AllSystemDatabase:
                databases.AddRange(server.GetDatabases().FindAll(delegate(Database candidate) { return candidate.IsSystem(); }));
                break;
            case DatabaseSelectionType.SelectedDatabases:
                // Each requested name is matched by case-sensitive ordinal comparison against a
                // fresh list from the server. Names that are found are kept in plan order. A
                // missing name is logged, added to the report with a database-not-found error and
                // sets databaseNotFound, and the loop goes on with the other names.
                foreach (string DatabaseToBackup in databasePlan.Databases)
                {
                    foundDatabase = server.GetDatabases().Find(delegate(Database candidate) { return String.CompareOrdinal(candidate.GetName(), DatabaseToBackup) == 0; });

                    if (foundDatabase != null)
                    {
                        databases.Add(foundDatabase);
                    }
                    else
                    {
                        Log2.Error(LogMessages.DatabaseNotFoundFormat(), DatabaseToBackup);
                        ReportService.Add(new ReportEntry(Connection, Resources.strErrorDatabaseNotFound, OperationTypes.MSSQLDump, DatabaseToBackup, 0L, databasePlan.ID, DateTime.Now, 0));
                        databaseNotFound = true;
                    }
                }
                break;
            default:
                // Any selection type not handled above stops the run before any backup starts.
                throw new ArgumentOutOfRangeException();
        }

        // Each progress event from the native backup rewrites the status description with the
        // current database name and progress, and saves the status as Preparing.
        cancellation.AddProgressHandler(delegate(object sender, ProgressEventArgs2 e)
        {
            ((CopyStatus)((BackupPlanRunner2)this).Status()).Description = string.Format(TorbeRo.Backup.Engine.Properties.Resources.strBackupDatabase, databaseName, e.GetProgress());
            ((CopyStatus)((BackupPlanRunner2)this).Status()).Save(ExecutionStatus.Preparing);
        });
                    
        // History archive for this plan and snapshot. OnCompleted reads its pending items, and it
        // is flushed after the loop.
        ArchiveWriter = new BackupHistoryArchive(databasePlan.ID, Snapshot, (PlanStatus)((BackupPlanRunner2)this).Status());

        BackupOptions options = base.Status();
        // Engine compression is turned on only when the plan asks for compression and the server
        // cannot compress by itself. When the server can, compression is left to the native backup
        // call below instead. For example, with plan compression on: a server that supports
        // compression gives UseCompression false here and true in the backup call, and one that
        // does not gives the opposite.
        options.UseCompression = !server.SupportsCompression() && databasePlan.UseCompression;
        options.IsSimple = true;

        // The options must be set on the connection before any backup event is created with them
        // below.
        Connection.SetBackupOptions(true, options);
        
        // Connects to the local backup folder before any backup file is written into it.
        EngineSettings.Instance.FindShareAndConnect(EngineSettings.Instance.MSSQLLocalFolder);

        // Loads the stored backup tree so earlier backup sets and unfinished files can be found
        // for each database.
        RestoreSession restoreSession = RestoreSession.Load(Connection, true);

        // Null when the instance has no stored backups. Then every database is backed up in full
        // and the retention cleanup is skipped.
        InstanceBackups instanceBackups = restoreSession.GetInstance(databasePlan.InstanceName);

        foreach (Database backupdb in databases)
        {
            // Once an interrupt reason is set, the rest of the databases are passed over without
            // any work.
            if (InterruptReason == EngineInterruptedReason.None)
            {
                // UTC start time of this database's backup. It names the new file and dates its
                // snapshot entry and history events.
                DateTime backupStarted = DateTime.UtcNow;

                if (cancellation.Cancelled)
                {
                    break;
                }

                // A database whose name matches LogMessages.SkippedDatabaseName() ordinally is
                // skipped and not counted as scanned.
                if (String.CompareOrdinal(backupdb.GetName(), LogMessages.SkippedDatabaseName()) == 0)
                {
                    continue;
                }

                databaseName = backupdb.GetName();

                // Starts from the requested type; the steps below may raise it to Full for this
                // database only.
                BackupType backupType = Status();

                try
                {
                    DatabaseBackups databaseBackups = null;

                    if (instanceBackups != null)
                    {
                        databaseBackups = instanceBackups.GetDatabase(databaseName);
                    }

                    // For a non-full backup this ends up as the date of the newest stored backup
                    // set, and new files are attached to that set. MinValue means no set has been
                    // chosen, and the new file then starts a set dated at its own start time.
                    DateTime lastFullPreferenceBackupDate = DateTime.MinValue;

                    if (backupType != BackupType.Full)
                    {
                        // A differential or log backup needs an earlier full backup, so a database
                        // with no stored sets is switched to Full.
                        if (databaseBackups == null || databaseBackups.GetBackupSets().Count == 0)
                        {
                            Log2.Info(LogMessages.NoFullBackupFormat(), databaseName);
                            backupType = BackupType.Full;
                        }
                        else
                        {
                            // Finds the latest set date. For example, with sets dated D1 and a
                            // later D2, the value ends as D2, and the new file is attached to the
                            // D2 set.
                            foreach (BackupSet backupSet in databaseBackups.GetBackupSets())
                            {
                                if (backupSet.GetDate() > lastFullPreferenceBackupDate)
                                {
                                    lastFullPreferenceBackupDate = backupSet.GetDate();
                                }
                            }
                        }
                    }

                    // The database named by ModelDatabaseName() is backed up only when the type is
                    // Full. A non-full request skips it before it is counted as scanned.
                    if (backupType != BackupType.Full && String.CompareOrdinal(backupdb.GetName(), LogMessages.ModelDatabaseName()) == 0)
                    {
                        continue;
                    }

                    scannedDatabaseCount++;

                    if (databaseBackups != null)
                    {
                        foreach (BackupSet backupSet in databaseBackups.GetBackupSets())
                        {
                            // Looks for files that earlier runs registered as in progress and
                            // never finished.
                            foreach (BackupNode backupFile in backupSet.DisplayName)
                            {
                                if (backupFile.GetStatus() == MSSQLBackupFileStatus.InProgress)
                                {
                                    Log2.Warning(LogMessages.BackupInProgressFormat(), ((IFileItem)backupFile).HistoryPath, backupFile.GetDate(), backupFile.GetBackupType());

                                    // Rebuilds the expected local path from the database name, the
                                    // file's type and its date with the same naming used for new
                                    // files below, so a file left by an earlier run is found where
                                    // it was written.
                                    string backupPath = PathBuilder.Combine(EngineSettings.Instance.GetMSSQLLocalFolder(databasePlan.InstanceName),
                                        NameBuilder.GetFileName(backupdb.GetName(), backupFile.GetBackupType(), backupFile.GetDate()));

                                    bool isMissing = false;

                                    try
                                    {
                                        // Rebuilt event for the unfinished file, using its own set
                                        // date, id and size so it joins the same set again.
                                        DatabaseBackupEvent historyItem = new DatabaseBackupEvent(databasePlan.InstanceName, databaseName, backupFile.GetBackupSet().GetDate(), backupFile.GetBackupType(), backupFile.GetDate(),
                                            backupFile.GetSize(), backupFile.GetId(), backupPath, Connection, options);

                                        if (FileUtils.Exists(backupPath))
                                        {
                                            // A stored resume state marks the event as resumed and
                                            // carries the state and data forward to it.
                                            if (!string.IsNullOrEmpty(backupFile.GetResumeState()))
                                            {
                                                ((VmRestoreEvent)historyItem).SetResumed(true);            
                                                ((VmRestoreEvent)historyItem).SetResumeState(backupFile.GetResumeState());
                                                ((VmRestoreEvent)historyItem).SetResumeData(backupFile.GetResumeData());
                                            }
                                            // The leftover file is submitted again only when it
                                            // still exists on disk.
                                            CheckSizeLimit(historyItem);
                                        }
                                        else
                                        {
                                            isMissing = true;
                                        }
                                    }
                                    catch (FileNotFoundException)
                                    {
                                        isMissing = true;
                                    }

                                    // A missing file is reported as a failed event with
                                    // MissedBackupException. The ErrorCounter counts it, which
                                    // makes the run's status Failed.
                                    if (isMissing)
                                    {
                                        Log2.Error(LogMessages.BackupFileMissingFormat(), ((IFileItem)backupFile).HistoryPath, backupFile.GetDate());

                                        String errorMessage = String.Format(Resources.errorMissedDatabaseBackup,
                                            backupdb.GetName(), backupPath);
                                        Log2.Error(errorMessage);

                                        // Recorded with size 0, id -1 and an empty path because
                                        // there is no file to point to.
                                        DatabaseBackupEvent missedItem = new DatabaseBackupEvent(databasePlan.InstanceName, databaseName, backupStarted,
                                            backupType,
                                            backupFile.GetDate(), 0, -1,
                                            String.Empty, Connection, options);

                                        missedItem.SetEventKind(EventKind.Failed);
                                        missedItem.SetException(new MissedBackupException(errorMessage));

                                        CheckSizeLimit(missedItem);

                                        ReportService.Add(new ReportEntry(missedItem, errorMessage));

                                        // Marks the snapshot entry as Missed, so later runs no
                                        // longer treat it as in progress.
                                        Snapshot.UpdateBackupFile(backupFile.GetId(), MSSQLBackupFileStatus.Missed, null, null, null, 0L);

                                        // When the missing file belongs to the latest set, that
                                        // set can no longer be built on, so this database switches
                                        // to Full and its set date is cleared. For example, with
                                        // the latest set dated D2 and a missing file in D2, a
                                        // differential becomes Full and starts a new set. A
                                        // missing file in an older set changes nothing.
                                        if (backupType != BackupType.Full && lastFullPreferenceBackupDate == backupSet.GetDate())
                                        {
                                            Log2.Error(LogMessages.SwitchToFullBackupFormat(), backupType);
                                            lastFullPreferenceBackupDate = DateTime.MinValue;
                                            backupType = BackupType.Full;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    

                    // Checked again because the scan above may take time while an interrupt
                    // arrives.
                    if (InterruptReason == EngineInterruptedReason.None)
                    {
                        string fileName = NameBuilder.GetFileName(backupdb.GetName(), backupType, backupStarted);

                        string filePath = PathBuilder.Combine(EngineSettings.Instance.GetMSSQLLocalFolder(databasePlan.InstanceName), fileName);

                        // Native backup into the local folder. Compression here is the server's
                        // own, used only when both the plan and the server allow it. The shared
                        // cancellation lets Interrupt stop it.
                        backupdb.Backup(backupType, filePath, databasePlan.UseCompression && server.SupportsCompression(), databasePlan.Verify,
                            databasePlan.CopyOnly, (ICancelable)cancellation);

                        // A backup that did not produce a file is neither registered nor counted,
                        // and no error is raised for it here.
                        if (FileUtils.Exists(filePath))
                        {
                            if (!String.IsNullOrEmpty(databasePlan.CopyFullToAnotherLocation) &&
                                backupType == BackupType.Full)
                            {
                                // The copy's name is built from the database name alone and
                                // overwrite is true, so each full backup replaces the previous
                                // copy for that database.
                                System.IO.File.Copy(filePath,
                                    PathBuilder.Combine(databasePlan.CopyFullToAnotherLocation,
                                        string.Format(LogMessages.CopyFullFileNameFormat(),
                                            backupdb.GetName())), true);
                            }

                            // Size is read from the file on disk, so it matches what was written.
                            long fileSize = new BackupDataFile(filePath).GetLength();

                            // Registered as InProgress. A record left in this state is what the
                            // in-progress scan above picks up on a later run.
                            int backupFileId = Snapshot.AddBackupFile(databasePlan.InstanceName, backupdb.GetName(), backupType, backupStarted, fileSize,
                                databasePlan.UseCompression, databasePlan.UseEncryption, null, MSSQLBackupFileStatus.InProgress);

                            backedUpDatabaseCount++;

                            if (InterruptReason == EngineInterruptedReason.None)
                            {
                                // MinValue here means this file starts its own set, so the set
                                // date becomes this backup's start time.
                                if (lastFullPreferenceBackupDate == DateTime.MinValue)
                                {
                                    lastFullPreferenceBackupDate = backupStarted;
                                }

                                // History event for the new file, linked to its snapshot id and
                                // set date.
                                DatabaseBackupEvent reportBackupDatafileHistoryItem = new DatabaseBackupEvent(databasePlan.InstanceName, databaseName,
                                    lastFullPreferenceBackupDate, backupType,
                                    backupStarted, fileSize, backupFileId, filePath, Connection, options);

                                CheckSizeLimit(reportBackupDatafileHistoryItem);
                            }
                        }
                    }
                }
                catch(Exception backupDatabaseException)
                {
                    // Exceptions caused by cancellation are dropped without logging or a report
                    // entry.
                    if (!cancellation.Cancelled)
                    {
                        // Invalid state and invalid recovery model are logged as warnings and do
                        // not raise failedDatabaseCount. The failed event below still lets the
                        // ErrorCounter count them.
                        if (backupDatabaseException is InvalidDatabaseStateException)
                        {
                            Log2.Warning(backupDatabaseException.Message);
                        }
                        else if (backupDatabaseException is InvalidRecoveryModelException)
                        {
                            Log2.Warning(backupDatabaseException.Message);
                        }
                        else
                        {
                            failedDatabaseCount++;

                            Log2.Error(String.Format(LogMessages.DatabaseBackupErrorFormat(), backupdb.GetName()), backupDatabaseException);
                        }

                        // Failed event with size 0, id -1 and no path, carrying the exception so
                        // the ErrorCounter can sort it.
                        var failedItem = new DatabaseBackupEvent(databasePlan.InstanceName, databaseName, backupStarted, backupType, backupStarted, 0, -1, string.Empty, Connection, options);
                        failedItem.SetEventKind(EventKind.Failed);
                        failedItem.SetException(backupDatabaseException);
                        CheckSizeLimit(failedItem);

                        ReportService.Add(new ReportEntry(failedItem, backupDatabaseException.Message));
                    }
                }
            }
        }

        // When asked, the plan, engine settings and UI settings files are uploaded through a
        // separate session. The options switch to non-simple and to the plan's own compression
        // flag for this upload only.
        if (InterruptReason == EngineInterruptedReason.None && databasePlan.SavePlanInCloud)
        {
            options.IsSimple = false;
            options.UseCompression = databasePlan.UseCompression;

            using (BackupRunner session = new BackupSession(options, BackupJob2, CancelToken, null, null))
            {
                // Each finished upload task goes through the same CheckSizeLimit as the backup
                // events.
                session.AddTaskFinished(delegate(object sender, PayloadEventArgs<BackupItem2> e) { CheckSizeLimit(e.Value); });
                string planFilePath = ConnectionPathBuilder.GetPlanFilePath(Plan, true);
                session.UploadFile(planFilePath, ConnectionInfo.GetPlanFileName(Plan));

                // Built with an empty id list. A null path means there is no settings file to
                // upload.
                string settingsFilePath = ConnectionPathBuilder.GetSettingsFilePath(new List<Guid>());
                if (settingsFilePath != null)
                {
                    session.UploadFile(settingsFilePath, EngineSettings.FileName);
                }

                // The UI settings file is uploaded only when it exists, under its own path as the
                // remote name.
                if (FileUtils.Exists(EngineSettings.UISettings))
                {
                    session.UploadFile(EngineSettings.UISettings, EngineSettings.UISettings);
                }
            }
        }

        ((CopyStatus)((BackupPlanRunner2)this).Status()).Description = string.Empty;
        ((CopyStatus)((BackupPlanRunner2)this).Status()).Save();

        // The history archive is flushed even when the run was interrupted, so the events recorded
        // so far are kept.
        ArchiveWriter.Flush();

        if (InterruptReason == EngineInterruptedReason.None)
        {
            // The job's database is flushed only on an uninterrupted run.
            BackupJob2.FlushDatabase();
        }

        if (InterruptReason == EngineInterruptedReason.None)
        {
            ((CopyStatus)((BackupPlanRunner2)this).Status()).Save(ExecutionStatus.Finishing);

            ((CopyStatus)((BackupPlanRunner2)this).Status()).Progress = 85;

            ((BackupEngine)BackupJob2).BeginCleanup();

            // Retention works on the backup tree loaded before this run, so only databases that
            // already had stored backups take part.
            if (instanceBackups != null)
            {
                List<StoredFile> filesToDelete = new List<StoredFile>();

                RetentionCleaner cleaner = new RetentionCleaner(databasePlan, Connection);
                // The cleaner reports each file to delete through this handler, and the files are
                // collected here so they can be deleted in one operation.
                cleaner.AddFileHandler(delegate(object sender, ItemEventArgs<StoredFile> e) { filesToDelete.Add(e.GetItem()); });

                // Only databases selected for this run are checked. Databases with no stored
                // backups are skipped.
                foreach (Database database in databases)
                {
                    DatabaseBackups backupFileLocationStatus = instanceBackups.GetDatabase(database.GetName());

                    if (backupFileLocationStatus != null)
                    {
                        cleaner.Process(backupFileLocationStatus);
                    }
                }

                // The count is published on the status before deletion starts.
                planStatus.FilesToDeleteCount = filesToDelete.Count;
                ((CopyStatus)((BackupPlanRunner2)this).Status()).Progress = 85;

                Log2.Info(LogMessages.FilesToDeleteFormat(), filesToDelete.Count);

                // Deletion runs inside the operation's using block, and WaitForFileOperation
                // finishes before the operation is disposed.
                using (FileOperation operation = CreateFileOperation(Snapshot, true))
                {
                    operation.DeleteFiles(filesToDelete);
                    WaitForFileOperation();
                }

                Log2.Info(LogMessages.OldBackupsRemoved());
            }
        }
    }

    


    /// <summary>
    /// Supplies the nested counter, so failed items are sorted by the RecordError override above.
    /// </summary>
    protected override global::ErrorCounter GetMutex()
    {
        return new ErrorCounter();
    }

    /// <summary>
    /// Checks causes in a fixed order and returns at the first that applies: a missing selected
    /// database, then failed databases, then missed backups, invalid recovery models and invalid
    /// database states, and finally the base result. For example, one missing database and two
    /// failed ones give Failed with the not-found error, not FinishWithError.
    /// </summary>
    protected override ExecutionStatus ComputeExecutionStatus(bool writeLog, out BaseError error)
    {
        error = null;

        // The cast works only when the returned counter is the nested ErrorCounter that GetMutex
        // creates.
        var counter = (ErrorCounter)LoadItemCounts();

        if (databaseNotFound)
        {
            error = new GeneralError(Resources.strErrorOneOrMoreDatabaseNotFound);
            return ExecutionStatus.Failed;
        }

        // Failed databases give FinishWithError with a null error; the log line is written only
        // when writeLog is set.
        if (failedDatabaseCount > 0)
        {
            if (writeLog)
            {
                Log2.Error(LogMessages.FailedDatabasesErrorFormat(), failedDatabaseCount);
            }

            return ExecutionStatus.FinishWithError;
        }
        if (counter.GetAccessDenied() > 0)
        {
            error = new ExpectedError(ErrorMessages.MissedBackups()); 
            return ExecutionStatus.Failed;
        }
        if (counter.GetErrorCount() > 0)
        {
            error = new ExpectedError(string.Format(LogMessages.InvalidRecoveryModelFormat(), counter.GetErrorCount()));
            return ExecutionStatus.Failed;
        }
        if (counter.GetExceptionCounts() > 0)
        {
            error = new ExpectedError(string.Format(
                LogMessages.InvalidDatabaseStateFormat(),
                counter.GetExceptionCounts()));
            return ExecutionStatus.Failed;
        }

        return base.ComputeExecutionStatus(writeLog, out error);
    }

    

    /// <summary>
    /// Holds SyncLock so that concurrent calls cannot interleave. When IsInterruptedFlag is already
    /// set it returns without repeating the base interrupt or the cancellation.
    /// </summary>
    internal override void Interrupt(EngineInterruptedReason reason)
    {
        lock (SyncLock)
        {
            if (IsInterruptedFlag)
            {
                return;
            }

            base.Interrupt(reason);
            // Cancelling the shared controller stops a native backup in progress; the loop sees it
            // and breaks before the next database.
            cancellation.Cancel();
        }
    }

    /// <summary>
    /// No work is done at this stage.
    /// </summary>
    protected override void OnInitializing()
    {
    }

    /// <summary>
    /// No work is done at this stage.
    /// </summary>
    protected override void OnInitialized()
    {
    }

    /// <summary>
    /// Builds a per-database report from the archive, sends a notification when one is due and, if
    /// configured, writes an event log entry. Every failure is caught and logged so completion
    /// never throws.
    /// </summary>
    protected override void OnCompleted()
    {
        try
        {
            // The status error message, or an empty string when there is none.
            String errorMessage = ((CopyStatus)((BackupPlanRunner2)this).Status()).Error == null ? String.Empty : ((CopyStatus)((BackupPlanRunner2)this).Status()).Error.Message;

            List<DatabaseInfo> report = new List<DatabaseInfo>();

            if (ArchiveWriter != null)
            {
                // Only database backup events become report rows, carrying name, type, size, event
                // kind and duration.
                foreach (BackupItem2 report1 in ArchiveWriter.PendingItems)
                {
                    if (report1 is DatabaseBackupEvent)
                    {
                        DatabaseInfo item = new DatabaseInfo();
                        item.SetDatabaseName(((DatabaseBackupEvent) report1).GetDatabaseName());
                        item.SetBackupType(((DatabaseBackupEvent) report1).GetBackupType());
                        item.DataSize = ((BackupFile2)report1).Size;
                        item.SetEventKind(report1.GetEventKind());
                        item.SetDuration(((VmRestoreEvent)(DatabaseBackupEvent)report1).GetDuration());
                        report.Add(item);
                    }
                }
            }

            // Sends by SMTP when an e-mail is required and the SMTP server setting is on;
            // otherwise a SQL Server notification object is filled and sent through Notifications.
            if (ShouldSendNotification())
            {
                if (EnvironmentChecks.IsEmailRequired() && EngineSettings.Instance.NotificationSettings.UseSMTPServer)
                {
                    BackupNotification notification = BuildNotification(errorMessage, true);
                    notification.SetSqlDetails(databasePlan.InstanceName, sqlServerVersion, scannedDatabaseCount, planStatus.UploadedDatabaseCount, planStatus.TotalFailedFileCount,
                        report);
                }
                else
                {
                    // Converts report rows to backup info entries for the SQL Server notification.
                    List<SQLDatabaseBackupInfo> backupInfos = new List<SQLDatabaseBackupInfo>();

                    foreach (DatabaseInfo db in report)
                    {
                        backupInfos.Add(db.ToBackupInfo());
                    }

                    BackupNotificationSQLServer notification = new BackupNotificationSQLServer();

                    FillNotification(notification, errorMessage, true);

                    notification.Databases = backupInfos.ToArray();
                    notification.DatabasesCopied = planStatus.UploadedDatabaseCount;
                    notification.DatabasesFailed = planStatus.TotalFailedFileCount;
                    notification.DatabasesScanned = scannedDatabaseCount;
                    notification.InstanceName = databasePlan.InstanceName;
                    notification.SqlVersion = sqlServerVersion;

                    Notifications.BackupSQLNotification(notification);
                }
            }
            

            // Has its own try so an event log failure is logged apart from notification errors.
            try
            {
                if (Plan.WindowsEventLogNotification != null &&
                    Plan.WindowsEventLogNotification.SendNotification)
                {
                    Log2.Info(LogMessages.WritingEventLog());
                    // Writes when OnlyOnFailure is off, or when it is on and the status is Failed.
                    if ((Plan.WindowsEventLogNotification.OnlyOnFailure &&
                         GetBackupStatus() == BackupStatuses.Failed) ||
                        !Plan.WindowsEventLogNotification.OnlyOnFailure)
                    {
                        // Message lines in order: product, version, plan, destination, duration,
                        // optional notification user and e-mail, counts and sizes, status, then
                        // pre and post actions.
                        StringBuilder msg = new StringBuilder();

                        msg.Append(LogMessages.ProductLabel());
                        msg.Append(EngineSettings.ProductName);
                        msg.Append(Environment.NewLine);

                        msg.Append(LogMessages.VersionLabel());
                        msg.Append(Assembly.GetExecutingAssembly().GetName().Version.ToString());
                        msg.Append(Environment.NewLine);

                        msg.Append(LogMessages.PlanNameLabel());
                        msg.Append(Plan.Name);
                        msg.Append(Environment.NewLine);

                        msg.Append(LogMessages.BackupPathLabel());
                        msg.Append(Plan.GetActualConnection().BackupPath);
                        msg.Append(Environment.NewLine);

                        msg.Append(LogMessages.BucketLabel());
                        msg.Append(Plan.GetActualConnection().Bucket);
                        msg.Append(Environment.NewLine);
                        msg.Append(Environment.NewLine);

                        msg.Append(LogMessages.DurationLabel());
                        msg.Append(DurationFormatter.Format(((CopyStatus)((BackupPlanRunner2)this).Status()).ElapsedTime));
                        msg.Append(Environment.NewLine);

                        if (!String.IsNullOrEmpty(EngineSettings.Instance.NotificationSettings.UserName))
                        {
                            msg.Append(LogMessages.UserNameLabel());
                            msg.Append(EngineSettings.Instance.NotificationSettings.UserName);
                            msg.Append(Environment.NewLine);
                        }
                        if (!String.IsNullOrEmpty(EngineSettings.Instance.NotificationSettings.Email))
                        {
                            msg.Append(LogMessages.EmailLabel());
                            msg.Append(EngineSettings.Instance.NotificationSettings.Email);
                            msg.Append(Environment.NewLine);
                        }
                        msg.Append(Environment.NewLine);


                        msg.Append(LogMessages.DatabasesBackedUpLabel());
                        msg.Append(backedUpDatabaseCount);
                        msg.Append(Environment.NewLine);

                        msg.Append(LogMessages.FilesUploadedLabel());
                        msg.Append(planStatus.TotalUploadedFileCount);
                        msg.Append(Environment.NewLine);

                        msg.Append(LogMessages.FilesFailedLabel());
                        msg.Append(planStatus.TotalFailedFileCount);
                        msg.Append(Environment.NewLine);

                        msg.Append(LogMessages.FilesDeletedLabel());
                        msg.Append(planStatus.TotalDeletedFileCount);
                        msg.Append(Environment.NewLine);
                        msg.Append(Environment.NewLine);

                        msg.Append(LogMessages.UploadedSizeLabel());
                        msg.Append(planStatus.TotalUploadedFileSize);
                        msg.Append(Environment.NewLine);


                        msg.Append(LogMessages.StatusLabel());
                        msg.Append(GetBackupStatus());
                        msg.Append(Environment.NewLine);
                        msg.Append(Environment.NewLine);

                        // An action is listed only when it is present, enabled and executed; a
                        // blank line follows only when at least one was listed.
                        if (Plan.Actions != null)
                        {
                            bool hasSomethingToReport = false;

                            if (Plan.Actions.Pre != null && Plan.Actions.Pre.Enabled && Plan.Actions.Pre.Executed)
                            {
                                msg.AppendFormat(LogMessages.PreActionFormat(),
                                    Plan.Actions.Pre.CommandLine);
                                msg.Append(Environment.NewLine);

                                msg.AppendFormat(LogMessages.PreActionResultFormat(),
                                    (Plan.Actions.Pre.Failed
                                        ? LogMessages.ActionFailed()
                                        : LogMessages.ActionSucceeded()));
                                msg.Append(Environment.NewLine);
                                hasSomethingToReport = true;
                            }

                            if (Plan.Actions.Post != null && Plan.Actions.Post.Enabled && Plan.Actions.Post.Executed)
                            {
                                msg.AppendFormat(LogMessages.PostActionFormat(),
                                    Plan.Actions.Post.CommandLine);
                                msg.Append(Environment.NewLine);

                                msg.AppendFormat(LogMessages.PostActionResultFormat(),
                                    (Plan.Actions.Post.Failed
                                        ? LogMessages.ActionFailed()
                                        : LogMessages.ActionSucceeded()));
                                msg.Append(Environment.NewLine);
                                hasSomethingToReport = true;
                            }

                            if (hasSomethingToReport)
                            {
                                msg.Append(Environment.NewLine);
                            }
                        }

                        Log2.Info(LogMessages.EventLogWriting());

                        try
                        {
                            // The product name serves as the event source, and the entry type
                            // comes from the backup status.
                            EventLog.WriteEntry(EngineSettings.ProductName, msg.ToString(), ToEventLogType(GetBackupStatus()));
                        }
                        catch (Exception writeException)
                        {
                            // These three exception kinds are logged at Info and the run
                            // continues; any other exception is rethrown to the catch below, which
                            // logs it as an error.
                            if (writeException is ArgumentException || writeException is InvalidOperationException ||
                                writeException is Win32Exception)
                            {
                                Log2.Info(LogMessages.EventLogWriteFailed(), writeException);
                            }
                            else
                            {
                                throw;
                            }
                        }

                        Log2.Info(LogMessages.EventLogWritten());
                    }
                }
            }
            catch (Exception eventLogException)
            {
                Log2.Error(LogMessages.EventLogError(), eventLogException);
            }
        }
        catch (Exception ex)
        {
            Log2.Error(LogMessages.CompletionError(), ex);
        }
    }

    /// <summary>
    /// A run of type Preference sends no notification unless its status mode is FinishWithError;
    /// other runs defer to the base decision.
    /// </summary>
    protected override bool ShouldSendNotification()
    {
        if (Status() == BackupType.Preference && ((CopyStatus)((BackupPlanRunner2)this).Status()).Mode != ExecutionStatus.FinishWithError)
        {
            return false;
        }

        return base.ShouldSendNotification();
    }
    #endregion
    #endregion
}
