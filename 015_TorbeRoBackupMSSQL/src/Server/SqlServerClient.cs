using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Text.RegularExpressions;
using TorbeRo.Base.StreamImpl;

namespace TorbeRo.Backup.MSSQL.Server
{
    /// <summary>
    /// An SQL Server instance reached over ADO.NET (System.Data.SqlClient). The instance name of the
    /// plan is the data source; the setting "SqlServerAddress" (appSettings of the program, or the
    /// environment variable TORBERO_SQLSERVER_ADDRESS) replaces it, so a run here is pointed at a
    /// server on 127.0.0.1.
    /// </summary>
    public class SqlServerClient : ISqlServer
    {
        /// <summary>Name of the setting that replaces the instance name as the data source.</summary>
        public const string AddressSetting = "SqlServerAddress";

        private static readonly Regex PercentMessage = new Regex(@"^\s*(\d+)\s+percent", RegexOptions.IgnoreCase);
        private readonly string instanceName;
        private List<Database> scannedDatabases;

        public SqlServerClient(string instanceName)
        {
            this.instanceName = instanceName;
            IsWindowsAuthentication = true;
        }

        public bool IsWindowsAuthentication { get; set; }

        public string Login { get; set; }

        public string Password { get; set; }

        public string InstanceName
        {
            get { return instanceName; }
        }

        /// <summary>The data source: the address setting when there is one, else the instance name.</summary>
        public string DataSource
        {
            get
            {
                // The environment variable wins over appSettings, and an empty value counts as
                // unset. Both are read again on each call, so a change takes effect without a new
                // instance.
                string address = Environment.GetEnvironmentVariable("TORBERO_SQLSERVER_ADDRESS");
                if (string.IsNullOrEmpty(address))
                    address = ConfigurationManager.AppSettings[AddressSetting];
                return string.IsNullOrEmpty(address) ? instanceName : address;
            }
        }

        internal SqlConnection Open(string database)
        {
            var builder = new SqlConnectionStringBuilder();
            builder.DataSource = DataSource;
            // No database given means master.
            builder.InitialCatalog = string.IsNullOrEmpty(database) ? "master" : database;
            builder.IntegratedSecurity = IsWindowsAuthentication;
            if (!IsWindowsAuthentication)
            {
                builder.UserID = Login ?? string.Empty;
                builder.Password = Password ?? string.Empty;
            }
            // With pooling off, disposing a connection ends its server session, so no idle session
            // stays open after a call.
            builder.Pooling = false;
            var connection = new SqlConnection(builder.ConnectionString);
            connection.Open();
            return connection;
        }

        public Version GetVersion()
        {
            using (SqlConnection connection = Open(null))
            using (var command = new SqlCommand("SELECT CAST(SERVERPROPERTY('ProductVersion') AS nvarchar(128))", connection))
            {
                // ProductVersion reads like "15.0.2000.5"; a text that Version cannot parse makes
                // the constructor throw.
                return new Version(Convert.ToString(command.ExecuteScalar()));
            }
        }

        /// <summary>The databases of the last rescan (RefreshDatabases); before any rescan, the server's list read now.</summary>
        public List<Database> GetDatabases()
        {
            // Without a rescan nothing is cached, and each call reads the list again.
            return scannedDatabases ?? ReadDatabases();
        }

        /// <summary>Rescans the server's databases; GetDatabases answers from this scan until the next one.</summary>
        public void RefreshDatabases()
        {
            scannedDatabases = ReadDatabases();
        }

        private List<Database> ReadDatabases()
        {
            var result = new List<Database>();
            using (SqlConnection connection = Open(null))
            using (var command = new SqlCommand("SELECT name, database_id FROM sys.databases ORDER BY name", connection))
            using (SqlDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                    result.Add(new Database(this, reader.GetString(0), Convert.ToInt32(reader.GetValue(1)) <= 4));
            }
            return result;
        }

        /// <summary>Backup compression exists from SQL Server 2008 (version 10) on.</summary>
        public bool SupportsCompression()
        {
            return GetVersion().Major >= 10;
        }

