using System;
using System.Configuration;
using System.Xml.Serialization;
using TorbeRo.Client;
using TorbeRo.Client.Options;
using TorbeRo.Client.S3;

namespace TorbeRo.Backup.Engine.Cloud.Connection
{
    /// <summary>
    /// An account on the vendor's security gateway: the gateway hands out the storage behind it
    /// (SGCloudTypeValue, SGFolderPath) and signs each request to it for the account's login
    /// (SGLogin, SGPassword). The storage is reached as S3-style storage in path style (SGServer).
    /// Its address is a setting: the environment variable TORBERO_SG_STORAGE, else the application
    /// setting SecurityGatewayStorage, as host[:port]/bucket[/folder].
    /// </summary>
    [Serializable]
    [System.Reflection.Obfuscation]
    public class SGConnection : BaseConnection
    {
        public string SGLogin { get; set; }

        [XmlElement("SGPassword")]
        public string SGPasswordProtected { get; set; }

        [XmlIgnore]
        public string SGPassword
        {
            get { return Settings.Decrypt(SGPasswordProtected); }
            set { SGPasswordProtected = Settings.Encrypt(value); }
        }

        /// <summary>
        /// The folder of the gateway's storage that holds this account's backups.
        /// </summary>
        public string SGFolderPath { get; set; }

        /// <summary>
        /// The kind of storage the gateway puts behind this account.
        /// </summary>
        public TorbeRo.Base.CloudType SGCloudTypeValue { get; set; }

        [XmlIgnore]
        public override string CloudType
        {
            get { return "SG"; }
        }

        public override string AccountID
        {
            get { return SGLogin; }
        }

        public const string StorageSetting = "SecurityGatewayStorage";

        private static string GetStorage()
        {
            string storage = Environment.GetEnvironmentVariable("TORBERO_SG_STORAGE");
            if (String.IsNullOrEmpty(storage))
                storage = ConfigurationManager.AppSettings[StorageSetting];
            if (String.IsNullOrEmpty(storage) || storage.IndexOf('/') < 1)
                throw new InvalidOperationException("The security gateway's storage is not set (" + StorageSetting + ").");
            return storage;
        }

        public override Settings GetSettings()
        {
            return new SGSettings { ServicePoint = GetStorage().Split('/')[0], UseSSL = UseSSL, AWSKey = SGLogin, AWSSecretEncrypted = SGPasswordProtected };
        }

        public override CloudClient CreateCloudInstance()
        {
            return new SGServer(GetSettings());
        }

        /// <summary>
        /// Takes the folder and bucket that the gateway hands to this account (SGFolderPath, Bucket)
        /// and lists that folder, so a refusal of the gateway or the storage shows here.
        /// </summary>
        public void GetBackupPathInfo()
        {
            string storage = GetStorage();
            SGFolderPath = storage.Substring(storage.IndexOf('/') + 1).Trim('/') + "/";
            Bucket = SGFolderPath.Split('/')[0];
            GetServer().GetFullPath(SGFolderPath, true).Load();
        }

        public override bool IsCloudAccountValid()
        {
            return !String.IsNullOrEmpty(SGLogin) && !String.IsNullOrEmpty(SGPassword);
        }

        public override BaseConnection CreateInstance()
        {
            return new SGConnection();
        }

        public override void CopyTo(BaseConnection con)
        {
            ((SGConnection)con).SGLogin = SGLogin;
            ((SGConnection)con).SGPasswordProtected = SGPasswordProtected;
            ((SGConnection)con).SGFolderPath = SGFolderPath;
            ((SGConnection)con).SGCloudTypeValue = SGCloudTypeValue;
            base.CopyTo(con);
        }

        /// <summary>
        /// The backup prefix of the account itself, without the gateway's folder in front.
        /// </summary>
        public string GetDefaultBackupPrefix(bool encrypt)
        {
            return base.GetBackupPrefix(encrypt);
        }

        public override string GetBaseFolderPath()
        {
            return SGFolderPath ?? string.Empty;
        }

        public override string GetRootFolderPath(bool encrypted = false)
        {
            return GetBackupPrefix(encrypted);
        }

        public override string GetBackupPrefix(bool encrypt)
        {
            return String.Format("{0}{1}", GetBaseFolderPath(), GetDefaultBackupPrefix(encrypt));
        }

        internal override FolderNode GetFolder(string path)
        {
            return new SafeGatedFolderNode(this, GetServer().GetFullPath(path, true), string.Empty, null);
        }

        public override CloudFolder GetCloudDestinationFolder(BackupFile2 source)
        {
            return GetServer().GetFullPath(source.ResolveCloudPath.Name, true);
        }
    }
}
