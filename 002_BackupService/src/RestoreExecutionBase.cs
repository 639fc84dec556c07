/*
 * Shared base for restore runners built on BackupPlanRunner2. The restore session is created
 * lazily by Status() and reused; Interrupt and Dispose reach it only if it exists. Dispose may
 * remove the plan's stored data after a successful run, and ComputeExecutionStatus turns the
 * session's failures or a missing file into Warning or NotExistOnTheStorage before falling back to
 * the base rules.
 */
using System;
using System.Linq;
using TorbeRo.Backup.BackupService;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.Status;
using TorbeRo.Backup.Engine.Status.Error;
using TorbeRo.Backup.Engine.Properties;

using RestoreSession2 = RestoreTask;
using FormatHelper = BackupConvert;

internal abstract class RestoreExecutionBase : BackupPlanRunner2
{
    protected readonly BaseRestorePlan RestorePlan;
    protected RestoreSession2 Session;
    protected PlanStatus Status4;
    protected readonly IBackupCancellation Cancellation = new CancellationController();

    /// <summary>Whether the run restores only what failed before (BackupPlanRunner2.IsMarked2).</summary>
    protected new bool IsMarked2() { return base.IsMarked2; }

    protected RestoreExecutionBase(BaseRestorePlan p)
        : base(p)
    {
        RestorePlan = p;
    }

    protected override void SetupEnvironment()
    {
        base.SetupEnvironment();

        // Encryption is prepared only when the plan both uses encryption and asks for a sync
        // before the run, and only after the base setup.
        if (RestorePlan.UseEncryption && RestorePlan.SyncBeforeRun)
        {
            EncryptionSetup.Prepare(RestorePlan.EncryptionPassword);
        }
    }

    internal override void Interrupt(EngineInterruptedReason reason)
    {
        lock (SyncLock)
        {
            // Once the flag is set, later calls return here without cancelling again.
            if (IsInterruptedFlag)
            {
                return;
            }

            base.Interrupt(reason);
            Cancellation.Cancel();
            // The session is absent if Status() was never called; then only the base interrupt and
            // the cancellation run.
            if (Session != null)
            {
                Session.Interrupt();
            }
        }
    }

    public override void Dispose()
    {
        if (Session != null)
        {
            Session.Dispose();
        }

        base.Dispose();

        // Runs after the session and base are disposed; Status4 must be a CopyStatus here, and
        // storage is removed only for DeletePlan.Yes on a Success run.
        if (RestorePlan.DeletePlan == DeletePlan.Yes && ((CopyStatus)Status4).Mode == ExecutionStatus.Success)
        {
            Log2.Error(Localization.LogMessages.DeleteStatisticForPlan);

            ConnectionInfo.RemoveStorageByPlan(RestorePlan);
        }
    }

    protected RestoreSession2 Status()
    {
        // Status4 and the plan's password are handed over only when the session is first created;
        // later changes to either are not passed on by this method.
        if (Session == null)
        {
            Session = new RestoreSession2(Plan.ID);
            Session.SetStatus(Status4);
            Session.SetPassword(RestorePlan.EncryptionPassword);
        }
        return Session;
    }
    
    protected override void LogRunInfo()
    {
        // A failure while writing the summary is logged, not thrown, so it cannot disturb the end
        // of the run.
        try
        {
            base.LogRunInfo();
            string message = Localization.LogMessages.RestorePlanFinishedWithFilesStatistic;
            Log2.InfoFormat(message, Status4.TotalScannedFileCount,
                FormatHelper.PrintSize(Status4.TotalScannedFileSize),
                Status4.TotalUploadedFileCount,
                FormatHelper.PrintSize(Status4.TotalUploadedFileSize),
                Status4.TotalFailedFileCount);

        }
        catch (Exception e)
        {
            Log2.Error(Localization.LogMessages.FailedWriteLogs, e);
        }
    }

    protected override ExecutionStatus ComputeExecutionStatus(bool isNeedToReportException, out BaseError error)
    {
        if (Session != null)
        {
            // Both failure kinds are summed for the message: 3 failed paths and 2 files give 5 and
            // a Warning, while the logged figure uses only the 3 paths.
            if (Session.GetFailedToStorageBackupFilePathes().Count > 0 || 
                Session.GetCountFailedFilesFromStorage() > 0)
            {
                // One failed entry with an InvalidKeyException is enough to choose the
                // invalid-password error.
                bool isNeedToShowInvalidPasswordMessage = Session.GetFailedToStorageBackupFilePathes().Any((s) => s != null && s.Exception is TorbeRo.Base.Encryption.InvalidKeyException);

                var errorMessage = string.Format(Resources.strRestoreError, Session.GetFailedToStorageBackupFilePathes().Count +
                    Session.GetCountFailedFilesFromStorage());

                if (isNeedToShowInvalidPasswordMessage)
                {
                    error = new RestoreErrorInvalidPassword(errorMessage);
                }
                else
                {
                    error = new RestoreError(errorMessage);
                }

                if (isNeedToReportException)
                {
                    Log2.Error(Localization.LogMessages.StorageBackupError, Session.GetFailedToStorageBackupFilePathes().Count);
                }
                return ExecutionStatus.Warning;
            }
        }

        // Reached only when no restore failures were found, so failures take precedence over a
        // missing file.
        if (Session != null && Session.IsCurrentFileFileNotExistOnStorage())
        {
            error = new GeneralError(Resources.strErrorFileDoesNotExistOnStorage);
            return ExecutionStatus.NotExistOnTheStorage;
        }
        
        return base.ComputeExecutionStatus(isNeedToReportException, out error);
    }
}
