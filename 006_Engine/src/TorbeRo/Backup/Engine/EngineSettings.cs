using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Serialization;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine.Utils.Options;
using TorbeRo.Backup.Engine.Utils.Schedule;
using TorbeRo.Base;
using TorbeRo.Client.Options;
using ProductResources = TorbeRo.Backup.Product.Resources;

namespace TorbeRo.Backup.Engine
{
    /// <summary>
    /// The engine's settings: the settings folder and the file names in it, the storage accounts,
    /// proxy, bandwidth, logging and transfer options. Instance holds the settings of the current
    /// settings folder, read from FileName on first use; Save writes them back.
    /// </summary>
    [Serializable]
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public class EngineSettings
    {
        #region Static: folders, file names and product

        public const string ProjectFileExtension = "plan";
        public const string LogFileExtension = "log";
        public const string S3FolderPrefix = "TBR$";
        public const string S3EncryptedFolderPrefix = "TBRE$";
        public const string VssSqlPipedFileTag = "$VSSPIPE$";
        public const string ServiceExecutableName = "TorbeRo.Backup.BackupService.exe";
        public const string ZipLogFilename = "logs.zip";
        public const string CommonLogFileName = "engine.log";

        /// <summary>Characters that names of plans and accounts may not hold.</summary>
        public static readonly char[] InvalidCharacters = Path.GetInvalidFileNameChars();

        /// <summary>Language names of the console.</summary>
        public static class Languages
        {
            public const string English = "en";
            public const string German = "de";
            public const string French = "fr";
            public const string Spanish = "es";
            public const string Italian = "it";
            public const string Dutch = "nl";
            public const string Portugese_brasilian = "pt-BR";
            public const string Russin = "ru";
            public const string Japanese = "ja";
            public const string Korean = "ko";
            public const string ChineseSimplified = "zh-CHS";
        }

        private static readonly object s_lock = new object();
        private static string s_defaultSettingsFolder;
        private static EngineSettings s_instance;
        private static XmlSerializer s_serializer;
        private static readonly ManualResetEvent s_uiInitialized = new ManualResetEvent(false);

        public static event EventHandler AccountAdded;
        public static event EventHandler AccountChanged;
        public static event EventHandler AccountRemoved;
        /// <summary>Raised after Save() wrote the settings.</summary>
        public static event EventHandler SettingsChanged;

        /// <summary>The machine-wide application data folder.</summary>
        public static string CommonAppDataPath
        {
            get { return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData); }
        }

        /// <summary>The product's folder under the machine-wide application data folder.</summary>
        public static string CommonSettingsFolder
        {
            get { return WithSeparator(Path.Combine(CommonAppDataPath, ProductInfo.GetApplicationDataFolder())); }
        }

        /// <summary>The folder that holds the settings, plans, logs and history of this engine.
        /// It always ends with a directory separator.</summary>
        public static string DefaultSettingsFolder
        {
            get { return s_defaultSettingsFolder ?? CommonSettingsFolder; }
            set
            {
                lock (s_lock)
                {
                    string folder = string.IsNullOrEmpty(value) ? null : WithSeparator(value);
                    if (folder != s_defaultSettingsFolder)
                    {
                        s_defaultSettingsFolder = folder;
                        s_instance = null;
                    }
                }
            }
        }

        /// <summary>Goes back to the default settings folder (CommonSettingsFolder).</summary>
        public static void UpdateDefaultSettingsFolder()
        {
            DefaultSettingsFolder = null;
        }

        public static string TordaFenFolder
        {
            get { return ProductInfo.GetApplicationDataFolder(); }
        }

        public static string FileName
        {
            get { return Path.Combine(DefaultSettingsFolder, "enginesettings.xml"); }
        }

        public static string UISettings
        {
            get { return Path.Combine(DefaultSettingsFolder, "uisettings.xml"); }
        }

