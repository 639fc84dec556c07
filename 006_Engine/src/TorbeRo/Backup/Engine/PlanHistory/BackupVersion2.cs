using System;

namespace TorbeRo.Backup.Engine.PlanHistory
{
    /// <summary>
    /// What the name of one object in the storage tells about it (BaseConnection.GetFileData):
    /// its history path, the name IV, the times and type of a backup, and its flags. Fields,
    /// because GetFileData fills several of them as out arguments.
    /// </summary>
    public class BackupVersion2
    {
        public string Name;
        public byte[] Hash;
        public string Path;
        public string Description;
        public DateTime StartTime;
        public DateTime EndTime;
        public BackupType Type;
        public long Size;
        public bool IsLocked;
        public bool IsCompressed;
        public bool IsEncrypted;
        public bool IsFolder;
        public bool IsDeleted;
        public bool IsComplete;
    }
}
