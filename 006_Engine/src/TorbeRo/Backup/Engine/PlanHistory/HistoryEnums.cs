// Enumerations of the history database, with the values their callers use.

/// <summary>What the backup scan found for an item against its history.</summary>
public enum Operation
{
    add,
    Edit,
    Remove
}

/// <summary>Kind of an SQL Server backup in the history.</summary>
public enum SQLBackupType
{
    Full,
    Diff,
    TLog
}

namespace TorbeRo.Backup.Engine.Utils.Report
{
    /// <summary>Kind of a history operation; All selects every kind in queries.</summary>
    public enum OperationTypes
    {
        All,
        Backup,
        Restore,
        Purge,
        Copy,
        Delete,
        MSSQLDump,
        RestoringMSSQL,
        PreCommand,
        PostCommand
    }
}

namespace TorbeRo.Backup.Engine.Plan
{
    /// <summary>State of a plan's import job (initial backup shipped on a device).</summary>
    public enum ImportStatus
    {
        None,
        NotStarted,
        Created,
        Started,
        InProgress,
        Calculated,
        Transfered,
        InitialBackupFinished,
        Finished,
        Completed,
        ImportJobCompleted,
        Canceled,
        Failed
    }
}
