/*
 * Runs one backup plan from start to finish; a subclass supplies the transfer step through
 * ExecuteBackup. Run2 fixes the order of the run: environment setup, start validation, connection
 * logging, process tuning, pre-action, the subclass step, post-action, final status, statistics
 * and the completion hook. Any exception that escapes becomes a Failed status. The steps share
 * InterruptReason, the XmlStatus object and the current file operation. Plan flags arriving
 * through OnPlanStateChanged pause, resume or interrupt the run, and license events and fatal
 * file-operation errors interrupt it too. SetStatus must supply the status object before Run2,
 * since nearly every step reads or saves it.
 */
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.Properties;
using TorbeRo.Backup.Engine.Status;
using TorbeRo.Backup.Engine.Status.Error;
using TorbeRo.Backup.Engine.Utils.Report;
using TorbeRo.Backup.Engine.Utils.Schedule;
using TorbeRo.Backup.Engine.WebService;
using TorbeRo.Base;
using TorbeRo.Base.StreamImpl;
using TorbeRo.Client.Options;
using System;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Threading;
using EngineInterruptedReason = TorbeRo.Backup.BackupService.EngineInterruptedReason;
using BackupNotification = NotificationReporter;
using ReportService = HistoryQueue;
using SyncRunner = DatabaseSync;
using FileList = DatabaseUtil;
using BackupConnection = CloudHistoryDatabase;
using FileOperation = TransferQueue;
using CancelSource = CancelToken;
using LicenseChecker = LicenseManager;
using ReportEntry = BackupHistoryEntry;
using DurationFormatter = BackupConvert;
using FormatHelper = BackupConvert;
using AccountNotDefinedException = BackupException;
using PlanFlagEventArgs = PlanFlagChangedEventArgs;
using ShutdownHelper = BackupDatabase;
using RequestCounters = TorbeRo.Base.RequestCounterRegistry;
using ConnectionPathBuilder = SettingsExporter;
using FatalErrorEventArgs = FailureEventArgs;
using FatalErrorFilter = BackupQueue;
using CancelSignal = VssSnapshotManager;
using FileProgressEventArgs = InfoEventArgs;
using FileDeletedEventArgs = PayloadEventArgs2;

/// <summary>
/// Implements IDisposable so the owner can disconnect network shares, release the sleep blocker and
/// close shared services after Run2 returns.
/// </summary>
internal abstract class BackupPlanRunner2 : IDisposable
{
    /// <summary>
    /// Run2 calls this once, after RunPre and before the post-action. It runs even when RunPre has
    /// set an interrupt reason, so an implementation sees InterruptReason exactly as RunPre left
    /// it.
    /// </summary>
    protected abstract void ExecuteBackup();

    protected readonly BasePlan Plan;
    /// <summary>
    /// Filled by InitializeBackup from BackupJob2.GetFileList. It stays null if an interrupt
    /// arrived before that point.
    /// </summary>
    protected FileList Snapshot;
    /// <summary>
    /// Null until InitializeBackup creates it, which happens only while no interrupt reason is set;
    /// GetCostEstimates reports a size of 0 while it is null.
    /// </summary>
    protected BackupConnection BackupJob2;
    protected readonly BaseConnection Connection;
    /// <summary>
    /// Stays None until Interrupt or a failed terminating pre-action sets it. RunPre,
    /// InitializeBackup, RunPostAction, IsInterrupted and ComputeExecutionStatus all branch on it.
    /// </summary>
    protected EngineInterruptedReason InterruptReason;
    /// <summary>
    /// Set only by OnFatalError. When no earlier case applies, ComputeExecutionStatus turns it into
    /// a Failed result with the exception message.
    /// </summary>
    protected Exception FailureException;
    protected SleepBlocker SleepBlocker;
    /// <summary>
    /// Holds the operation most recently built by CreateFileOperation. Interrupt stops it, and
    /// OnFileOperationFinished clears it when that same operation reports completion.
    /// </summary>
    private FileOperation _fileOperation;
    private XmlStatus _xmlStatus;
    /// <summary>
    /// Created on the first SetStatus call and disposed at the end of a normal Run2.
    /// </summary>
    private System.Threading.Timer _statusTimer;
    /// <summary>
    /// Multicast delegates that the Add/Remove methods below change without a lock.
    /// OnPlanStateChanged invokes them.
    /// </summary>
    private EventHandler handlerPause;
    private EventHandler handlerResume;
    /// <summary>
    /// Set as the last step of Interrupt, after the Interrupting status is saved, so it turns true
    /// only once cancellation has been requested.
    /// </summary>
    protected bool IsInterruptedFlag;
    private bool _paused = false;

    /// <summary>
    /// Set to local time in the constructor; IsNotificationDue measures elapsed time from this
    /// value.
    /// </summary>
    private DateTime _lastNotificationTime;
    private bool _marked = false;

    public XmlStatus Status
    {
        get
        {
            // Reading Status while paused rewrites the saved mode to Paused. Any step that saved a
            // different mode meanwhile is corrected on the next read.
            if(IsPaused && _xmlStatus.Mode != ExecutionStatus.Paused)
                _xmlStatus.Save(ExecutionStatus.Paused);

            return _xmlStatus;
        }
    }

    /// <summary>
    /// Replaces the status object but keeps the timer, so later calls redirect the periodic saves
    /// to the new object.
    /// </summary>
    public void SetStatus(XmlStatus value)
    {
        _xmlStatus = value;
        if (_statusTimer == null)
        {
            // SaveStatus runs first after 1 second and then every second, on a thread-pool thread.
            _statusTimer = new System.Threading.Timer(SaveStatus, null, 1000, 1000);
        }
    }

    /// <summary>
    /// Taken in UTC when the runner is constructed; ReportProcessStats logs the wall time since
    /// then.
    /// </summary>
    protected DateTime StartTime = DateTime.UtcNow;
    /// <summary>
    /// Byte budget left before the cost threshold is reached. long.MaxValue means no limit, either
    /// because cost tracking is off or because the computation overflowed.
    /// </summary>
    protected long RemainingCostBytes = long.MaxValue;
    /// <summary>
    /// Cancelled by Interrupt. Code that holds this token sees the interrupt without reading
    /// InterruptReason.
    /// </summary>
    protected ICancelable CancelToken = new CancelSource();
    protected readonly Notification2 Notifications = WebServiceFactory.GetNotification();
    protected object SyncLock = new object();

    /// <summary>
    /// Resolves the connection once and keeps it in Connection. Helpers such as BuildNotification
    /// call Plan.GetActualConnection again instead of using the field.
    /// </summary>
    public BackupPlanRunner2(BasePlan plan)
    {
        SetLastNotificationTime(DateTime.Now);
        Plan = plan;
        Connection = plan.GetActualConnection();
        EngineSettings.Instance.SslCertificateSubscribe();
        // After this subscription, any license event stops the run with a FatalError reason.
        LicenseNotifier.Instance().Subscribe(OnLicenseEvent);
    }

    private void OnLicenseEvent(object sender, LicenseEventArgs eventArgs)
    {
        Log2.LogError(Localization.LogMessages.LicenseStopRequested());
        // The reason given is FatalError, but FailureException stays unset. ComputeExecutionStatus
        // therefore does not use the FatalError branch for this interrupt.
        Interrupt(EngineInterruptedReason.FatalError);
    }

