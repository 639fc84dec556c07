/*
 * Connects backup plans to an FTP server through a server, credentials, passive and keep-alive
 * flags, and a base directory Path. The password is held only in encrypted form for XML.
 * GetSettings caches an FtpSettings built from these properties, and CreateCloudInstance and the
 * GetServer lookups work through it. Cloud paths sit under Path plus the backup prefix. The server
 * has no virtual folders, so an encrypted file name longer than PathPartLimit is cut into folder
 * levels, which GetDecryptedPath joins back. GetHistoryPath turns stored folder names back into
 * drive-letter paths.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml.Serialization;

using TorbeRo.Base.StreamImpl;
using TorbeRo.Client;
using TorbeRo.Client.Options;
using TorbeRo.Backup.Product;
using TorbeRo.Backup.Engine.PlanHistory;
using TorbeRo.Client.Command;
using TorbeRo.Client.FtpClient;

namespace TorbeRo.Backup.Engine.Cloud.Connection
{
    [Serializable]
    [System.Reflection.Obfuscation]
    public class FTPConnection : BaseConnection
    {
        /// <summary>
        /// Largest number of characters of an encrypted name kept in one path segment; GetCloudPath
        /// cuts longer names into folders of this length.
        /// </summary>
        static private int PathPartLimit = 16384;

        /// <summary>
        /// Reused until one of the properties compared in GetSettings changes.
        /// </summary>
        private FtpSettings m_settings;
        
        public string Server { get; set; }
        
        public string UserName { get; set; }

        /// <summary>
        /// Serialized under the element "Password", so the XML carries only the protected form.
        /// </summary>
        [XmlElement("Password")] 
        public string PasswordProtected { get; set; }

        /// <summary>
        /// Each get decrypts the stored value, and each set re-encrypts it, both through Settings.
        /// </summary>
        [XmlIgnore]
        public string Password
        {
            get { return Settings.Decrypt(PasswordProtected); }
            set { PasswordProtected = Settings.Encrypt(value); }
        }


        public bool UsePassive { get; set; }

        public bool KeepAlive { get; set; }

        public string Path { get; set; }

        /// <summary>
        /// Defaults are the root directory, passive mode on and SSL off.
        /// </summary>
        public FTPConnection()
        {
            Path = "/";
            UsePassive = true;
            UseSSL = false;
        }

        public override Settings GetSettings()
        {
            // The decrypted Password is compared on every call. Path is not part of the settings
            // object, so changing only Path keeps the cached instance.
            if (m_settings == null ||
                m_settings.FtpServer != Server ||
                m_settings.UserName != UserName ||
                m_settings.Password != Password ||                
                m_settings.UsePassive != UsePassive ||
                m_settings.KeepAlive != KeepAlive ||
                m_settings.UseSSL != UseSSL
                )
            {
                m_settings = new FtpSettings();
                m_settings.FtpServer = Server;
                m_settings.UserName = UserName;
                m_settings.Password = Password;                
                m_settings.UsePassive = UsePassive;
                m_settings.KeepAlive = KeepAlive;
                m_settings.UseSSL = UseSSL;
                ((Settings)m_settings).SupportsCbFileContainers = true;
            }
            return m_settings;
        }

        public override char FolderSplitter
        {
            get
            {
                // GetHistoryPath reads this character, when it comes before the first delimiter,
                // back as the drive-letter colon.
                return '$';
            }
        }

        /// <summary>
        /// Only a server and a path are required; empty credentials pass this check.
        /// </summary>
        public override bool IsCloudAccountValid()
        {
            if (String.IsNullOrEmpty(Server))
                return false;
            if (String.IsNullOrEmpty(Path))
                return false;
            return true;
        }

        public override bool IsSupportAdvancedDifferential
        {
            get
            {
                return false;
            }
        }

        public override bool IsSupportSSL {
            get { return true; }
        }

        public override bool IsSupportVirtualFolders {
            get {
                return false;
            }
        }

        /// <summary>
        /// After an object is deleted, removes each folder left empty on the way up, since the
        /// server has no virtual folders to vanish by themselves.
        /// </summary>
        internal override void DeleteNonVirtualFolderOnObjectDelete(CloudFile obj)
        {
            string rootPath = GetRootFolderPath(false);
            if (obj != null)
            {
                // A CloudFile2 starts the walk from its parent folder.
                if (obj is CloudFile2)
                    obj = obj.Parent;
                // Only path lengths are compared, so the walk stops once it reaches the root
                // folder path length.
                if (obj is CloudFolder && obj.IsFolder)
                    while (obj.FullPath.Length > rootPath.Length)
                    {
                        ((CloudFolder)obj).RefreshItems();
                        if (((CloudFolder)obj).Children.Length > 0)
                            return;
                        obj.Deleted();
                        obj = obj.Parent;
                    }
            }
        }

     
        public override bool IsSupportContinueUpload {
            get
            {
                return false;
            }
        }

        public override bool IsSupportCompression {
            get
            {
                return true;
            }
        }

        public override bool IsSupportEncryption {
            get
            {
                return true;
            }
        }

        public override bool IsSupportFilenameEncyption
        {
            get {
                return false;
            }
        }

        public override CloudClient CreateCloudInstance()
        {
            return new FtpServerInstance(GetSettings());
        }

        [XmlIgnore]
        public override string AccountID
        {
            // For example, Server "host" and Path "/backup/" give "host//backup", because only
            // trailing slashes are trimmed.
            get { return Server + '/' + Path.TrimEnd('\\','/'); }
        }

        [XmlIgnore]
        public override string CloudType
        {
            get
            {
                return "Ftp";
            }
        }
        
        internal override FolderNode GetFolder(string path)
        {            
            // The path is resolved on the server before it is wrapped as a folder node.
            var fullPath = GetServer().GetFullPath(path, true);            
            return new SafeGatedFolderNode(this, fullPath, string.Empty, null);
        }

        public override string GetBaseFolderPath()
        {
            // Exactly one delimiter always ends the result. If Delimeter is "/", Path "/backup//"
            // gives "/backup/" and Path "/" gives "/".
            string path = Path.TrimEnd(Delimeter[0]) + Delimeter;
            return path;
        }
        
        public override string GetRootFolderPath(bool encrypted = false)
        {
            // The root is the base folder plus the prefix, with no bucket part, unlike container
            // connections.
            return GetBackupPrefix(encrypted);
        }

        public override string GetBackupPrefix(bool encryptFileNames)
        {
            return String.Format("{0}{1}", GetBaseFolderPath(), base.GetBackupPrefix(encryptFileNames));
        }
        
        public override FileRecord GetCloudPath(string historyPath, DateTime modifiedDate, bool isSimple, bool encryptFileName, string password, string cloudPath, TransferDirection fileType = TransferDirection.Upload, byte[] iv = null )
        {            
            // Custom history paths get the base folder put in front of both the label and the
            // name, after any leading '/' is dropped.
            FileRecord ctp = base.GetCloudPath(historyPath, modifiedDate, isSimple, encryptFileName, password, cloudPath, fileType, iv);
            if (HistoryPathHelper.IsCustomPath(historyPath))
            {
                var bp = GetBaseFolderPath();
                ctp.Label = bp + ctp.Label.TrimStart('/');
                ctp.Name = bp + ctp.Name.TrimStart('/');
            }
            else
            {
                if (encryptFileName)
                {
                    string filename = ctp.Path;

                    // For example, a 40000-character encrypted name adds two 16384-character
                    // segments, each followed by a delimiter, to Name, and leaves 7232 characters
                    // as Path.
                    while (filename.Length > PathPartLimit)
                    {
                        ctp.Name = ctp.Name + String.Format("{0}{1}", filename.Substring(0, PathPartLimit), Delimeter);
                        filename = filename.Substring(PathPartLimit);
                    }
                    ctp.Path = filename;
                }
                // For paths that are not custom, the label is always Name followed by Path.
                ctp.Label = String.Format("{0}{1}", ctp.Name, ctp.Path);
            }

        
            return ctp;
        }

        /// <summary>
        /// Undoes the splitting done in GetCloudPath before the base decrypts the path.
        /// </summary>
        protected override string GetDecryptedPath(string historyPath, out byte[] iv)
        {
            string firstPart;
            string secondPart = String.Empty;
            bool zeroPartEncrypted = false;
            int dataIndex = historyPath.LastIndexOf(Delimeter[0]);
            // A delimiter at index 0 does not count, so such a path never keeps a separate
            // file-name tail.
            if (dataIndex > 0)
            {
                string fileName = historyPath.Substring(dataIndex + 1);
                if (String.Compare(fileName, DifferentialDataFileName, StringComparison.OrdinalIgnoreCase) == 0)
                    zeroPartEncrypted = true;
                else
                if (String.Compare(fileName, DifferentialHeaderFileName, StringComparison.OrdinalIgnoreCase) == 0)
                    zeroPartEncrypted = true;
            }
            // When the last segment is the differential data or header file name, only the part
            // before it is joined. If Delimeter is "/", "AAA/BBB/<that name>" becomes
            // "AAABBB/<that name>".
            if (zeroPartEncrypted)
            {
                firstPart = historyPath.Substring(0, dataIndex);
                secondPart = historyPath.Substring(dataIndex);
            }
            else
                firstPart = historyPath;
            // Every remaining delimiter is removed, so the split pieces join back into one
            // encrypted name.
            historyPath = firstPart.Replace(Delimeter, "") + secondPart;
            return base.GetDecryptedPath(historyPath, out iv);
        }

        public override string[] GetAllBackupPaths(string rootName)
        {
            var baseFolder = GetBaseFolderPath();
            // Backups are listed under the base folder as resolved on the server.
            var fullPath   = GetServer().GetFullPath(baseFolder, true);
            return GetAllBackupPaths(fullPath);
        }
        public void CreateRootFolder(string name) {
            // The folder is created directly under the server root, not under Path.
            CloudFolder rt = GetServer().GetRoot();
            rt.CreateFolder(name);
        }

        public override BaseConnection CreateInstance()
        {
            return new FTPConnection();
        }

        /// <summary>
        /// con must be an FTPConnection, or the cast throws. Password passes through decryption and
        /// re-encryption on the way.
        /// </summary>
        public override void CopyTo(BaseConnection con)
        {
            ((FTPConnection)con).Path = Path;
            ((FTPConnection)con).Server = Server;
            ((FTPConnection)con).UserName = UserName;
            ((FTPConnection)con).Password = Password;
            ((FTPConnection)con).UsePassive = UsePassive;
            ((FTPConnection)con).KeepAlive = KeepAlive;
            base.CopyTo(con);
        }

        /// <summary>
        /// Path, Server, UserName and the decrypted Password are compared ignoring case, then the
        /// two flags, then the base checks.
        /// </summary>
        public override bool IsEqual(BaseConnection con)
        {
            FTPConnection fcon = con as FTPConnection;
            if (fcon == null)
                return false;
            if (String.Compare(fcon.Path, Path, StringComparison.OrdinalIgnoreCase) != 0)
                return false;
            if (String.Compare(fcon.Server, Server, StringComparison.OrdinalIgnoreCase) != 0)
                return false;
            if (String.Compare(fcon.UserName, UserName, StringComparison.OrdinalIgnoreCase) != 0)
                return false;
            if (String.Compare(fcon.Password, Password, StringComparison.OrdinalIgnoreCase) != 0)
                return false;
            if (String.Compare(fcon.Password, Password, StringComparison.OrdinalIgnoreCase) != 0)
                return false;
            if (fcon.KeepAlive != KeepAlive)
                return false;
            if (fcon.UsePassive != UsePassive)
                return false;
            return base.IsEqual(con);
        }

        /// <summary>
        /// Maps a cloud path back to a history path and strips the prefix first when asked.
        /// </summary>
        internal override string GetHistoryPath(string cloudPath, bool pathWithPrefix = true)
        {
            string path;
            bool hasPrefix;
            if (pathWithPrefix)
                path = GetPathWithoutPrefix(cloudPath, out hasPrefix);
            else
                path = cloudPath;
            int slashIndex = path.IndexOf(Delimeter[0]);
            int splitterIndex = path.IndexOf(FolderSplitter);
            // A single character followed by a delimiter is read as a drive letter, so "C/dir"
            // becomes "C:/dir".
            if (path.Length > 1 && slashIndex == 1)
                path = path.Insert(1, ":");            
            // A FolderSplitter placed before the first delimiter, or in a path with no delimiter,
            // becomes ':'. For example, "C$/dir" gives splitterIndex 1 and slashIndex 2, which
            // yields "C:/dir". Index 0 is excluded.
            if (splitterIndex > 0)
            {
                if (splitterIndex < slashIndex || slashIndex == -1)
                {
                    path = String.Format("{0}:{1}", path.Substring(0, splitterIndex), path.Substring(splitterIndex + 1));
                }
            }            
            return base.GetHistoryPath(path, false);
        }

        public override CloudFolder GetBucket(string bucket)
        {

            // On FTP a bucket is just a folder path resolved on the server.
            return GetServer().GetFullPath(bucket, true);
        }

        #region Operations
        protected override CommandFactory GetCommandFactory()
        {
            Log2.Debug3("FTP command factory is used");
            // Assigns a static default, so it also holds for factories created later elsewhere.
            FtpCommandFactory.DefaultIsCheckErrors = true;
            return FtpCommandFactory.Create();
        }

        public override CommandEventArgs GetUploadFolderCommandEventArgs(BackupFolder2 operation)
        {
            // The destination comes from the history directory path, and the directory's Name is
            // passed on as the backup prefix.
            CloudFolder folder = GetServer().GetFullPath(operation.HistoryDirectory.Path, true);
            return new CommandEventArgs(null, TorbeRo.Client.Command.CommandType.UploadDirectory, folder, BackupPrefix: operation.HistoryDirectory.Name);
        }

        public override CloudFolder GetCloudDestinationFolder(BackupFile2 source)
        {
            var relativePath = source.ResolveCloudPath.Name;
            // Resolves the file's cloud name to a folder on the server.
            var fullRamePath = GetServer().GetFullPath(relativePath, true);
            return fullRamePath;
        }
        
        public override CommandEventArgs GetUploadDiffCommandEventArgs(ChunkedBackupFile source)
        {
            var relativePath = source.ResolveCloudPath.Name;
            CloudFolder folder = GetServer().GetFullPath(relativePath, true);
            // The shared helper builds the diff upload; only its destination is replaced by the
            // resolved server folder.
            var result     = getUploadDiffCommandEventArgs(source);
            result.SetDestinationFolder(folder);
            
            return result;
        }
        #endregion
    }
}
