/*
 * Holds the outcome of one database backup and converts it to the web-service
 * SQLDatabaseBackupInfo, while NotificationReporter's SQL report reads the fields directly.
 */
using System;
using TorbeRo.Backup.Engine.Utils;
using TorbeRo.Backup.Engine.WebService;

public class SqlDatabaseResult
{
    public BackupType BackupKind { get; set; }
    public string DatabaseName { get; set; }
    public string ResultMessage { get; set; }
    /// <summary>
    /// Reuses FileSystemEvent values as a result code; ToSqlBackupInfo gives each value its
    /// meaning.
    /// </summary>
    public FileSystemEvent ResultStatus { get; set; }
    public long DataSize { get; set; }
    /// <summary>How long the database's backup took (the worker's SQL Server report).</summary>
    public TimeSpan Duration { get; set; }
    /// <summary>
    /// Copies name, message and size and maps both enums, but Duration is not carried over. Any
    /// enum value outside the listed cases throws ArgumentOutOfRangeException, so a new member
    /// needs a case here.
    /// </summary>
    public SQLDatabaseBackupInfo ToSqlBackupInfo()
    {
        SQLDatabaseBackupInfo info = new SQLDatabaseBackupInfo();
        switch (BackupKind)
        {
            case BackupType.Full:
                info.BackupType = SQLBackupType.Full;
                break;
            case BackupType.Differential:
                info.BackupType = SQLBackupType.Diff;
                break;
            // Log and Incremental both become TLog, so the converted record no longer tells them
            // apart.
            case BackupType.Log:
            case BackupType.Incremental:
                info.BackupType = SQLBackupType.TLog;
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        info.DatabaseName = DatabaseName;
        info.Message = ResultMessage;
        // None and Created mean NotRun, Changed means Successful, and Deleted and Renamed mean
        // Failed.
        switch (ResultStatus)
        {
            case FileSystemEvent.None:
                info.Result = ActionCommandResult.NotRun;
                break;
            case FileSystemEvent.Created:
                info.Result = ActionCommandResult.NotRun;
                break;
            case FileSystemEvent.Changed:
                info.Result = ActionCommandResult.Successful;
                break;
            case FileSystemEvent.Deleted:
                info.Result = ActionCommandResult.Failed;
                break;
            case FileSystemEvent.Renamed:
                info.Result = ActionCommandResult.Failed;
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        info.Size = DataSize;
        return info;
    }
    public SqlDatabaseResult()
    {
    }

    // The worker's names (DatabaseInfo) for the members above.
    public BackupType BackupType { get { return BackupKind; } set { BackupKind = value; } }
    public string Database { get { return DatabaseName; } set { DatabaseName = value; } }
    public long FileSize { get { return DataSize; } set { DataSize = value; } }
    /// <summary>
    /// ToPB and ToBackupInfo return the same conversion, and each call builds a new object.
    /// </summary>
    public SQLDatabaseBackupInfo ToPB() { return ToSqlBackupInfo(); }
    public SQLDatabaseBackupInfo ToBackupInfo() { return ToSqlBackupInfo(); }
    public void SetDatabaseName(string name) { DatabaseName = name; }
    public void SetBackupType(BackupType type) { BackupKind = type; }
    public void SetDuration(TimeSpan duration) { Duration = duration; }
}
