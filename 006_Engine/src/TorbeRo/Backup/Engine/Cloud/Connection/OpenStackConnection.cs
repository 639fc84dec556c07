/*
 * Connects to OpenStack object storage with either Swauth or KeyStone authentication, using a
 * tenant name or a tenant ID. GetSettings caches OpenStackSettings filled by InitOpenStackSettings
 * and rebuilds them when a credential, authentication or tenant field changes. Under KeyStone,
 * GetServer fills a missing Region from the bucket's regions on first use. GetKeyStonePath then
 * puts the region and the settings' separator in front of root paths and labels. Subclasses call
 * InitOpenStackSettings to fill their own settings types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using TorbeRo.Base.StreamImpl;
using TorbeRo.Client;
using TorbeRo.Client.Options;
using TorbeRo.Client.OpenStack;
using TorbeRo.Client.S3;
using TorbeRo.Backup.Product;
using TorbeRo.Client.Command;

namespace TorbeRo.Backup.Engine.Cloud.Connection
{
    [Serializable]
    [System.Reflection.Obfuscation]
    public class OpenStackConnection : BaseContainerConnection, IRegionalEndpoint
    {
        /// <summary>
        /// Reused until the comparison in GetSettings finds a difference.
        /// </summary>
        private OpenStackSettings m_settings;

        public string AuthEndpoint { get; set; }

        public string UserName { get; set; }

        /// <summary>
        /// The conversion between plain and encrypted forms is done by a temporary
        /// OpenStackSettings; only ApiKeyEncrypted is kept on the connection.
        /// </summary>
        [XmlIgnore]
        public string ApiKey
        {
            get
            {
                OpenStackSettings settings = new OpenStackSettings {ApiKeyEncrypted = ApiKeyEncrypted};
                return settings.ApiKey;
            }
            set
            {
                OpenStackSettings settings = new OpenStackSettings();
                settings.ApiKey = value;
                ApiKeyEncrypted = settings.ApiKeyEncrypted;
            }
        }

        /// <summary>
        /// Serialized under the element "ApiKey", so the XML holds only the encrypted value.
        /// </summary>
        [XmlElement("ApiKey")] 
        public string ApiKeyEncrypted { get; set; }

        public OpenStackAuthType AuthType { get; set; }

        public string Tenant { get; set; }

        public string Region { get; set; }
        
        /// <summary>
        /// True for both KeyStone variants and false for Swauth.
        /// </summary>
        public bool IsKeyStone
        {
            get
            {
                return AuthType == OpenStackAuthType.KeyStoneTenantName || AuthType == OpenStackAuthType.KeyStoneTenantID;
            }
        }

        public bool UseInternalUrl { get; set; }

        public override Settings GetSettings()
        {
            // The authentication type is checked as an integer: Swauth is expected as 0 and every
            // KeyStone type as 1. Region is not compared, so a change of region alone keeps the
            // cache.
            if (
                m_settings == null ||
                String.CompareOrdinal(m_settings.UserName, UserName) != 0 ||
                String.CompareOrdinal(m_settings.AuthEndpoint, AuthEndpoint) != 0 ||
                String.CompareOrdinal(m_settings.ApiKey, ApiKey) != 0 ||                
                (int) m_settings.AuthType != (AuthType == OpenStackAuthType.Swauth ? 0 : 1) ||
                m_settings.TenantType != TenantType ||
                String.CompareOrdinal(m_settings.Tenant, Tenant) != 0 ||
                m_settings.UseInternalUrls != UseInternalUrl
                )
            {
                m_settings = new OpenStackSettings();
                InitOpenStackSettings(m_settings);
            }
            return m_settings;
        }

        public override CloudClient GetServer()
        {
            // The region is looked up only when it is missing, under KeyStone, and with a bucket
            // set. The first region reported for the container is used. If none is found, the
            // error is logged and Region stays null, so the lookup runs again on the next call.
            CloudClient server = base.GetServer();
            if (Region == null)
            {
                if (AuthType == OpenStackAuthType.KeyStoneTenantID || AuthType == OpenStackAuthType.KeyStoneTenantName)
                {
                    if (!String.IsNullOrEmpty(Bucket))
                    {
                        string[] regions = ((StorageClient)server).GetContainerRegions(Bucket, null, false);
                        if (regions.Length > 0)
                            Region = regions[0];
                        else
                            Log2.ErrorFormat5("Region is not found for container {0}", Bucket);
                    }
                }
            }
            return server;
        }

        /// <summary>
        /// Tenant name is also returned for Swauth, where InitOpenStackSettings does not use it.
        /// </summary>
        [XmlIgnore]
        private OpenStackSettings.TenantTypes TenantType
        {
            get
            {
                if (AuthType == OpenStackAuthType.KeyStoneTenantID)
                    return OpenStackSettings.TenantTypes.TenantID;
                if (AuthType == OpenStackAuthType.KeyStoneTenantName)
                    return OpenStackSettings.TenantTypes.TenantName;
                return OpenStackSettings.TenantTypes.TenantName;
            }
        }

        protected void InitOpenStackSettings(OpenStackSettings settings)
        {
            settings.UserName = UserName;
            settings.AuthEndpoint = AuthEndpoint;
            settings.ApiKey = ApiKey;
            // KeyStone carries the tenant type, the tenant and the internal-URL choice, then
            // returns. Swauth leaves the tenant unset and always turns internal URLs off.
            if (AuthType == OpenStackAuthType.KeyStoneTenantID || AuthType == OpenStackAuthType.KeyStoneTenantName)
            {
                settings.AuthType = OpenStackSettings.AuthTypes.KeyStone;
                settings.TenantType = TenantType;
                settings.Tenant = Tenant;
                settings.UseInternalUrls = UseInternalUrl;
                return;
            }
            settings.AuthType = OpenStackSettings.AuthTypes.Swauth;
            settings.UseInternalUrls = false;
        }

        /// <summary>
        /// Tenant and Region are not required here.
        /// </summary>
        public override bool IsCloudAccountValid()
        {
            if (String.IsNullOrEmpty(UserName))
                return false;
            if (String.IsNullOrEmpty(ApiKey))
                return false;
            if (String.IsNullOrEmpty(AuthEndpoint))
                return false;
            return true;
        }

        public override CloudClient CreateCloudInstance()
        {
            return new StorageClient((OpenStackSettings)GetSettings());
        }

        [XmlIgnore]
        public override string AccountID
        {
            // The account is identified by the user name alone, so the bucket and prefix tell
            // apart connections of one user.
            get { return UserName; }
        }

        [XmlIgnore]
        public override string CloudType
        {
            get
            {
                return "OpenStack";
            }
        }

        internal override FolderNode GetFolder(string path)
        {
            var fullPath = GetServer().GetFullPath(path, true);
            return new CloudFolderNode(this, fullPath, string.Empty, null);
        }

        public override BaseConnection CreateInstance()
        {
            return new OpenStackConnection();
        }

        protected override CommandFactory GetCommandFactory()
        {
            return OpenStackCommandFactory.Create();
        }

        public string GetKeyStonePath(string path)
        {
            // Region, separator and path are joined. A null Region formats as empty, which leaves
            // the separator in front of the path.
            return String.Format("{0}{1}{2}", Region, ((OpenStackSettings)GetSettings()).RegionSeparator, path);
        }

        public override string GetRootFolderPath(bool encrypted = false)
        {
            // The path is the bucket followed by the prefix, with the region in front only under
            // KeyStone.
            string path = String.Format("{0}/{1}", Bucket, GetBackupPrefix(encrypted));
            if (IsKeyStone)
            {
                path = GetKeyStonePath(path);
            }
            return path;
        }

        /// <summary>
        /// Region is copied as well, so the copy does not repeat the lookup in GetServer.
        /// </summary>
        public override void CopyTo(BaseConnection con)
        {
            ((OpenStackConnection) con).UserName = UserName;
            ((OpenStackConnection) con).ApiKey = ApiKey;
            ((OpenStackConnection) con).AuthEndpoint = AuthEndpoint;
            ((OpenStackConnection) con).AuthType = AuthType;
            ((OpenStackConnection) con).Tenant = Tenant;
            ((OpenStackConnection) con).Region = Region;
            ((OpenStackConnection) con).UseInternalUrl = UseInternalUrl;
            base.CopyTo(con);
        }

        /// <summary>
        /// The endpoint is compared ignoring case and the other strings ordinally. Because Region
        /// is compared, a connection compared before and after GetServer fills Region is unequal.
        /// </summary>
        public override bool IsEqual(BaseConnection con)
        {
            OpenStackConnection osc = con as OpenStackConnection;
            if (osc == null)
                return false;
            if (String.CompareOrdinal(osc.UserName, UserName) != 0)
                return false;
            if (String.CompareOrdinal(osc.ApiKey, ApiKey) != 0)
                return false;
            if (String.Compare(osc.AuthEndpoint,AuthEndpoint, StringComparison.OrdinalIgnoreCase) != 0)
                return false;
            if (osc.AuthType != AuthType)
                return false;
            // The tenant matters only under KeyStone authentication.
            if (osc.AuthType == OpenStackAuthType.KeyStoneTenantID || osc.AuthType == OpenStackAuthType.KeyStoneTenantName)
                if (String.CompareOrdinal(osc.Tenant, Tenant) != 0)
                    return false;
            if (String.CompareOrdinal(osc.Region, Region) != 0)
                return false;
            return base.IsEqual(con);
        }

        /// <summary>
        /// Creates a container; region names the region it is created in (null where the account
        /// has no regions).
        /// </summary>
        public void CreateContainer(string name, string region)
        {
            // For example, with region "R1" the name becomes "R1", the separator, then the name. A
            // null or empty region leaves the name as it is.
            StorageClient os = (StorageClient)GetServer();
            string prefix = String.IsNullOrEmpty(region) ? String.Empty : region + os.OpenStackSettings.RegionSeparator;
            os.GetRootFolder().CreateFolder(prefix + name);
        }

        public IEnumerable<Tuple<string, string>> GetAvailableRegions()
        {
            // Pairs each region name with its URL. Select is deferred, so GetUrl runs while the
            // caller enumerates. Swauth gives an empty sequence.
            if (IsKeyStone)
            {
                StorageClient os = (StorageClient)GetServer();
                return os.GetRegions(null).Select(region => new Tuple<string, string>(region, os.GetUrl(region)));
            }
            return new Tuple<string, string>[0];
        }
        
        public override CloudFolder GetCloudDestinationFolder(BackupFile2 source)
        {
            var relativePath = source.ResolveCloudPath.Name;
            // The destination is built directly from Region and Bucket, with the file's cloud name
            // as a relative path, rather than through a path lookup.
            return new ContainerRootFolder((StorageClient)GetServer(), null, Region, Bucket, relativePath);
        }

        public override CommandEventArgs GetUploadFolderCommandEventArgs(BackupFolder2 operation)
        {
            ContainerRootFolder folder = new ContainerRootFolder((StorageClient)GetServer(), null, Region, Bucket, operation.HistoryDirectory.Path);
            return new CommandEventArgs(null, TorbeRo.Client.Command.CommandType.UploadDirectory, folder, BackupPrefix: operation.HistoryDirectory.Name);
        }


        public override CommandEventArgs GetDownloadCommandEventArgs(RestorePathItem download)
        {
            return base.GetDownloadCommandEventArgs(download);
        }
        
        public override bool IsSupportSSL
        {
            // There is no SSL switch for this connection type.
            get { return false; }
        }
        
        public override FileRecord GetCloudPath(string historyPath, DateTime fullBackupModifiedDate, DateTime modifiedDate, bool encryptFileName, string password, byte[] iv = null)
        {            
            FileRecord cpb = base.GetCloudPath(historyPath, fullBackupModifiedDate, modifiedDate, encryptFileName, password, iv);
            // The label gets the region prefix here only for KeyStone auth.
            if (IsKeyStone)
                cpb.Label = GetKeyStonePath(cpb.Label);
            return cpb;
        }

        public override FileRecord GetCloudPath(string historyPath, DateTime modifiedDate, bool isSimple, bool encryptFileName, string password, string cloudPath, TransferDirection fileType = TransferDirection.Upload, byte[] iv = null)
        {
            // Same region prefixing as the other overload, applied to a label built from a cloud
            // path.
            FileRecord cpb = base.GetCloudPath(historyPath, modifiedDate, isSimple, encryptFileName, password, cloudPath, fileType, iv);
            if (IsKeyStone)
                cpb.Label = GetKeyStonePath(cpb.Label);
            return cpb;
        }
    }
}
