using System;
using System.Collections.Generic;
using System.Drawing;
using TorbeRo.Backup.Console.Controls;
using TorbeRo.Backup.Console.Controls.Options;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Base;

namespace TorbeRo.Backup.Console
{
    /// <summary>
    /// One entry per storage provider, keyed by its connection type: the provider's cloud type,
    /// captions, icons, options page and settings tab. The storage account dialog, the account
    /// editor, the storage choice of the wizards and the plan/overview rows read it.
    /// The table order is the tab order of the older hard-coded storage account dialog
    /// (Dialogs/StorageAccounts.cs), which also gave the cloud types; providers it did not have
    /// come after it in the order Dialogs/Account/StorageAccounts adds them.
    /// </summary>
    public static class ProviderRegistry
    {
        public class ProviderInfo
        {
            public Type ConnectionType;
            public CloudType CloudType;
            /// <summary>Resource key part: str{Key}Account, str{Key}Accounts, str{Key}StorageAccount.</summary>
            public string Key;
            /// <summary>Options page of the account editor; null where the page is not in the tree.</summary>
            public Type OptionsType;
            public bool CostEstimates = true;
            internal string SmallIconName, LargeIconName, AddIconName, CloudImageName;

            public string ServiceName { get { return Str("str" + Key, Key); } }
            /// <summary>Caption of the provider's tab in the storage account dialog.</summary>
            public string TabCaption { get { return Str("str" + Key + "Accounts", Key); } }
            /// <summary>Window title of the account editor.</summary>
            public string EditorTitle { get { return Str("str" + Key + "Account", Key); } }
            /// <summary>Caption of the editor's general tab.</summary>
            public string GeneralTabTitle { get { return Str("str" + Key + "StorageAccount", Key); } }
            public string RegisteredAccountsLabel
            {
                get { return Str("str" + Key + "RegisteredAccounts", Str("strRegistered" + Key + "Accounts", Resources.strRegisteredStorageAccounts)); }
            }
            public Image SmallIcon { get { return Img(SmallIconName); } }
            public Image LargeIcon { get { return Img(LargeIconName); } }
            public Image AddIcon { get { return Img(AddIconName); } }
            /// <summary>Cloud picture: the editor's banner and the repository dialog; the large icon where a provider has none.</summary>
            public Image CloudImage { get { return CloudImageName != null ? Img(CloudImageName) : LargeIcon; } }

            /// <summary>Settings tab type of the storage account dialog; it takes the connection Type.</summary>
            public Type SettingsTabType
            {
                get { return ConnectionType == typeof(S3Connection) && !TorbeRo.Backup.Product.Resources.OnlyS3AndAzure ? typeof(S3SettingsTab) : typeof(SettingsTab); }
            }
        }

        static List<ProviderInfo> s_list;
        static Dictionary<Type, ProviderInfo> s_byType;

        static void Add(Type connection, CloudType cloudType, string key, Type options, string small, string large, string add, string cloud)
        {
            s_list.Add(new ProviderInfo { ConnectionType = connection, CloudType = cloudType, Key = key, OptionsType = options,
                SmallIconName = small, LargeIconName = large, AddIconName = add, CloudImageName = cloud });
        }

