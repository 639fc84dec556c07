using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace TorbeRo.Backup.Engine
{
    /// <summary>
    /// State of the product's licence as the licence providers work it out.
    /// </summary>
    public enum LicenseState
    {
        None = 0,
        NotActivated,
        KeyActivated,
        Valid,
        Registered,
        Trial,
        TrialExpired,
        TrialIsExpired,
        InvalidTrialFile,
        MachineGUIDNotSet,
        BlockedByServer
    }

    /// <summary>
    /// Result flags of an activation or release, as the activation service returns them.
    /// </summary>
    [Flags]
    public enum LicenseErrorFlags
    {
        Success = 0,
        InvalidEmailAddress = 1,
        AlreadyActivated = 2,
        ResetLimitReached = 4,
        InvalidActivateKey = 8,
        ActivateKeyNotExists = 16,
        ActivateHashMismatch = 32,
        LicenseExpired = 64,
        TrialExpired = 128,
        InvalidKeyForProduct = 256
    }

    /// <summary>
    /// The licence component (veComLic.dll) that LicenseManager2 loads; where it can't be loaded,
    /// no licence of that kind is valid.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IInstanceFactory
    {
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object CreateInstance([MarshalAs(UnmanagedType.IUnknown)] object outer, [MarshalAs(UnmanagedType.LPStruct)] Guid interfaceId);
    }

    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ILicenseManager
    {
        void SetModuleInfo(string moduleName, string moduleSecret);
        void InitFromFile(string licenseFilePath);
        void InitFromRegistry();
        ActivationResult CheckProduct(out int code);
        DateTime ExpirationDate { get; }
        string ProductName { get; }
        int Edition { get; }
        string this[string key] { get; }
    }

    /// <summary>
    /// The licence data of this machine: the user, the activation and trial keys and their dates.
    /// It is kept in a file of the settings folder; the providers check the keys against the
    /// machine (LicenseKeyGenerator), so the file itself grants nothing.
    /// </summary>
    [Serializable]
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public class LicenseData
    {
        private static readonly object s_lock = new object();
        private static LicenseData s_instance;

        public string UserName { get; set; }
        public string UserEmail { get; set; }
        public string ActivateKey { get; set; }
        public string LicenseKey { get; set; }
        public DateTime? LicenseExpireDate { get; set; }
        public string RegisterKey { get; set; }
        public string TrialKey { get; set; }
        public DateTime TrialStartDate { get; set; }

        /// <summary>Settings are shared by all users of the machine.</summary>
        public bool CommonUserMode { get; set; }

        /// <summary>End of the trial (15 days from its start).</summary>
        [XmlIgnore]
        public DateTime TrialExpiresOnDate
        {
            get { return TrialStartDate.AddDays(15); }
        }

        [XmlIgnore]
        public string TrialExpiresOn
        {
            get { return TrialExpiresOnDate.ToString(); }
        }

        public static string FileName
        {
            get { return Path.Combine(EngineSettings.DefaultSettingsFolder, "license.xml"); }
        }

        public static LicenseData Instance
        {
            get
            {
                lock (s_lock)
                {
                    if (s_instance == null)
                        s_instance = Read(FileName);
                    return s_instance;
                }
            }
        }

        /// <summary>Reads the licence data anew from its file.</summary>
        public static void Init()
        {
            lock (s_lock)
            {
                s_instance = Read(FileName);
            }
        }

        /// <summary>Reads licence data from another file (the console's settings migration).</summary>
        public static LicenseData Load(string fileName)
        {
            return Read(fileName);
        }

        private static LicenseData Read(string fileName)
        {
            if (File.Exists(fileName))
            {
                try
                {
                    using (var stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        return (LicenseData)new XmlSerializer(typeof(LicenseData)).Deserialize(stream);
                    }
                }
                catch (Exception ex)
                {
                    Log2.Error2("License data could not be read", ex);
                }
            }
            return new LicenseData();
        }

        // The console's names for Load and Save.
        public static LicenseData A(string fileName) { return Load(fileName); }
        public static void b() { Save(); }

        public static void Save()
        {
            lock (s_lock)
            {
                var data = Instance;
                Directory.CreateDirectory(Path.GetDirectoryName(FileName));
                using (var stream = new FileStream(FileName, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    new XmlSerializer(typeof(LicenseData)).Serialize(stream, data);
                }
            }
        }

        public static void SaveActivation()
        {
            Save();
        }

        /// <summary>Saves the data and lets the next use read it anew.</summary>
        public static void Free()
        {
            lock (s_lock)
            {
                Save();
                s_instance = null;
            }
        }

        /// <summary>Forgets the user's activation and saves that.</summary>
        public static void ClearUserKeys()
        {
            lock (s_lock)
            {
                var data = Instance;
                data.UserEmail = null;
                data.ActivateKey = null;
                data.LicenseKey = null;
                data.LicenseExpireDate = null;
                Save();
            }
        }
    }
}

namespace TorbeRo.Backup.Engine
{
    /// <summary>Result of the licence component's product check (ILicenseManager.CheckProduct).</summary>
    public enum ActivationResult
    {
        NotActivated = 0,
        Valid,
        Trial,
        Revoked
    }
}
