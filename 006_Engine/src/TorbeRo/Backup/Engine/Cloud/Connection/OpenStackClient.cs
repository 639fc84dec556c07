/*
 * Defines serializable connection settings for S3-style services and for Azure storage.
 * S3CommonConnection holds an access key, an encrypted secret and a service point. It caches one
 * settings object and rebuilds it whenever any of those or UseSSL changes. Three subclasses differ
 * only in default service point, cloud type string and the settings type they create.
 * AzureConnection holds an account name and encrypted shared key, builds settings afresh on each
 * call, and creates the Azure-specific folders, commands and signed URLs. Both kinds copy and
 * compare their own fields before handing over to the base class.
 */
using TorbeRo.Client;
using TorbeRo.Client.Command;
using TorbeRo.Client.S3;
#pragma warning disable 693
namespace TorbeRo.Backup.Engine.Cloud.Connection {
/// <summary>
/// Subclasses supply the concrete settings type, the CloudType string and any default ServicePoint;
/// everything else about key handling lives here.
/// </summary>
[System.SerializableAttribute()]
[System.Reflection.ObfuscationAttribute(Exclude=true)]
public abstract class S3CommonConnection : TorbeRo.Backup.Engine.Cloud.Connection.S3BaseConnection {
        
        /// <summary>
        /// Cached settings, rebuilt by GetSettings whenever a connection field no longer matches
        /// it.
        /// </summary>
        TorbeRo.Client.Options.S3SettingsBase m_settings;
        
        /// <summary>
        /// Creates the specific settings instance, e.g. S3CompatibleSettings, ThinkOnSettings or HavenCoSettings
        /// </summary>
        protected abstract TorbeRo.Client.Options.S3SettingsBase GetSettingsIntance();

