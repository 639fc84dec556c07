/*
 * Backs up to a local or network folder rather than a cloud service. Path is the only stored
 * setting: GetBaseFolderPath normalizes it, and the prefix, root and cloud paths are built on top
 * of it. GetServer lazily creates one PhysicalFileClient per connection and reuses it. When file
 * names are encrypted, GetCloudPath cuts long names into folder segments of at most PathPartLimit
 * characters, and GetDecryptedPath strips those delimiters again before the base class decrypts.
 * GetHistoryPath turns stored folder names back into drive-letter paths.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using TorbeRo.Backup.Engine.PlanHistory;
using TorbeRo.Client.Command;
using TorbeRo.Client.Options;
using TorbeRo.Client;

namespace TorbeRo.Backup.Engine.Cloud.Connection
{
    [Serializable]
    [System.Reflection.Obfuscation]
    public class FileSystemConnection : BaseConnection
    {
        #region Override methods properties

        /// <summary>
        /// Builds a new settings object on each call with SupportsCbFileContainers turned on;
        /// CreateCloudInstance passes it straight to the client.
        /// </summary>
        public override TorbeRo.Client.Options.Settings GetSettings()
        {
            var physSettings = new PhysicalFileSettings();
            physSettings.SupportsCbFileContainers = true;

            return physSettings;
        }

        /// <summary>
        /// Destination folder as entered, which may end with a slash or backslash that AccountID
        /// and GetBaseFolderPath trim. CopyTo copies it, and IsEqual compares it
        /// case-insensitively.
        /// </summary>
        public string Path { get; set; }

        public override string Delimeter
        {
            get { return @"\"; }
        }

        /// <summary>
        /// GetHistoryPath turns this '$' back into ':' in a folder name.
        /// </summary>
        public override char FolderSplitter { get { return '$'; } }

        /// <summary>
        /// Only checks that Path is non-empty; whether the folder exists is not tested here.
        /// </summary>
        public override bool IsCloudAccountValid()
        {
            if (string.IsNullOrEmpty(Path))
            {
                return false;
            }
             
            return true;
        }

        public override bool IsSupportAdvancedDifferential
        {
            get { return true; }
        }

        public override bool IsSupportSSL
        {
            get { return false; }
        }

        public override bool IsSupportVirtualFolders
        {
            get { return false; }
        }

        /// <summary>
        /// Prunes empty directories after an object is deleted. A file is reduced to its folder,
        /// and for paths FileSystemHelper2 reports as special, the loop below walks upward from
        /// that folder.
        /// </summary>
        internal override void DeleteNonVirtualFolderOnObjectDelete(CloudFile obj)
        {
            string path = GetRootFolderPath(false);

            if (obj != null)
            {
                if (obj is CloudFile2)
                {
                    obj = obj.Folder;
                }

                if (obj is CloudFolder)
                {
                    string dir = obj.ServerPath;

                    if (FileSystemHelper2.IsSpecialPath(dir))
                    {
                        // Each pass deletes dir and moves to its parent. It stops once dir is no
                        // longer than the root prefix or still has subdirectories. Example: with
                        // root D:\B\P\ and dir D:\B\P\x\y, y and then x are removed if they have
                        // no subfolders, and D:\B\P, being shorter than the root, ends the loop.
                        for (; dir.Length > path.Length; dir = dir.Substring(0, dir.LastIndexOf('\\')))
                        {
                            if (Directory.GetDirectories(dir).Length > 0)
                            {
                                break;
                            }
                            FileSystemHelper2.Delete(dir);
                        }
                    }
                }
            }
        }

        public override bool IsSupportContinueUpload
        {
            get {  return false; }
        }

        public override CloudClient CreateCloudInstance()
        {
            return new PhysicalFileClient(GetSettings());
        }

        /// <summary>
        /// Creates the client once per connection, calling SetCloudOptions first, and caches it in
        /// m_CloudInstance; later calls return that same client.
        /// </summary>
        public override CloudClient GetServer()
        {
            if (m_CloudInstance == null)
            {
                SetCloudOptions();
                m_CloudInstance = CreateCloudInstance();
            }
            return m_CloudInstance;
        }

        #endregion

        #region Properties

        [XmlIgnore]
        public override string AccountID
        {
            // Trailing separators are trimmed, so D:\B\ and D:\B give the same account id.
            get { return Path.TrimEnd(new char[] {'\\', '/'}); }
        }

        [XmlIgnore]
        public override string CloudType
        {
            get { return "FileSystem"; }
        }

        #endregion

        #region Overrides of BaseConnection

        internal override FolderNode GetFolder(string path)
        {
            var obj = GetServer().GetFolder(path, true);
            return new GatedFolderNode(this, obj, string.Empty, null);
        }

        public override string GetBaseFolderPath()
        {
            // Ensures exactly one trailing backslash: both "D:\B" and "D:\B\\" give "D:\B\". A '/' becomes
            // '\' as in the client's own paths, so "/srv/b" gives "\srv\b\".
            string path = Path.Replace('/', '\\').TrimEnd(new char[] { '\\' }) + "\\";

            return path;
        }

        /// <summary>
        /// Root and backup prefix are the same string: the normalized base folder followed by the
        /// base class prefix.
        /// </summary>
        public override string GetRootFolderPath(bool encrypted = false)
        {
            return GetBackupPrefix(encrypted);
        }

        public override string GetBackupPrefix(bool encryptFileNames)
        {
            return string.Format("{0}{1}", GetBaseFolderPath(), base.GetBackupPrefix(encryptFileNames));
        }

        #region Overrides of BaseConnection

        /// <summary>
        /// Starts from the base class record. Custom history paths get a Label built from Path plus
        /// the history path without its first three characters. Otherwise, with encrypted names,
        /// the Path part is cut into PathPartLimit-sized segments that move into Name, each
        /// followed by a backslash. Example: a 600-character encrypted name adds two 250-character
        /// segments to Name and leaves the last 100 characters in Path.
        /// </summary>
        public override FileRecord GetCloudPath(string historyPath, DateTime modifiedDate, bool isSimple, bool encryptFileName, string password, string cloudPath, TransferDirection fileType = TransferDirection.Upload, byte[] iv = null)
        {
            FileRecord res = base.GetCloudPath(historyPath, modifiedDate, isSimple, encryptFileName, password, cloudPath, fileType, iv);

            if (HistoryPathHelper.IsCustomPath(historyPath))
            {
                res.Label = PathHelper.ConcatenateByDelimeter(Path, historyPath.Substring(3));
                res.Name = PathHelper.GetRootNameForCustomPath(res.Label);
            }
            else
            {
                if (encryptFileName)
                {
                    string name = res.Path;
                    while (name.Length > PathPartLimit)
                    {
                        res.Name = res.Name + string.Format("{0}{1}", name.Substring(0, PathPartLimit), Delimeter);
                        name = name.Substring(PathPartLimit);
                    }
                    res.Path = name;
                }

                res.Label = string.Format("{0}{1}", res.Name, res.Path);
            }

            return res;
        }

        /// <summary>
        /// With encrypted names, this overload re-splits every folder token of Name that is longer
        /// than PathPartLimit, keeps a leading UNC double backslash, and ends Name with one
        /// backslash. Label is then Name followed by Path. Example: a 260-character token becomes
        /// 250 characters, a backslash, the remaining 10 characters and a backslash.
        /// </summary>
        public override FileRecord GetCloudPath(string localPath, DateTime fullBackupModifiedDate, DateTime modifiedDate, bool encryptFileName, string password, byte[] iv = null)
        {
            FileRecord res = base.GetCloudPath(localPath, fullBackupModifiedDate, modifiedDate, encryptFileName, password, iv);

            if (encryptFileName)
            {
                StringBuilder newPath = new StringBuilder();

                // The Trim below drops leading backslashes, so the UNC marker has to be written
                // first.
                if (res.Name.StartsWith(@"\\"))
                {
                    newPath.Append(@"\\");
                }

                string path = res.Name.Trim(new char[] { Delimeter[0] });
                string[] tokens = path.Split(new char[] { Delimeter[0] });

                foreach (string token in tokens)
                {
                    if (token.Length <= PathPartLimit)
                    {
                        newPath.Append(token);
                        newPath.Append(Delimeter);
                    }
                    else
                    {
                        string t = token;
                        while (t.Length > PathPartLimit)
                        {
                            newPath.Append(t.Substring(0, PathPartLimit));
                            newPath.Append(Delimeter);
                            t = t.Substring(PathPartLimit);
                        }
                        newPath.Append(t);
                        newPath.Append(Delimeter);
                    }
                    
                }
                res.Name = newPath.ToString();
            }

            res.Label = string.Format("{0}{1}", res.Name, res.Path);

            

            return res;
        }

        /// <summary>
        /// Removes every delimiter from the history path, so segments cut at PathPartLimit form one
        /// name again before base decryption. If the last segment is the differential data or
        /// header file name, that segment and its leading backslash are kept apart. Example:
        /// a\b\&lt;header name&gt; becomes ab\&lt;header name&gt;, while a\b becomes ab.
        /// </summary>
        protected override string GetDecryptedPath(string historyPath, out byte[] iv)
        {
            string historyPath2 = historyPath;
            string additonalPart = string.Empty;

            bool posFile = false;

            int index = historyPath.LastIndexOf(Delimeter[0]);
            // The index must be above zero, so a path whose only backslash is its first character
            // is treated as a plain name.
            if (index > 0)
            {
                string t = historyPath.Substring(index + 1);
                if (string.Compare(t, BaseConnection.DifferentialDataFileName, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    posFile = true;
                }
                else if (string.Compare(t, BaseConnection.DifferentialHeaderFileName, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    posFile = true;
                }

                 
            }

            if (posFile)
            {
                historyPath2 = historyPath.Substring(0, index);
                additonalPart = historyPath.Substring(index);
    
            }
            
            historyPath = historyPath2.Replace(Delimeter, "") + additonalPart;

            return base.GetDecryptedPath(historyPath, out iv);
        }

        /// <summary>
        /// rootName is not used; the scan always starts at the normalized base folder.
        /// </summary>
        public override string[] GetAllBackupPaths(string rootName)
        {
            var obj = GetServer().GetFolder(GetBaseFolderPath(), true);

            return GetAllBackupPaths(obj);
        }

        #endregion

        #endregion

        #region Properties

        #endregion

        #region Methods

        public override BaseConnection CreateInstance()
        {
            return new FileSystemConnection();
        }

        /// <summary>
        /// con must be a FileSystemConnection, or the cast throws; Path is copied before the base
        /// fields.
        /// </summary>
        public override void CopyTo(BaseConnection con)
        {
            ((FileSystemConnection)con).Path = Path;
            base.CopyTo(con);
        }

        /// <summary>
        /// Paths compare case-insensitively but literally: D:\B equals d:\b, yet not D:\B\.
        /// </summary>
        public override bool IsEqual(BaseConnection con)
        {
            var fakeCon = con as FileSystemConnection;
            if (fakeCon == null) return false;
            if (string.Compare(fakeCon.Path, Path, true) != 0)
            {
               return false;
            }

            return base.IsEqual(con);
        }

       
         
        /// <summary>
        /// Maps a stored folder path back to a local history path. After the backup prefix is
        /// removed, a single letter followed by a backslash gets ':' inserted, so C\Data\f becomes
        /// C:\Data\f. A '$' before the first backslash, or in a path with no backslash, becomes
        /// ':'. Both indexes are taken before the insert, but the insert needs index1 to be 1,
        /// which rules out the '$' branch, so the two rewrites never both apply.
        /// </summary>
        internal override string GetHistoryPath(string cloudPath, bool pathWithPrefix = true)
        {
            string path;
            if (pathWithPrefix)
            {
                bool encrypted;
                path = GetPathWithoutPrefix(cloudPath, out encrypted);
            }
            else
            {
                path = cloudPath;
            }
            // second splitter could contain ':' in path '\$$'
            int index1 = path.IndexOf('\\');
            int index2 = path.IndexOf(FolderSplitter);
           
            if (path.Length > 1 && index1 == 1)
            {// add ':' after disk letter
                path = path.Insert(1, ":");
            }


            if (index2 > 0)

            {
                if (index2 < index1 || index1 == -1)
                {
                    path = String.Format("{0}:{1}", path.Substring(0, index2), path.Substring(index2 + 1));
                }
            }
            string path1 = base.GetHistoryPath(path, false);
            path1 = HistoryPathHelper.ReplaceInvalidFolderSplitterInHistoryPat(path1, Delimeter);
            return path1;
        }

        #region Overrides of BaseConnection

        public override CloudFolder GetBucket(string bucket)
        {
            return GetServer().GetFolder(bucket, true);
        }

        #endregion

        #region Overrides of BaseConnection
        /// <summary>
        /// Longest folder segment written for an encrypted name. It is shared by both GetCloudPath
        /// overloads and, being static, applies to every instance.
        /// </summary>
        private static int PathPartLimit = 250;

        

        protected override CommandFactory GetCommandFactory()
        {
            return FileSystemCommandFactory;
        }

        /// <summary>
        /// Logs a debug line on every access and returns the shared provider.
        /// </summary>
        internal static CommandFactoryProvider FileSystemCommandFactory
        {
            get
            {
                Log2.Debug3("Base command factory is used");
                return CommandFactoryProvider.Instance;
            }
        }



        #endregion

        #region Overrides of BaseConnection

        /// <summary>
        /// Upload-folder commands target the client folder for the history directory's path and
        /// carry that directory's name.
        /// </summary>
        public override CommandEventArgs GetUploadFolderCommandEventArgs(BackupFolder2 operation)
        {
            var obj = GetServer().GetCloudFolder(operation.HistoryDirectory.Path);
            return new CommandEventArgs(null,
                CommandType.UploadFolder, 
                obj, null, operation.HistoryDirectory.Name);
        }

        /// <summary>
        /// The destination is the folder named by the Name part of the file's resolved cloud path
        /// record.
        /// </summary>
        public override CloudFolder GetCloudDestinationFolder(BackupFile2 source)
        {
            string cloudPath = source.ResolveCloudPath.Name;
            return GetServer().GetFolder(cloudPath, true );
        }
        #region Overrides of BaseConnection

        /// <summary>
        /// Reuses the generic differential-upload arguments and only points SrcObjectFolder at the
        /// destination folder, resolved the same way as in GetCloudDestinationFolder.
        /// </summary>
        public override CommandEventArgs GetUploadDiffCommandEventArgs(ChunkedBackupFile source)
        {
            string cloudPath = source.ResolveCloudPath.Name;
            var obj = GetServer().GetFolder(cloudPath, true);
            CommandEventArgs uploadDiffCommandEventArgs = getUploadDiffCommandEventArgs(source);
            uploadDiffCommandEventArgs.SrcObjectFolder = obj;
            return uploadDiffCommandEventArgs;
        }

        #endregion

        #endregion

        #endregion
    }
}
