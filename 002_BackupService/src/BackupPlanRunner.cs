using System;
using System.Collections.Generic;
using TorbeRo.Backup.BackupService;
using TorbeRo.Backup.Engine.Properties;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.Status;
using TorbeRo.Backup.Engine.Status.Error;
using TorbeRo.Backup.Engine.Utils.Schedule;
using TorbeRo.Base.Exceptions;
using BackupSession2 = BackupJob2;
using BackupOptions = BackupSettings;
using ReportService = HistoryQueue;
using ReportEntry = BackupHistoryEntry;

/// <summary>
/// Base class for backup action
/// </summary>
internal abstract class BackupPlanRunner : BackupPlanRunner2
{
    /// <summary>
    /// Cloud Storage access class
    /// </summary>
    protected BackupSession2 ArchiveWriter;
    /// <summary>
    /// Flag, if exceeded limit of storage size
    /// </summary>
    protected bool LimitExceeded;
    /// <summary>
    /// Backup plan
    /// </summary>
    protected readonly BaseBackupPlan Plan2;
    /// <summary>
    /// File backup session
    /// </summary>
    protected BackupSession FileBackup;
    private ErrorCounter collector;

    /// <summary>
    /// Create new instance of BackupPlanRunner
    /// </summary>
    /// <param name="plan">Plan to be copied</param>
    protected BackupPlanRunner(BaseBackupPlan plan)
        : base(plan)
    {
        this.Plan2 = plan;
    }

    /// <summary>
    /// Take action depends on info about the file
    /// </summary>
    /// <param name="fileInfo"></param>
    protected virtual void CheckSizeLimit(BackupItem2 fileInfo)
    {
        // Uses checked arithmetic, so a sum that overflows long throws instead of wrapping to a
        // small value that would pass the quota test. The file counts as over quota when bytes
        // already copied plus this file exceed the remaining allowance, e.g. 900 copied + 200 new
        // against 1000 remaining.
        if (RemainingCostBytes < checked(((CopyStatus)base.Status).DataSize + fileInfo.CompressedSize))
        {
            // Stays set for the rest of the run and makes ComputeExecutionStatus report Failed
            // with an expected error.
            LimitExceeded = true;
            fileInfo.SetKind(EventKind.FileSizeExceeded);
            ReportService.Add(new ReportEntry(fileInfo, Resources.strMessageFileSizeLimitExceeded));
        }
        // The file is still handed to the writer when over quota; it goes marked with the
        // FileSizeExceeded kind rather than being dropped here.
        ArchiveWriter.AddFile(fileInfo);
    }

    /// <summary>
    /// Constructs copy options accordingly to the plan
    /// </summary>
    /// <returns></returns>
    protected new BackupOptions Status()
    {
        var options = new BackupOptions();
        options.EncryptionKeySize = Plan2.EncryptionKeySize;
        options.EncryptionAlgorithm = Plan2.EncryptionAlgorithm;
        options.EncryptionPassword = ((BasePlan)Plan2).EncryptionPassword;
        options.UseCompression = Plan2.UseCompression;
        options.UseEncryption = ((BasePlan)Plan2).UseEncryption;
        options.UseRRS = Plan2.UseRRS;
        options.UseServerSideEncryption = Plan2.UseServerSideEncryption;
        // Force-full thresholds are copied only for plans that implement IFullSchedule; otherwise
        // the options keep their defaults.
        var fullSchedulePlan = Plan2 as IFullSchedule;
        if (fullSchedulePlan != null)
        {
            options.ForceFullApplyDiffSizeCondition = fullSchedulePlan.ForceFullApplyDiffSizeCondition;
            options.ForceFullDiffSizeCondition = fullSchedulePlan.ForceFullDiffSizeCondition;    
        }
        return options;
    }

    /// <summary>
    /// Create an instance of collector
    /// </summary>
    /// <param name="settings">Settings for file scan</param>
    /// <returns>An instance of file collector</returns>
    protected BackupSession CreateFileBackup(IBackupFileSettings settings)
    {
        // The local name shadows the cached error collector field; this is the file backup
        // session.
        var collector = new BackupSession(settings, BackupJob2, CancelToken, null, null);
        // Every collected item passes through CheckSizeLimit, which also forwards it to
        // ArchiveWriter, so ArchiveWriter must be set before collection starts.
        collector.AddItemCollectedHandler(collector_FileCollected);
        return collector;
    }

    #region State processing

    /// <summary>
    /// Aborts the cloud writer if action is interrupted
    /// </summary>
    /// <param name="reason"></param>
    internal override void Interrupt(EngineInterruptedReason reason)
    {
        lock (SyncLock)
        {
            // A second interrupt returns early, so the writer is aborted and logged at most once
            // per interrupt.
            if (IsInterruptedFlag)
                return;

            base.Interrupt(reason);

            if (ArchiveWriter != null)
            {
                try
                {
                    // Abort failures are logged and swallowed so the interrupt itself still
                    // completes.
                    ArchiveWriter.Abort();
                    Log2.Write(Localization.LogMessages.CopyAborted());
                }
                catch (Exception e)
                {
                    Log2.WriteError(Localization.LogMessages.FileCopyAbortFailed(), e);
                }
            }
        }
    }
    #endregion