        /// <remarks/>
        public string Key {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string SecretKey {
            // Decrypts on every read, and the setter encrypts. Because this property is excluded
            // from XML, only SecretKeyEncrypted is serialized.
            get {
                return TorbeRo.Client.Options.Settings.Decrypt(SecretKeyEncrypted);
            }
            set {
                SecretKeyEncrypted = TorbeRo.Client.Options.Settings.Encrypt(value);
            }
        }

        /// <remarks/>
        public string SecretKeyEncrypted {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public override string AccountID {
            // The access key doubles as the account identifier; it is read-only here and follows
            // Key.
            get {
                return this.Key;
            }
        }

        /// <remarks/>
        public string ServicePoint {
            get;
            set;
        }

        /// <summary>
        /// Creates a bucket
        /// </summary>
        /// <param name="name">Name</param>
        public void CreateBucket(string name) {
            // Uses the default bucket location.
            this.CreateBucket(name, TorbeRo.Client.IO.BucketLocation.Default);
        }
        
        public void CreateBucket(string name, TorbeRo.Client.IO.BucketLocation location) {
    // A bucket is created only when the server's root folder is an S3Folder; for any other folder
    // type the call does nothing and reports nothing.
    CloudFolder server = this.GetServer().GetRootFolder();
    if (server is S3Folder) {
 ((S3Folder)(server)).CreateBucket(name, location, null);
    }
        }
        
        /// <summary>
        /// Returns a signed URL for a file, which allows to download the file without authorization for the specified time.
        /// </summary>
        /// <param name="fullPath">Path of the file</param>
        /// <param name="expireDate">Expiration time for link</param>
        /// <param name="responseContnetDisposition">Suggested name for the file when user saving it</param>
        /// <result>Signed URL to the file</result>
        public override string GetSignedUrl(string fullPath, System.DateTime expireDate, string responseContnetDisposition = null) {
            // The scheme follows UseSSL, and the expiry is converted to UTC before signing. The
            // optional disposition is passed through as the suggested download name.
            return S3FileCommand.GetSignedUrl((S3Server)(this.GetServer()), this.Bucket, fullPath, null, (this.UseSSL ? TorbeRo.Client.IO.UrlType.Secure : TorbeRo.Client.IO.UrlType.Regular), expireDate.ToUniversalTime(), null, responseContnetDisposition);
        }
        
        /// <summary>
        /// Valid only when key, decrypted secret and service point are all non-empty; a new
        /// S3CompatibleConnection fails here until ServicePoint is set.
        /// </summary>
        public override bool IsCloudAccountValid() {
            if(string.IsNullOrEmpty(this.Key)) {
                return false;
            }
            if(string.IsNullOrEmpty(this.SecretKey)) {
                return false;
            }
            if(string.IsNullOrEmpty(this.ServicePoint)) {
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// The target must be an S3CommonConnection. The secret goes through SecretKey, so it is
        /// decrypted here and encrypted again on the target. Shared fields are then copied by the
        /// base.
        /// </summary>
        public override void CopyTo(TorbeRo.Backup.Engine.Cloud.Connection.BaseConnection con) {
            ((S3CommonConnection)(con)).Key = this.Key;
            ((S3CommonConnection)(con)).SecretKey = this.SecretKey;
            ((S3CommonConnection)(con)).ServicePoint = this.ServicePoint;
            base.CopyTo(con);
        }
        
        /// <summary>
        /// All three fields use an ordinal, case-sensitive compare, and the secret is compared in
        /// decrypted form. Only then is the base comparison consulted.
        /// </summary>
        public override bool IsEqual(TorbeRo.Backup.Engine.Cloud.Connection.BaseConnection con) {
            if(!(con is S3CommonConnection)) {
                return false;
            }
            S3CommonConnection scon = ((S3CommonConnection)(con));
            if(string.CompareOrdinal(scon.Key, this.Key) != 0) {
                return false;
            }
            if(string.CompareOrdinal(scon.SecretKey, this.SecretKey) != 0) {
                return false;
            }
            if(string.CompareOrdinal(scon.ServicePoint, this.ServicePoint) != 0) {
                return false;
            }
            return base.IsEqual(con);
        }
        
        public override TorbeRo.Client.Options.Settings GetSettings() {
            // Reuses the cache only while key, encrypted secret, SSL flag and service point all
            // match. Changing any one of them gives a new settings object on the next call.
            if((((((null == this.m_settings) 
                        || (this.m_settings.AWSKey != this.Key)) 
                        || (this.m_settings.AWSSecretEncrypted != this.SecretKeyEncrypted)) 
                        || (this.m_settings.UseSSL != this.UseSSL)) 
                        || (this.m_settings.ServicePoint != this.ServicePoint))) {
                // Builds a new object instead of editing the cached one, so settings handed out
                // earlier keep their old values.
                this.m_settings = this.GetSettingsIntance();
                this.m_settings.AWSKey = this.Key;
                this.m_settings.AWSSecretEncrypted = this.SecretKeyEncrypted;
                this.m_settings.UseSSL = this.UseSSL;
                this.m_settings.ServicePoint = this.ServicePoint;
            }
            return this.m_settings;
        }
}
/// <summary>
/// The generic S3-compatible connection, which has no preset endpoint.
/// </summary>
[System.SerializableAttribute()]
[System.Reflection.ObfuscationAttribute(Exclude=true)]
public class S3CompatibleConnection : S3CommonConnection {
    /// <inheritdoc/>
         public S3CompatibleConnection(){
             // Starts with an empty service point, which IsCloudAccountValid treats as invalid
             // until the user enters one.
             this.ServicePoint = "";
         }
     
             /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public override string CloudType {
            get {
                return "S3Compatible";
            }
        }
        
        public override BaseConnection CreateInstance() {
            return new S3CompatibleConnection();
        }

        protected override TorbeRo.Client.Options.S3SettingsBase GetSettingsIntance() {
            return new TorbeRo.Client.Options.S3CompatibleSettings();
        }
}
/// <summary>
/// Preset for one hosted S3-style service, using its own settings type.
/// </summary>
[System.SerializableAttribute()]
[System.Reflection.ObfuscationAttribute(Exclude=true)]
public class ThinkOnConnection : S3CommonConnection {
        public ThinkOnConnection() {
            // Presets the service point to that service's fixed host; it can still be overwritten.
            this.ServicePoint = "objc01.thinkon.com";
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public override string CloudType {
            get {
                return "ThinkOn";
            }
        }

        public override TorbeRo.Backup.Engine.Cloud.Connection.BaseConnection CreateInstance() {
            return new ThinkOnConnection();
        }

        protected override TorbeRo.Client.Options.S3SettingsBase GetSettingsIntance() {
            return new TorbeRo.Client.Options.ThinkOnSettings();
        }
}
/// <summary>
/// Another preset S3-style service, built the same way with its own host and settings type.
/// </summary>
[System.SerializableAttribute()]
[System.Reflection.ObfuscationAttribute(Exclude=true)]
public class HavenCoConnection : S3CommonConnection {
        public HavenCoConnection() {
            this.ServicePoint = "hss.iad1.havenco.com";
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public override string CloudType {
            get {
                return "HavenCo";
            }
        }

        public override TorbeRo.Backup.Engine.Cloud.Connection.BaseConnection CreateInstance() {
            return new HavenCoConnection();
        }

        protected override TorbeRo.Client.Options.S3SettingsBase GetSettingsIntance() {
            return new TorbeRo.Client.Options.HavenCoSettings();
        }
}
/// <summary>
/// Azure storage connection keyed by account name and shared key; the bucket serves as the
/// container name.
/// </summary>
[System.SerializableAttribute()]
[System.Reflection.ObfuscationAttribute(Exclude=true)]
public class AzureConnection : BaseContainerConnection {
           /// <remarks/>
        public string AccountName {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string SharedKey {
            get {
                // A throwaway AzureSettings does the decryption on read and the encryption on
                // write, so only SharedKeyEncrypted is ever stored here.
                return new TorbeRo.Client.Options.AzureSettings {SharedKeyEncrypted = this.SharedKeyEncrypted}.SharedKey;
            }
            set {
                TorbeRo.Client.Options.AzureSettings settings = new TorbeRo.Client.Options.AzureSettings();
                settings.SharedKey = value;
                this.SharedKeyEncrypted = settings.SharedKeyEncrypted;
            }
        }

        /// <remarks/>
        public string SharedKeyEncrypted {
            get;
            set;
        }

        /// <summary>
        /// Unlike the S3 connections, this builds a new settings object on every call, always with
        /// the development-storage account turned off.
        /// </summary>
        public override TorbeRo.Client.Options.Settings GetSettings() {
            return new TorbeRo.Client.Options.AzureSettings {
                        Account = this.AccountName,
                        SharedKey = this.SharedKey,
                        IsDevStoreAccount = false,
                        UseSSL = this.UseSSL};
        }
        
        /// <summary>
        /// Valid only when both the decrypted shared key and the account name are non-empty.
        /// </summary>
        public override bool IsCloudAccountValid() {
            if(string.IsNullOrEmpty(this.SharedKey)) {
                return false;
            }
            if(string.IsNullOrEmpty(this.AccountName)) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Creates a low level cloud browsing instance
        /// </summary>
        /// <returns></returns>
        public override CloudClient CreateCloudInstance() {
            return new AzureCloudClient(this.GetSettings());
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public override string AccountID {
            get {
                return this.AccountName;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public override string CloudType {
            get {
                return "Azure";
            }
        }

        /// <remarks/>
        public override bool IsSupportBackupEmptyFolders {
            // Empty folders cannot be backed up here, while signed URLs, MD5 checks and
            // zero-length files are supported.
            get {
                return false;
            }
        }
        
        /// <remarks/>
        public override bool IsSupportSignedUrl {
            get {
                return true;
            }
        }
        
        /// <remarks/>
        public override bool IsSupportMD5 {
            get {
                return true;
            }
        }
        
        /// <remarks/>
        public override bool IsSupportBackupZeroLengthFiles {
            get {
                return true;
            }
        }

        /// <summary>
        /// Returns cloud folder
        /// </summary>
        /// <param name="path">Path</param>
        /// <returns>Result</returns>
        internal override FolderNode GetFolder(string path) {
            CloudFolder cmd = this.GetServer().GetFolder(path, true);
            // Wraps the folder, which the server creates when missing, in a node with an empty
            // name and no parent.
            return new CloudFolderNode(this, cmd, string.Empty, null);
        }

        /// <summary>
        /// Creates instance.
        /// </summary>
        /// <returns>Result</returns>
        public override TorbeRo.Backup.Engine.Cloud.Connection.BaseConnection CreateInstance() {
            return new AzureConnection();
        }
        
        /// <summary>
        /// Copy fields to con instance
        /// </summary>
        /// <param name="con">Result</param>
        public override void CopyTo(TorbeRo.Backup.Engine.Cloud.Connection.BaseConnection con) {
            ((AzureConnection)(con)).AccountName = this.AccountName;
            ((AzureConnection)(con)).SharedKeyEncrypted = this.SharedKeyEncrypted;
            // The encrypted key is copied as stored, without going through decryption.
            base.CopyTo(con);
        }
        
        /// <summary>
        /// Check equal of <see cref="TorbeRo.Backup.Engine.Cloud.Connection.BaseConnection"/>
        /// </summary>
        /// <param name="con">Parameter</param>
        /// <returns>Result</returns>
        public override bool IsEqual(TorbeRo.Backup.Engine.Cloud.Connection.BaseConnection con) {
            // Returns false for a non-Azure connection or when the account name or shared key
            // differ; otherwise the base comparison decides.
            AzureConnection c = (con as AzureConnection);
            if(c == null) {
                return false;
            }
            if(string.Compare(c.AccountName, this.AccountName, true) != 0) {
                return false;
            }
            if(string.Compare(c.SharedKey, this.SharedKey, true) != 0) {
                return false;
            }
            return base.IsEqual(con);
        }

        /// <summary>
        /// Creates a container
        /// </summary>
        /// <param name="containerName">Container name</param>
        public void CreateContainer(string containerName, ContainerAccess accessType) {
            // Maps the access choice onto the container's public access level: Container gives
            // Container, Blob gives Blob, and Off keeps the container Private.
            TorbeRo.AzureClient.Security.ContainerPublicAccessType publicAccessType;
            switch(accessType) {
                case ContainerAccess.Container:
                    publicAccessType = TorbeRo.AzureClient.Security.ContainerPublicAccessType.Container;
                    break;
                case ContainerAccess.Blob:
                    publicAccessType = TorbeRo.AzureClient.Security.ContainerPublicAccessType.Blob;
                    break;
                default:
                    publicAccessType = TorbeRo.AzureClient.Security.ContainerPublicAccessType.Private;
                    break;
            }
    // A container is created only when the root folder is an AzureFolder; for any other folder
    // type the call does nothing.
    CloudFolder server = this.GetServer().GetRootFolder();
    if (server is AzureFolder) {
 ((AzureFolder)(server)).CreateContainer(containerName, publicAccessType, null);
    }
        }

        protected override CommandFactory GetCommandFactory() {
            // Shares one factory instance across all Azure connections.
            return AzureCommandFactory.GetInstance();
        }

        /// <summary>
        /// Targets a folder named after the operation's history directory inside the connection's
        /// bucket. Zip command arguments are returned for the directory's local path.
        /// </summary>
        public override CommandEventArgs GetUploadFolderCommandEventArgs(BackupFolder2 operation) {
            TorbeRo.Client.Options.Settings settings = ((BackupItem2)operation).Connection.GetSettings();
            AzureFolder client = new AzureFolder(settings, ((BackupItem2)operation).Connection.Bucket, operation.HistoryDirectory.Name);
            return new CommandEventArgs(null, TorbeRo.Client.Command.CommandType.Zip, client, null, operation.HistoryDirectory.Path);
        }

        public override CloudFolder GetCloudDestinationFolder(BackupFile2 source) {
            // Despite the variable name, this is the folder name from the resolved cloud path; the
            // bucket itself comes from the connection.
            string bucket = source.ResolveCloudPath.Name;
            TorbeRo.Client.Options.Settings settings = ((BackupItem2)source).Connection.GetSettings();
            AzureFolder client = new AzureFolder(settings, ((BackupItem2)source).Connection.Bucket, bucket);
            return client;
        }

        /// <summary>
        /// Returns a signed URL for a file, which allows to download the file without authorization for the specified time.
        /// </summary>
        /// <param name="fullPath">Path of the file</param>
        /// <param name="expireDate">Expiration time for link</param>
        /// <param name="responseContnetDisposition">Suggested name for the file when user saving it</param>
        /// <result>Signed URL to the file</result>
        public override string GetSignedUrl(string fullPath, System.DateTime expireDate, string responseContnetDisposition = null) {
            // Signs with freshly built settings; unlike the S3 version, no content-disposition is
            // passed on.
            return AzureFileCommand.GetSignedUrl(this.GetSettings(), this.Bucket, fullPath, null, (this.UseSSL ? TorbeRo.Client.IO.UrlType.Secure : TorbeRo.Client.IO.UrlType.Regular), expireDate.ToUniversalTime());
        }
}
}

#pragma warning restore 1591
