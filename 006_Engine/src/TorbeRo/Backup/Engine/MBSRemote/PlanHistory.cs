#pragma warning disable 693
namespace TorbeRo.Backup.Engine.MBSRemote {
using System;

    #region ClientOptionsDataContract

    /// <summary>
    /// Gets set of client options as a single data contract
    /// </summary>
    [System.SerializableAttribute()]
    [System.Reflection.ObfuscationAttribute(Exclude=true)]
    public class ClientOptionsDataContract {

        /// <remarks/>
        public GeneralConsoleOptions GeneralOptions;

        /// <remarks/>
        public ClientConnectionOptions ConnectionOptions;

        /// <remarks/>
        public BandwidthOptions BandwidthOptions;

        /// <remarks/>
        public ProxyOptions ProxyOptions;

        /// <remarks/>
        public PurgingOptions PurgingOptions;

        /// <remarks/>
        public LoggingOptions LoggingOptions;

        /// <remarks/>
        public AdvancedOptions AdvancedOptions;

        /// <remarks/>
        public RepositoryOptions RepositoryOptions;

        /// <summary>
        /// Gets the XML serialized string
        /// </summary>
        /// <returns>XML serialized string</returns>
        public string ToXMLString() {
            return ContentDeserializer<ClientOptionsDataContract>.Serialize(this);
        }

        /// <summary>
        /// Converts from XML string
        /// </summary>
        /// <param name="clientOptionsXml">xml serialized string</param>
        /// <returns>Instance of deserialized object</returns>
        public static ClientOptionsDataContract ConvertFromXmlString(string clientOptionsXml) {
            ClientOptionsDataContract options = null;
            try {
                options = ContentDeserializer<ClientOptionsDataContract>.Deserialize(clientOptionsXml);
            }
            catch(System.Exception ex) {
                // Rethrowing with throw ex resets the stack trace; failures from Deserialize still
                // reach the caller.
                throw(ex);
            }
            return options;
        }
    }

    /// <summary>
    /// General console settings as a data contract
    /// </summary>
    [System.SerializableAttribute()]
    [System.Reflection.ObfuscationAttribute(Exclude=true)]
    public class GeneralConsoleOptions {
        /// <remarks/>
        public string Language;

        /// <remarks/>
        public TorbeRo.Backup.Engine.Options.ShowInSystemTray SystemTray;

        /// <remarks/>
        public bool ShowWizardCloseConfirmMessage;

        public string MasterPassword;
        public bool isMasterPasswordChanged;

        /// <summary>
        /// Protection is on whenever MasterPassword is non-empty; there is no separate flag for it.
        /// </summary>
        public bool EnableMasterPasswordProtect {
            get { return !string.IsNullOrEmpty(MasterPassword); }
        }
    }

    /// <summary>
    /// Client connection settings as a data contract
    /// </summary>
    [System.SerializableAttribute()]
    [System.Reflection.ObfuscationAttribute(Exclude=true)]
    public class ClientConnectionOptions {

        /// <remarks/>
        public bool UseMD5CheckSum;
        
        /// <remarks/>
        public int RetryAttempts;
        
        /// <remarks/>
        public int RetryInterval;
    }
    
    /// <summary>
    /// Bandwidth usage settings as a data contract
    /// </summary>
    [System.SerializableAttribute()]
    [System.Reflection.ObfuscationAttribute(Exclude=true)]
    public class BandwidthOptions {
        
        /// <remarks/>
        public bool EnableCloudLimit;
        
        /// <remarks/>
        public long CloudLimit;
        
        /// <remarks/>
        public bool EnableLocalLimit;
        
        /// <remarks/>
        public long LocalLimit;
        
        /// <remarks/>
        public bool EnableBandwidthSchedule;
        
        /// <remarks/>
        public  TorbeRo.Backup.Engine.Utils.Schedule.BandwidthSchedule[] BandwidthScheduleList;
    }

    /// <summary>
    /// Proxy server settings as a data contract
    /// </summary>
    [System.SerializableAttribute()]
    [System.Reflection.ObfuscationAttribute(Exclude=true)]
    public class ProxyOptions {

        /// <remarks/>
        public bool ProxyUse;
        
        /// <remarks/>
        public bool ProxyAutoDetect;
        
        /// <remarks/>
        public string ProxyManualAddress;
        
