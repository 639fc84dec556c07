using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;

using TorbeRo.Backup.Engine.WebService;

namespace TorbeRo.Backup.Engine.BackupBrowser.Exchange
{
    /// <summary>
    /// Class represents file in Exchange backup data
    /// </summary>
    [Serializable]
    [Obfuscation]
    public class ExchangeFile
    {
        /// <summary>
        /// Full history path on local machine
        /// </summary>
        public string HistoryPath { get; set; }

        /// <summary>
        /// Last modify date
        /// </summary>
        public DateTime DateModifiedUTC { get; set; }

        /// <summary>
        /// Database FileVersionID
        /// </summary>
        [XmlIgnore]
        public int FileVersionID { get; set; }
        
        /// <summary>
        /// Compressed file size
        /// </summary>
        [XmlIgnore]
        public long Size { get; set; }

        /// <summary>
        /// Original file size
        /// </summary>
        [XmlIgnore]
        public long? OriginalSize { get; set; }        
    }

    /// <summary>
    /// Class contains exchange database backup data
    /// </summary>
    [Serializable]
    [Obfuscation]
    public class ExchangeBackupData : BaseBackupData
    {
        /// <summary>
        /// Database identifier
        /// </summary>
        [XmlIgnore]
        public int DBID { get; set; }

        /// <summary>
        /// Backup client hostname
        /// </summary>
        [XmlIgnore]
        public string HostName { get; set; }

        /// <summary>
        /// DataFile db id
        /// </summary>
        [XmlIgnore]
        public int DataFileID { get; set; }

        /// <summary>
        /// returns true if the DataFile is differential
        /// </summary>
        [XmlIgnore]
        public bool DataFileIsDifferential { get; set; }

        /// <summary>
        /// Database name
        /// </summary>
        public string DatabaseName { get; set; }
        
        /// <summary>
        /// Storage group name
        /// </summary>
        public string StorageGroupName { get; set; }        

        /// <summary>
        /// Compressed state
        /// </summary>
        public bool? Compressed { get; set; }
        
        /// <summary>
        /// Encrypted state
        /// </summary>
        public bool? Encrypted { get; set; }

        /// <summary>
        /// Original database size
        /// </summary>
        public long? OriginalSize { get; set; }

        /// <summary>
        /// Compressed database size
        /// </summary>
        public long CompressedSize { get; set; }

        /// <summary>
        /// database file
        /// </summary>
        public List<ExchangeFile> Files { get; set; }

        /// <summary>
        /// DB file name
        /// </summary>
        [XmlIgnore]
        public string DataFileHistoryPath { get; private set; }

        /// <summary>
        /// Sets data file and append it to converted files list
        /// </summary>
        public void AddDataFile(ExchangeFile file)
        {
            // The data file is appended like any other file, and its sizes start the database
            // totals that log files then add to.
            this.DataFileHistoryPath = file.HistoryPath;
            this.OriginalSize = file.OriginalSize;
            this.CompressedSize += file.Size;
            Files.Add(file);
        }

        /// <summary>
        /// Appends log files to converted files list
        /// </summary>
        internal void AddLogFiles(IEnumerable<ExchangeFile> files)
        {
            foreach (ExchangeFile file in files)
            {
                Files.Add(file);
                // OriginalSize stays null once it is unknown. Log files with no original size add
                // nothing to it, while CompressedSize always grows.
                if (this.OriginalSize.HasValue)
                {
                    if (file.OriginalSize.HasValue)
                    {
                        this.OriginalSize += file.OriginalSize;
                    }
                }
                this.CompressedSize += file.Size;
            }
        }

        /// <summary>
        /// Gets or sets VSS complete called flag
        /// </summary>
        [XmlIgnore]
        public bool VSSCompleteCalled { get; set; }

        /// <summary>
        /// Gets db files processed list
        /// </summary>
        [XmlIgnore]
        public List<BackupFile2> Operations { get; private set; }

        /// <summary>
        /// Gets processed files count
        /// </summary>
        [XmlIgnore]
        public Int32 FileCount
        {
            get
            {
                return Operations.Count;
            }
        }

