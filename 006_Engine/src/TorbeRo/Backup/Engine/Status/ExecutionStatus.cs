using System;

namespace TorbeRo.Backup.Engine.Status
{
    /// <summary>
    /// State of a plan run as recorded in its status. The parts of the program name the same
    /// states under the names of their own versions, so this holds the union of those names; each
    /// name keeps its own value, because several of them stand side by side in one switch.
    /// </summary>
    public enum ExecutionStatus
    {
        None = 0,
        NeverRan,
        Disabled,

        // Starting and preparing
        Started,
        Starting,
        Initializing,
        Initialized,
        Initialization,
        Creation,
        Preparing,
        Preprocessing,
        PreActionStarted,
        ProcessingPreBackupAction,
        PreBackup,
        CreatingVSSSnapshot,
        Waiting,
        WaitingForRestart,

        // Working
        Running,
        InProgress,
        InProcessWithErrors,
        Processing,
        Scanning,
        Counting,
        Analyzing,
        Analyze,
        UpdatedFileSearch,
        CalculatingMD5,
        Backuping,
        Uploading,
        DataUploaded,
        Downloading,
        Restoring,
        Deleting,
        DeletingInProgress,
        Purging,
        Purged,
        Postprocessing,
        PostActionStarted,
        ProcessingPostBackupAction,
        PostBackup,
        Finishing,
        Continue,

        // Pausing and stopping
        Pausing,
        Paused,
        Suspending,
        Stopping,
        Interrupting,

        // Results
        Success,
        Successfull,
        Succeeded,
        Ok,
        Warning,
        Warnings,
        FinishWithError,
        Failed,
        Fail,
        Error,
        BackupError,
        Failed_REST_ERROR,
        ErrorInterrupted,
        Interrupted,
        InterruptedManually,
        InterruptedBySchedule,
        Aborted,
        NotExistOnTheStorage
    }
}