        /// <remarks/>
        public int ProxyManualPort;
        
        /// <remarks/>
        public bool ProxyManualUseAuth;
        
        /// <remarks/>
        public string ProxyManualDomain;
        
        /// <remarks/>
        public string ProxyManualUser;
        
        /// <remarks/>
        public string ProxyManualPass;
    }
    
    /// <summary>
    /// Purging settings as a data contract
    /// </summary>
    [System.SerializableAttribute()]
    [System.Reflection.ObfuscationAttribute(Exclude=true)]
    public class PurgingOptions {
        /// <summary>
        /// TimeSpan is not serialized by XmlSerializer here; the value goes through
        /// _fileVersionAgeSeconds instead.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public System.TimeSpan FileVersionAge;

        /// <remarks/>
        public bool DeleteLastVersion;

        /// <remarks/>
        public  int PurgeRetentionNumberOfVersion;

        /// <summary>
        /// Serialized through _historyFileAgeSeconds as whole seconds.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public System.TimeSpan HistoryFileAge;

        /// <remarks/>
        public int NumbersOfRecords;
        
        /// <remarks/>
        public long _fileVersionAgeSeconds {
            get {
                // Convert.ToInt64 rounds the fractional seconds, so sub-second precision is lost
                // when the value is saved.
                return System.Convert.ToInt64(FileVersionAge.TotalSeconds);
            }
            set {
                TimeSpan ts = TimeSpan.FromSeconds(value);
                // Saving TimeSpan.MaxValue gives its total seconds rounded, and FromSeconds on
                // that value would overflow. The stored value is therefore recognized and mapped
                // back to MaxValue, which keeps "unlimited" across a save and load.
                if(ts.TotalSeconds == System.Convert.ToInt64(TimeSpan.MaxValue.TotalSeconds)){
                    FileVersionAge = TimeSpan.MaxValue;
                    return;
                }

                FileVersionAge = TimeSpan.FromSeconds(value);
            }
        }

        /// <remarks/>
        public long _historyFileAgeSeconds {
            get {
                return System.Convert.ToInt64(HistoryFileAge.TotalSeconds);
            }
            set {
                TimeSpan ts = TimeSpan.FromSeconds(value);
                // Same MaxValue round-trip handling as _fileVersionAgeSeconds.
                if(ts.TotalSeconds == System.Convert.ToInt64(TimeSpan.MaxValue.TotalSeconds)){
                    HistoryFileAge = TimeSpan.MaxValue;
                    return;
                }

                HistoryFileAge = TimeSpan.FromSeconds(value);
            }
        }
    }
    
    /// <summary>
    /// Log file settings as a data contract
    /// </summary>
    [System.SerializableAttribute()]
    [System.Reflection.ObfuscationAttribute(Exclude=true)]
    public class LoggingOptions {

        /// <remarks/>
        public TorbeRo.Base.LoggingLevel LoggingLevel;

        /// <remarks/>
        public string LogFileName;
    }

    /// <summary>
    /// Advanced settings as a data contract
    /// </summary>
    [System.SerializableAttribute()]
    [System.Reflection.ObfuscationAttribute(Exclude=true)]
    public class AdvancedOptions {

        /// <remarks/>
        public long ChunkSizeKB;

        /// <remarks/>
        public int ThreadCount;

        /// <remarks/>
        public System.Diagnostics.ProcessPriorityClass ProcessPriority;

        /// <remarks/>
        public bool PreventSleepMode;
    }
    
    /// <summary>
    /// Settings of the remote repository database file data contract.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Reflection.ObfuscationAttribute(Exclude=true)]
    public class RepositoryOptions {

        /// <remarks/>
        public string DBFilePath;
    }
    #endregion
}

namespace TorbeRo.Backup.Engine.PlanHistory {
using System;

    /// <summary>
    /// Exchange Backup
    /// </summary>
    public class ExchangeBackup
    {
        /// <summary>
        /// A unique primary key for the record
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// The date that backup was created
        /// </summary>
        public DateTime DateModifiedUTC { get; set; }

        /// <summary>
        /// A foreign key to the File
        /// </summary>
        public int FileID { get; set; }

        /// <summary>
        /// A foreign key to the FileVersion
        /// </summary>
        public int FileVersionID { get; set; }
    }

    }
#pragma warning restore 1591