        public static string CurrentDatabaseFilePath
        {
            get { return Path.Combine(DefaultSettingsFolder, "history.db"); }
        }

        public static string CertificateExceptionsFileName
        {
            get { return Path.Combine(DefaultSettingsFolder, "certificates.xml"); }
        }

        public static string TaskSchedulerLogFileName
        {
            get { return Path.Combine(DefaultSettingsFolder, "scheduler." + LogFileExtension); }
        }

        /// <summary>Local storage folder of file-system accounts created by default.</summary>
        public static string LocalStorageFolder
        {
            get { return Path.Combine(DefaultSettingsFolder, "Storage"); }
        }

        public static string ProductName { get { return ProductResources.strProductName; } }
        public static string ProductAlias { get { return ProductResources.strProductName; } }
        public static string ProductID { get { return ProductInfo.GetProductGuid(); } }
        public static string ServiceName { get { return ProductInfo.GetServiceName(); } }
        public static string SupportEmail { get { return ProductResources.SupportEmail; } }
        public static string Website { get { return ProductResources.WebSite; } }
        public static string OnlineHelpUrl { get { return ProductResources.WebSite; } }
        public static string OnlineWebAccessSite { get { return ProductResources.WebSite; } }
        public static string SGAccountID { get { return ProductResources.SGAccountID; } }

