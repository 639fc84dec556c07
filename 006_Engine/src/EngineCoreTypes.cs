using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

// Engine types that the parts name without a namespace (the global files of 002, 005 and 006).

/// <summary>
/// How the scheduler starts a run of a plan; BasePlan.Start turns it into the worker's switches.
/// User is the API's name for Manual.
/// </summary>
public enum PlanRunFlags
{
    Manual = 0,
    ForceFullRunCycle,
    Differential,
    TransactionLog,
    NoRestart,
    User = Manual
}

/// <summary>
/// Kind of a database backup run or backup file. Diff is the worker's name for Differential.
/// </summary>
public enum BackupType
{
    Full = 0,
    Differential,
    Incremental,
    Log,
    Preference,
    Diff = Differential
}

/// <summary>
/// Kind of a node of the history tree (FolderNode.cs, HistoryFolderNode.cs).
/// </summary>
public enum ProductType2
{
    Free = 0,
    Trial,
    Standard,
    Professional,
    Enterprise
}

/// <summary>
/// Outcome of a VSS writer operation.
/// </summary>
public enum OperationResult
{
    Pending = 0,
    Succeeded,
    Failed
}

/// <summary>
/// Flags of kernel32 SetThreadExecutionState (ThreadAffinity.cs): continuous, system required and
/// away mode.
/// </summary>
[Flags]
public enum PlanFeatures : uint
{
    Deduplication = 0x00000001,
    Encryption = 0x00000040,
    Legacy = 0x80000000
}

/// <summary>
/// Result of checking a share (Cyleno report).
/// </summary>
[Flags]
public enum ShareAccess
{
    None = 0,
    Read = 1,
    Write = 2,
    ReadWrite = Read | Write,

    // The same results as the worker names a Cyleno job's (CylenoJobResult).
    Success = Read,
    Warning = Write,
    Failed = ReadWrite
}

/// <summary>
/// How long old versions of a plan's files are kept.
/// </summary>
public interface IRetentionSettings
{
    /// <summary>Take the limits from the engine settings instead of the plan.</summary>
    bool RetentionUseDefaultSettings { get; set; }
    int RetentionNumberOfVersions { get; set; }
    /// <summary>How long versions are kept; MaxValue to keep them.</summary>
    TimeSpan RetentionAge { get; }
    bool RetentionDeleteLastVersion { get; set; }
}

/// <summary>
/// Which history paths belong to a plan, and what happens to files deleted locally.
/// </summary>
public interface IPlanPathSettings
{
    bool IsPathBelongsToPlan(string historyPath, bool skipHiddenCheck = true);
    bool DeleteCloudVersionIfDeletedLocally { get; set; }
    int DeleteIfDeletedLocallyAfter { get; set; }
}

/// <summary>
/// A backup subject (volume, system state, bare metal) as the scheduler sends it to a console.
/// </summary>
[Serializable]
[DataContract]
public class BackupSubjectItem
{
    public BackupSubjectItem()
    {
    }

    public BackupSubjectItem(BackupItem3 item)
    {
        DisplayName = item.GetDisplayName();
        FallbackName = item.GetFallbackName();
        IsIncluded = item.IsIncluded();
        UsedSize = item.GetUsedSize();
        TotalSize = item.GetTotalSize();
    }

    [DataMember] public string DisplayName { get; set; }
    [DataMember] public string FallbackName { get; set; }
    [DataMember] public bool IsIncluded { get; set; }
    [DataMember] public long UsedSize { get; set; }
    [DataMember] public long TotalSize { get; set; }

    public override string ToString()
    {
        return DisplayName;
    }
}

/// <summary>
/// Detail of a fault that the scheduler service sends back over its WCF contract.
/// </summary>
[Serializable]
[DataContract]
[KnownType(typeof(ServiceFault))]
[KnownType(typeof(OperationFault))]
[KnownType(typeof(RemoteObjectNotFoundFault))]
public class ErrorInfo
{
    public ErrorInfo()
    {
    }

    public ErrorInfo(string message)
    {
        Message = message;
    }

    [DataMember]
    public string Message { get; set; }

    public override string ToString()
    {
        return Message;
    }
}

/// <summary>
/// The Windows Server Backup feature is missing on the machine of the service.
/// </summary>
[DataContract]
public class OperationFault : ErrorInfo
{
    public OperationFault(string message) : base(message)
    {
    }
}

/// <summary>
/// The service no longer holds the session (VMware or Windows Server Backup) that the call names.
/// </summary>
[DataContract]
public class RemoteObjectNotFoundFault : ErrorInfo
{
    public RemoteObjectNotFoundFault(string message) : base(message)
    {
    }
}

/// <summary>
/// Handler of a change of a list's items (BackupJob2.AddItemFailed).
/// </summary>
public delegate void StatusChangedHandler(object sender, EventArgs e);
