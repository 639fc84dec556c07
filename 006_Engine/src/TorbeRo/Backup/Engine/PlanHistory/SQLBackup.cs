/*
 * Record of one SQL backup: ID, UTC creation time, backup type, size, cloud status, upload ID,
 * encryption IV, cloud path and two nullable flags. The constructor sets only ID, time and type;
 * the other members keep their default values until assigned.
 */
using System;
using TorbeRo.Backup.Engine.Utils;
using System.Xml.Serialization;

namespace TorbeRo.Backup.Engine.PlanHistory
{
    public class SQLBackup
    {
        public SQLBackup(DateTime dateCreatedUTC, BackupType backupType, int id)
        {
            this.DateCreatedUTC = dateCreatedUTC;
            this.ID = id;
            this.BackupType = backupType;
        }

        public int ID { get; set; }

        public DateTime DateCreatedUTC { get; set; }

        public BackupType BackupType { get; set; }

        public long Size { get; set; }

        public MSSQLBackupFileStatus IsInCloud { get; set; }

        public string UploadID { get; set; }

        public byte[] EncryptionIV { get; set; }

        public string CloudPath { get; set; }

        public bool? IsEncrypted { get; set; }

        public bool? IsCompressed { get; set; }
    }
}