        public List<LogicalFile> GetLogicalNames(string backupFilePath, ICancelable cancelable)
        {
            var result = new List<LogicalFile>();
            using (SqlConnection connection = Open(null))
            using (var command = new SqlCommand("RESTORE FILELISTONLY FROM DISK = @path", connection))
            {
                command.Parameters.AddWithValue("@path", backupFilePath);
                using (CancelOn(command, cancelable))
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var file = new LogicalFile();
                        file.LogicalName = Convert.ToString(reader["LogicalName"]);
                        file.PhysicalName = Convert.ToString(reader["PhysicalName"]);
                        // Only type "L" is a log file; every other type (data, full-text,
                        // filestream) counts as data.
                        file.Type = string.Equals(Convert.ToString(reader["Type"]), "L", StringComparison.OrdinalIgnoreCase) ? FileKind.Log : FileKind.Data;
                        result.Add(file);
                    }
                }
            }
            return result;
        }

        /// <summary>Ends the other sessions of a database (when it exists) so a restore is not blocked.</summary>
        public void CloseConnection(string databaseName, ICancelable cancelable)
        {
            // ALTER DATABASE takes no parameter for the name, so the name is bracket-quoted, while
            // DB_ID gets it as a parameter. ROLLBACK IMMEDIATE rolls back the other sessions' open
            // transactions, and the database is left in single-user mode.
            string sql = "IF DB_ID(@name) IS NOT NULL ALTER DATABASE " + Quote(databaseName) + " SET SINGLE_USER WITH ROLLBACK IMMEDIATE";
            Execute(sql, cancelable, null, new SqlParameter("@name", databaseName));
        }

        public void RestoreFromFile(MSSQLRestoreType restoreType, string databaseName, string backupFilePath, bool recovery,
            bool overwrite, DateTime? stopAt, List<LogicalFile> relocateFiles, ICancelable cancelable)
        {
            var parameters = new List<SqlParameter>();
            var sql = new StringBuilder();
            sql.Append(restoreType == MSSQLRestoreType.Log ? "RESTORE LOG " : "RESTORE DATABASE ");
            sql.Append(Quote(databaseName));
            sql.Append(" FROM DISK = @path WITH ");
            parameters.Add(new SqlParameter("@path", backupFilePath));
            // RECOVERY or NORECOVERY comes first after WITH, so every later option can start with
            // ", ".
            sql.Append(recovery ? "RECOVERY" : "NORECOVERY");
            if (overwrite)
                sql.Append(", REPLACE");
            if (stopAt.HasValue)
            {
                sql.Append(", STOPAT = @stopAt");
                parameters.Add(new SqlParameter("@stopAt", stopAt.Value));
            }
            if (relocateFiles != null)
            {
                for (int i = 0; i < relocateFiles.Count; i++)
                {
                    // Relocation i pairs @logicalI with @physicalI; two files give "MOVE @logical0
                    // TO @physical0, MOVE @logical1 TO @physical1".
                    sql.AppendFormat(", MOVE @logical{0} TO @physical{0}", i);
                    parameters.Add(new SqlParameter("@logical" + i, relocateFiles[i].LogicalName));
                    parameters.Add(new SqlParameter("@physical" + i, relocateFiles[i].PhysicalName));
                }
            }
            // STATS = 10 makes the server report every 10 percent, and Execute turns those
            // messages into progress.
            sql.Append(", STATS = 10");
            Execute(sql.ToString(), cancelable, cancelable as IBackupCancellation, parameters.ToArray());
            // Undoes the single-user mode set by CloseConnection once the database is recovered;
            // after NORECOVERY the mode is left unchanged.
            if (recovery)
            {
                Execute("IF DB_ID(@name) IS NOT NULL AND DATABASEPROPERTYEX(@name, 'UserAccess') = 'SINGLE_USER' ALTER DATABASE "
                    + Quote(databaseName) + " SET MULTI_USER", cancelable, null, new SqlParameter("@name", databaseName));
            }
        }

        /// <summary>A bracketed identifier, with ']' doubled.</summary>
        internal static string Quote(string name)
        {
            // "a]b" becomes "[a]]b]"; null gives "[]".
            return "[" + (name ?? string.Empty).Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Runs a statement without a time limit. Progress messages ("NN percent processed") go to
        /// the progress handlers of the cancellation; a cancel cancels the command.
        /// </summary>
        internal void Execute(string sql, ICancelable cancelable, IBackupCancellation progress, params SqlParameter[] parameters)
        {
            using (SqlConnection connection = Open(null))
            using (var command = new SqlCommand(sql, connection))
            {
                // 0 means no time limit.
                command.CommandTimeout = 0;
                command.Parameters.AddRange(parameters);
                if (progress != null)
                {
                    // With this false, server errors still throw from the command instead of
                    // arriving as info messages.
                    connection.FireInfoMessageEventOnUserErrors = false;
                    // the client passes the messages of a statement together, at its end
                    connection.InfoMessage += (sender, e) =>
                    {
                        foreach (SqlError message in e.Errors)
                        {
                            // "30 percent processed." reports 30 of 100; other messages are
                            // ignored.
                            Match match = PercentMessage.Match(message.Message);
                            if (match.Success)
                                progress.ReportProgress(int.Parse(match.Groups[1].Value), 100);
                        }
                    };
                }
                using (CancelOn(command, cancelable))
                {
                    command.ExecuteNonQuery();
                }
                // A cancel that did not make the command fail still ends in
                // OperationCanceledException.
                if (cancelable != null && cancelable.Cancelled)
                    throw new OperationCanceledException();
            }
        }

        private static IDisposable CancelOn(SqlCommand command, ICancelable cancelable)
        {
            return new CancelSubscription(command, cancelable);
        }

        private sealed class CancelSubscription : IDisposable
        {
            private readonly SqlCommand command;
            private readonly ICancelable cancelable;

            public CancelSubscription(SqlCommand command, ICancelable cancelable)
            {
                this.command = command;
                this.cancelable = cancelable;
                if (cancelable != null)
                {
                    // A cancel that is already raised stops the work before the command starts.
                    if (cancelable.Cancelled)
                        throw new OperationCanceledException();
                    cancelable.WasCancelled += OnCancelled;
                }
            }

            private void OnCancelled(object sender, EventArgs e)
            {
                try
                {
                    command.Cancel();
                }
                catch (Exception)
                {
                    // the command may already have ended
                }
            }

            public void Dispose()
            {
                // Unsubscribing keeps a later cancel from reaching a command that has finished.
                if (cancelable != null)
                    cancelable.WasCancelled -= OnCancelled;
            }
        }

        public Version GetServerVersion()
        {
            return GetVersion();
        }
    }
}
