namespace TorbeRo.Backup.Engine.Plan.Exchange
{
    /// <summary>Kind of an Exchange database.</summary>
    public enum DatabaseTypes
    {
        Mailbox = 0,
        PublicFolder,
        MAPI
    }
}

namespace TorbeRo.Backup.Engine.Utils
{
    /// <summary>
    /// Which databases of an SQL Server instance a plan backs up; the parts name the kinds in two
    /// spellings, each with its own value.
    /// </summary>
    public enum DatabaseSelectionType
    {
        All = 0,
        OnlyUser,
        Selected,
        AllDatabase,
        AllDatabases,
        AllUserDatabase,
        AllUserDatabases,
        AllSystemDatabase,
        SelectedDatabases
    }

    /// <summary>State of an SQL Server backup file in the history.</summary>
    public enum MSSQLBackupFileStatus
    {
        InProgress = 0,
        Success,
        Failed,
        Missed,
        InCloud
    }

    /// <summary>How a FilesFilter selects files.</summary>
    public enum FilterTypes
    {
        NoFilter = 0,
        UseIncludeMask,
        UseExcludeMask,
        All,
        Include,
        Exclude,
        Exclusive,
        DontSpecify,
        ByExplicitFileList
    }
}

namespace TorbeRo.Backup.Engine.WindowsServer
{
    /// <summary>Kind of a system image backup.</summary>
    public enum SystemImageBackupKinds
    {
        SystemState = 0,
        BareMetal,
        BMR,
        BareMetallRecovery,
        SystemImage,
        SystemStateOnly,
        Full,
        Incremental,
        VolumeBasedSnapshot,
        ImageBasedSnapshot,
        HyperVVm
    }

    /// <summary>Where Windows Server Backup writes its image.</summary>
    public enum WindowsBackupTargets
    {
        Local = 0,
        Share
    }
}