    /// <summary>
    /// One lock name per plan ID, so runners for different plans never share a lock.
    /// </summary>
    private string GetLockFileName()
    {
        return Localization.LogMessages.LockFilePrefix() + Plan.ID;
    }

    public void AcquireLock()
    {
        // Taken when the plan pauses and released when it resumes or is interrupted while paused,
        // so the lock is held only while paused.
        InstanceLock.Acquire(GetLockFileName());
    }

    public void ReleaseLock()
    {
        InstanceLock.Release(GetLockFileName());
    }

    public Mutex GetMutex()
    {
        return InstanceLock.GetMutex(GetLockFileName());
    }

    public void MarkPlanRunning()
    {
        SetPlanFlag(Plan);
    }
    
    /// <summary>
    /// Failures are only logged, so a run keeps going even when its running flag could not be
    /// written.
    /// </summary>
    public static void SetPlanFlag(BasePlan plan)
    {
        try
        {
            var planFlag = new PlanFlag(plan.ID);
            EngineRunner.SetPlanFlag(planFlag);
        }
        catch (Exception ex)
        {
            Log2.LogError(Localization.LogMessages.UnableSetPlanFlag(), ex);
        }
    }

    /// <summary>
    /// Lock-free add: combine the handler with the value last read, then publish it only if the
    /// field still holds that value. Otherwise retry with the newer value, so concurrent adds and
    /// removes are not lost.
    /// </summary>
    public void AddPausedHandler(EventHandler handler)
    {
        EventHandler current = handlerPause;
        EventHandler tmp;

        do
        {
            tmp = current;
            var desiredValue = (EventHandler)Delegate.Combine(tmp, handler);
            // CompareExchange returns the field as it was. A value different from tmp means
            // another thread changed the list, and the loop retries.
            current = Interlocked.CompareExchange(ref handlerPause, desiredValue, tmp);
        }
        while (current != tmp);
    }


    /// <summary>
    /// Same retry scheme as the add. Removing a handler that is not in the list leaves the list
    /// unchanged.
    /// </summary>
    public void RemovePausedHandler(EventHandler handler)
    {
        EventHandler current = handlerPause;
        EventHandler tmp;

        do
        {
            tmp = current;
            var desiredValue = (EventHandler)Delegate.Remove(tmp, handler);
            current = Interlocked.CompareExchange(ref handlerPause, desiredValue, tmp);
        }
        while (current != tmp);
    }

    /// <summary>
    /// Same lock-free scheme as the paused handler list, applied to the resume list.
    /// </summary>
    public void AddResumedHandler(EventHandler handler)
    {
        EventHandler current = handlerResume;
        EventHandler tmp;

        do
        {
            tmp = current;
            var desiredValue = (EventHandler)Delegate.Combine(tmp, handler);
            current = Interlocked.CompareExchange(ref handlerResume, desiredValue, tmp);
        }
        while (current != tmp);
    }

    /// <summary>
    /// Lock-free removal from the resume list, retried until no concurrent change intervenes.
    /// </summary>
    public void RemoveResumedHandler(EventHandler handler)
    {
        EventHandler current = handlerResume;
        EventHandler tmp;

        do
        {
            tmp = current;
            var desiredValue = (EventHandler)Delegate.Remove(tmp, handler);
            current = Interlocked.CompareExchange(ref handlerResume, desiredValue, tmp);
        }
        while (current != tmp);
    }

    public bool IsPaused
    {
        get { return _paused; }
    }

    private void set_paused(bool value)
    {
        _paused = value;
    }

    protected DateTime GetLastNotificationTime()
    {
        return _lastNotificationTime;
    }

    protected void SetLastNotificationTime(DateTime value)
    {
        _lastNotificationTime = value;
    }

    public bool IsMarked2
    {
        get { return _marked; }
    }

    public void SetMarked(bool value)
    {
        _marked = value;
    }