        /// <summary>Amazon WorkSpaces machines carry this environment variable.</summary>
        public static bool IsAmazonWorkspace
        {
            get { return !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("WORKSPACES_ID")); }
        }

        public static string GetEngineVersion()
        {
            try
            {
                return FileVersionInfo.GetVersionInfo(typeof(EngineSettings).Assembly.Location).FileVersion
                       ?? typeof(EngineSettings).Assembly.GetName().Version.ToString();
            }
            catch (Exception)
            {
                return typeof(EngineSettings).Assembly.GetName().Version.ToString();
            }
        }

        /// <summary>Default bucket path of a new account: the computer's name.</summary>
        public static string GetDefaultBacketPath()
        {
            return Environment.MachineName;
        }

        public static string GetDefaultEMailBackupPrefix()
        {
            return Environment.MachineName;
        }

        /// <summary>Extra types of the settings file: every kind of account.</summary>
        public static Type[] Types
        {
            get
            {
                return typeof(BaseConnection).Assembly.GetTypes()
                    .Where(t => !t.IsAbstract && t.IsPublic && typeof(BaseConnection).IsAssignableFrom(t))
                    .ToArray();
            }
        }

        #endregion

        #region Static: instance, load and save

        public static EngineSettings Instance
        {
            get
            {
                lock (s_lock)
                {
                    if (s_instance == null)
                        s_instance = ReadFile();
                    return s_instance;
                }
            }
        }

        /// <summary>The configuration of the program: these settings (Instance).</summary>
        public static EngineSettings GetConfiguration()
        {
            return Instance;
        }

        private static XmlSerializer Serializer
        {
            get
            {
                if (s_serializer == null)
                    s_serializer = new XmlSerializer(typeof(EngineSettings), Types);
                return s_serializer;
            }
        }

        private static EngineSettings ReadFile()
        {
            string fileName = FileName;
            if (File.Exists(fileName))
            {
                try
                {
                    using (var stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        return (EngineSettings)Serializer.Deserialize(stream);
                    }
                }
                catch (Exception ex)
                {
                    Log2.Error2("Engine settings could not be read, defaults are used", ex);
                }
            }
            return new EngineSettings();
        }

        /// <summary>Reads the settings of the current settings folder anew.</summary>
        public static void Load()
        {
            lock (s_lock)
            {
                s_instance = ReadFile();
            }
        }

        public static void RefreshEngineSettings()
        {
            Load();
        }

        /// <summary>Writes the settings to FileName.</summary>
        public static void Save()
        {
            lock (s_lock)
            {
                var settings = Instance;
                Directory.CreateDirectory(DefaultSettingsFolder);
                string temp = FileName + ".tmp";
                using (var stream = new FileStream(temp, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    Serializer.Serialize(stream, settings);
                }
                if (File.Exists(FileName))
                    File.Delete(FileName);
                File.Move(temp, FileName);
            }
            var handler = SettingsChanged;
            if (handler != null)
                handler(null, EventArgs.Empty);
        }

        public static bool IsUIInitialized()
        {
            return s_uiInitialized.WaitOne(0);
        }

        /// <summary>Blocks until the console (or a program without one) says it may go on.</summary>
        public static void WaitForUIInitialization()
        {
            s_uiInitialized.WaitOne();
        }

        public static void UIInitWaitNoMoreRequired()
        {
            s_uiInitialized.Set();
        }

        private static string WithSeparator(string folder)
        {
            if (folder.EndsWith(Path.DirectorySeparatorChar.ToString()) || folder.EndsWith("\\"))
                return folder;
            return folder + Path.DirectorySeparatorChar;
        }

        #endregion

        #region Accounts

        private List<BaseConnection> m_accounts = new List<BaseConnection>();

        public List<BaseConnection> Accounts
        {
            get { return m_accounts; }
            set { m_accounts = value ?? new List<BaseConnection>(); }
        }

        public BaseConnection GetAccountByID(Guid id)
        {
            return Accounts.FirstOrDefault(a => a != null && a.ID == id);
        }

        public BaseConnection GetAccountByDisplayName(string displayName)
        {
            return Accounts.FirstOrDefault(a => a != null && string.Compare(a.DisplayName, displayName, StringComparison.OrdinalIgnoreCase) == 0);
        }

        public BaseConnection GetFileSystemConnection()
        {
            return Accounts.FirstOrDefault(a => a is FileSystemConnection);
        }

        /// <summary>The security-gateway account of a managed (MBS) build, or null when there is none.</summary>
        public SGConnection GetMBSConnection()
        {
            return Accounts.OfType<SGConnection>().FirstOrDefault();
        }

        /// <summary>Adds the account and saves the settings.</summary>
        public void AddBackupAccount(BaseConnection account)
        {
            Accounts.Add(account);
            Save();
            Raise(AccountAdded, account);
        }

        /// <summary>Removes the account and saves the settings.</summary>
        public void DeleteAccount(BaseConnection account)
        {
            Accounts.RemoveAll(a => a == account || (a != null && account != null && a.ID == account.ID));
            Save();
            Raise(AccountRemoved, account);
        }

        public void UpdateAccounts(BaseConnection account)
        {
            UpdateAccounts(account, false);
        }

        /// <summary>Replaces the account of the same ID (or adds it) and saves the settings.</summary>
        public void UpdateAccounts(BaseConnection account, bool skipSync)
        {
            int index = Accounts.FindIndex(a => a != null && a.ID == account.ID);
            if (index >= 0)
                Accounts[index] = account;
            else
                Accounts.Add(account);
            Save();
            Raise(index >= 0 ? AccountChanged : AccountAdded, account);
        }

        private static void Raise(EventHandler handler, object sender)
        {
            if (handler != null)
                handler(sender, EventArgs.Empty);
        }

        #endregion

        #region Network shares

        private List<NetworkCredentialsSettings> m_networkShares = new List<NetworkCredentialsSettings>();

        public List<NetworkCredentialsSettings> NetworkShares
        {
            get { return m_networkShares; }
            set { m_networkShares = value ?? new List<NetworkCredentialsSettings>(); }
        }

        /// <summary>The shares, the longest (most specific) first.</summary>
        public List<NetworkCredentialsSettings> GetSortedNetworkShares()
        {
            return NetworkShares.Where(s => s != null && !string.IsNullOrEmpty(s.Share))
                .OrderByDescending(s => s.Share.Length).ToList();
        }

        /// <summary>The share that the path lies on; null when the path is on none.</summary>
        public NetworkCredentialsSettings FindShare(string path)
        {
            if (string.IsNullOrEmpty(path))
                return null;
            foreach (var share in GetSortedNetworkShares())
            {
                if (path.StartsWith(share.Share.TrimEnd('\\'), StringComparison.OrdinalIgnoreCase))
                    return share;
            }
            return null;
        }

        /// <summary>
        /// Whether this process reaches the path: the share it lies on is connected first (with the
        /// given account when the share is not one of the settings); the folder must be there, and
        /// writable unless only read access is asked. message says why not.
        /// </summary>
        public bool CheckNetworkSharePermission(string path, string login, string password, bool onlyReadAccess, out string message)
        {
            message = null;
            try
            {
                var share = FindShare(path);
                if (share == null && !string.IsNullOrEmpty(login))
                    share = new NetworkCredentialsSettings { Share = path, Login = login, Password = password };
                if (share != null)
                    share.Connect();

                if (!Directory.Exists(path))
                {
                    message = string.Format("Path {0} is not found", path);
                    return false;
                }
                if (!onlyReadAccess)
                {
                    string probe = Path.Combine(path, Guid.NewGuid().ToString("N") + ".tmp");
                    File.WriteAllText(probe, string.Empty);
                    File.Delete(probe);
                }
                return true;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return false;
            }
        }

        /// <summary>Connects the share that the path lies on, if any.</summary>
        public void FindShareAndConnect(string path)
        {
            var share = FindShare(path);
            if (share != null)
                share.Connect();
        }

        #endregion

        #region Settings

        public EngineSettings()
        {
            EngineVersion = GetEngineVersion();
            NotificationSettings = new GlobalNotificationSettings();
            Proxer = new Proxer();
            Bandwidth = new Bandwidth();
            BandwidthSchedule = new List<BandwidthSchedule>();
            LoggingLevel = ProductFeatures.GetLoggingLevel();
            LogInMemoryEventListSize = 1000;
            Language = Languages.English;
            Priority = ProcessPriorityClass.Normal;
            RetryAttempts = 5;
            RetryInterval = 100;
            MaximumSimultaneousTransfers = 5;
            MaximumRestartCount = 3;
            ChunkSizeKB = 10 * 1024;
            CheckFileConsistency = true;
            UseParallelChunkUpload = true;
            TransferBufferSize = 64 * 1024;
            DefaultRetentionNumberOfVersions = 3;
            DefaultRetentionTime = TimeSpan.MaxValue;
            DefaultRetentionDeleteLastVersion = false;
            DefaultRetentionNumberOfHistoryRecords = int.MaxValue;
            HistoryDefaultRetentionTime = TimeSpan.MaxValue;
            MaxFileSize = long.MaxValue;
            DifferentialBackupFileLimit = 100L * 1024 * 1024 * 1024;
            UploadQueueMaximumItemsIn = 1000;
            UploadQueueItemsOnContinue = 500;
            InstantBackupInterval = TimeSpan.FromMinutes(15);
            InstantBackupNotificationInterval = TimeSpan.FromHours(24);
            EstimatedJobDuration = TimeSpan.FromHours(4);
            JobPollInterval = TimeSpan.FromMinutes(15);
            MemoryManagerMaxMemoryUsage = 256L * 1024 * 1024;
            MemoryManagerMaxDiskUsage = 10L * 1024 * 1024 * 1024;
            MemoryManagerTemporaryFolder = Path.GetTempPath();
            VMBufferSize = 1024 * 1024;
            LogRequestCountersOnExit = bool.FalseString;
            RebrandedServicesEndpoint = ProductResources.RebrandedServicesEndpoint;
            SetDefaultLoggingPath();
        }

        public string EngineVersion { get; set; }

        /// <summary>E-mail (SMTP) settings of the reports.</summary>
        public GlobalNotificationSettings NotificationSettings { get; set; }

        public Proxer Proxer { get; set; }

        /// <summary>The engine's part of the configuration: these settings.</summary>
        [XmlIgnore]
        public EngineSettings Engine
        {
            get { return this; }
        }

        /// <summary>The proxy of the engine's requests (Proxer).</summary>
        [XmlIgnore]
        public Proxer Proxy
        {
            get { return Proxer; }
        }

        public Bandwidth Bandwidth { get; set; }

        public bool UseBandwidthSchedule { get; set; }

        public List<BandwidthSchedule> BandwidthSchedule { get; set; }

        public string Language { get; set; }

        public LoggingLevel LoggingLevel { get; set; }

        public string LogFileName { get; set; }

        public int LogInMemoryEventListSize { get; set; }

        /// <summary>"True" to log the request counters when a worker or the console exits.</summary>
        public SettingSwitch LogRequestCountersOnExit { get; set; }

        [XmlIgnore]
        public ProcessPriorityClass Priority { get; set; }

        [XmlElement("Priority")]
        public int PriorityValue
        {
            get { return (int)Priority; }
            set { Priority = (ProcessPriorityClass)value; }
        }

        public bool PreventSleepMode { get; set; }

        public int RetryAttempts { get; set; }

        /// <summary>Milliseconds between two attempts; the console's options page takes 100 to 10000, in steps of 100.</summary>
        public int RetryInterval { get; set; }

        public int MaximumSimultaneousTransfers { get; set; }

        /// <summary>Transfers that really run at the same time.</summary>
        public int RealSimultaneousTransfers
        {
            get { return MaximumSimultaneousTransfers > 0 ? MaximumSimultaneousTransfers : Environment.ProcessorCount; }
        }

        public int MaximumRestartCount { get; set; }

        public long ChunkSizeKB { get; set; }

        /// <summary>ChunkSizeKB in bytes.</summary>
        public long ChunkSize
        {
            get { return ChunkSizeKB * 1024L; }
        }

        public bool ChunkTransparency { get; set; }

        public bool CheckFileConsistency { get; set; }

        public bool UseParallelChunkUpload { get; set; }

        public bool TransferBufferUseCustomSize { get; set; }

        public int TransferBufferSize { get; set; }

        public int DefaultRetentionNumberOfVersions { get; set; }

        [XmlIgnore]
        public TimeSpan DefaultRetentionTime { get; set; }

        [XmlElement("DefaultRetentionTime")]
        public long DefaultRetentionTimeTicks
        {
            get { return DefaultRetentionTime.Ticks; }
            set { DefaultRetentionTime = new TimeSpan(value); }
        }

        public bool DefaultRetentionDeleteLastVersion { get; set; }

        /// <summary>Runs kept in the history; int.MaxValue for all.</summary>
        public int DefaultRetentionNumberOfHistoryRecords { get; set; }

        [XmlIgnore]
        public TimeSpan HistoryDefaultRetentionTime { get; set; }

        [XmlElement("HistoryDefaultRetentionTime")]
        public long HistoryDefaultRetentionTimeTicks
        {
            get { return HistoryDefaultRetentionTime.Ticks; }
            set { HistoryDefaultRetentionTime = new TimeSpan(value); }
        }

        public long MaxFileSize { get; set; }

        /// <summary>Files larger than this are uploaded whole instead of as a difference.</summary>
        public long DifferentialBackupFileLimit { get; set; }

        public int UploadQueueMaximumItemsIn { get; set; }

        public int UploadQueueItemsOnContinue { get; set; }

        [XmlIgnore]
        public TimeSpan InstantBackupInterval { get; set; }

        [XmlElement("InstantBackupInterval")]
        public long InstantBackupIntervalTicks
        {
            get { return InstantBackupInterval.Ticks; }
            set { InstantBackupInterval = new TimeSpan(value); }
        }

        [XmlIgnore]
        public TimeSpan InstantBackupNotificationInterval { get; set; }

        [XmlElement("InstantBackupNotificationInterval")]
        public long InstantBackupNotificationIntervalTicks
        {
            get { return InstantBackupNotificationInterval.Ticks; }
            set { InstantBackupNotificationInterval = new TimeSpan(value); }
        }

        [XmlIgnore]
        public TimeSpan EstimatedJobDuration { get; set; }

        [XmlElement("EstimatedJobDuration")]
        public long EstimatedJobDurationTicks
        {
            get { return EstimatedJobDuration.Ticks; }
            set { EstimatedJobDuration = new TimeSpan(value); }
        }

        [XmlIgnore]
        public TimeSpan JobPollInterval { get; set; }

        [XmlElement("JobPollInterval")]
        public long JobPollIntervalTicks
        {
            get { return JobPollInterval.Ticks; }
            set { JobPollInterval = new TimeSpan(value); }
        }

        public long MemoryManagerMaxMemoryUsage { get; set; }

        public long MemoryManagerMaxDiskUsage { get; set; }

        public string MemoryManagerTemporaryFolder { get; set; }

        public int VMBufferSize { get; set; }

        /// <summary>Local folder where SQL Server writes its backup files before upload.</summary>
        public string MSSQLLocalFolder { get; set; }

        public string GetMSSQLLocalFolder(string instanceName)
        {
            string folder = string.IsNullOrEmpty(MSSQLLocalFolder) ? Path.Combine(DefaultSettingsFolder, "MSSQL") : MSSQLLocalFolder;
            return string.IsNullOrEmpty(instanceName) ? folder : Path.Combine(folder, instanceName.Replace('\\', '_'));
        }

        public bool ExchangeManualMode { get; set; }

        public string ForceExchangeVersion { get; set; }

        /// <summary>Test switches: bit 1 and bit 2.</summary>
        public int TestMode { get; set; }

        public string RebrandedServicesEndpoint { get; set; }

        /// <summary>The log file in the settings folder, unless one is set.</summary>
        public void SetDefaultLoggingPath()
        {
            if (string.IsNullOrEmpty(LogFileName))
                LogFileName = Path.Combine(DefaultSettingsFolder, ProductInfo.GetLogFileName());
        }

        /// <summary>
        /// Makes every HTTPS connection of the process check the server's certificate through
        /// SslCertificateInvalidSingleton: an invalid one goes to its subscriber, and is refused
        /// when there is none.
        /// </summary>
        public void SslCertificateSubscribe()
        {
            SslCertificateInvalidSingleton.getInstance().Install();
        }

        /// <summary>Applies the bandwidth limit of the schedule window in force.</summary>
        public void EnableBandwidthWatcher()
        {
            Bandwidth current = Bandwidth;
            if (UseBandwidthSchedule && BandwidthSchedule != null)
            {
                DateTime now = DateTime.Now;
                foreach (var window in BandwidthSchedule)
                {
                    if (window != null && window.IsAppliedForDate(now))
                    {
                        current = window.Bandwidth;
                        break;
                    }
                }
            }
            CurrentBandwidth = current;
        }

        /// <summary>The bandwidth limits that EnableBandwidthWatcher found in force.</summary>
        [XmlIgnore]
        public Bandwidth CurrentBandwidth { get; private set; }

        #endregion
    }

    /// <summary>
    /// An on/off setting kept as its text ("True" or "False") in the settings file: compared with
    /// a string it is that text, compared with a bool it is on when the text is "True".
    /// </summary>
    public struct SettingSwitch
    {
        [XmlText]
        public string Value;

        public static implicit operator SettingSwitch(string value)
        {
            return new SettingSwitch { Value = value };
        }

        public static implicit operator string(SettingSwitch setting)
        {
            return setting.Value;
        }

        public static implicit operator bool(SettingSwitch setting)
        {
            return string.Equals(setting.Value, bool.TrueString, StringComparison.OrdinalIgnoreCase);
        }
    }
}
