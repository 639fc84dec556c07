using System;
using System.Data.SqlClient;
using System.Text;
using TorbeRo.Backup.MSSQL.Exceptions;
using TorbeRo.Base.StreamImpl;

namespace TorbeRo.Backup.MSSQL.Server
{
    /// <summary>A database of an SQL Server instance, and its backup to a file.</summary>
    public class Database
    {
        private readonly SqlServerClient server;
        private readonly string name;
        private readonly bool isSystem;

        public Database(SqlServerClient server, string name, bool isSystem)
        {
            this.server = server;
            this.name = name;
            this.isSystem = isSystem;
        }

        public string GetName()
        {
            return name;
        }

        /// <summary>master, tempdb, model and msdb (database ids 1 to 4).</summary>
        public bool IsSystem()
        {
            return isSystem;
        }

        /// <summary>
        /// Writes a backup of the database to a file: Full or Differential as BACKUP DATABASE,
        /// Incremental or Log as BACKUP LOG. An offline database throws InvalidDatabaseStateException;
        /// a log backup of a database in the SIMPLE recovery model throws InvalidRecoveryModelException.
        /// With verify, the file is checked with RESTORE VERIFYONLY.
        /// </summary>
        public void Backup(BackupType backupType, string filePath, bool compress, bool verify, bool copyOnly, ICancelable cancelable)
        {
            string state;
            string recoveryModel;
            using (SqlConnection connection = server.Open(null))
            using (var command = new SqlCommand("SELECT state_desc, recovery_model_desc FROM sys.databases WHERE name = @name", connection))
            {
                command.Parameters.AddWithValue("@name", name);
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    if (!reader.Read())
                        throw new InvalidDatabaseStateException(string.Format("Database '{0}' not found", name));
                    state = Convert.ToString(reader.GetValue(0));
                    recoveryModel = Convert.ToString(reader.GetValue(1));
                }
            }
            if (!string.Equals(state, "ONLINE", StringComparison.OrdinalIgnoreCase))
                throw new InvalidDatabaseStateException(string.Format("Database '{0}' is {1}", name, state));

            bool isLog = backupType == BackupType.Incremental || backupType == BackupType.Log;
            if (isLog && string.Equals(recoveryModel, "SIMPLE", StringComparison.OrdinalIgnoreCase))
                throw new InvalidRecoveryModelException(string.Format("Database '{0}' uses the SIMPLE recovery model", name));
            if (!isLog && backupType != BackupType.Full && backupType != BackupType.Differential)
                throw new ArgumentOutOfRangeException("backupType");

            var sql = new StringBuilder();
            sql.Append(isLog ? "BACKUP LOG " : "BACKUP DATABASE ");
            sql.Append(SqlServerClient.Quote(name));
            sql.Append(" TO DISK = @path WITH INIT, STATS = 10");
            if (backupType == BackupType.Differential)
                sql.Append(", DIFFERENTIAL");
            if (compress)
                sql.Append(", COMPRESSION");
            if (copyOnly)
                sql.Append(", COPY_ONLY");
            server.Execute(sql.ToString(), cancelable, cancelable as IBackupCancellation, new SqlParameter("@path", filePath));

            if (verify)
                server.Execute("RESTORE VERIFYONLY FROM DISK = @path", cancelable, null, new SqlParameter("@path", filePath));
        }

        public override string ToString()
        {
            return name;
        }
    }
}
