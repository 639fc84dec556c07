/*
 * Connects backups to archive vaults reached through regional endpoints. Credentials live in Key
 * and the encrypted secret. GetSettings caches one settings object and rebuilds it, rounding the
 * global chunk size, only when those credentials change. Vault objects, cached per region and name
 * in m_vaults, stand in for folders: GetFolder, GetCloudDestinationFolder and the delete-abort
 * path address vaults, the last two the one named by Bucket. Cloud paths are flat and built from
 * the region endpoint and vault name, and the capability flags switch off features such as
 * filename encryption and differentials.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using TorbeRo.Base.Exceptions;
using TorbeRo.Backup.Engine.Properties;
using TorbeRo.Backup.Engine.PlanHistory;
using TorbeRo.Client.Command;
using TorbeRo.Client.Options;
using TorbeRo.Client;
using TorbeRo.Client.Glacier;

namespace TorbeRo.Backup.Engine.Cloud.Connection
{
    [Serializable]
    [System.Reflection.Obfuscation]
    public class GlacierConnection : BaseContainerConnection, IRegionalEndpoint
    {
        /// <summary>
        /// Cache for GetSettings, checked only against Key and the encrypted secret, so a change to
        /// UseSSL alone keeps the old object.
        /// </summary>
        private GlacierSettings m_amazonGlacierSettings;

        #region Properties

        /// <summary>
        /// Typed view of Region, which is the string actually written to XML.
        /// </summary>
        [XmlIgnore]
        public GlacierRegion GlacierRegion
        {
            get
            {
                return GlacierRegionConverter.FromString(Region);
            }
            set
            {
                Region = value.ToString();
            }
        }

        [XmlElement("Region")]
        public string Region { get; set; }


        public string Key { get; set; }

        /// <summary>
        /// Plain-text view that decrypts on every read; only SecretKeyEncrypted is serialized.
        /// </summary>
        [XmlIgnore]
        public string SecretKey
        {
            get { return Settings.Decrypt(SecretKeyEncrypted); }
            set { SecretKeyEncrypted = Settings.Encrypt(value); }
        }

        public string SecretKeyEncrypted { get; set; }

        [XmlIgnore]
        public override string AccountID
        {
            get { return Key; }
        }

        [XmlIgnore]
        public override string CloudType
        {
            get { return "Glacier"; }
        }

        #endregion

        public GlacierConnection()
        {
            // Default CostPriceGB for this connection type.
            CostPriceGB = 0.01;
        }

        #region Properties
        public override bool IsSupportRRS
        {
            get { return false; }
        }

        public override bool IsSupportSSE
        {
            get { return false; }
        }

        public override bool IsSupportFilenameEncyption
        {
            get { return false; }
        }

        public override bool IsSupportBackupEmptyFolders
        {
            get { return false; }
        }

        public override bool IsSupportMD5
        {
            get { return false; }
        }

        public override bool IsSupportSSL
        {
            get { return true; }
        }

        public override bool IsSupportSimpleDifferential
        {
            get { return false; }
        }

        public override bool IsSupportBackupZeroLengthFiles
        {
            get { return false; }
        }

        public override bool IsRestoreLimitRequired
        {
            get { return true; }
        }

        /// <summary>
        /// 5368709120 bytes is 5 × 1024³, i.e. 5 GiB.
        /// </summary>
        public override long SimpleDifferentialLimit
        {
            get { return 5368709120L; }
        }

        public override bool IsSupportAdvancedDifferential
        {
            get { return false; }
        }

        public override bool IsSupportContinueUpload
        {
            get { return true; }
        }
        #endregion

        #region Methods

        /// <summary>
        /// SecretKey decrypts on each check; an empty key or secret makes the account invalid.
        /// </summary>
        public override bool IsCloudAccountValid()
        {
            if (String.IsNullOrEmpty(Key))
            {
                return false;
            }

            if (String.IsNullOrEmpty(SecretKey))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads the region from the vault that GetBucket returns for Bucket. GetBucket throws if
        /// the vault is missing, and a non-vault result leaves Region unchanged.
        /// </summary>
        public void ResolveRegion()
        {
            CloudFolder bucket=GetBucket(Bucket);
            if (bucket is GlacierVault)
            {
                Region = ((GlacierVault)bucket).Region.ToString();
            }
        }

        /// <summary>
        /// Before building new settings, rounds the configured chunk size up to a power of two
        /// kilobytes, never below 1024, and writes it back into the application's engine settings.
        /// Example: 3000 goes 1024, 2048, 4096, so 4096 is stored; 1024 or less stays 1024.
        /// </summary>
        public override Settings GetSettings()
        {
            if (m_amazonGlacierSettings == null || m_amazonGlacierSettings.AWSKey != Key ||
                m_amazonGlacierSettings.AWSSecretEncrypted != SecretKeyEncrypted)
            {
                
                long chunkSize = 1024;
                while (EngineSettings.Instance.ChunkSizeKB > chunkSize)
                {
                    chunkSize *= 2;
                }
                AppConfiguration.GetEngineSettings().Settings.AdvancedOptions.ChunkSizeKB = chunkSize;

                m_amazonGlacierSettings = new AmazonGlacierSettings();
                m_amazonGlacierSettings.AWSKey = Key;
                m_amazonGlacierSettings.AWSSecretEncrypted = SecretKeyEncrypted;
                m_amazonGlacierSettings.UseSSL = UseSSL;
            }
            return m_amazonGlacierSettings;
        }

        /// <summary>
        /// The base folder ends with a slash, while the root is the bare vault name.
        /// </summary>
        public override string GetBaseFolderPath()
        {
            return string.Format("{0}/", Bucket);
        }

        public override string GetRootFolderPath(bool encrypted = false)
        {
            return Bucket;
        }

        #region Overrides of BaseConnection

        public override BaseConnection CreateInstance()
        {
            return new GlacierConnection();
        }

        /// <summary>
        /// Copies the secret through SecretKey, so it is decrypted and encrypted again for con; con
        /// must be a GlacierConnection, or the cast throws.
        /// </summary>
        public override void CopyTo(BaseConnection con)
        {
            GlacierConnection con1 = (GlacierConnection)con;
            con1.Key = Key;
            con1.SecretKey = SecretKey;
            con1.Region = Region;
            base.CopyTo(con);
        }

        /// <summary>
        /// Compares Key and the decrypted secret but not Region, so connections to the same account
        /// in different regions count as equal here.
        /// </summary>
        public override bool IsEqual(BaseConnection con)
        {
            if (!(con is GlacierConnection))
            {
                return false;
            }
            GlacierConnection con1 = (GlacierConnection)con;

            if (string.Compare(con1.Key, Key) != 0)
            {
                return false;
            }
            if (string.Compare(con1.SecretKey, SecretKey) != 0)
            {
                return false;
            }

            return base.IsEqual(con);
        }

        #endregion

        #region Overrides of BaseConnection

        /// <summary>
        /// Turns a missing vault (null from the base) into ContainerDoesNotExistException naming
        /// the vault.
        /// </summary>
        public override CloudFolder GetBucket(string bucket)
        {
            var cloudFolder = base.GetBucket(bucket);
            if (cloudFolder == null)
            {
                throw new ContainerDoesNotExistException(string.Format(Resources.Error_VaultNotExist, bucket), bucket);
            }
            return cloudFolder;
        }

        /// <summary>
        /// Keyed by the region's string form joined directly to the vault name. An entry is
        /// replaced when its Settings differ from what GetSettings now returns, as after a key or
        /// secret change. The lock keeps concurrent callers from building duplicates.
        /// </summary>
        private readonly Dictionary<string, GlacierVault> m_vaults = new Dictionary<string, GlacierVault>();
        private GlacierVault GetVault(GlacierRegion region, string name)
        {
            lock (m_vaults)
            {
                var vault = region + name;
                if (!m_vaults.ContainsKey(vault) || m_vaults[vault].Settings != GetSettings())
                {
                    m_vaults[vault] = new GlacierVault((CloudServer)GetServer(), region, name);
                }
                return m_vaults[vault];
            }
        }


        #endregion

        /// <summary>
        /// Only the first path segment names a vault: vault\a\b resolves to vault, in the current
        /// GlacierRegion.
        /// </summary>
        internal override FolderNode GetFolder(string path)
        {
            if (path.Contains("\\"))
            {
                path = path.Substring(0, path.IndexOf('\\'));
            }
            CloudFolder obj = GetVault(GlacierRegion, path);
            return new CloudFolderNode(this, obj, string.Empty, null);
        }

        #region Overrides of BaseConnection

        protected override CommandFactory GetCommandFactory()
        {
            return GlacierCommandFactory.Instance;
        }

        #endregion

        #region Overrides of BaseConnection

        public override CloudClient CreateCloudInstance()
        {
            return new GlacierServer((GlacierSettings)GetSettings());
        }

        /// <summary>
        /// Paths get no prefix from this override; GetUploadCommandEventArgs calls
        /// base.GetBackupPrefix directly, so archive target paths still carry the base prefix.
        /// </summary>
        public override string GetBackupPrefix(bool encrypt)
        {
            return string.Empty;
        }

        public override CloudFolder GetCloudDestinationFolder(BackupFile2 source)
        {
            return GetVault(GlacierRegion, Bucket);
        }

        /// <summary>
        /// The target path is the base prefix plus the history path. When the file failed earlier
        /// and still has an UploadId, that id, IsSimple and KdfSalt are carried into the command
        /// parameters along with the prior multipart upload.
        /// </summary>
        public override CommandEventArgs GetUploadCommandEventArgs(BackupFile2 source)
        {
            CommandEventArgs uploadArgs = base.GetUploadCommandEventArgs(source);
            CommandParameters args = ((UploadCommand)uploadArgs.Command).Parameters;
            args.TargetPath = base.GetBackupPrefix(source.UsesFileNameEncryption) + ((BackupItem2)source).HistoryPath;
            if (source.Error != null && !string.IsNullOrEmpty(source.UploadId))
            {
                args.BlockSignaturePath = source.UploadId;
                args.OriginalSigPath = source.IsSimple;

                args.LargeFileSize = source.KdfSalt;
            }
            return uploadArgs;
        }

        /// <summary>
        /// For a broken version with an UploadId, the delete becomes an abort of that multipart
        /// upload in the current region and vault; all other cases use the base delete.
        /// </summary>
        public override CommandEventArgs GetDeleteCommandEventArgs(FileVersionItem delete)
        {
            if (delete.Connection != null && delete.Connection.IsBroken)
            {
                if (!string.IsNullOrEmpty(delete.Connection.UploadID)) // abort file upload
                {
                    var commandEventArgs = new CommandEventArgs(null, CommandType.CancelCloudCommand, 
                            new MultipartAbortCommand((CloudServer)GetServer(),
                                GlacierRegion, Bucket, delete.Connection.UploadID));
                    return commandEventArgs;
                }

            }
            return base.GetDeleteCommandEventArgs(delete);
        }

        /// <summary>
        /// Requires identical cloud paths, compared ordinally and case-sensitively, in addition to
        /// the base checks.
        /// </summary>
        public override bool IsLocationSame(FileVersion v1, FileVersion v2)
        {
            if (string.CompareOrdinal(v1.CloudPath, v2.CloudPath) == 0 && base.IsLocationSame(v1, v2))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// An empty cloudPath yields an empty record that stands for the connection itself.
        /// Otherwise the record is seeded with historyPath, Name is the region endpoint and vault
        /// joined by '/', Path is the archive path, and Label joins Name and Path.
        /// </summary>
        public override FileRecord GetCloudPath(string historyPath, DateTime modifiedDate, bool isSimple, bool encryptFileName, string password, string cloudPath, TransferDirection fileType = TransferDirection.Upload, byte[] iv = null)
        {
            if (string.IsNullOrEmpty(cloudPath)) // this is path for connection
            {
                return new FileRecord(string.Empty);
            }

            var res = new FileRecord(historyPath);
            res.Path = cloudPath;
            res.Name = string.Format("{0}/{1}", ((CloudServer)GetServer()).Regions[GlacierRegion].Endpoint, Bucket);
            res.Label = string.Format("{0}/{1}", res.Name, cloudPath);
            return res;
        }

        /// <summary>
        /// When the version info is attached to the returned file, a null IsEncrypted or
        /// IsCompressed counts as false and a null OriginalSize as 0.
        /// </summary>
        internal override CloudFile2 GetFile(FileVersion version, bool useEncryption, string encryptionPassword = null)
        {

            FileVersionFlags parameters = FileVersionFlags.None;
            if (version.IsEncrypted.HasValue && version.IsEncrypted.GetValueOrDefault())
            {
                parameters |= FileVersionFlags.Encrypted;
            }
            if (version.IsCompressed.HasValue && version.IsCompressed.GetValueOrDefault())
            {
                parameters |= FileVersionFlags.Compressed;
            }
            var file = (CloudFileVersion) base.GetFile(version, useEncryption, encryptionPassword);
            if (file != null)
            {
                file.Extra =
                    new FileVersionInfo(version.HistoryPath, version.ModifyDateUTC, parameters, version.OriginalSize.GetValueOrDefault());
            }
            return file;
        }

        protected override string GetPathWithoutPrefix(CloudFile cloudObject, out bool encrypted)
        {
            return GetPathWithoutPrefix(cloudObject.Name, out encrypted);
        }

        /// <summary>
        /// encrypted is always false. A name starting with S3FolderPrefix loses everything up to
        /// its first delimiter. A name whose second segment starts with the prefix loses its first
        /// two segments. Names without a delimiter after position 0 come back unchanged. Only the
        /// prefix's length is compared, so a segment merely beginning with it also matches.
        /// </summary>
        protected override string GetPathWithoutPrefix(string objectName, out bool encrypted)
        {
            encrypted = false;

            int idx = objectName.IndexOf(Delimeter[0]);

            if (idx > 0)
            {
                if (string.CompareOrdinal(objectName, 0, EngineSettings.S3FolderPrefix, 0, EngineSettings.S3FolderPrefix.Length) == 0)
                {
                    return objectName.Substring(idx + 1);
                }
                // for cb.files/cb.files prefix
                if (string.CompareOrdinal(objectName, idx + 1, EngineSettings.S3FolderPrefix, 0, EngineSettings.S3FolderPrefix.Length) == 0)
                {
                    idx = objectName.IndexOf(Delimeter[0], idx + 1);
                    if (idx > 0)
                    {
                        return objectName.Substring(idx + 1);
                    }
                }
            }
            return objectName;
        }

        #endregion

        #endregion


    }

}
