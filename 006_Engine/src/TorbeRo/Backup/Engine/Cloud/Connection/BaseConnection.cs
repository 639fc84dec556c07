using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using TorbeRo.Backup.Engine.Cloud;
using TorbeRo.Backup.Engine.PlanHistory;
using TorbeRo.Base.Encryption;
using TorbeRo.Base.Options;
using TorbeRo.Client;
using TorbeRo.Client.Command;
using TorbeRo.Client.Options;
using TorbeRo.S3Client.Options;

namespace TorbeRo.Backup.Engine.Cloud.Connection
{
    [Serializable]
    [XmlInclude(typeof(EasyStorageConnection))]
    [XmlInclude(typeof(CloudianConnection))]
    [XmlInclude(typeof(ArubaCloudConnection))]
    [XmlInclude(typeof(GreenQloudConnection))]
    [XmlInclude(typeof(AzureConnection))]
    [XmlInclude(typeof(ClodoConnection))]
    [XmlInclude(typeof(ConnectriaConnection))]
    [XmlInclude(typeof(ConstantConnection))]
    [XmlInclude(typeof(SFTPConnection))]
    [XmlInclude(typeof(DunkelConnection))]
    [Obfuscation]
    [XmlInclude(typeof(DreamObjectsConnection))]
    [XmlInclude(typeof(FileSystemConnection))]
    [XmlInclude(typeof(FTPConnection))]
    [XmlInclude(typeof(MezeoConnection))]
    [XmlInclude(typeof(HPCloudConnection))]
    [XmlInclude(typeof(OpenStackConnection))]
    [XmlInclude(typeof(WalrusConnection))]
    [XmlInclude(typeof(SeewebConnection))]
    [XmlInclude(typeof(HostEuropeConnection))]
    [XmlInclude(typeof(GoogleConnection))]
    [XmlInclude(typeof(GlacierConnection))]
    [XmlInclude(typeof(RackspaceConnection))]
    [XmlInclude(typeof(HaylixConnection))]
    [XmlInclude(typeof(HavenCoConnection))]
    [XmlInclude(typeof(ThinkOnConnection))]
    [XmlInclude(typeof(TiscaliConnection))]
    [XmlInclude(typeof(CloudWattConnection))]
    [XmlInclude(typeof(SoftLayerConnection))]
    [XmlInclude(typeof(S3Connection))]
    [XmlInclude(typeof(S3CompatibleConnection))]
    [XmlInclude(typeof (ScalityConnection))]
    public abstract class BaseConnection : IComparable , IEqualityComparer<BaseConnection>
    {
        #region fields
        private readonly object getServerLock = new object();
        private bool m_useSsl = true;
        protected CloudClient m_CloudInstance;
        private CommandFactory m_factoryInstance;
        private static readonly PhysicalFileClient m_physicalFileInstance;
        #endregion

        #region Abstract methods and properties

        public abstract TorbeRo.Client.Options.Settings GetSettings();
        
        /// <summary>
        /// Check if account credentials are valid for current cloud
        /// </summary>
        /// <returns>Returns if account credentails are valid</returns>
        public abstract bool IsCloudAccountValid();

        /// <summary>
        /// Create Server instance for current connection
        /// </summary>
        /// <returns>Cloud instance</returns>
        public abstract CloudClient CreateCloudInstance();

        /// <summary>
        /// Cloud account/user unique ID. It's used to identify current account
        /// </summary>
        [XmlIgnore]
        public abstract string AccountID { get; }

        /// <summary>
        /// Gets cloudtype identification string. It's used to identify cloud provider.
        /// </summary>
        [XmlIgnore]
        public abstract string CloudType { get; }

        /// <summary>
        /// Gets new base connection class instance
        /// </summary>
        /// <returns>Cloned instance</returns>
        public abstract BaseConnection CreateInstance();
        
        /// <summary>
        /// Get destination folder instance for used cloud
        /// </summary>
        /// <param name="source">Backup or restore file processor instance</param>
        /// <returns>Cloud folder instance</returns>
        public abstract CloudFolder GetCloudDestinationFolder(BackupFile2 source);

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseConnection"/> class. 
        /// </summary>
        protected BaseConnection()
        {
            // Setting BackupPath here also builds BackupPrefix. A later empty or null BackupPath
            // leaves the old prefix in place.
            Bucket = String.Empty;
            BackupPath = EngineSettings.GetDefaultBacketPath();
            ID = Guid.NewGuid();
            CostShowEstimation = false;
            CostPriceGB = 0.03;
            CostThresholdEnabled = false;
            CostThreshold = 0.6;
        }

        static BaseConnection()
        {
            // One shared local file client serves every connection.
            m_physicalFileInstance = new PhysicalFileClient(new PhysicalFileSettings());    
        }

        /// <summary>
        /// Validate if connection settings can be used for backup/restore
        /// </summary>
        ///<remarks>Returns true if connection settings is valid and does not have any obvious problems</remarks>
        public virtual bool IsValid()
        {
            if (String.IsNullOrEmpty(BackupPath))
            {
                return false;
            }
            return IsCloudAccountValid();
        }

        public virtual CloudClient GetServer()
        {
            
            // The cached client is rebuilt whenever its settings no longer match the current
            // connection settings. The check is repeated under the lock, so only one thread
            // replaces it.
            if (m_CloudInstance == null || !m_CloudInstance.Settings.Compare(GetSettings()))
            {
                lock (getServerLock)
                {
                    if (m_CloudInstance == null || !m_CloudInstance.Settings.Compare(GetSettings()))
                    {
                        // Options must be applied before the client is created. SetCloudOptions
                        // writes process-wide settings, so the most recently built connection
                        // decides them for every client.
                        SetCloudOptions();
                        m_CloudInstance = CreateCloudInstance();    
                    }
                }
                
                return m_CloudInstance;
            }
            return m_CloudInstance;
        }

        /// <summary>
        /// Get differential header data from file
        /// </summary>
        /// <param name="filePath">Cloud path of the file</param>
        /// <returns>Differential header data from file</returns>
        public CloudFileInfo GetDifferentialFileInfo(string filePath)
        {
            return GetServer().GetDifferentialFileHeader(filePath);
        }

        #endregion

        /// <summary>
        /// Gets or sets cloud string name
        /// </summary>
        [XmlIgnore] 
        public virtual string CloudStorageName
        {
            get { return CloudType; }
        }

        /// <summary>
        /// Gets or sets cloud display string name
        /// </summary>
        [XmlIgnore] 
        public virtual string CloudStorageDisplayName
        {
            get { return CloudStorageName; }
        }

        /// <summary>
        /// Display name for this connection. This name could be customized by user
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets default delimiter for chosen cloud
        /// </summary>
        [XmlIgnore] 
        public virtual string Delimeter
        {
            get { return "/"; }
        }

        /// <summary>
        /// Gets character, which separates source path to cloud path during backup
        /// </summary>
        [XmlIgnore] 
        public virtual char FolderSplitter
        {
            get { return ':'; }
        }

        /// <summary>
        /// Gets string with character, which separates source path to cloud path during backup
        /// </summary>
        [XmlIgnore]
        public string FolderSplitterString
        {
            get { return FolderSplitter.ToString(CultureInfo.InvariantCulture);}
        }
        
        /// <summary>
        /// Gets, if connection uses https
        /// </summary>
        public bool UseSSL
        {
            get { return m_useSsl; }
            set { m_useSsl = value; }
        }

        /// <summary>
        /// Gets or sets Bucket name, where backups will be stored
        /// </summary>
        public virtual string Bucket { get; set; }

        /// <summary>
        /// Gets or sets path, where backups will be stored on Cloud
        /// </summary>
        public string BackupPath
        {
            get { return backupPath; }
            set
            {
                backupPath = value;
                if (String.IsNullOrEmpty(backupPath))
                {
                    return;    
                }
                // The prefix is the engine's folder prefix, then the path, then the delimiter. The
                // encrypted variant adds a leading "E".
                m_backupPrefix = String.Format("{0}{1}{2}", EngineSettings.S3FolderPrefix, backupPath, Delimeter);
            }
        }

