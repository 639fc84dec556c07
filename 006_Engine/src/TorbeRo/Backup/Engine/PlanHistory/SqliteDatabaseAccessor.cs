/*
 * Hands out database helpers: one shared BackupDatabase, created on first use and dropped by
 * Refresh, and DatabaseUtil instances per connection. With syncRequired, GetDatabaseUtil
 * serializes callers through DatabaseSync's static wait and release. It downloads the database
 * first when the local one reports no last backup time.
 */
using System;
using System.Reflection;
using System.Xml.Serialization;
using TorbeRo.Backup.Engine.Cloud.Connection;

namespace TorbeRo.Backup.Engine.PlanHistory
{
    /// <summary>
    /// Provides access for different versions of the database
    /// </summary>
    public static class SqliteDatabaseAccessor
    {
        static BackupDatabase m_staticDBUtil;

        public static void Refresh()
        {
            m_staticDBUtil = null;
        }

        /// <summary>
        /// work with static database
        /// </summary>        
        public static BackupDatabase BaseDatabaseUtil
        {
            get
            {
                if (m_staticDBUtil == null)
                {
                    try
                    {
                        // Only logs a stack trace when the entry assembly's full name contains the
                        // checked scheduler name; the database is created either way, and errors
                        // in the check are logged and ignored.
                        if (Assembly.GetEntryAssembly() != null && Assembly.GetEntryAssembly().FullName.Contains("TordaFen.Backup.Scheduler"))
                    {
                            Log2.ErrorFormat5("Static database access from scheduler service: {0}", new System.Diagnostics.StackTrace());
                    }
                    }
                    catch (Exception exp)
                    {

                        Log2.Error2("Error on checking database caller", exp);
                    }

                    m_staticDBUtil = new BackupDatabase();
                }

                return m_staticDBUtil;
              }
        }

       

        public static DatabaseUtil GetDatabaseUtil(BaseConnection connection, bool syncRequired)
        {
            return GetDatabaseUtil(connection, string.Empty, syncRequired);
        }

        public static DatabaseUtil GetDatabaseUtil(BaseConnection connection, string dbPath, bool syncRequired)
        {
            if (syncRequired)
            {
                DatabaseSync.WaitOne();

                try
                {
                    // The nested call with false builds a plain DatabaseUtil without waiting on
                    // the lock a second time.
                    var previousDbUtil = GetDatabaseUtil(connection, dbPath, false);

                    //check if database exists
                    if (previousDbUtil.GetLastBackupTime(connection) == DateTime.MinValue)
                    {
                        // A last backup time of DateTime.MinValue is taken to mean there is no
                        // local database. The database is then downloaded and a new DatabaseUtil
                        // is opened on it.
                        var task = new DatabaseSync(connection, dbPath);
                        task.DownloadDB();

                        return new DatabaseUtil(connection, dbPath);
                    }
                    else
                    {
                        return previousDbUtil;
                    }
                }
                finally
                {
                    // Released in finally, so an exception from the download does not leave other
                    // callers waiting.
                    DatabaseSync.ReleaseMutex();
                }
            }
            else
            {
                // Builds a new instance on every call; nothing is cached on this path.
                return new DatabaseUtil(connection, dbPath);
            }
        }
    }
}