        static List<ProviderInfo> List()
        {
            if (s_list != null)
                return s_list;
            s_list = new List<ProviderInfo>();
            bool origon = TorbeRo.Backup.Product.Resources.OnlyS3AndAzure;
            Add(typeof(S3Connection), CloudType.AMAZON_S3, "S3", typeof(S3Options), "amazon16", "amazon32", "amazon_add32", "S3_Cloud");
            Add(typeof(AzureConnection), CloudType.AZURE, origon ? "Origon" : "Azure", null, origon ? "origon_16" : "azure16", origon ? "origon_32" : "azure_32", origon ? "origon_add_32" : "azure_add", "Azure_Cloud");
            Add(typeof(FileSystemConnection), CloudType.FILE_SYSTEM, "FileSystem", typeof(FileSystemOptions), "disk16", "disk_32", "disk_net_add", "disk_cloud");
            s_list[s_list.Count - 1].CostEstimates = false;
            Add(typeof(GoogleConnection), CloudType.GOOGLE, "Google", typeof(GoogleOptions), "google_16", "google_32", "google_add_32", "Google_Cloud");
            Add(typeof(ScalityConnection), CloudType.SCALITY, "Scality", typeof(ScalityOptions), "scal16", "scality32", "scality32_add", null);
            Add(typeof(DunkelConnection), CloudType.DUNKEL_CLOUD, "Dunkel", typeof(DunkelOptions), "dunkel16", "dunkel32", "dunkel_add", "Dunkel_Cloud");
            Add(typeof(TiscaliConnection), CloudType.TISCALI, "Tiscali", typeof(TiscaliOptions), "tiscali_16", "tiscali_32", "tiscali_32_add", null);
            Add(typeof(HostEuropeConnection), CloudType.HOST_EUROPE, "HostEurope", typeof(HostEuropeOptions), "hostEurope_16", "hostEurope_32", "hostEurope_add_32", null);
            Add(typeof(DreamObjectsConnection), CloudType.DREAM_OBJECTS, "DreamObjects", null, "dreamhos16", "dreamhost32", "dreamhost_add", null);
            Add(typeof(SeewebConnection), CloudType.SEEWEB, "Seeweb", typeof(SeewebOptions), "seeweb16", "seeweb32", "seeweb32_add", "Seeweb_Cloud");
            Add(typeof(ConnectriaConnection), CloudType.CONNECTRIA, "Connectria", null, "connectria16", "connectria32", "connectria32_add", "Connectria_Cloud");
            Add(typeof(HaylixConnection), CloudType.HAYLIX, "Haylix", null, "haylix16", "haylix32", "haylix32_add", "Haylix_Cloud");
            Add(typeof(GreenQloudConnection), CloudType.GREENQLOUD, "GreenQloud", null, "green16", "green32", "green_add", null);
            Add(typeof(WalrusConnection), CloudType.EUCALYPTUS_WALRUS, "Walrus", typeof(WalrusOptions), "euq16", "euq32", "euq_add", "Walrus_Cloud");
            Add(typeof(GlacierConnection), CloudType.GLACIER, "Glacier", null, "ice_16", "ice_32", "ice_32_add", null);
            Add(typeof(CloudianConnection), CloudType.CLOUDIAN, "Cloudian", typeof(CloudianOptions), "cloudian16", "cloudian32", "cloudian_add", null);
            Add(typeof(ConstantConnection), CloudType.CONSTANT, "Constant", null, "CONSTANT16", "CONSTANT32", "CONSTANT_add", null);
            Add(typeof(ArubaCloudConnection), CloudType.CLOUDIT, "CloudIt", typeof(CloudItOptions), "aruba16", "aruba32", "aruba_add", null);
            Add(typeof(MezeoConnection), CloudType.MEZEO, "Mezeo", typeof(MezeoOptions), "meseo_folder_16", "meseo_32", "meseo_32_add", null);
            Add(typeof(OpenStackConnection), CloudType.OPEN_STACK, "OpenStack", typeof(OpenStackOptions), "stack16", "stack32", "stack32_add", "OpenStack_Cloud");
            Add(typeof(RackspaceConnection), CloudType.Rackspace, "Rackspace", null, "rack16", "rack32", "rack32_add", "Rackspace_Cloud");
            Add(typeof(ClodoConnection), CloudType.Clodo, "Clodo", null, "clodo16", "clodo32", "clodo32_add", "Clodo_Cloud");
            Add(typeof(HPCloudConnection), CloudType.HP_Cloud, "HPCloud", null, "hp16", "hpcloud32", "hpcloud32_add", "HP_Cloud");
            // The engine's TordaFen connection (EngineSettings.GetMBSConnection); SelectStorageItem treats it apart.
            Add(typeof(SGConnection), CloudType.TordaFen, "SG", typeof(CBSGOptions), "tordafen_icon16", "tordafen_icon32", "tordafen_add", null);
            // CloudType names no value for the kinds below; they take unnamed numbers in this order.
            Add(typeof(EasyStorageConnection), (CloudType)13, "EasyStorage", typeof(EasyStorageOptions), "easyStorage16", "easyStorage32", "easyStorage_add", null);
            Add(typeof(FTPConnection), (CloudType)34, "FTP", typeof(FTPOptions), "ftp_16", "ftp32", "ftp_add32", null);
            Add(typeof(SFTPConnection), (CloudType)35, "SFTP", typeof(SFTPOptions), "sftp16", "sftp32", "sftp_add32", null);
            Add(typeof(S3CompatibleConnection), (CloudType)36, "S3Compatible", null, "s3compatible16", "s3compatible32", "s3compatible_add32", null);
            Add(typeof(HavenCoConnection), (CloudType)37, "HavenCo", null, "havenco16", "havenco32", "havenco_add", "HavenCo_Cloud");
            Add(typeof(SoftLayerConnection), (CloudType)38, "SoftLayer", typeof(SoftLayerOptions), "SoftLayer16", "SoftLayer32", "SoftLayer32_add", "SoftLayer_Cloud");
            Add(typeof(ThinkOnConnection), (CloudType)39, "ThinkOn", typeof(ThinkOnOptions), "think_on16", "think_on32", "thinkon_add32", "ThinkOn_cloud");
            Add(typeof(CloudWattConnection), (CloudType)40, "CloudWatt", null, "cloudwatt_16", "cloudwatt_32", "cloudwatt_add32", "cloudwatt_cloud");
            return s_list;
        }