        private string backupPath;
        private string m_backupPrefix;

        /// <summary>
        /// Gets backup prefix (BackupPath with S3 prefix)
        /// </summary>
        [XmlIgnore]
        public string BackupPrefix
        {
            get { return m_backupPrefix; }
        }

        /// <summary>
        /// Gets backup prefix (BackupPath with S3 prefix) for encrypted cloud paths
        /// </summary>
        [XmlIgnore]
        public string EncryptedBackupPrefix
        {
            get { return String.Format("E{0}", m_backupPrefix); }
        }

        private bool m_mappedDriveEnabled;
        /// <summary>
        /// Gets or sets if drive mapping is enabled
        /// </summary>
        public bool MappedDriveEnabled
        {
            get { return m_mappedDriveEnabled; }
            set { m_mappedDriveEnabled = value; }
        }

        /// <summary>
        /// Gets or sets DriveLetter if drive mapping is enabled
        /// </summary>
        public string MappedDriveLetter { get; set; }

        /// <summary>
        /// Gets if this cloud supports Reduced redundancy
        /// </summary>
        public virtual bool IsSupportRRS
        {
            get { return false; }
        }

        /// <summary>
        /// Gets if this cloud supports generation of signed url for resource
        /// </summary>
        public virtual bool IsSupportSignedUrl
        {
            get { return false; }
        }

        /// <summary>
        /// Gets if this cloud supports SSE
        /// </summary>
        public virtual bool IsSupportSSE
        {
            get { return false; }
        }

        /// <summary>
        /// Gets if this cloud supports SSL
        /// </summary>
        public virtual bool IsSupportSSL
        {
            get { return true; }
        }

        /// <summary>
        /// Gets if this cloud supports virtual folders
        /// </summary>
        public virtual bool IsSupportVirtualFolders
        {
            get { return true; }
        }

        /// <summary>
        /// Gets if this cloud supports several simultaneous transfers
        /// </summary>
        public virtual bool IsSupportMultiThread
        {
            get { return true; }
        }

        /// <summary>
        /// Gets if we need to call DeleteFolder for OperationCompletedEventArgs
        /// </summary>
        internal virtual void DeleteNonVirtualFolderOnObjectDelete(CloudFile obj)
        {

        }

        /// <summary>
        /// Gets value, if this cloud supports backup of Zero length files
        /// </summary>
        public virtual bool IsSupportBackupZeroLengthFiles
        {
            get { return true; }
        }

        /// <summary>
        /// Gets, if when using restore it is required to enable restore speed limitation
        /// </summary>
        public virtual bool IsRestoreLimitRequired
        {
            get { return false; }
        }

        /// <summary>
        /// Gets, if when using simple differential backup it is required to limit file size for simple differential
        /// </summary>
        public virtual long SimpleDifferentialLimit
        {
            get { return 0; }
        }

        /// <summary>
        /// Gets maximum part size, allowed for current cloud
        /// </summary>
        [XmlIgnore]
        public long DefaultInCloudPartSize
        {
            get { return GetSettings().DefaultInCloudPartSize; }
        }

        /// <summary>
        /// Gets maximum part number, allowed for current cloud
        /// </summary>
        [XmlIgnore]
        public uint MaxUploadPartCount
        {
            get { return GetSettings().MaxUploadPartCount; }
        }

        /// <summary>
        /// Gets maximum part size, allowed for current cloud
        /// </summary>
        [XmlIgnore]
        public long MaxUploadPartSize
        {
            get { return GetSettings().MaxUploadPartSize; }
        }

        /// <summary>
        /// Gets minimum part size, allowed for current cloud
        /// </summary>
        [XmlIgnore]
        public long MinUploadPartSize
        {
            get { return GetSettings().MinUploadPartSize; }
        }

        /// <summary>
        /// Gets if we can use simple differential for this cloud
        /// </summary>
        public virtual bool IsSupportSimpleDifferential
        {
            get { return false; }
        }

        /// <summary>
        /// Gets if we can use advanced differential for this cloud
        /// </summary>
        public virtual bool IsSupportAdvancedDifferential
        {
            get { return false; }
        }

        /// <summary>
        /// Gets if we support Empty folders for this cloud
        /// </summary>
        public virtual bool IsSupportBackupEmptyFolders
        {
            get { return true; }
        }

        /// <summary>
        /// Gets, is MD5 checks enabled for current cloud
        /// </summary>
        public virtual bool IsSupportMD5
        {
            get { return false; }
        }

        /// <summary>
        /// Gets if chosen cloud supports encryption filenames and data
        /// </summary>
        public virtual bool IsSupportFilenameEncyption
        {
            get { return true; }
        }

        /// <summary>
        /// Gets, if chosen cloud supports continue upload after restart
        /// </summary>
        public virtual bool IsSupportContinueUpload
        {
            get { return true; }
        }

        /// <summary>
        /// Gets if PARALLEL_UPLOAD_ENABLED option enabled for chosen cloud
        /// </summary>
        public virtual bool IsSupportParalleUplooad
        {
            get { return true; }
        }

        /// <summary>
        /// Gets, if chosen cloud supports Compression
        /// </summary>
        public virtual bool IsSupportCompression
        {
            get { return true; }
        }

        /// <summary>
        /// Gets, if chosen cloud supports encryption
        /// </summary>
        public virtual bool IsSupportEncryption
        {
            get { return true; }
        }

        /// <summary>
        /// Gets or sets id of connection. It's used to match connection for differential backup
        /// </summary>
        public Guid ID { get; set; }

        /// <summary>
        /// Gets or sets if chosen backup provider has restriction for backup/restore operations per second
        /// </summary>
        public string RequestRateLimit { get; set; }

