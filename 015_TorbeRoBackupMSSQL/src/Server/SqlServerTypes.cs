using System;
using System.Collections.Generic;
using TorbeRo.Base.StreamImpl;

namespace TorbeRo.Backup.MSSQL.Server
{
    /// <summary>How a backup file is applied by RESTORE: a database (full or differential) or a log.</summary>
    public enum MSSQLRestoreType
    {
        Full,
        Log
    }

    /// <summary>The kind of a file inside a database backup.</summary>
    public enum FileKind
    {
        Data,
        Log
    }

    /// <summary>One file of a database backup (RESTORE FILELISTONLY), and where a restore puts it.</summary>
    public class LogicalFile
    {
        public string LogicalName { get; set; }

        public string PhysicalName { get; set; }

        public FileKind Type { get; set; }
    }

    /// <summary>An SQL Server instance: its version, databases, backup and restore.</summary>
    public interface ISqlServer
    {
        bool IsWindowsAuthentication { get; set; }

        string Login { get; set; }

        string Password { get; set; }

        Version GetVersion();

        List<Database> GetDatabases();

        void RefreshDatabases();

        bool SupportsCompression();

        List<LogicalFile> GetLogicalNames(string backupFilePath, ICancelable cancelable);

        void CloseConnection(string databaseName, ICancelable cancelable);

        void RestoreFromFile(MSSQLRestoreType restoreType, string databaseName, string backupFilePath, bool recovery,
            bool overwrite, DateTime? stopAt, List<LogicalFile> relocateFiles, ICancelable cancelable);

        /// <summary>The console's name for GetVersion.</summary>
        Version GetServerVersion();
    }
}