        public static Dictionary<Type, ProviderInfo> ProvidersByType()
        {
            if (s_byType == null)
            {
                var byType = new Dictionary<Type, ProviderInfo>();
                foreach (ProviderInfo info in List())
                    byType[info.ConnectionType] = info;
                s_byType = byType;
            }
            return s_byType;
        }

        /// <summary>Orders providers by their place in the table; kinds not in it come last.</summary>
        public static int CompareProviders(CloudType x, CloudType y)
        {
            return Order(x).CompareTo(Order(y));
        }

        static int Order(CloudType cloudType)
        {
            List<ProviderInfo> list = List();
            for (int i = 0; i < list.Count; i++)
                if (list[i].CloudType == cloudType)
                    return i;
            return int.MaxValue;
        }

        static ProviderInfo Find(Type connectionType)
        {
            ProviderInfo info;
            return connectionType != null && ProvidersByType().TryGetValue(connectionType, out info) ? info : null;
        }

        static int IndexOf(Type connectionType)
        {
            return List().IndexOf(Find(connectionType));
        }

        public static Image GetLargeIcon(Type connectionType)
        {
            ProviderInfo info = Find(connectionType);
            return info != null ? info.LargeIcon : null;
        }

        public static Image GetLargeIcon(BaseConnection connection)
        {
            return connection != null ? GetLargeIcon(connection.GetType()) : null;
        }

        public static Image GetCloudImage(BaseConnection connection)
        {
            ProviderInfo info = connection != null ? Find(connection.GetType()) : null;
            return info != null ? info.CloudImage : null;
        }

        public static string GetStorageLabel(BaseConnection connection)
        {
            ProviderInfo info = connection != null ? Find(connection.GetType()) : null;
            return info != null ? info.ServiceName : string.Empty;
        }

        public static string GetRegisteredAccountsLabel(Type connectionType)
        {
            ProviderInfo info = Find(connectionType);
            return info != null ? info.RegisteredAccountsLabel : Resources.strRegisteredStorageAccounts;
        }

        /// <summary>Small icons in table order; GetSmallIconIndex points into this list.</summary>
        public static Image[] GetSmallIcons()
        {
            return List().ConvertAll(i => i.SmallIcon).ToArray();
        }

        public static int GetSmallIconIndex(BaseConnection connection)
        {
            return IndexOf(connection.GetType());
        }

        /// <summary>
        /// One image list for the settings tab: the large icons in table order, then the add icons;
        /// GetLargeIconIndex and GetAddIconIndex point into it.
        /// </summary>
        public static Image[] GetAddIcons()
        {
            List<Image> images = List().ConvertAll(i => i.LargeIcon);
            images.AddRange(List().ConvertAll(i => i.AddIcon));
            return images.ToArray();
        }

        public static int GetLargeIconIndex(Type connectionType)
        {
            return IndexOf(connectionType);
        }

        public static int GetAddIconIndex(Type connectionType)
        {
            int index = IndexOf(connectionType);
            return index < 0 ? -1 : List().Count + index;
        }

        static string Str(string name, string fallback)
        {
            return Resources.ResourceManager.GetString(name, Resources.Culture) ?? fallback;
        }

        /// <summary>A provider picture missing from the resources is an empty 1x1 bitmap, so image lists keep their indexes.</summary>
        static Image Img(string name)
        {
            return (name != null ? Resources.ResourceManager.GetObject(name, Resources.Culture) as Image : null) ?? new Bitmap(1, 1);
        }
    }
}
