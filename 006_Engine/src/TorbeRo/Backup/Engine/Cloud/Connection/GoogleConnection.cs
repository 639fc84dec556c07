/*
 * Connects backups to a bucket-based cloud storage service using an access key and an encrypted
 * secret. GetSettings builds fresh settings from these on every call. CreateCloudInstance, the
 * upload-folder arguments and the destination folder each use such settings to reach the service.
 * Creating a bucket with a location goes through the root folder the server returns.
 */
using System;
using System.Xml.Serialization;
using TorbeRo.Backup.Engine.Properties;
using TorbeRo.Client.Options;
using TorbeRo.Client.Command;
using TorbeRo.Client;

namespace TorbeRo.Backup.Engine.Cloud.Connection
{
    [System.Reflection.Obfuscation(ApplyToMembers = false)]
    [System.Reflection.Obfuscation]
    public class GoogleConnection : BaseContainerConnection
    {
        public GoogleConnection()
        {
            // Default CostPriceGB for this connection type.
            CostPriceGB = 0.026;
        }

        #region Properties
        [System.Reflection.Obfuscation]
        public string AccessKey { get; set; }

        /// <summary>
        /// Decrypts on read and encrypts on write; only SecretKeyEncrypted is serialized.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public string DecryptedSecretKey
        {
            get { return Settings.Decrypt(SecretKeyEncrypted); }
            set { SecretKeyEncrypted = Settings.Encrypt(value); }
        }

        [System.Reflection.Obfuscation]
        public string SecretKeyEncrypted { get; set; }

        [XmlIgnore]
        public override string AccountID
        {
            get { return AccessKey; }
        }

        [XmlIgnore]
        public override string CloudType
        {
            get { return Resources.Account_Type_GoogleCloud; }
        }


        #endregion

        #region Overriden members

        /// <summary>
        /// New settings on each call carry the secret already decrypted, so nothing is cached
        /// between calls.
        /// </summary>
        public override TorbeRo.Client.Options.Settings GetSettings()
        {
            return new GoogleSettings { AccessKey = this.AccessKey, SecretKey = this.DecryptedSecretKey, UseSSL = this.UseSSL };
        }

        /// <summary>
        /// Uploads to this service are not run in parallel.
        /// </summary>
        public override bool IsSupportParalleUplooad
        {
            get
            {
                return false;
            }
        }

        public override bool IsCloudAccountValid()
        {
            if (String.IsNullOrEmpty(AccessKey))
            {
                return false;
            }

            if (String.IsNullOrEmpty(DecryptedSecretKey))
            {
                return false;
            }

            return true;
        }

        #endregion

        #region Properties

        public override CloudClient CreateCloudInstance()
        {
            return new GoogleCloudServer(GetSettings());

        }

        #endregion

        #region Overrided members

        internal override FolderNode GetFolder(string path)
        {
            CloudFolder folder = GetServer().GetFolder(path, true);
            return new CloudFolderNode(this, folder, String.Empty, null);
        }

        protected override CommandFactory GetCommandFactory()
        {
            return GoogleCommandFactory.Instance;
        }

        /// <summary>
        /// Settings and bucket come from the operation's own connection, which is not necessarily
        /// this instance. The folder is the history directory's path inside that bucket.
        /// </summary>
        public override CommandEventArgs GetUploadFolderCommandEventArgs(BackupFolder2 operation)
        {
            TorbeRo.Client.Options.Settings settings = ((BackupItem2)operation).Connection.GetSettings();
            GoogleCloudBucket folder = new GoogleCloudBucket(settings, ((BackupItem2)operation).Connection.Bucket, operation.HistoryDirectory.Path);
            return new CommandEventArgs(null, CommandType.UploadFolder, folder, null, operation.HistoryDirectory.Name);
        }

        /// <summary>
        /// Same pattern as the upload-folder arguments, with the folder taken from the Name of the
        /// file's resolved cloud path.
        /// </summary>
        public override CloudFolder GetCloudDestinationFolder(BackupFile2 source)
        {
            string folderPath = source.ResolveCloudPath.Name;
            TorbeRo.Client.Options.Settings settings = ((BackupItem2)source).Connection.GetSettings();
            return new GoogleCloudBucket(settings, ((BackupItem2)source).Connection.Bucket, folderPath);
        }

        #endregion

        public override BaseConnection CreateInstance()
        {
            return new GoogleConnection();
        }

        /// <summary>
        /// Copies the encrypted secret as is, without decrypting and re-encrypting it; con must be
        /// a GoogleConnection.
        /// </summary>
        public override void CopyTo(BaseConnection con)
        {
            GoogleConnection connection = (GoogleConnection)con;
            connection.AccessKey = this.AccessKey;
            connection.SecretKeyEncrypted = this.SecretKeyEncrypted;
            base.CopyTo(con);
        }

        /// <summary>
        /// Creates the named bucket at the given location only when the root folder is a
        /// GoogleCloudBucket; otherwise nothing happens.
        /// </summary>
        public void ApplyBucketLocation(string name, TorbeRo.Client.IO.BucketLocation location)
        {
            CloudFolder bucket = GetServer().GetRootFolder();
            if (bucket is GoogleCloudBucket)
            {
                ((GoogleCloudBucket)bucket).CreateBucket(name, location, null);
            }
        }

        /// <summary>The secret key in plain (DecryptedSecretKey).</summary>
        [XmlIgnore]
        public string SecretKey { get { return DecryptedSecretKey; } set { DecryptedSecretKey = value; } }
        /// <summary>
        /// Shorthand for ApplyBucketLocation.
        /// </summary>
        public void CreateRoot(string name, TorbeRo.Client.IO.BucketLocation location) => ApplyBucketLocation(name, location);
    }

}