        /// <summary>
        /// Compares if connections are equal
        /// </summary>
        /// <param name="con">Connection, which should be compared with current</param>
        /// <returns>Return true if connections are equal.</returns>
        public virtual bool IsEqual(BaseConnection con)
        {
            if (String.CompareOrdinal(con.BackupPath, BackupPath) != 0)
            {
                return false;
            }
            if (con.ID != ID)
            {
                return false;
            }
            if (con.UseSSL != UseSSL)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Compares instance with certain object instance
        /// </summary>
        /// <param name="obj">Object, which should be compared with current one </param>
        /// <returns>Less than zero - instance is less than obj.
        ///          Zero - instance is equal to obj.
        ///          Greater than zero - instance is greater than obj or obj is null.
        /// </returns>
        public int CompareTo(object obj)
        {
            // Never returns a positive value. Anything unequal, null included, counts as less.
            if (obj == null)
            {
                return -1;
            }
            if (!(obj is BaseConnection))
            {
                return -1;
            }
            if (IsEqual(obj as BaseConnection))
            {
                return 0;
            }
            return -1;
        }

        /// <summary>
        ///  Method to compare equality of objects.
        /// </summary>
        /// <param name="x">First connection</param>
        /// <param name="y">Second connectionn</param>
        /// <returns>Returns if connections are equal</returns>
        public bool Equals(BaseConnection x, BaseConnection y)
        {
            return x.IsEqual(y);
        }

        // The hash uses this instance's values and ignores obj, and it mixes AccountID with
        // BackupPrefix while IsEqual compares BackupPath, ID and SSL.
        public virtual int GetHashCode(BaseConnection obj)
        {
            return AccountID.GetHashCode() ^ BackupPrefix.GetHashCode();
        }

        public CommandFactory FactoryInstance
        {
            get
            {
                if (m_factoryInstance == null)
                {
                    m_factoryInstance = GetCommandFactory();
                }
                return m_factoryInstance;
            }
        }

        /// <summary>
        /// Virtual method to get command factory for connection
        /// </summary>
        /// <returns>Returns connection command factory</returns>
        protected virtual CommandFactory GetCommandFactory()
        {
            Log2.Debug3("Base command factory is used");
            return CommandFactoryProvider.Create();
        }

        /// <summary>
        /// Gets CommandEventArgs for folder uploading
        /// </summary>
        /// <param name="operation">Folder upload operation instance for uploading</param>
        /// <returns>CommandEventArgs instance</returns>
        public virtual CommandEventArgs GetUploadFolderCommandEventArgs(BackupFolder2 operation)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Gets CommandEventArgs for file upload
        /// </summary>
        /// <param name="source">File upload operation</param>
        /// <returns>CommandEventArgs instance </returns>
        public virtual CommandEventArgs GetUploadCommandEventArgs(BackupFile2 source)
        {
            CommandEventArgs res;
            if (source.ContentStream != null)
            {
                res = new CommandEventArgs(null, CommandType.UploadStream, FactoryInstance.CreateUploadStreamOperation(source.ContentStream));
            }
            else
            {
                // Without a second connection the source is read from the local file system.
                CloudClient server = source.Connection2 == null ? GetLocalPhysicalFileInstance() : source.Connection2.GetServer();
                CloudFile cloudFile = server.GetFileOrDirectory(((BackupItem2)source).RemotePath, true);
                CloudFolder destinationFolder = server.GetBaseFolder(source.RemotePath, true);
                List<CloudFile> list = new List<CloudFile> {cloudFile};
                if (source.HasConnection)
                {
                    ((CloudFile2) cloudFile).SetEncryptionPassword(((BackupItem2)source).CompressedSize);
                }
                res = new CommandEventArgs(list, CommandType.Copy, destinationFolder, null, FactoryInstance.CreateUploadOperation());
            }
            CloudFolder cloudDestination = GetCloudDestinationFolder(source);
            res.SetDestinationFolder(cloudDestination);
            if (source.ResolveCloudPath.Path != null)
            {
                res.SetFileNameConverter(source.ResolveCloudPath.Path);
            }
            // A source that failed before is uploaded with overwrite turned on, so partial
            // leftovers from the failed attempt are replaced.
            if (source.Error != null)
            {
                ((CommandFlags) res.CommandArgs).SetOverWriteOnExist(true);
            }
            return res;
        }

        public virtual List<BackupCommand> GetUploadCommands(BackupFile2 source)
        {
            CommandEventArgs res = GetUploadCommandEventArgs(source);
            return ((BackupItem2)source).Connection.FactoryInstance.CreateTransferCommands(res);
        }

        protected CommandEventArgs getUploadDiffCommandEventArgs(ChunkedBackupFile source)
        {
            List<CloudFile> list = new List<CloudFile>();
            CloudFile destinationFolder;
            if (source.ContentStream == null)
            {
                var server = GetLocalPhysicalFileInstance();
                destinationFolder = server.GetItem(((BackupItem2)source).RemotePath);
            }
            else
            {
                destinationFolder = new StreamDataSource(source.ContentStream);
            }

            list = new List<CloudFile> {destinationFolder};
            EncryptionSettings encryptionSettings = StringEncryptor.ToEncryptionSettings(((BackupFile2)source).EncryptionSettings);
            DifferentialUploadOptions options = new DifferentialUploadOptions(encryptionSettings, ((BackupFile2)source).EndTime,
                source.HashList.ToArray(), source.Tag, source.CompressedSize);
            options.UseChunking(source.Error != null);

            return new CommandEventArgs(list,
                ((BackupItem2)source).IsSimple ? CommandType.DifferentialUploadAdvanced : CommandType.DifferentialUpload, null, null,
                options);
        }

        /// <summary>
        /// Returns upload differential command event args
        /// </summary>
        /// <param name="source">Differential upload operation object</param>
        /// <returns>Differential upload command event args</returns>
        public virtual CommandEventArgs GetUploadDiffCommandEventArgs(ChunkedBackupFile source)
        {
            throw new NotImplementedException(string.Format("{0} currently doesn't support differential copy", ((BackupItem2)source).Connection.CloudStorageName));
        }

        /// <summary>
        /// Gets CommandEventArgs for delete operation
        /// </summary>
        /// <param name="delete">Delete operation</param>
        /// <returns>Returns Command operations</returns>
        public virtual CommandEventArgs GetDeleteCommandEventArgs(FileVersionItem delete)
        {
            CommandType type = CommandType.DeleteObjects;
            var objects = new List<CloudFile>();
            if (delete.Connection == null)
            {
                Log2.Warn3("Version is not set in delete operation");
                return null;
            }
            if (delete.Connection.IsDifferential)
            {
                if (delete.Connection.DifferentialParent == null)
                {
                    Log2.WarnFormat5("Differential parent is null for differential file. Path: {0}", delete.RemotePath);
                    return null;
                }
                // For a differential version, every object in the version's folder is deleted,
                // subfolders included. A folder that has already disappeared is ignored.
                CloudFile diffFile = FindFile(delete.Connection, false);
                
                if (diffFile == null)
                {
                    Log2.WarnFormat3("Differential file is null. Path: {0} Parent modify date: {1} Diff modify date: {2}", delete.RemotePath, delete.Connection.DifferentialParent.ModifyDateUTC, delete.ModifyDate);
                    return null;
                }
                CloudFile versionFolder = diffFile.ParentFolder;
                if (versionFolder is CloudFolder)
                {
                    ((CloudFolder)versionFolder).IncludeSubFolders = true;
                    try
                    {
                        objects.AddRange(((CloudFolder)versionFolder).Items); 
                    }
                    catch (System.IO.DirectoryNotFoundException)
                    {
                    }
                }

            }
            else
            {
                
                CloudFile fileToDelete = FindFile(delete.Connection, false);
                if (fileToDelete != null)
                {
                    objects.Add(fileToDelete);
                }
            }
            
            // Returns null, never an empty command, when nothing was found. Callers must check for
            // null.
            if (objects.Count == 0)
            {
                Log2.ErrorFormat5("Failed to generate delete command for operation: {0}. No files found.", delete.GetDescription());
                return null;
            }
            // The first object found is recorded in the history plan.
            delete.SetHistoryPlan(objects[0]);
            var res = new CommandEventArgs(objects, type, null, null);

            return res;
        }

        public CommandEventArgs GetDeleteCommandEventArgs(BackupVersion delete)
        {
            CommandType type = CommandType.DeleteObjects;
            var objects = new List<CloudFile>();
            if (delete == null)
            {
                Log2.Warn3("Version is not set in delete operation");
                return null;
            }
            
            foreach (var path in delete.ToDelete)
            {
                // Null paths are skipped. Null is returned when no path resolves to an existing
                // object.
                if (path == null) continue;
                CloudFile fileToDelete = GetServer().GetFileOrDirectory(path, true);
                if (fileToDelete != null)
                {
                    objects.Add(fileToDelete);
                }
            }
            if (objects.Count == 0)
            {
                return null;
            }
            var res = new CommandEventArgs(objects, type, null, null);

            return res;
        }

        /// <summary>
        /// Validates if version and day is simple differential
        /// </summary>
        /// <param name="v1">File version</param>
        /// <param name="v2">File version</param>
        /// <returns>Returns true, if versions are simple differential</returns>
        public virtual bool IsLocationSame(FileVersion v1, FileVersion v2)
        {
            if (v1.ModifyDateUTC == v2.ModifyDateUTC && v1.isSimple == v2.isSimple && v1.IsDifferential == v2.IsDifferential)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gets stream instance in cloud for download stream operation
        /// </summary>
        public virtual CommandEventArgs GetDownloadStreamOperation(StreamBackupVersion operation)
        {
            StreamDownloadState copyStreamOperation = new StreamDownloadState(operation.Connection);

            CommandEventArgs e = GetBaseDownloadCommandEventArgs(operation);
            e.SetCommandType(CommandType.DownloadStream);
            e.SetCommandArgs(copyStreamOperation);
            return e;
        }

        public virtual CommandEventArgs GetBaseDownloadCommandEventArgs(BackupVersion3 download)
        {
            CommandEventArgs res;
            if (download.Version.IsDifferential)
            {
                //Should include full file
                List<StoredVersion> versions = new List<StoredVersion>();
                StoredVersion fullVersion = null;
                BackupVersionList currentFile = download.Version.DisplayName();
                int currentVersionIndex = 0;
                //finding index of current differential version
                for (; currentVersionIndex < currentFile.GetVersions().Count; currentVersionIndex++)
                {
                    if (ReferenceEquals(currentFile.GetVersions()[currentVersionIndex], download.Version))
                    {
                        break;
                    }
                }
                for (int i = currentVersionIndex; i < currentFile.GetVersions().Count; i++)
                {
                    if (currentFile.GetVersions()[i].IsDifferential)
                    {
                        versions.Add(currentFile.GetVersions()[i]);
                    }
                    else
                    {
                        fullVersion = currentFile.GetVersions()[i];
                        if (fullVersion.isSimple)
                        {
                            throw new Exception("Full version cannot be simple");

                        }
                        break;
                    }
                }
                if (fullVersion == null)
                {
                    Log2.ErrorFormat4("Full version doesn't exist for version {0} ({1})", currentFile.HistoryPath, download.Version.ToString());
                    throw new Exception(string.Format("Full version doesn't exist for version {0}", currentFile.HistoryPath));
                }
                // Each differential in the chain must point to the same full version object, and
                // where database ids exist, to its id as well. Any mismatch throws instead of
                // restoring from the wrong base.
                foreach (StoredVersion version in versions)
                {
                    if (!ReferenceEquals(version.DifferentialParent, fullVersion))
                    {
                        throw new Exception(string.Format("Differential parent is not valid for version {0}",
                            version.ToString()));
                    }
                    if (version is FileVersionNode &&
                        fullVersion is FileVersionNode &&
                        ((FileVersionNode)version).Id().DBDifferentialParentID !=
                        ((FileVersionNode)fullVersion).Id().DBId)
                    {
                        throw new Exception(string.Format("Differential version parent is not the last full version {0}",
                            currentFile.HistoryPath));
                    }
                }
                CloudFile2 fullFile;

                if (fullVersion is FileVersionNode)
                {
                    fullFile = ((BackupItem2)download).Connection.GetFile(((FileVersionNode)fullVersion).Id(), ((VersionedBackupItem)download).HasEncryption,
                                                       ((VersionedBackupItem)download).EncryptionKey);
                }
                else
                {
                    fullFile = ((BackupItem2)download).Connection.GetFile(fullVersion);
                }

                var commandArgs = new DifferentialDownloadArgs
                                      {
                                          ParentFolder = fullFile.FolderPath,
                                      };
                // Sorted before the paths are built, so FilesToAdd follows the versions' own sort
                // order.
                versions.Sort();
                List<string> filesToAdd = new List<string>(versions.Count);
                commandArgs.SetRestoreOptions(download.CompressedSize);
                foreach (StoredVersion version1 in versions)
                {
                    bool encrypt = false;
                    byte[] iv = null;
                    if (version1 is FileVersionNode)
                    {
                        encrypt = ((FileVersionNode)version1).Id().IsFileNameEncryptionIsUsed;
                        iv = ((FileVersionNode)version1).Id().FileNameIV;
                    }
                    // Each differential path is built under the full version's date and carries
                    // its own name-encryption IV when one was stored.
                    string diffVersionPath = ((BackupItem2)download).Connection.GetCloudPath(version1.HistoryPath, fullVersion.ModifyDateUTC,
                                                                      version1.ModifyDateUTC, encrypt,
                                                                      ((VersionedBackupItem)download).EncryptionKey, iv).Label;
                    filesToAdd.Add(diffVersionPath);
                }
                commandArgs.FilesToAdd = filesToAdd;
                res = new CommandEventArgs(new List<CloudFile> { fullFile }, CommandType.RestoreDifferential, fullFile.ParentFolder, null,
                                     commandArgs);
            }
            else
            {
             CloudFile2 source;
             if (download.Version is FileVersionNode)
             {
                 source = ((BackupItem2)download).Connection.GetFile(((FileVersionNode)download.Version).Id(),
                                                            ((VersionedBackupItem)download).HasEncryption, ((VersionedBackupItem)download).EncryptionKey);
             }
             else
             {
                 source = ((BackupItem2)download).Connection.GetFile(download.Version);
             }
             source.SetRestoreOptions(download.CompressedSize);
             res = new CommandEventArgs(new List<CloudFile> {source}, CommandType.Copy, source.ParentFolder, null, null);
            }
            return res;
        }
        
        public virtual CommandEventArgs GetDownloadCommandEventArgs(RestorePathItem download)
        {
            CommandEventArgs res = GetBaseDownloadCommandEventArgs(download);
            
            var server = GetLocalPhysicalFileInstance();
            CloudFolder destinationFolder = server.GetBaseFolder(download.Connection, true);
            res.SetDestinationFolder(destinationFolder);

                res.SetFileNameConverter(download.HistoryPath);
            
            var restore = res.CommandArgs as DifferentialDownloadArgs;
            if (restore != null)
            {
                restore.SetDestinationFolderPath(download.HistoryPath);
            }
            
            return res;
        }

        /// <summary>
        /// Clears cloud instance
        /// </summary>
        public void Refresh()
        {
            m_CloudInstance = null;
        }

        protected static PhysicalFileClient GetLocalPhysicalFileInstance()
        {
            return m_physicalFileInstance;
        }

        /// <summary>
        /// Gets Root folder for current bucket
        /// </summary>
        /// <returns>Returns root foder</returns>
        internal abstract FolderNode GetFolder(string path);

        #region methods
        /// <summary>
        /// Gets list of root cloud folders
        /// </summary>
        /// <returns>Returns array of root cloud folders</returns>
        ///<remarks>For AWS S3 this method returns list of buckets</remarks>
        public string[] GetRootFolders()
        {
            List<string> folders = new List<string>();

            CloudFolder[] buckets = GetServer().GetHome().Root;
            foreach (CloudFolder item in buckets)
            {
                folders.Add(item.FolderName);
            }
            folders.Sort(delegate(string a, string b) { return String.Compare(a, b, true); });
            return folders.ToArray();
        }

        /// <summary>
        ///  Gets base folder path
        /// </summary>
        /// <remarks>This path is used to detect is backup plan is valid</remarks>
        /// <returns>Returns base folder path</returns>
        public abstract string GetBaseFolderPath();

        /// <summary>
        /// Gets Root folder path for current bucket
        /// </summary>
        /// <returns>Returns root folder path</returns>
        public abstract string GetRootFolderPath(bool encrypted = false);

        /// <summary>
        /// Gets all backup paths in specified bucket
        /// </summary>
        /// <param name="rootName">Addres of the bucket</param>
        /// <returns>Array of backups in bucket</returns>
        public virtual string[] GetAllBackupPaths(string rootName)
        {
            CloudFolder root = GetBucket(rootName);
            return GetAllBackupPaths(root);
        }

        /// <summary>
        /// Gets all backup paths in specified bucket
        /// </summary>
        /// <param name="root">Addres of the bucket</param>
        /// <returns>Array of backups in bucket</returns>
        protected string[] GetAllBackupPaths(CloudFolder root)
        {
            List<string> result = new List<string>();
            CloudFolder rootFolder = root;
            if (rootFolder == null)
            {
                // A missing bucket gives null, not an empty array.
                return null;
            }
            if (rootFolder.Load())
            {
                CloudFolder[] items = rootFolder.Folders;
                foreach (CloudFolder cloudFolder in items)
                {
                    string path = String.Empty;
                    // Both plain and encrypted backup folders give the same name once their
                    // prefixes are removed. Duplicates are dropped, and folders without either
                    // prefix are ignored.
                    if (cloudFolder.FolderName.StartsWith(EngineSettings.S3FolderPrefix))
                    {
                        path = cloudFolder.FolderName.Replace(EngineSettings.S3FolderPrefix, String.Empty).TrimEnd('/');
                    }
                    else
                    {
                        if (cloudFolder.FolderName.StartsWith(EngineSettings.S3EncryptedFolderPrefix))
                        {
                            path = cloudFolder.FolderName.Replace(EngineSettings.S3EncryptedFolderPrefix, String.Empty).TrimEnd('/');
                        }
                    }
                    if (!String.IsNullOrEmpty(path) && !result.Contains(path))
                    {
                        result.Add(path);    
                    }
                }
            }
           
            return result.ToArray();
        }

        /// <summary>
        /// Gets bucket instance for associated server instance
        /// </summary>
        /// <param name="bucket">Bucket folder</param>
        /// <returns>Folder instance of selected bucket</returns>
        public virtual CloudFolder GetBucket(string bucket)
        {
            // Looks in the cached root list first and refreshes it from the server only on a miss.
            // The bucket name is compared case-sensitively.
            CloudFolder res = getBucket(bucket);
            if (res != null)
            {
                return res;
            }
            GetServer().GetHome().RefreshAll();
            res = getBucket(bucket);
            return res;
        }

        private CloudFolder getBucket(string bucket)
        {
            foreach (CloudFolder item in GetServer().GetHome().Root)
            {
                if (String.Compare(item.FolderName, bucket, false) == 0)
                {
                    return item;
                }
            }
            return null;
        }

        internal CloudFile2 GetFile(string path)
        {
            var server = GetServer();
            CloudFile file = server.GetFileOrDirectory(path, true);
            return file as CloudFile2;
        }
        

        /// <summary>
        /// Gets cloud file object for received FileVersion
        /// </summary>
        /// <param name="version">Instance of File version</param>
        /// <returns>File in cloud</returns>
        internal CloudFile2 FindFile(FileVersion version, bool throwException = true)
        {
            // Versions without a stored IV were saved under plain names, so only one lookup is
            // needed and no password is involved.
            if (version.FileNameIV == null)
            {
                return GetFile(version, false);
            }
            // Each stored password builds a differently encrypted cloud path. The first candidate
            // that actually loads from the cloud wins, and null is returned when none exists.
            foreach (string key in PasswordProvider.EnumeratePasswords(throwException))
            {
                CloudFile2 cloudFile = GetFile(version, true, key);
                if (cloudFile.Load())
                {
                    return cloudFile;
                }
            }
            return null;
        }

        protected string GetCloudPath(FileVersion version, bool useEncryption, string encryptionPassword = null)
        {
            // A version saved with an encrypted name cannot be found under a plain path. An
            // InvalidKeyException is thrown here instead of building a wrong path.
            if (version.FileNameIV != null && !useEncryption)
            {
                throw new InvalidKeyException(string.Format("Password for encrypted file {0} is not specified", version.HistoryPath));
            }
            string path;
            if (version.IsDifferential)
            {
                // A differential version lives under its full parent's folder, so the parent's
                // date goes into the path before the version's own date.
                path = GetCloudPath(version.HistoryPath, version.DifferentialParent.ModifyDateUTC, version.ModifyDateUTC, version.FileNameIV != null, encryptionPassword,
                                    version.FileNameIV).Label;
            }
            else
            {
                path = GetCloudPath(version.HistoryPath, version.ModifyDateUTC, version.isSimple, version.FileNameIV != null, encryptionPassword, version.CloudPath, TransferDirection.Upload, version.FileNameIV).Label;
            }
            return path;
        }

        /// <summary>
        /// Gets cloud file object for received FileVersion
        /// </summary>
        /// <param name="version">Instance of File version</param>
        /// <param name="useEncryption">Use encryption file path</param>
        /// <param name="encryptionPassword">Password used to encrypt the file name</param>
        /// <returns>File in cloud</returns>
        internal virtual CloudFile2 GetFile(FileVersion version, bool useEncryption, string encryptionPassword = null)
        {
            string path = GetCloudPath(version, useEncryption, encryptionPassword);
            if (String.IsNullOrEmpty(path))
            {
                return null;
            }
            var server = GetServer();
            CloudFile file = server.GetFileOrDirectory(path, true);
            return file as CloudFile2;
        }

        /// <summary>
        /// Gets cloud file object for received stored version
        /// </summary>
        /// <param name="version">Instance of File version</param>
        /// <returns>File in cloud</returns>
        internal CloudFile2 GetFile(StoredVersion version)
        {
            string historyPath = version.HistoryPath;
            DateTime dateLocal = version.ModifyDateUTC;
            bool dateUTC = version.isSimple;
            // Stored versions are looked up by plain name only, with an empty password. isSimple
            // is passed for the layout flag despite the local's name.
            string path = GetCloudPath(historyPath, dateLocal, dateUTC, false, string.Empty, version.CloudPath, TransferDirection.Upload).Label;
            if (String.IsNullOrEmpty(path))
            {
                return null;
            }
            var server = GetServer();
            CloudFile file = server.GetFileOrDirectory(path, true);
            return file as CloudFile2;
        }

        public virtual string GetBackupPrefix(bool encrypt)
        {
            if (encrypt)
            {
                return EncryptedBackupPrefix;
            }
            return BackupPrefix;
        }

        protected string GetCloudPathWithoutPrefix(string historyPath, DateTime modifiedDate, bool isSimple)
        {
            string path;
            if (isSimple)
            {
                string filename = HistoryPathHelper.GetHistoryFolderNameFromHistoryPath(historyPath);

                if (String.IsNullOrEmpty(filename))
                {
                    return string.Empty;
                }
                // A simple layout has no date segment. The object sits in a folder named from the
                // history path, and an empty folder name gives an empty path that callers treat as
                // not found.
                path = String.Format("{0}{1}", filename.TrimEnd('\\'), Delimeter);
            }
            else
            {
                // The layout is historyPath, splitter, delimiter, date, delimiter. For
                // "C:\Docs\a.txt" with the default ":" and "/", this gives
                // "C:/Docs/a.txt:/<date>/", because the backslashes are replaced further down.
                path = String.Format("{0}{2}{3}{1}{3}", historyPath,
                                  BackupConvert.FormatDateTime(modifiedDate), FolderSplitter, Delimeter);
            }
            // The colon is replaced here, drive-letter colons included, but only for connections
            // that override FolderSplitter. With the default ":" the path is left alone.
            if (FolderSplitter != ':')
            {
                path = path.Replace(":", FolderSplitterString);
            }
            // Local backslashes become the cloud delimiter. A connection whose delimiter is a
            // backslash keeps them as they are.
            if (Delimeter[0] != '\\')
            {
                path = path.Replace('\\', Delimeter[0]);
            }
            return path;
        }

        /// <summary>
        /// Gets cloud path for historyPath and datetime
        /// </summary>
        /// <param name="historyPath">Local path to the file</param>
        /// <param name="modifiedDate">Modify date of file in UTC</param>
        /// <param name="isSimple">Flag, if provided date is simple</param>
        /// <param name="encryptFileName">If to encrypt file name</param>
        /// <param name="password">Paswword to encrypt data</param>
        /// <param name="cloudPath">What cloud path should be returned</param>
        /// <param name="fileType">What file should be returned</param>
        /// <param name="iv">Initialization vector if file should be decrypted</param>
        /// <returns>Cloud path record</returns>
        public virtual FileRecord GetCloudPath(string historyPath, DateTime modifiedDate, bool isSimple, bool encryptFileName,
                                         string password, string cloudPath, TransferDirection fileType = TransferDirection.Upload, byte[] iv = null)
        {
            var cloudPathItem = new FileRecord(historyPath);

            string path = GetCloudPathWithoutPrefix(historyPath, modifiedDate, isSimple);
            string filename = HistoryPathHelper.GetFileNameFromHistoryPath(historyPath);

            if (!encryptFileName)
            {
                // Custom paths drop their first three characters and skip the backup prefix, so
                // they are stored at bucket level rather than under BackupPath.
                if (HistoryPathHelper.IsCustomPath(historyPath))
                {
                    cloudPathItem.Name = path.Substring(3);
                } else
                {
                    cloudPathItem.Name = GetBackupPrefix(false) + path;
                }
                cloudPathItem.Path = filename;
                // The label has the form bucket, delimiter, prefix plus relative folder path, file
                // name. GetFile and FindFile use it as the lookup path on the server.
                cloudPathItem.Label = String.Format("{0}{1}{2}{3}", Bucket, Delimeter, cloudPathItem.Name, cloudPathItem.Path);
            }
            else
            {
                // With name encryption, the whole relative path plus the file name is encrypted
                // into one segment placed straight under the encrypted prefix. The IV produced is
                // kept in Data so the name can be rebuilt later.
                cloudPathItem.Name = GetBackupPrefix(encryptFileName);
                string historyPathtoEncrypt = path + filename;
                byte[] iv1;
                cloudPathItem.Path = BackupConvert.EncryptTextCore(historyPathtoEncrypt, password, iv,
                                                                          out iv1);
                cloudPathItem.Data = iv1;
                // Same layout as the plain label: bucket, delimiter, encrypted prefix, then the
                // encrypted name as one segment.
                cloudPathItem.Label = String.Format("{0}{3}{1}{2}", Bucket, cloudPathItem.Name, cloudPathItem.Path, Delimeter);
            }
            return cloudPathItem;
        }

        /// <summary>
        /// Gets cloud path for Differential file. Doesn't use simple path.
        /// </summary>
        /// <param name="historyPath">Local backup path</param>
        /// <param name="fullBackupModifiedDate">ModifyDate of  full backup</param>
        /// <param name="modifiedDate">ModifyDate of file</param>
        /// <param name="encryptFileName">If to encrypt file name</param>
        /// <param name="password">Paswword to encrypt data</param>
        /// <param name="iv">Initialization vector if file should be decrypted</param>
        /// <returns>Cloud path record</returns>
        public virtual FileRecord GetCloudPath(string historyPath, DateTime fullBackupModifiedDate, DateTime modifiedDate, bool encryptFileName, string password, byte[] iv = null)
        {
            var cloudPath = new FileRecord(historyPath);
            string path = GetCloudPathWithoutPrefix(historyPath, fullBackupModifiedDate, false);
            // The differential date is appended straight after the full-backup folder, which
            // already ends with the delimiter. Both dates are then encrypted together when name
            // encryption is on.
            path = String.Format("{0}{1}", path, BackupConvert.FormatDateTime(modifiedDate));
            if (encryptFileName)
            {
                byte[] iv1;
                path = BackupConvert.EncryptTextCore(path, password, iv, out iv1);
                cloudPath.Data = iv1;
            }
            // The differential data file is always stored under the fixed DifferentialDataFileName
            // inside that per-version folder.
            cloudPath.Name = String.Format("{0}{1}{2}",GetBackupPrefix(encryptFileName), path, Delimeter);
            cloudPath.Path = BaseConnection.DifferentialDataFileName;
            cloudPath.Label = String.Format("{0}{1}{2}{3}", Bucket, Delimeter, cloudPath.Name, cloudPath.Path);
            return cloudPath;
        }


        /// <summary>
        /// Gets signed url for S3 cloud provider
        /// </summary>
        /// <param name="fullPath">Full path to the object</param>
        /// <param name="expireDate">Lifetime of signature</param>
        /// <param name="responseContnetDisposition">Set specific name of file, it'll be downloaded as</param>
        /// <returns>Url for access to specified object for limited time</returns>
        public virtual string GetSignedUrl(string fullPath, DateTime expireDate, string responseContnetDisposition = null)
        {
            throw new NotImplementedException();
        }
        #endregion

        #region properties

        public static string DifferentialDataFileName
        {
            get { return "cbdata"; }
        }

        public static string DifferentialHeaderFileName
        {
            get { return ".cbdiff"; }
        }

        protected virtual string GetPathWithoutPrefix(CloudFile cloudObject, out bool encrypted)
        {
            string fullFolderPath = cloudObject.FullName;
            return GetPathWithoutPrefix(fullFolderPath, out encrypted);
        }

        protected virtual string GetPathWithoutPrefix(string objectName, out bool encrypted)
        {
            // The unencrypted prefix is checked first. The encrypted prefix differs only by a
            // leading "E", so an unencrypted name can never match it by mistake.
            string prefix = GetBackupPrefix(false).TrimEnd(Delimeter[0]);
            if (objectName.StartsWith(prefix))
            {
                encrypted = false;
                return objectName.Substring(prefix.Length).TrimStart(Delimeter[0]);
            }
            prefix = GetBackupPrefix(true).TrimEnd(Delimeter[0]);
            if (objectName.StartsWith(prefix))
            {
                // A name equal to the encrypted prefix itself is reported as not encrypted, so
                // there is no empty remainder to decrypt.
                encrypted = objectName.Length > prefix.Length;
                return objectName.Substring(prefix.Length).TrimStart(Delimeter[0]);
            }
            // Objects outside both backup prefixes cause an exception rather than a null.
            throw new Exception(String.Format("Unknown cloud path is received: {0}", objectName));
        }

        internal String GetHistoryPath(CloudFile cloudObject)
        {
            byte[] iv;
            string cloudpath;
            return GetHistoryPath(cloudObject, out iv, out cloudpath);
        }

        internal String GetHistoryPath(CloudFile cloudObject, out byte[] iv, out string cloudpath)
        {
            bool encrypted;
            cloudpath = GetPathWithoutPrefix(cloudObject, out encrypted);
            if (string.IsNullOrEmpty(cloudpath))
            {
                iv = null;
                return null;
            }
            if (encrypted)
            {
                // Decryption fills iv. When it fails, iv still holds whatever the decrypt call
                // returned, and the method returns null.
                cloudpath = GetDecryptedPath(cloudpath, out iv);
                if (string.IsNullOrEmpty(cloudpath))
                {
                    return null;
                }
            }
            else
            {
                iv = null;
            }
            return GetHistoryPath(cloudpath, false);
        }

        /// <summary>
        /// Gets history path for cloud path
        /// </summary>
        /// <param name="cloudPath">Cloud path to the file</param>
        /// <param name="pathWithPrefix">Specifies, if cloud path contains backup prefix </param>
        /// <returns>History path in C:/Folder/file.txt - backup history format</returns>
        internal virtual string GetHistoryPath(string cloudPath, bool pathWithPrefix = true)
        {
            string historyPath;
            if (pathWithPrefix)
            {
                bool encrypted;
                //remove prefix
                historyPath = GetPathWithoutPrefix(cloudPath, out encrypted);
            }
            else
            {
                historyPath = cloudPath;
            }
            //Regex to find out Date&Time part of cloud path (format: Folder\Date&Time\Folder\Date&Time\File)



            if (historyPath.Length > 3)
            {
                // Matches ":/" followed by exactly fourteen digits, the timestamp segment that
                // GetCloudPathWithoutPrefix appends after each folder splitter. Only the last
                // match is cut off, so for "C:/Docs/a.txt:/20140101120000/" the result is
                // "C:/Docs/a.txt" before the slash replacement below.
                string regex = String.Format("\\{0}\\{1}", FolderSplitter, Delimeter) + "\\d{14,14}";
                var exp = new Regex(regex);
                //search for date in path
                MatchCollection result = exp.Matches(historyPath);
                // Requiring the match index to be above 3 keeps a drive prefix such as "C:/" from
                // being taken for a timestamp. Paths of three characters or fewer are returned
                // without trimming.
                if (result.Count > 0 && result[result.Count - 1].Index > 3)
                {
                    historyPath = historyPath.Substring(0, result[result.Count - 1].Index);
                }
            }



            historyPath = historyPath.Replace('/', '\\');
            return historyPath;
        }

        #endregion

        #region methods

        protected virtual string GetDecryptedPath(string historyPath, out byte[] iv)
        {
            string path = string.Empty;
            string fileComp = string.Empty;
            // Only the first segment, up to the first delimiter, is encrypted. Everything after
            // it, delimiter included, is appended unchanged after decryption. A delimiter at index
            // 0 makes the whole string count as the encrypted part.
            int delimiterIndex = historyPath.IndexOf(Delimeter[0]);
            if (delimiterIndex > 0)
            {
                path = historyPath.Substring(0, delimiterIndex);
                fileComp = historyPath.Substring(delimiterIndex);
            }
            else
            {
                path = historyPath;
            }
            // Every known password is tried. A null or empty result means none of them decrypted
            // the name, and the caller treats that as an object to skip.
            string decryptedpath = PasswordProvider.TryDecryptWithPasswords(path, out iv);
            if (string.IsNullOrEmpty(decryptedpath))
            {
                return null;
            }
            return decryptedpath + fileComp;
        }

        internal BackupVersion2 GetFileData(CloudFile2 cloudObject)
        {

            var data = new BackupVersion2();
            string cloudPath;

                // The name-decryption IV from GetHistoryPath is returned through data.Hash. A null
                // name means the object is outside both backup prefixes or its name could not be
                // decrypted, and such objects are skipped.
                data.Name = GetHistoryPath(cloudObject, out data.Hash, out cloudPath);
                if (String.IsNullOrEmpty(data.Name))
                {
                    return null;
                }
                // Paths under the database folder are treated as locked database backups and
                // parsed by the fixed segment layout below. All other paths are parsed by their
                // embedded timestamps.
                data.IsLocked = data.Name.StartsWith(HistoryPathHelper.DatabaseFolderName);
                try
                {
                    // These defaults apply until parsing proves otherwise. IsEncrypted stays true
                    // unless a readable timestamp is found in the path, and IsCompressed is set
                    // only for the differential layout.
                    data.EndTime = DateTime.MinValue;
                    data.IsCompressed = false;
                    data.IsEncrypted = true;
                    data.IsFolder = false;
                    data.IsDeleted = false;
                    data.Size = cloudObject.Size;
                    data.IsComplete = cloudObject.FileSizeForDiff;

                    try
                    {
                        if (data.IsLocked)
                        {
                            string[] pathPart = data.Name.Split('\\');

                            // Database backup paths split on backslash into five parts, or six
                            // when an instance name follows the server. Any other count is logged
                            // and the item is skipped by returning null.
                            bool sqlInstance = pathPart.Length == 6;
                            if (pathPart.Length != 5 && !sqlInstance)
                            {
                                Log2.ErrorFormat5("Cannot parse sql backup path: {0}", data.Name);
                                return null;
                            }
                            if (sqlInstance)
                            {
                                // For the six-part form, parts 1 and 2 make up the server\instance
                                // description. Every later index is shifted by one against the
                                // five-part form.
                                data.Description = String.Format("{0}\\{1}", pathPart[1], pathPart[2]);    
                            }
                            else
                            {
                                data.Description = pathPart[1];
                            }
                            
                            data.Path = pathPart[sqlInstance ? 3 : 2];
                            data.EndTime = BackupConvert.ParseUtcDate(pathPart[sqlInstance ? 4 : 3]);
                            string dbBackupType;
                            // When the last segment does not parse into backup type, start time
                            // and type, the item is skipped with null rather than thrown.
                            if (!PathBuilder.TryParsePath(pathPart[sqlInstance ? 5 : 4],
                                out dbBackupType, out data.StartTime, out data.Type))
                            {
                                Log2.WarnFormat5("Database path cannot be parsed: {0}", data.Name);
                                return null;
                            }
                        }
                        else
                        {
                            if (cloudPath.Length > 3)
                            {
                                // The lookbehind leaves the splitter and delimiter out of the
                                // match, so matchLast.Index points straight at the first of the
                                // fourteen digits. The value is then cut with Substring without
                                // any offset.
                                string regex = String.Format("(?<=\\{0}\\{1})",  FolderSplitter, Delimeter) + "\\d{14,14}";
                                var exp = new Regex(regex);
                                //search for date in path
                                MatchCollection result = exp.Matches(cloudPath);
                                if (result.Count > 0)
                                {
                                    Match matchLast = result[result.Count - 1];
                                    data.IsEncrypted = false;
                                    string fileModifiedIndexStr = cloudPath.Substring(matchLast.Index,
                                                                                                 matchLast.Length);

                                    // The search starts one character past the end of the
                                    // timestamp and skips the delimiter that follows it. A second
                                    // delimiter further on means the path holds a differential
                                    // folder: full-backup date, delimiter, differential date,
                                    // delimiter, file name.
                                    int index = cloudPath.IndexOf(Delimeter, matchLast.Index+matchLast.Length+1, StringComparison.Ordinal);
                                    if (index > 0)
                                    {
                                        // The text between the two delimiters is the differential
                                        // version's own date. The first timestamp belongs to the
                                        // full backup and becomes EndTime, while this one becomes
                                        // StartTime. Example:
                                        // "...:/20140101000000/20140105000000/cbdata" gives an
                                        // EndTime of the first date and a StartTime of the second.
                                        string fileModifiedIndexStr2 =
                                            cloudPath.Substring(matchLast.Index + matchLast.Length+1, index-matchLast.Index-matchLast.Length -1);
                                        data.StartTime = BackupConvert.ParseUtcDate(fileModifiedIndexStr2);
                                        data.EndTime = BackupConvert.ParseUtcDate(fileModifiedIndexStr);
                                        data.IsCompressed = true;
                                        string lastStr = cloudPath.Substring(index + 1);
                                        // The trailing name tells the entry kind. The header name
                                        // marks the record as a folder, and the data file name
                                        // marks it as deleted. Any other name leaves both flags
                                        // false.
                                        if (string.CompareOrdinal(lastStr, BaseConnection.DifferentialHeaderFileName) == 0)
                                        {
                                            data.IsFolder = true;
                                        }
                                        else
                                        {
                                            if (string.CompareOrdinal(lastStr, BaseConnection.DifferentialDataFileName) == 0)
                                            {
                                                data.IsDeleted = true;
                                            }

                                        }
                                    }
                                    else
                                    {
                                        // With no second delimiter after the timestamp, the path
                                        // is a plain versioned file. Its single timestamp is the
                                        // modify date, kept as StartTime, and EndTime stays
                                        // DateTime.MinValue.
                                        data.StartTime =
                                        BackupConvert.ParseUtcDate(fileModifiedIndexStr);
                                    }
                                }
                                else
                                {
                                    // The path has no embedded timestamp, for example under a
                                    // simple layout, so the date falls back to the cloud object's
                                    // metadata. When ModifyDate is unset, the object's DateTime is
                                    // converted to UTC and used instead.
                                    if (cloudObject.ModifyDate == DateTime.MinValue)
                                    {
                                        data.StartTime = cloudObject.DateTime.ToUniversalTime();
                                    }
                                    else
                                    {
                                        data.StartTime = cloudObject.ModifyDate;
                                    }
                                    
                                }
                            }
                            else
                            {
                                data.StartTime = DateTime.MinValue;
                            }
                        }
                    }
                    catch
                    {
                        Log2.ErrorFormat5("Error on parsing path: {0}", cloudPath);
                        throw;
                    }

                    return data;
            }
            catch (Exception ex)
            {
                Log2.Error2(String.Format("Error on parsing history path: {0}", cloudPath), ex);
                throw;
            }
        }

        internal CloudFolder GetBaseFolder(string path)
        {
            var server = GetServer();
            CloudFolder res = server.GetBaseFolder(path);
            return res;
        }

        #endregion

        /// <summary>
        /// Clones current instance
        /// </summary>
        /// <returns>Clone of current connection</returns>
        public BaseConnection Clone()
        {
            var res = CreateInstance();
            CopyTo(res);
            return res;
        }

        /// <summary>
        /// Copies current instance of connection to specified connection
        /// </summary>
        /// <param name="newConnection">Connection, where to copy settings of current connection</param>
        public virtual void CopyTo(BaseConnection newConnection)
        {
            newConnection.DisplayName = DisplayName;
            newConnection.UseSSL = UseSSL;
            
            newConnection.BackupPath = BackupPath;
            newConnection.ID = ID;

            newConnection.Bucket = this.Bucket;
            newConnection.MappedDriveEnabled = MappedDriveEnabled;
            newConnection.MappedDriveLetter = MappedDriveLetter;

            newConnection.CostPriceGB = this.CostPriceGB;
            newConnection.CostShowEstimation = this.CostShowEstimation;
            newConnection.CostThreshold = this.CostThreshold;
            newConnection.CostThresholdEnabled = this.CostThresholdEnabled;
        }

        /// <summary>
        /// Sets cloud options (atached statically) according to given client settings
        /// </summary>
        public void SetCloudOptions()
        {
            //Set advanced options
            if (EngineSettings.Instance.ChunkTransparency || !GetSettings().IsMultipartSupported)
            {
                AppConfiguration.Instance.Options.AdvancedOptions.ChunkTransparency = true;
            } else
            {
                AppConfiguration.Instance.Options.AdvancedOptions.ChunkTransparency = false;
            }
            AppConfiguration.Instance.Options.CopyMoveOptions.SetOverwriteAction(OverwriteAction.Overwrite);
            AppConfiguration.Instance.Options.CopyMoveOptions.SetPermissionsInheritance(PermissionsInheritance.DoNotCopyInheritableSecurityPermissions);
            AppConfiguration.Instance.Options.CopyMoveOptions.SetSuppressMoves(false);
            AppConfiguration.Instance.Options.CopyMoveOptions.SetUnixIncrementalPath(true);


            
            AppConfiguration.Instance.Options.GeneralOptions.RetryAttempts = EngineSettings.Instance.RetryAttempts;

            AppConfiguration.Instance.Options.GeneralOptions.RetryInterval = EngineSettings.Instance.RetryInterval;

            TransferOptions.Instance.FlatMode = true;

            AppConfiguration.Instance.Options.GeneralOptions.SetTransferBufferUseCustomSize(EngineSettings.Instance.TransferBufferUseCustomSize);

            AppConfiguration.Instance.Options.GeneralOptions.SetTransferBufferSize(EngineSettings.Instance.TransferBufferSize);


            // Parallel chunk upload needs both the engine setting and support from the storage.
            // The same value goes to both option holders so they stay in step, while parallel
            // download is always off.
            AppConfiguration.Instance.Options.AdvancedOptions.UseParallelUpload = EngineSettings.Instance.UseParallelChunkUpload && IsSupportParalleUplooad;
            AppConfiguration.Instance.Options.AdvancedOptions.UseParallelDownload = false;
            TransferOptions.Instance.UseParallelUpload = EngineSettings.Instance.UseParallelChunkUpload && IsSupportParalleUplooad;

            // Consistency checks run only on storages that support MD5.
            AppConfiguration.Instance.Options.GeneralOptions.SetCheckFileConsistency(EngineSettings.Instance.CheckFileConsistency && IsSupportMD5);

            TransferOptions.Instance.EstimatedJobDuration = EngineSettings.Instance.EstimatedJobDuration;
            TransferOptions.Instance.JobPollInterval = EngineSettings.Instance.JobPollInterval;

            TransferOptions.Instance.S3ArchivedToGlacierPollInterval = EngineSettings.Instance.JobPollInterval;
            TransferOptions.Instance.MaxAbsoluteJobPollIntervalDispersion = 60;

            //set API calls per second limit
            int result;
            // The throttle is set only when RequestRateLimit parses to a positive integer. The
            // time frame is 1000 ms, so the value counts requests per second, and an empty or
            // invalid value leaves the previous global setting as it was.
            if (Int32.TryParse(RequestRateLimit, out result) && result > 0)
            {
                AppConfiguration.Instance.Options.AdvancedOptions.RequestThrottlerNumRequests = result;
                AppConfiguration.Instance.Options.AdvancedOptions.RequestThrottlerTimeFrameWidth = 1000;
            }
            


            // Storages that cannot take parallel transfers get a thread count of 0.
            if (IsSupportMultiThread)
            {
                AppConfiguration.Instance.Options.AdvancedOptions.ThreadCount = EngineSettings.Instance.MaximumSimultaneousTransfers;
            } else
            {
                AppConfiguration.Instance.Options.AdvancedOptions.ThreadCount = 0;
            }

            // The command queue is given no practical size limit.
            AppConfiguration.Instance.Options.AdvancedOptions.CommandQueueSizeLimit = Int32.MaxValue;


            
        }

        /// <summary>
        /// Sets cloud api client chunk size option(normalized to cloud limitations)
        /// </summary>
        public void SetChunkSize()
        {
            TorbeRo.Client.Options.Settings settings = GetSettings();
            
            //Set client chunk size
            long chunkSize = Math.Max(EngineSettings.Instance.ChunkSize, settings.MinUploadPartSize);
            chunkSize = Math.Min(chunkSize, settings.MaxUploadPartSize);
            AppConfiguration.Instance.Options.AdvancedOptions.ChunkSizeKB = chunkSize/(1024);
            TransferOptions.Instance.ChunkSize = chunkSize;
        }

        /// <summary>
        /// Sets backup options for cloud
        /// </summary>
        /// <param name="useChunks">Specifies, if file should be divided to chunks</param>
        /// <param name="settings">Backup settings</param>
        public void SetBackupOptions(bool useChunks, Plan.IBackupFileSettings settings)
        {
            //Set advanced options

            if (GetSettings().IsMultipartSupported)
            {
                AppConfiguration.Instance.Options.AdvancedOptions.UseChunks = true;
            } else
            {
                AppConfiguration.Instance.Options.AdvancedOptions.UseChunks = useChunks;
            }
            
            AppConfiguration.Instance.Options.AdvancedOptions.UseCompression = settings.UseCompression;
            AppConfiguration.Instance.Options.AdvancedOptions.EncryptionSettings = settings.GetEncryptionSettings();
            AppConfiguration.Instance.Options.CopyMoveOptions.SetShareReadWriteModeOnError(settings.UseShareReadWriteModeOnError);
        }

        /// <summary>
        /// Sets restore options for cloud. 
        /// </summary>
        /// <param name="limitRestore">Specifies, if restore should be limited to peakRetrievalRateLimit during 4hours period</param>
        /// <param name="peakRetrievalRateLimit">Limit restore speed (bytes)</param>
        public virtual void SetRestoreOptions(bool limitRestore, long peakRetrievalRateLimit)
        {
            //Set Restore options
            if (limitRestore)
            {
                TransferOptions.Instance.RetrievalRateLimitType = GlacierRetrievalRateLimits.Peak;
                // The limit is given in bytes and converted to megabytes. 104857600 bytes is
                // logged as 100.
                TransferOptions.Instance.PeakRetrievalRateLimit = peakRetrievalRateLimit/(1024.0 * 1024.0);
                Log2.InfoFormat4("Restore limit is set to : {0}Mb/hour", TransferOptions.Instance.PeakRetrievalRateLimit);
            }
            else
            {
                TransferOptions.Instance.RetrievalRateLimitType = GlacierRetrievalRateLimits.Free;
            }
        }

        /// <summary>
        /// Gets, if cost needs to be estimated
        /// </summary>
        public bool CostShowEstimation { get; set; }

        /// <summary>
        /// Gets cost per GB on cloud storage
        /// </summary>
        public double CostPriceGB { get; set; }

        /// <summary>
        /// Gets if CostThreshold is enabled
        /// </summary>
        public bool CostThresholdEnabled { get; set; }

        /// <summary>
        /// Gets cost threshold for backup/restoest
        /// </summary>
        public double CostThreshold { get; set; }

        public Guid Id => ID;
    }
}