    /// <summary>
    /// Returns false after saving a Failed status with the error. Run2 then returns false at once,
    /// so the pre-action, statistics and the completion hook do not run.
    /// </summary>
    protected virtual bool ValidateStart()
    {
        string licenseErrorDescription;
        bool expired;
        if (!LicenseChecker.ValidateLicense(out licenseErrorDescription, out expired) && !Plan.IsPlanCanBeRunnedWithoutLicense)
        {
            Log2.Log(licenseErrorDescription);
            var error = new LicenseError(licenseErrorDescription);
            // Copies the expired flag from the license check into the error, so the saved status
            // tells an expired license apart from other license failures.
            error.Expired = expired;
            Status.Error = error;
            Status.Save(ExecutionStatus.Failed);
            return false;
        }
        // This check is separate from the license check. It fails the start only when all four
        // environment conditions hold at the same time.
        if (!EnvironmentChecks.IsLicenseActivationMode() && !EnvironmentChecks.IsProfessional() && SessionChecker.CanCheckAws() && !EngineSettings.IsAmazonWorkspace) 
        {
            Log2.LogError(Localization.LogMessages.AWSLicenseError());
            var error = new GeneralError(ErrorMessages.IncorrectAwsKey());
            Status.Error = error;
            Status.Save(ExecutionStatus.Failed);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Applies process-wide settings for the run: priority, retry codes, sleep prevention, the
    /// memory limits, network shares and chunk size. Failures to change priority or block sleep are
    /// logged, and the run goes on.
    /// </summary>
    private void StartThrottling()
    {
        try
        {
            // The priority is changed only when the setting differs from Normal, so a default
            // configuration leaves the process class as it is.
            if (EngineSettings.Instance.Priority != ProcessPriorityClass.Normal)
                Process.GetCurrentProcess().PriorityClass = EngineSettings.Instance.Priority;
        }
        catch (Exception ex)
        {
            Log2.LogError(Localization.LogMessages.CantSetProcessPriority(), ex);
        }
        ReportService.AppendAbortedRetryCodes();
        Log2.LogNotice(Localization.LogMessages.AppendAbortedRetryCodes());
        ReportService.SetRetryDelay();
        if (EngineSettings.Instance.PreventSleepMode)
        {
            try
            {
                // The blocker is kept in SleepBlocker and released in Dispose.
                SleepBlocker = SleepPreventer.Prevent();
            }
            catch (Exception ex)
            {
                Log2.LogError(Localization.LogMessages.DisableSleepModeError(), ex);
            }
        }

        long maximumMemoryUsage = EngineSettings.Instance.MemoryManagerMaxMemoryUsage;
        long maximumDiskUsage = EngineSettings.Instance.MemoryManagerMaxDiskUsage;
        string temporaryFolder = EngineSettings.Instance.MemoryManagerTemporaryFolder;

        // Memory and disk limits plus the temporary folder are set for the process-wide memory
        // manager before any backup work starts.
        MemoryManager.Instance().Configure(maximumMemoryUsage,
            maximumDiskUsage,
            temporaryFolder);

        NetworkShareConnector.AssignSharedDrives(EngineSettings.Instance.GetSortedNetworkShares());

        if (Connection != null)
        {
            // The null check guards this call, although SetupEnvironment has already thrown for a
            // null connection.
            Connection.SetChunkSize();
        }
    }

    protected virtual void OnInitializing()
    {
    }

    protected virtual void OnInitialized()
    {
    }

    /// <summary>
    /// Connection is non-null here, because SetupEnvironment throws otherwise before ValidateStart.
    /// SGConnection logs its folder and login; every other type logs bucket and path.
    /// </summary>
    protected virtual void LogConnectionDetails()
    {
        if (Connection is SGConnection)
        {
            Log2.LogNotice(Localization.LogMessages.StartingBackup(),
                (Connection as SGConnection).SGFolderPath,
                Connection.Bucket,
                Connection.BackupPath);
            Log2.LogNotice(Localization.LogMessages.StartingBackup4(), (Connection as SGConnection).SGLogin);
        }
        else
        {
            Log2.LogNotice(Localization.LogMessages.StartingBackup2(), Connection.Bucket, Connection.BackupPath);
        }
        Log2.LogNotice(Localization.LogMessages.StartingBackup3(), Plan.UseEncryption);
    }

    protected virtual void LogRunInfo()
    {
        try
        {
            // The file version is read from the executing assembly. Any failure, including in the
            // status fields, is logged instead of thrown, so this log line never fails the run.
            Log2.LogNotice(Localization.LogMessages.PlanRunSummary(), Status.Mode.ToString(), Status.ElapsedTime.ToString(), FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion);
        }
        catch (Exception ex)
        {
            Log2.LogError(Localization.LogMessages.GetFileVersionsFailed(), ex);
        }
    }

    /// <summary>
    /// Runs the pre-action only when actions are supported, no interrupt is pending, the schedule
    /// is not Cumulative and an enabled pre-action exists. The mode is saved as PreActionStarted
    /// first.
    /// </summary>
    private void RunPre()
    {
        if (EnvironmentChecks.ActionsSupported() && InterruptReason == EngineInterruptedReason.None
            && Plan.Schedule.RecurType != RecurType.Cumulative 
            && Plan.Actions != null && Plan.Actions.Pre != null && Plan.Actions.Pre.Enabled)
        {
            Status.Save(ExecutionStatus.PreActionStarted);
            Plan.Actions.Pre.Run();
            // An interrupt that arrives while the action runs skips both the history entry and the
            // terminate check, so the interrupt reason set by Interrupt is not overwritten.
            if (InterruptReason == EngineInterruptedReason.None)
            {
                var errMessage = Plan.Actions.Pre.Failed ? Plan.Actions.Pre.ErrorMessage : null;
                var entry = new ReportEntry(Plan.GetActualConnection(), errMessage, OperationTypes.PreCommand,
                    Plan.Actions.Pre.FullCommandLine, 0, Plan.ID, DateTime.Now, 0);
                ReportService.Queue(entry);
                // This reason makes ComputeExecutionStatus return Failed with the action's error
                // message. A failure without TerminateOnFailure yields Warning instead.
                if (Plan.Actions.Pre.Failed && Plan.Actions.Pre.TerminateOnFailure)
                    InterruptReason = EngineInterruptedReason.PreActionFailed;
            }
        }
    }

    /// <summary>
    /// The license key is returned only with a valid license. The trial getters return values only
    /// without one, so a notification never carries both a license key and trial data.
    /// </summary>
    protected string GetLicenseKey()
    {
        if (LicenseChecker.IsLicenseValid())
        {
            return LicenseData.Instance.LicenseKey;
        }
        return null;
    }

    protected string GetTrialKey()
    {
        if (!LicenseChecker.IsLicenseValid() && LicenseChecker.IsTrial())
        {
            return LicenseData.Instance.TrialKey;
        }
        return null;
    }

    protected string GetTrialExpiresOn()
    {
        if (!LicenseChecker.IsLicenseValid() && LicenseChecker.IsTrial())
        {
            return LicenseData.Instance.TrialExpiresOn;
        }
        return null;
    }

    /// <summary>
    /// Starts at Success and overrides it for the Failed, Warning and InterruptedBySchedule modes.
    /// Any other mode, such as InterruptedManually, maps to Success.
    /// </summary>
    protected BackupStatuses GetBackupStatus()
    {
        var backupStatus = BackupStatuses.Success;
        if (Status.Mode == ExecutionStatus.Failed)
        {
            backupStatus = BackupStatuses.Failed;
        }
        else if (Status.Mode == ExecutionStatus.Warning)
        {
            backupStatus = BackupStatuses.Failed;
        }
        else if (Status.Mode == ExecutionStatus.InterruptedBySchedule)
        {
            backupStatus = BackupStatuses.Cancelled;
        }
        return backupStatus;
    }

    /// <summary>
    /// The first matching type wins. If one connection class derived from another, the check listed
    /// earlier would decide; SFTPConnection is tested before FTPConnection, for example.
    /// </summary>
    protected CloudStorageProvider GetStorageProvider(BaseConnection connection)
    {
        CloudStorageProvider provider;
        if (connection is S3Connection)
            provider = CloudStorageProvider.AmazonS3;
        else if (connection is WalrusConnection)
            provider = CloudStorageProvider.Walrus;
        else if (connection is AzureConnection)
            provider = CloudStorageProvider.Azure;
        else if (connection is GoogleConnection)
            provider = CloudStorageProvider.Google;
        else if (connection is SGConnection)
            provider = CloudStorageProvider.SG;
        else if (connection is MezeoConnection)
            provider = CloudStorageProvider.Mezeo;
        else if (connection is FileSystemConnection)
            provider = CloudStorageProvider.FileSystem;
        else if (connection is ConnectriaConnection)
            provider = CloudStorageProvider.Connectria;
        else if (connection is ScalityConnection)
            provider = CloudStorageProvider.Scality;
        else if (connection is TiscaliConnection)
            provider = CloudStorageProvider.Tiscali;
        else if (connection is HostEuropeConnection)
            provider = CloudStorageProvider.HostEurope;
        else if (connection is SeewebConnection)
            provider = CloudStorageProvider.Seeweb;
        else if (connection is DunkelConnection)
            provider = CloudStorageProvider.Dunkel;
        else if (connection is RackspaceConnection)
            provider = CloudStorageProvider.Rackspace;
        else if (connection is ClodoConnection)
            provider = CloudStorageProvider.Clodo;
        else if (connection is HPCloudConnection)
            provider = CloudStorageProvider.HPCloud;
        else if (connection is GlacierConnection)
            provider = CloudStorageProvider.Glacier;
        else if (connection is ArubaCloudConnection)
            provider = CloudStorageProvider.ArubaCloud;
        else if (connection is ConstantConnection)
            provider = CloudStorageProvider.Constant;
        else if (connection is CloudianConnection)
            provider = CloudStorageProvider.Cloudian;
        else if (connection is DreamObjectsConnection)
            provider = CloudStorageProvider.DreamObjects;
        else if (connection is EasyStorageConnection)
            provider = CloudStorageProvider.EasyStorage;
        else if (connection is GreenQloudConnection)
            provider = CloudStorageProvider.GreenQloud;
        else if (connection is HaylixConnection)
            provider = CloudStorageProvider.Haylix;
        else if (connection is SFTPConnection)
            provider = CloudStorageProvider.SFTP;
        else if (connection is FTPConnection)
            provider = CloudStorageProvider.FTP;
        else if (connection is SoftLayerConnection)
            provider = CloudStorageProvider.SoftLayer;
        else if (connection is ThinkOnConnection)
            provider = CloudStorageProvider.ThinkOn;
        else if (connection is CloudWattConnection)
            provider = CloudStorageProvider.CloudWatt;
        else if (connection is HavenCoConnection)
            provider = CloudStorageProvider.HavenCo;
        else if (connection is OpenStackConnection)
            provider = CloudStorageProvider.OpenStack;
        else
        {
            // Unknown connection types fall back to Other and are logged by their runtime type
            // name. No exception is thrown.
            provider = CloudStorageProvider.Other;
            Log2.LogError(Localization.LogMessages.UnknownStorageProvider(), connection.GetType().ToString());
        }
        return provider;
    }

    protected ActionCommandInfo GetPreCommand()
    {
        return Plan.Actions.Pre != null && Plan.Actions.Pre.Enabled 
            ? BuildActionCommandInfo(Plan.Actions.Pre) 
            : null;
    }

    protected ActionCommandInfo GetPostCommand()
    {
        return Plan.Actions.Post != null && Plan.Actions.Post.Enabled 
            ? BuildActionCommandInfo(Plan.Actions.Post) 
            : null;
    }

    /// <summary>
    /// Result is NotExecuted when the action never ran, and Failed or Success from the Failed flag
    /// after it ran.
    /// </summary>
    protected ActionCommandInfo BuildActionCommandInfo(BackupAction action)
    {
        var commandInfo = new ActionCommandInfo();
        commandInfo.Command = action.CommandLine;
        commandInfo.ErrorMessage = action.ErrorMessage;
        if (!action.Executed) commandInfo.Result = ActionCommandResult.NotExecuted;
        else if (action.Executed && action.Failed) commandInfo.Result = ActionCommandResult.Failed;
        else if (action.Executed && !action.Failed) commandInfo.Result = ActionCommandResult.Success;
        return commandInfo;
    }

    /// <summary>
    /// Returns null when cost estimation is off or reading the size throws. Callers treat null as
    /// no cost information.
    /// </summary>
    protected CostEstimatesInfo GetCostEstimates()
    {
        CostEstimatesInfo costInfo = null;

        try
        {
            // This runs on every call. Each call builds a fresh object and asks BackupJob2 for the
            // storage size again.
            if (Connection.CostShowEstimation)
            {
                costInfo = new CostEstimatesInfo()
                {
                    CurrentDataSize = BackupJob2 == null ? 0 : BackupJob2.GetStorageSize(),
                    PriceGB = Connection.CostPriceGB,
                    ThresholdCost = Connection.CostThreshold,
                    UseThreshold = Connection.CostThresholdEnabled
                };
            }
        }
        catch (Exception ex)
        {
            Log2.LogError(Localization.LogMessages.GetCostInfoError(), ex);
        }

        return costInfo;
    }

    /// <summary>
    /// Returns empty unless an estimate exists with the threshold enabled; otherwise it formats the
    /// threshold into the localized message.
    /// </summary>
    protected string GetCostThresholdText()
    {
        if (GetCostEstimates() == null || !GetCostEstimates().UseThreshold)
            return string.Empty;

        return string.Format(Localization.LogMessages.CostEstimationMessage(), GetCostEstimates().ThresholdCost);
    }

    /// <summary>
    /// Compares the estimated storage cost with the threshold. The result is the approaching-limit
    /// message from 90% of the threshold, the exceeded message at or above it, and empty otherwise.
    /// </summary>
    protected string GetCostWarning()
    {
        if (GetCostEstimates() == null || !GetCostEstimates().UseThreshold)
            return string.Empty;

        // Bytes are converted to GiB. For example, 5 368 709 120 bytes is 5 GB, and at a price of
        // 2 per GB the current cost is 10.
        var currentDataGB = GetCostEstimates().CurrentDataSize / 1024d / 1024 / 1024;
        var currentCost = GetCostEstimates().PriceGB * currentDataGB;

        double warningLowerBound = 0;
        if (GetCostEstimates().ThresholdCost > 0)
            warningLowerBound = GetCostEstimates().ThresholdCost - GetCostEstimates().ThresholdCost * 0.1;

        // For a threshold of 100: a cost of 95 falls in [90, 100) and returns the
        // approaching-limit text. A cost of 0 never warns.
        if (warningLowerBound != 0 && 
            currentCost != 0 && 
            currentCost >= warningLowerBound &&
            currentCost < GetCostEstimates().ThresholdCost)
        {
            return Localization.LogMessages.CostEstimationApproachingLimitError();
        }

        // For a threshold of 100, a cost of 100 or more returns the exceeded message. The
        // approaching case above has already returned for any cost below 100.
        if (warningLowerBound != 0 && 
            currentCost != 0 && 
            currentCost >= GetCostEstimates().ThresholdCost)
        {
            return Localization.LogMessages.CostEstimationError();
        }

        return string.Empty;
    }

    /// <summary>
    /// Builds the simpler notification payload: a flat set of strings and flags taken from the
    /// plan, the status and the pre/post action results.
    /// </summary>
    protected BackupNotification BuildNotification(string message, bool failureNotification)
    {
        var computerName = Environment.MachineName;
        // The backup path is added to the name only when it differs from the machine name, by
        // ordinal comparison. Machine "HOST1" with path "HOST1" stays "HOST1", while path "Other"
        // gives the formatted pair.
        if (string.CompareOrdinal(computerName, Plan.GetActualConnection().BackupPath) != 0)
        {
            computerName = string.Format(Localization.LogMessages.ComputerName(), computerName,
                Plan.GetActualConnection().BackupPath);
        }
        
        var notification = new BackupNotification();
        notification.Alias = message;
        notification.PlanName = Plan.Name;
        notification.ComputerName = computerName;
        notification.BucketName = Plan.GetActualConnection().Bucket;
        notification.Duration = DurationFormatter.Format(Status.ElapsedTime);
        notification.BuildNumber = Assembly.GetExecutingAssembly().GetName().Version.ToString();
        notification.ProductAlias = EngineSettings.ProductAlias;
        notification.PreBackupCommand = GetPreCommand() == null ? string.Empty : GetPreCommand().Command;
        notification.PreBackupCommandResult = GetPreCommand() == null ? string.Empty : GetPreCommand().Result.ToString();
        notification.PreBackupCommandError = GetPreCommand() == null ? string.Empty : GetPreCommand().ErrorMessage;
        notification.PostBackupCommand = GetPostCommand() == null ? string.Empty : GetPostCommand().Command;
        notification.PostBackupCommandResult = GetPostCommand() == null ? string.Empty : GetPostCommand().Result.ToString();
        notification.PostBackupCommandError = GetPostCommand() == null ? string.Empty : GetPostCommand().ErrorMessage;
        notification.CostEstimatesMessage = GetCostThresholdText();
        notification.CostEstimatesError = GetCostWarning();
        notification.ProductPurchaseID = EngineSettings.ProductID;
        notification.RunOn = Status.LastRunTime.ToString(CultureInfo.CurrentCulture);
        // True only for Success. Warning and Cancelled statuses both give false.
        notification.BackupStatus = GetBackupStatus() == BackupStatuses.Success;
        notification.ResultLabel = GetBackupStatus().ToString();
        notification.PlanSubject = Plan.Notification.Subject;
        notification.IsFailure = failureNotification;
        return notification;
    }

    /// <summary>
    /// Fills an existing notification object with the same plan data as BuildNotification. It adds
    /// the license and trial keys, machine serial, storage provider, full action and cost objects,
    /// and the plan type.
    /// </summary>
    protected void FillNotification(BackupNotificationBase notification, string message, bool cleanUp)
    {
        notification.ProductID = EngineSettings.ProductID;
        notification.Alias = EngineSettings.ProductAlias;
        var computerName = Environment.MachineName;
        if (string.CompareOrdinal(computerName, Plan.GetActualConnection().BackupPath) != 0)
        {
            computerName = string.Format(Localization.LogMessages.ComputerName(), computerName,
                Plan.GetActualConnection().BackupPath);
        }
        notification.ComputerName = computerName;
        notification.PlanName = Plan.Name;
        notification.BucketName = Plan.GetActualConnection().Bucket;
        notification.RunOn = Status.LastRunTime.ToString(CultureInfo.CurrentCulture);
        notification.Duration = DurationFormatter.Format(Status.ElapsedTime);
        notification.BuildNumber = Assembly.GetExecutingAssembly().GetName().Version.ToString();
        notification.UserEmail = EngineSettings.Instance.NotificationSettings.Email;
        notification.UserName = EngineSettings.Instance.NotificationSettings.UserName;
        notification.LicenseKey = GetLicenseKey();
        notification.TrialKey = GetTrialKey();
        notification.TrialExpiresOn = GetTrialExpiresOn();
        notification.Serial = LicenseChecker.GetMachineSerial();
        notification.BackupStatus = GetBackupStatus();
        notification.Message = message;
        notification.StorageProvider = GetStorageProvider(Connection);
        notification.PreBackupCommand = GetPreCommand();
        notification.PostBackupCommand = GetPostCommand();
        notification.CostEstimatesInfo = GetCostEstimates();
        // A cleanUp run is reported as a Dump plan and every other run as a Backup plan.
        notification.PlanType = cleanUp ? PlanTypes.Dump : PlanTypes.Backup;
        notification.Subject = Plan.Notification.Subject;
    }

    protected virtual void OnCompleted()
    {
        
    }

    /// <summary>
    /// Sends only when the plan enables notifications. With OnlyOnFailure, it sends only for
    /// Failed, Warning or InterruptedBySchedule, so a manual interrupt or a success is not sent.
    /// </summary>
    protected virtual bool ShouldSendNotification()
    {
        {
            bool shouldSendNotification = Plan.Notification.SendNotification;
            if (Plan.Notification.OnlyOnFailure && Status.Mode != ExecutionStatus.Failed
                && Status.Mode != ExecutionStatus.Warning && Status.Mode != ExecutionStatus.InterruptedBySchedule)
            {
                shouldSendNotification = false;
            }
            return shouldSendNotification;
        }
    }

    /// <summary>
    /// Prepares the remote file list. It registers sync progress, optionally syncs first, then
    /// creates BackupJob2 and Snapshot. Each stage after the handler is skipped if an interrupt is
    /// already set.
    /// </summary>
    protected void InitializeBackup(bool cleanUp)
    {
        Log2.LogNotice(Localization.LogMessages.GetFileSystem());
        // Registered before the sync, so sync progress moves the status into Counting mode, and an
        // interrupt can cancel the sync through OnSyncProgress.
        SyncRunner.AddProgressHandler(OnSyncProgress);

        // The interrupt is checked again after the sync, because an interrupt during a long sync
        // should not go on to build the backup job.
        if (InterruptReason == EngineInterruptedReason.None && Plan.SyncBeforeRun)
        {
            Log2.LogNotice(Localization.LogMessages.FileSystemSync());
            var syncronizer = new SyncRunner(Plan.GetActualConnection(), null);
            syncronizer.Synchronize();
        }
        if (InterruptReason == EngineInterruptedReason.None)
        {
            // The cleanUp flag is passed to the job constructor. The same flag later selects the
            // Dump plan type in FillNotification.
            BackupJob2 = new BackupConnection(Plan.GetActualConnection(), true, cleanUp);
            BackupJob2.AddFolderCountingSupport(true);
            BackupJob2.AddFileCountingSupport(true);
            BackupJob2.AddFolderSyncSupport(true);
            BackupJob2.AddConditionalSyncSupport(true);
            BackupJob2.AddDistributedFileListSupport(true);
            BackupJob2.SetSmartRestoreCache(true);
            // The snapshot comes from the job's file list. The cost budget below is computed
            // against the total size of this list.
            Snapshot = BackupJob2.GetFileList();

            if (Connection.CostThresholdEnabled && Connection.CostShowEstimation)
            {
                var currentSize = Snapshot.GetTotalSize();
                try
                {
                    // Budget = threshold × GiB / price − current size. With threshold 10, price
                    // 0.5 and 1 GiB stored, that is 20 GiB − 1 GiB = 20 401 094 656 bytes. A price
                    // of 0 makes the division infinite or NaN, which the checked cast also turns
                    // into an overflow.
                    RemainingCostBytes = checked((long)(Connection.CostThreshold * 1024d * 1024 * 1024 / Connection.CostPriceGB - currentSize));
                }
                catch (OverflowException)
                {
                    RemainingCostBytes = long.MaxValue;
                }
               
            }
        }
    }

    /// <summary>
    /// Runs the enabled post-action unless an interrupt is set; runAlways ignores the interrupt.
    /// The action runs when it is marked to run on failure, or when the status computed so far is
    /// Success.
    /// </summary>
    protected virtual void RunPostAction(bool runAlways = false)
    {
        if (EnvironmentChecks.ActionsSupported())
        {
            if (runAlways || InterruptReason == EngineInterruptedReason.None)
            {
                if (Plan.Schedule.RecurType != RecurType.Cumulative && Plan.Actions != null && Plan.Actions.Post != null && Plan.Actions.Post.Enabled)
                {
                    // GetExecutionStatus(false) computes the same result as the final status
                    // without writing log lines, so this check does not log the outcome twice.
                    if (Plan.Actions.Post.RunOnBackupFailure || GetExecutionStatus(false) == ExecutionStatus.Success)
                    {
                        Status.Save(ExecutionStatus.PostActionStarted);
                        Plan.Actions.Post.Run();
                        var errMessage = Plan.Actions.Post.Failed ? Plan.Actions.Post.ErrorMessage : null;
                        var entry = new ReportEntry(Plan.GetActualConnection(), errMessage, OperationTypes.PostCommand,
                            Plan.Actions.Post.FullCommandLine, 0, Plan.ID, DateTime.Now, 0);
                        ReportService.Queue(entry);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Records the reason, cancels the shared token, cancels both actions and stops the file
    /// operation. It then saves the Interrupting mode and sets the flag.
    /// </summary>
    internal virtual void Interrupt(EngineInterruptedReason reason)
    {
        Log2.LogMessage(Localization.LogMessages.BackupPlanStop(), reason.ToString());
        InterruptReason = reason;

        // The token is cancelled before the actions and the file operation are stopped, so work
        // that watches the token can end at the same time.
        CancelToken.Cancel();
        if (null != Plan.Actions)
        {
            if (Plan.Actions.Pre != null)
            {
                Plan.Actions.Pre.Cancel();
            }
            if (Plan.Actions.Post != null)
            {
                Plan.Actions.Post.Cancel();
            }
        }
        // Stop failures are logged and do not propagate. The status save and the flag below
        // therefore always run.
        if (null != _fileOperation)
        {
            try
            {
                _fileOperation.Stop();
                Log2.LogMessage(Localization.LogMessages.FileOperationStopped());
            }
            catch (Exception ex)
            {
                Log2.LogError(Localization.LogMessages.FileOperationStopError(), ex);
            }
        }
        Status.Save(ExecutionStatus.Interrupting);
        IsInterruptedFlag = true;
    }

    protected bool IsInterrupted()
    {
        {
            return !(InterruptReason == EngineInterruptedReason.None);
        }
    }

    /// <summary>
    /// Throws for a missing account. Run2 catches this exception type and records an
    /// AccountNotDefinedError.
    /// </summary>
    protected virtual void SetupEnvironment()
    {
        if (Connection == null)
        {
            throw new AccountNotDefinedException();
        }
        Connection.SetCloudOptions();
        MarkPlanRunning();
        // From here on, plan flag changes reach OnPlanStateChanged, which filters out flags for
        // other plans.
        EngineRunner.SubscribeFlagChanged(OnPlanStateChanged);
        EngineSettings.Instance.Proxer.Init();
        EngineSettings.Instance.EnableBandwidthWatcher();
        ReportService.SaveConnection(Connection);
        // Writes an initial history record with zero CPU time and memory. ReportProcessStats
        // overwrites it with real figures at the end.
        ReportService.Save(Plan.ID, Status, new TimeSpan(0), 0);
    }

    /// <summary>
    /// Reacts to a changed plan flag: pause, resume, interrupt by schedule or forced interrupt,
    /// checked in that order. Only the first matching branch runs.
    /// </summary>
    private void OnPlanStateChanged(object sender, PlanFlagEventArgs e)
    {
        var flag = e.GetFlag();
        if (flag == null)
        {
            Log2.Log(Localization.LogMessages.NoStatusFlag());
            return;
        }
        // Trailing backslashes are trimmed from both folders, so "C:\Settings\" and "C:\settings"
        // compare equal under the case-insensitive test.
        var settingsFolder = EngineSettings.DefaultSettingsFolder.TrimEnd('\\');
        var planFolder = flag.PlanFolder.TrimEnd('\\');
        //do not handle the flag if it is not the flag of our current plan
        if (flag.PlanID != Plan.ID || string.Compare(settingsFolder, planFolder, StringComparison.OrdinalIgnoreCase) != 0)
        {
            return;
        }

        try
        {
            // Saves the Paused mode before setting the flag, then takes the plan lock. Pause
            // handlers run only after IsPaused is true.
            if (flag.Paused && !IsPaused)
            {
                Log2.LogNotice(Localization.LogMessages.Pausing());
                Status.Save(ExecutionStatus.Paused);
                // The named lock stays held for as long as the plan is paused. Every branch that
                // leaves the paused state releases it.
                AcquireLock();
                set_paused(true);
                if (handlerPause != null)
                    handlerPause(this, EventArgs.Empty);
                Log2.LogInfo(Localization.LogMessages.Paused());
            }
            else if (!flag.Paused && IsPaused)
            {
                // Mirrors the pause branch in reverse: clears the flag, runs the resume handlers,
                // then releases the lock taken on pause.
                Log2.LogNotice(Localization.LogMessages.Resuming());
                set_paused(false);
                if (handlerResume != null)
                    handlerResume(this, EventArgs.Empty);
                Log2.LogInfo(Localization.LogMessages.Resumed());
                ReleaseLock();
            }
            else if (flag.InterruptBySchedule)
            {
                // A paused plan is resumed first, so its lock is released and resume handlers run
                // before the schedule interrupt.
                Log2.LogMessage(Localization.LogMessages.InterruptingBySchedule());
                // A pause flag that is still set makes the first branch match instead, so this
                // branch runs only when the flag and the paused state agree.
                if (IsPaused)
                {
                    set_paused(false);
                    if (handlerResume != null)
                        handlerResume(this, EventArgs.Empty);
                    Log2.LogInfo(Localization.LogMessages.Resumed());
                    ReleaseLock();
                }
                Interrupt(EngineInterruptedReason.Schedule);
            }
            else if (flag.ForceInterrupt)
            {
                // Same resume-then-interrupt order as the schedule case, with the Manual reason.
                // Run2 then skips OnCompleted for it.
                Log2.LogMessage(Localization.LogMessages.InterruptingForced());
                if (IsPaused)
                {
                    set_paused(false);
                    if (handlerResume != null)
                        handlerResume(this, EventArgs.Empty);
                    Log2.LogInfo(Localization.LogMessages.Resumed());
                    ReleaseLock();
                }
                Interrupt(EngineInterruptedReason.Manual);
            }
        }
        catch (Exception ex)
        {
            Log2.LogError(Localization.LogMessages.PausingError(), ex);
        }
    }

    /// <summary>
    /// Returns true only when the final saved mode is Success. A failed validation, an exception, a
    /// warning or an interrupt all return false.
    /// </summary>
    public bool Run2()
    {
        try
        {
            SetupEnvironment();
            OnInitializing();
            // A false result leaves the status that ValidateStart saved. The timer and the
            // statistics are not touched.
            if (!ValidateStart())
            {
                return false;
            }
            LogConnectionDetails();
            StartThrottling();
            RunPre();
            // The subclass step runs even after an interrupt or a failed terminating pre-action.
            // Subclasses check InterruptReason or the token themselves.
            ExecuteBackup();
            // Totals are updated only when the status is the richer PlanStatus type. Other status
            // types are saved as they are.
            if (Status is PlanStatus)
            {
                ((PlanStatus)Status).UpdateTotalCounters();
            }

            Status.Save();
            RunPostAction(false);
            OnInitialized();
            // Computes the final mode with logging and stores both the mode and the error reason
            // in the status.
            SaveExecutionStatus();
            ReportProcessStats();
            // A manual interrupt skips the completion hook. The exception path below calls it
            // without this check.
            if (InterruptReason != EngineInterruptedReason.Manual)
            {
                OnCompleted();
            }
            LogRunInfo();

            // Forces a final save, then stops the one-second timer so it cannot overwrite the
            // final state.
            Status.SaveAlways();
            if (_statusTimer != null)
                _statusTimer.Dispose();

            return Status.Mode == ExecutionStatus.Success;
        }
        catch (Exception ex)
        {
            // Any exception from the steps above ends here. SetupEnvironment's missing-account
            // exception is one of them.
            Log2.Log(Localization.LogMessages.PlanExecutionInterrupted(), ex);
            try
            {
                // Saving the failure can itself throw. That error is logged, and statistics are
                // still reported before returning false.
                if (Status != null)
                {
                    Status.TimeLeft = new TimeSpan(0);
                    if (ex is AccountNotDefinedException)
                        Status.Error = new AccountNotDefinedError();
                    else
                        Status.Error = new GeneralError(ex.Message);

                    Status.Save(ExecutionStatus.Failed);
                    OnCompleted();
                }
            }
            catch (Exception saveEx)
            {
                Log2.LogError(Localization.LogMessages.ExceptionWhileSaving(), saveEx);
            }
            ReportProcessStats();
            return false;
        }
    }

    /// <summary>
    /// Disconnects every configured network share and releases process-wide services. The sleep
    /// blocker is released only if StartThrottling created one.
    /// </summary>
    public virtual void Dispose()
    {
        foreach (NetworkCredentialsSettings networkCredentialsSettings in EngineSettings.Instance.NetworkShares)
        {
            networkCredentialsSettings.Disconnect();
        }
        ShutdownHelper.Clear();
        ReportService.UnloadReportSourceSwitchHandler();
        if (SleepBlocker != null)
        {
            try
            {
                SleepBlocker.Dispose();
            }
            catch
            {
                Log2.LogError(Localization.LogMessages.EnableSleepModeError());
            }
        }
        // The request counter dump is written only when the setting equals the localized "true"
        // text. Each line logs a request key with its success and failure counts.
        if (EngineSettings.Instance.LogRequestCountersOnExit == Localization.LogMessages.True())
        {
            var requestTable = RequestCounters.Instance().Dump();
            foreach (var item in requestTable)
            {
                Log2.LogNotice(Localization.LogMessages.StatRequestLine(), item.Key, item.Value.SuccessCount, item.Value.FailedCount);
            }
        }
        ConnectionPathBuilder.Close();
    }

    /// <summary>
    /// Non-fatal errors are ignored here. A fatal one is kept in FailureException before the
    /// interrupt, so the final status can report its message.
    /// </summary>
    protected void OnFatalError(object sender, FatalErrorEventArgs e)
    {
        if (FatalErrorFilter.IsFatal(e.GetException()))
        {
            FailureException = e.GetException();
            Interrupt(EngineInterruptedReason.FatalError);
        }
    }

    /// <summary>
    /// Saves CPU time and peak paged memory to history and logs them with the elapsed time. It also
    /// releases the thread's temporary files, and a failure is only logged.
    /// </summary>
    protected void ReportProcessStats()
    {
        try
        {
            // Both values stay 0 if the process cannot be queried, so the history record is still
            // saved.
            var kernelTime = new TimeSpan(0);
            long peakPageBytes = 0;
            Process currentProcess;
            try
            {
                currentProcess = Process.GetCurrentProcess();
                kernelTime = currentProcess.TotalProcessorTime;
                peakPageBytes = currentProcess.PeakPagedMemorySize64;
            }
            catch (Exception ex)
            {
                Log2.LogError(Localization.LogMessages.GetCurrentProcessInfoFailed(), ex);
            }
            // Elapsed time is measured from StartTime, which was taken at construction, so it
            // includes setup before Run2.
            if (Plan != null)
                ReportService.Save(Plan.ID, Status, kernelTime, peakPageBytes);
            Log2.LogNotice(Localization.LogMessages.StatLine(),
                FormatHelper.ToProgressString(DateTime.UtcNow.Subtract(StartTime)),
                FormatHelper.ToRoundedFileSize(peakPageBytes),
                FormatHelper.ToProgressString(kernelTime));
            MemoryManager.Instance().ReleaseAllTemporaryFilesForThread();
        }
        catch (Exception ex)
        {
            Log2.LogError(Localization.LogMessages.EngineStatsLogError(), ex);
        }
    }

    /// <summary>
    /// Calls the computation with logging enabled. The error it returns replaces any earlier
    /// Status.Error, including clearing it to null on Success.
    /// </summary>
    private void SaveExecutionStatus()
    {
        BaseError error;
        ExecutionStatus executionStatus = ComputeExecutionStatus(true, out error);
        Status.Error = error;
        Status.Save(executionStatus);
    }

    /// <summary>
    /// Returns the same mode without logging and discards the error reason; RunPostAction uses it.
    /// </summary>
    private ExecutionStatus GetExecutionStatus(bool shouldWriteLog)
    {
        BaseError error;
        return ComputeExecutionStatus(shouldWriteLog, out error);
    }

    /// <summary>
    /// Picks the final mode from the first case that applies. An expired trial gives Warning. Then
    /// come schedule interrupt, manual interrupt, system-state error, terminating pre-action
    /// failure and fatal exception. The next cases are non-terminating pre-action failure and
    /// failed post-action, and Success comes last.
    /// </summary>
    protected virtual ExecutionStatus ComputeExecutionStatus(bool shouldWriteLog, out BaseError failureReason)
    {
        failureReason = null;

        var trialExpired = false;
        var expiredMessage = string.Empty;
        // The trial date is checked only in trial mode with a valid license. Failing to read the
        // date is logged and treated as not expired.
        if (EnvironmentChecks.IsTrialMode() && LicenseChecker.IsLicenseValid())
        {
            try
            {
                var trialExpDate = LicenseExpiry.GetTrialExpirationDate();
                if (DateTime.Now > trialExpDate)
                {
                    trialExpired = true;
                    expiredMessage = new LicenseExpiredException(trialExpDate).Message;
                }
            }
            catch (Exception e)
            {
                Log2.LogError(Localization.LogMessages.GetTrialExpirationDateFailed(), e);
            }
        }

        if (trialExpired)
        {
            failureReason = new ExpectedError(expiredMessage);
            return ExecutionStatus.Warning;
        }

        // Schedule and manual interrupts are checked before any error, so a manual interrupt with
        // a failed post-action still ends as InterruptedManually.
        if (InterruptReason == EngineInterruptedReason.Schedule)
        {
            if (shouldWriteLog)
            {
                Log2.LogMessage(Localization.LogMessages.InterruptedBySchedule());
            }
            failureReason = new ExpectedError(string.Format(Resources.planStatusDescription_InterruptedByStopAfter, Plan.Schedule.StopAfter));
            return ExecutionStatus.InterruptedBySchedule;
        }

        if (InterruptReason == EngineInterruptedReason.Manual)
        {
            if (shouldWriteLog)
            {
                Log2.LogMessage(Localization.LogMessages.InterruptedByRequest());
            }
            return ExecutionStatus.InterruptedManually;
        }

        // An error reported by the snapshot manager fails the run. When it also holds an
        // exception, the log points to the log file for details.
        if (CancelSignal.GetError() != null)
        {
            if (shouldWriteLog)
            {
                Log2.LogError(Localization.LogMessages.FailedByErrorInSystemState(), CancelSignal.GetError().Message);
            }
            failureReason = CancelSignal.GetError();
            if (shouldWriteLog && CancelSignal.HasException())
            {
                Log2.LogError(Localization.LogMessages.SeeLogFileForDetails());
            }
            return ExecutionStatus.Failed;
        }

        // Only the terminating case reaches this branch. A pre-action failure without
        // TerminateOnFailure is handled further down as a Warning.
        if (InterruptReason == EngineInterruptedReason.PreActionFailed)
        {
            if (shouldWriteLog)
            {
                Log2.LogError(Localization.LogMessages.InterruptedByNegativeResult());
            }
            failureReason = new ExpectedError(Plan.Actions.Pre.ErrorMessage);
            return ExecutionStatus.Failed;
        }

        // Set by OnFatalError; the component error message wraps the exception's message.
        if (FailureException != null)
        {
            if (shouldWriteLog)
            {
                Log2.LogError(Localization.LogMessages.InterruptedByExecutionError(), FailureException);
            }
            failureReason = new GeneralError(string.Format(ErrorMessages.ComponentErrorDescription(), FailureException.Message));
            return ExecutionStatus.Failed;
        }

        // Plan.Actions is checked for null here, as in the post command check below.
        if (Plan.Actions != null && Plan.Actions.Pre != null && Plan.Actions.Pre.Executed &&
            Plan.Actions.Pre.Failed && !Plan.Actions.Pre.TerminateOnFailure)
        {
            // A pre-action failure without termination lets the backup run but downgrades the
            // result to Warning with the action's message.
            failureReason = new ExpectedError(Plan.Actions.Pre.ErrorMessage);
            return ExecutionStatus.Warning;
        }

        // A failed post-action also yields Warning, after every failure case above has been ruled
        // out.
        if (Plan.Actions != null && Plan.Actions.Post != null && Plan.Actions.Post.Executed && Plan.Actions.Post.Failed)
        {
            failureReason = new ExpectedError(Plan.Actions.Post.ErrorMessage);
            return ExecutionStatus.Warning;
        }
        // Reached only when no interrupt, error or failed action applies; the failure reason stays
        // null.
        return ExecutionStatus.Success;
    }

    /// <summary>
    /// True once more time than the configured interval has passed since the last notification
    /// time, and it logs a message each time it returns true.
    /// </summary>
    protected bool IsNotificationDue()
    {
        if (DateTime.Now.Subtract(GetLastNotificationTime()) > EngineSettings.Instance.InstantBackupNotificationInterval)
        {
            Log2.LogMessage(Localization.LogMessages.NoActivityFromKB());
            return true;
        }
        return false;
    }

    /// <summary>
    /// Builds the file operation, stores it as the current one and subscribes the progress, finish,
    /// fatal-error and deletion handlers, so Interrupt can stop it.
    /// </summary>
    protected FileOperation CreateFileOperation(FileList fileList, bool trackDeleteProgress)
    {
        _fileOperation = new FileOperation(fileList);
        _fileOperation.AddFileProgressHandler(OnFileProgress);
        _fileOperation.AddFinishedHandler(OnFileOperationFinished);
        _fileOperation.AddFatalErrorHandler(OnFatalError);
        _fileOperation.AddFileDeletedHandler(OnFileDeleted);
        // OnDeleteProgress is added after OnFileDeleted, so the deletion counter it reads may
        // already include the file being reported.
        if (trackDeleteProgress)
        {
            _fileOperation.AddFileDeletedHandler(OnDeleteProgress);
        }
        return _fileOperation;
    }

    /// <summary>
    /// Saves the status on every file progress event, in addition to the timer's once-per-second
    /// save.
    /// </summary>
    private void OnFileProgress(object sender, FileProgressEventArgs e)
    {
        Status.LastFile = e.GetFileName();
        Status.Save();
    }

    /// <summary>
    /// Queues a history entry for each deleted item and counts deletions on a PlanStatus. Errors,
    /// including counter overflow from the checked add, are logged and do not stop the operation.
    /// </summary>
    private void OnFileDeleted(object sender, FileDeletedEventArgs e)
    {
        try
        {
            ReportService.Queue(new ReportEntry(e.GetItem()));
            if (Status is PlanStatus)
            {
                var status = (PlanStatus)Status;
                status.DeletedFileCount = checked(status.DeletedFileCount + 1);
            }
        }
        catch (Exception ex)
        {
            Log2.LogError(Localization.LogMessages.DeletedFileReportError(), ex);
        }
    }

    /// <summary>
    /// Maps deletion progress into the 85–99 range of overall progress. It does nothing unless the
    /// status is a PlanStatus.
    /// </summary>
    private void OnDeleteProgress(object sender, FileDeletedEventArgs e)
    {
        if (Status is PlanStatus)
        {
            var status = (PlanStatus)Status;
            int deletedCount = status.DeletedFileCount;
            // Deletion progress starts at 85, so earlier phases are taken to own the range below
            // it.
            int progress = 85;
            if (status.FilesToDeleteCount > 0)
            {
                // Integer math: 50 deleted of 200 gives 85 + 700 / 200 = 85 + 3 = 88, and 200 of
                // 200 gives 99.
                progress = checked(progress + 14 * deletedCount / status.FilesToDeleteCount);
            }
            else if (deletedCount > 0)
            {
                // With no known total the value grows slowly: 10 deletions give 85 + (int)ln(30) =
                // 85 + 3 = 88.
                progress = checked(progress + (int)Math.Log(3 * deletedCount));
            }
            // The cap keeps deletion from reporting 100, even with more deletions than
            // FilesToDeleteCount.
            if (progress > 99)
            {
                progress = 99;
            }
            Status.Progress = progress;
            Status.Save();
        }
    }

    /// <summary>
    /// Clears the current operation only when the finished sender is that same object. A finish
    /// from any other operation is just logged, so a newer operation stays referenced.
    /// </summary>
    private void OnFileOperationFinished(object sender, EventArgs e)
    {
        if (ReferenceEquals(_fileOperation, sender))
        {
            _fileOperation = null;
            return;
        }
        Log2.LogMessage(Localization.LogMessages.UnknownFileOperationFinished());
    }

    /// <summary>
    /// Polls every 500 ms and keeps asking the operation to stop on each poll after an interrupt,
    /// until it reports not running. It waits on the operation referenced when the call begins.
    /// </summary>
    protected void WaitForFileOperation()
    {
        var fileOperation = _fileOperation;
        while (fileOperation != null && fileOperation.IsRunning())
        {
            if (InterruptReason != EngineInterruptedReason.None)
            {
                fileOperation.Stop();
            }
            Thread.Sleep(500);
        }
    }

    /// <summary>
    /// Maps a backup status to an event log level: Warning and Cancelled share the Warning level.
    /// Any other value throws ArgumentException.
    /// </summary>
    protected EventLogEntryType ToEventLogType(BackupStatuses status)
    {
        switch (status)
        {
            case BackupStatuses.Success: return EventLogEntryType.Information;
            case BackupStatuses.Failed: return EventLogEntryType.Error;
            case BackupStatuses.Warning:
            case BackupStatuses.Cancelled: return EventLogEntryType.Warning;
            default: throw new ArgumentException();
        }
    }

    /// <summary>
    /// Timer callback. Save errors are logged, because an exception escaping a timer callback would
    /// be unhandled on a thread-pool thread.
    /// </summary>
    private void SaveStatus(object state)
    {
        try
        {
            _xmlStatus.Save();
        }
        catch (Exception ex)
        {
            Log2.LogMessage(ex.Message, ex);
        }            
    }
    
    /// <summary>
    /// Handles progress from the pre-run sync. It switches the mode to Counting once, copies
    /// description and progress, and asks the sync to cancel when an interrupt is pending.
    /// </summary>
    private void OnSyncProgress(object sender, ProgressEventArgs e)
    {
        // The mode check keeps the log notice and the mode save to the first event instead of
        // repeating them on every progress update.
        if (Status.Mode != ExecutionStatus.Counting)
        {
            Log2.LogNotice(Localization.LogMessages.ProgressChanged());
            Status.Save(ExecutionStatus.Counting);
        }
        Status.Description = e.GetDescription();
        Status.Progress = e.GetProgress();
        Status.Save();
        // Cancellation is requested through the event arguments after the progress is saved, so
        // the last progress value is kept.
        if (IsInterrupted())
        {
            e.SetCancel(true);
        }
    }
}

/// <summary>The run's status as the runners ask for it: ((BackupPlanRunner2)this).Status().</summary>
internal static class BackupPlanRunner2Status
{
    /// <summary>
    /// Goes through the Status property, so a read while paused also saves the Paused mode.
    /// </summary>
    public static XmlStatus Status(this BackupPlanRunner2 runner) { return runner.Status; }
}
