using System;

using TorbeRo.Backup.Engine.Cloud.Connection;
using FolderSizeCalculator = CloudHistoryDatabase;

namespace TorbeRo.Backup.API {

    /// <summary>
    /// The Account object
    /// </summary>
    public class Account {

        /// <summary>
        /// Account Constructor
        /// </summary>
        internal Account(BaseConnection con) {
            this.con = con;
        }

        /// <summary>
        /// Every property reads through this connection on each call, so values track later changes
        /// to the connection rather than a snapshot.
        /// </summary>
        BaseConnection con;

        /// <summary>
        /// DisplayName of the Account
        /// GUID for Azure Only
        /// </summary>
        public string Name { get { return con.DisplayName; } }

        /// <summary>
        /// Container Folder of the Backup Account.
        /// </summary>
        public string BackupPrefix { get { return con.BackupPath; } }

        /// <summary>
        /// Container Name of the Backup Account.
        /// </summary>
        public string Bucket { get { return con.Bucket; } }

        /// <summary>
        /// Account GUID
        /// </summary>
        public Guid ID { get { return con.ID; } }

        /// <summary>
        /// Calculates the estimated Backup Folder size for a connection
        /// This operation may take a very long time as TordaFen Backup calculates all files within the Backup Folder on the Cloud.
        /// </summary>
        public long CalculateFolderSize() {
            // The two flags are passed through unchanged; the call blocks until the whole remote
            // folder has been walked, so keep it off UI threads.
            FolderSizeCalculator fsc = new FolderSizeCalculator(con, true, false);
            return fsc.GetFolderSize();
        }
    }
}