    #region IDisposable Members

    /// <summary>
    /// Dispose all used classes and clear memory status
    /// </summary>
    public override void Dispose()
    {
        // The file session is disposed before the writer that receives its items, then the base.
        if (FileBackup != null)
        {
            FileBackup.Dispose();
        }
        if (ArchiveWriter != null)
        {
            ArchiveWriter.Dispose();
        }
        base.Dispose();
    }
    #endregion

    /// <summary>
    /// Create new instance of error collector
    /// </summary>
    /// <returns>An instance of ErrorCounter</returns>
    protected new virtual ErrorCounter GetMutex()
    {
        return new ErrorCounter();
    }

    /// <summary>
    /// Get error collector. Recalculates errors if needed.
    /// </summary>
    /// <returns>Error collector with all engine errors</returns>
    protected ErrorCounter LoadItemCounts()
    {
        // The error collection is built once and cached; later writer errors are not picked up
        // after the first call.
        if (collector == null)
        {
            collector = GetMutex();

            // A failure while reading writer errors is only logged; the partly filled collector is
            // still cached and returned.
            try
            {
                if (ArchiveWriter != null)
                {
                    foreach (BackupItem2 fileInfo in ArchiveWriter.GetErrors())
                    {
                        collector.RecordError(fileInfo, InterruptReason);
                    }
                }
            }
            catch (Exception e)
            {
                Log2.WriteError(Localization.LogMessages.ErrorCheckFailed(), e);
            }
        }
        return collector;
    }

    /// <summary>
    /// Process general error for action
    /// </summary>
    /// <returns></returns>
    protected override ExecutionStatus ComputeExecutionStatus(bool shouldLog, out BaseError error)
    {
        // Check if cloud has an error
        if (ArchiveWriter != null && ArchiveWriter.GetError() != null)
        {
            if (shouldLog)
                Log2.WriteError(Localization.LogMessages.GeneralErrorOccured(), ArchiveWriter.GetError());
            // A missing container or invalid bucket name is reported as a distinct error type
            // rather than a general copy failure.
            if (ArchiveWriter.GetError() is ContainerDoesNotExistException || ArchiveWriter.GetError() is InvalidBucketNameException)
                error = new NoBucketError(ArchiveWriter.GetError().Message);
            else
                error = new GeneralError(string.Format(ErrorMessages.WarningErrorCopyingFile(), ArchiveWriter.GetError().Message));
            return ExecutionStatus.Failed;
        }

        // Check if file size limit is exceeded
        if (LimitExceeded)
        {
            if (shouldLog)
                Log2.Write(Localization.LogMessages.FileSizeLimitExceeded());
            error = new ExpectedError(ErrorMessages.FileSizeLimitExceeded());
            return ExecutionStatus.Failed;
        }

        // Check file backup scan error
        if (FileBackup != null && FileBackup.GetScanErrorCount() > 0)
        {
            if (shouldLog)
                Log2.Write(Localization.LogMessages.ServerFilesListGetFailed());

            error = new GeneralError(ErrorMessages.GetServerFileListFailed());
            return ExecutionStatus.Failed_REST_ERROR;
        }

        // Check file backup error
        if (FileBackup != null && FileBackup.GetErrorCount() > 0)
        {
            if (shouldLog)
                Log2.Write(Localization.LogMessages.ErrorOccured());

            error = new GeneralError(ErrorMessages.ActionFailed());
            return ExecutionStatus.Failed_REST_ERROR;
        }

        // Check error collector
        ErrorCounter errorCollector = LoadItemCounts();
        if (errorCollector.GetErrorCount() > 0)
        {
            if (shouldLog)
            {
                Log2.WriteError(Localization.LogMessages.ErrorCountInfo(), errorCollector.GetErrorCount());
                foreach (KeyValuePair<Type, int> error_row in errorCollector.GetExceptionCounts())
                {
                    Log2.WriteError(Localization.LogMessages.ErrorStatistics(), error_row.Key.ToString(), error_row.Value);
                }
            }
            // Per-file errors give Failed with no error object; callers must allow a null error
            // here.
            error = null;
            return ExecutionStatus.Failed;
        }

        // Check Missing files error
        if (errorCollector.GetFileMissing())
        {
            if (shouldLog)
                Log2.Write(Localization.LogMessages.ServerFilesListGetFailed());

            error = new GeneralError(ErrorMessages.GetServerFileListFailed());
            return ExecutionStatus.Failed_REST_ERROR;
        }

        // Check Access denied error
        if (errorCollector.GetAccessDenied())
        {
            if (shouldLog)
                Log2.Write(Localization.LogMessages.ErrorOccured());

            error = new GeneralError(ErrorMessages.ActionFailed());
            return ExecutionStatus.Failed_REST_ERROR;
        }

        // With no error found here, the base class decides the status.
        return base.ComputeExecutionStatus(shouldLog, out error);
    }

    private void collector_FileCollected(object sender, PayloadEventArgs<BackupItem2> e)
{
        CheckSizeLimit(e.GetItem());
}
}
