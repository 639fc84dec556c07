using System;

namespace TorbeRo.Backup.MSSQL.Exceptions
{
    /// <summary>The database is not in a state that can be backed up (offline, restoring, ...).</summary>
    public class InvalidDatabaseStateException : Exception
    {
        public InvalidDatabaseStateException(string message) : base(message) { }
    }

    /// <summary>A log backup was asked for a database in the SIMPLE recovery model.</summary>
    public class InvalidRecoveryModelException : Exception
    {
        public InvalidRecoveryModelException(string message) : base(message) { }
    }

    /// <summary>A backup file recorded in the history is gone from the local folder before its upload.</summary>
    public class MissedBackupException : Exception
    {
        public MissedBackupException(string message) : base(message) { }
    }
}
