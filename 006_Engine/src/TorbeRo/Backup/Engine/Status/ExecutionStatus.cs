using System;

namespace TorbeRo.Backup.Engine.Status
{
    /// <summary>
    /// State of a plan run as recorded in its status. The parts of the program name some states
    /// under the names of their own versions; each state has one value, and its other names (at
    /// the end) stand for that value, so a state written under one name is read under any other.
    /// </summary>
    public enum ExecutionStatus
    {
        None = 0,
        NeverRan,
        Disabled,

        // Starting and preparing
        Starting,
        Initializing,
        Creation,
        Preparing,
        Preprocessing,
        ProcessingPreBackupAction,
        CreatingVSSSnapshot,
        Waiting,
        WaitingForRestart,

        // Working
        Running,
        InProcessWithErrors,
        Processing,
        Scanning,
        Counting,
        Analyzing,
        UpdatedFileSearch,
        CalculatingMD5,
        Backuping,
        Uploading,
        DataUploaded,
        Downloading,
        Restoring,
        Deleting,
        Purged,
        Postprocessing,
        ProcessingPostBackupAction,
        Finishing,
        Continue,

        // Pausing and stopping
        Pausing,
        Paused,
        Suspending,
        Stopping,

        // Results
        Success,
        Warning,
        FinishWithError,
        Failed,
        BackupError,
        Failed_REST_ERROR,
        ErrorInterrupted,
        Interrupted,
        InterruptedBySchedule,
        Aborted,
        NotExistOnTheStorage,
        /// <summary>
        /// A success too, but with a value of its own: no part writes it, and the console's icon
        /// switch lists it beside Succeeded, where two equal values cannot stand.
        /// </summary>
        Ok,

        // The same states under other names
        Started = Starting,
        Initialization = Initializing,
        Initialized = Initializing,
        PreActionStarted = ProcessingPreBackupAction,
        PreBackup = ProcessingPreBackupAction,
        InProgress = Running,
        Analyze = Analyzing,
        DeletingInProgress = Deleting,
        Purging = Deleting,
        PostActionStarted = ProcessingPostBackupAction,
        PostBackup = ProcessingPostBackupAction,
        Interrupting = Stopping,
        Successfull = Success,
        Succeeded = Success,
        Warnings = Warning,
        Fail = Failed,
        Error = Failed,
        InterruptedManually = Interrupted
    }
}