        /// <summary>
        /// Gets or sets path not found error flag
        /// </summary>
        [XmlIgnore]
        public bool PathNotFoundError { get; set; }
        
        /// <summary>
        /// Gets success run flag
        /// </summary>
        [XmlIgnore]
        public bool Success
        {
            // True only if the path was found and every operation ended as Changed. An empty
            // operation list counts as success.
            get
            {
                if (PathNotFoundError)
                {
                    return false;
                }

                // The list is locked while it is read, on the same list object, guarding against
                // other threads that lock it too.
                lock (this.Operations)
                {
                    foreach (BackupFile2 fInfo in this.Operations)
                    {
                        if (((BackupItem2)fInfo).Status != FileSystemEvent.Changed)
                        {
                            return false;
                        }
                    }
                }

                return true;
            }
        }
        
        /// <summary>
        /// Gets or sets metadata is backed up status
        /// </summary>
        [XmlIgnore]
        public bool MetadataIsBackedUp { get; set; }

        /// <summary>
        /// Gets or sets backup notification message
        /// </summary>
        [XmlIgnore]
        private string Message { get; set; }

        /// <summary>
        /// Gets or sets backup/restore process result
        /// </summary>
        [XmlIgnore]
        private ActionCommandResult Result { get; set; }

        /// <summary>
        /// Updates backup result based on operation result
        /// </summary>
        private void UpdateResult(FileSystemEvent st, string message)
        {
            // Only the first message, even an empty one, is kept, unless a later call finds it
            // still empty.
            if (string.IsNullOrEmpty(this.Message))
            {
                this.Message = message;
            }

            // Failed is final. Otherwise Deleted or Renamed means failed, and Created or the
            // default state means not run, which a later NotRun never lowers.
            if (this.Result == ActionCommandResult.Failed)
            {
                return;
            }

            if (st == FileSystemEvent.Deleted || st == FileSystemEvent.Renamed)
            {
                this.Result = ActionCommandResult.Failed;
            }
            else if (st == FileSystemEvent.Created || st == default(FileSystemEvent))
            {
                this.Result = ActionCommandResult.NotRun;
            }
        }

        /// <summary>
        /// Initializes new instance of the <see cref="ExchangeBackupData"/> class
        /// </summary>
        public ExchangeBackupData()
        {
            Operations = new List<BackupFile2>();      
            Files = new List<ExchangeFile>();
        }

        /// <summary>
        /// Initializes new instance of the <see cref="ExchangeBackupData"/> class
        /// </summary>
        public ExchangeBackupData(string databaseName, string storageGroupName)
            : this()
        {
            this.DatabaseName = databaseName;
            this.StorageGroupName = storageGroupName;
        }

        /// <summary>
        /// Initializes new instance of the <see cref="ExchangeBackupData"/> class
        /// </summary>
        public ExchangeBackupData(string databaseName, string storageGroupName, DateTime createDateUTC)
            : this(databaseName, storageGroupName)
        {
            this.CreateDateUTC = createDateUTC;
        }

        /// <summary>
        /// Returns notification exchange backup information
        /// </summary>
        public ExchangeDatabaseBackupInfo GetNotificationExchangeBackupInfo()
        {
            // Result starts as Successful and is reset on each call, so repeated calls give the
            // same answer.
            Message = null;
            Result = ActionCommandResult.Successful;
            if (PathNotFoundError)
            {
                UpdateResult(FileSystemEvent.Deleted, string.Empty);
            }

            long size = 0;
            long compressedSize = 0;
            foreach (BackupFile2 fInfo in Operations)
            {
                UpdateResult(((BackupItem2)fInfo).Status, ((BackupItem2)fInfo).ErrorMessage);
                // The item's CompressedSize goes into size and its Size into compressedSize. Both
                // totals come from operations only, not from the Files list.
                size += ((BackupItem2)fInfo).CompressedSize;
                compressedSize += fInfo.Size;
            }

            return new ExchangeDatabaseBackupInfo()
            {
                DatabaseName = this.DatabaseName,
                Message = this.Message,
                Result = this.Result,
                Size = size,
                CompressedSize = compressedSize,
                Encrypted = Encrypted ?? false,
                FileCount = FileCount                
            };
        }
    }
}
