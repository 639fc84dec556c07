using System;
using System.Xml.Serialization;
using TorbeRo.Client;
using TorbeRo.Client.Options;

namespace TorbeRo.Backup.Engine.Cloud.Connection
{
    /// <summary>
    /// An account on the vendor's security gateway: the gateway logs the user in (SGLogin,
    /// SGPassword) and hands out the storage behind it (SGCloudTypeValue, SGFolderPath), which the
    /// engine then reaches as an S3, Azure, FTP or SFTP storage. The gateway is a vendor service
    /// that is not available here, so the storage behind it cannot be reached: GetSettings and
    /// CreateCloudInstance say so.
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

        public override Settings GetSettings()
        {
            throw new NotSupportedException("The security gateway service is not available.");
        }

        public override CloudClient CreateCloudInstance()
        {
            throw new NotSupportedException("The security gateway service is not available.");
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
