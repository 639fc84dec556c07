using System;
using System.Reflection;
using System.Xml.Serialization;
using TorbeRo.Backup.Engine.Utils.Options;
using TorbeRo.Base.Encryption;

namespace TorbeRo.Backup.Engine.Plan
{
    /// <summary>
    /// Kind of a restore plan, as the parts name it.
    /// </summary>
    public enum RestorePlanType
    {
        /// <summary>
        /// Members count up from 0 in declaration order. Inserting or moving one renumbers every
        /// member after it wherever the number, not the name, is stored.
        /// </summary>
        Files = 0,
        Default,
        FileBackup,
        RestoreFileSystem,
        RestoreFileSystemHyperV,
        Database,
        DatabaseFiles,
        DatabaseBackup,
        MSSQL,
        MSSQLDatabase,
        MSSQLFiles,
        MSSQLBackupFiles,
        MSSQLPart,
        MsSqlDifferentialBackup,
        MsSqlLogBackup,
        Sql,
        ExchangeDatabase,
        SystemState,
        BareMetal,
        BareMetalRecovery,
        VMware,
        VMwareMachine,
        VirtualMachine,
        VirtualMachinesESXi,
        VirtualMachinesEsxi,
        DigitalMachineFileCopy,
        Payload
    }

    /// <summary>
    /// When a restore plan is deleted after it ran.
    /// </summary>
    public enum DeletePlan
    {
        /// <summary>
        /// Same numbering rule as RestorePlanType: Never is 0 and each later member takes the next
        /// number.
        /// </summary>
        Never = 0,
        OnSucceeds,
        Completed,
        AfterRunOnce,
        Yes,
        Daily,
        Weekly,
        Monthly
    }

    /// <summary>
    /// A plan that backs up: compression, encryption, storage class and retention of its versions.
    /// </summary>
    [Serializable]
    [Obfuscation]
    public abstract class BaseBackupPlan : BasePlan, IEncryptionSettings, IRetentionSettings
    {
        /// <summary>
        /// UseRRS and UseServerSideEncryption are not set here and start false. Retention starts on
        /// the engine defaults, so the plan's own 3 versions and unlimited time apply only once
        /// RetentionUseDefaultSettings is cleared.
        /// </summary>
        protected BaseBackupPlan()
        {
            UseCompression = false;
            EncryptionAlgorithm = EncryptionAlgorithm.Rijndael;
            EncryptionKeySize = 128;
            RetentionUseDefaultSettings = true;
            RetentionNumberOfVersions = 3;
            // MaxValue stands for no time limit. It is written to XML as the tick count
            // long.MaxValue and read back unchanged.
            RetentionTime = TimeSpan.MaxValue;
            RetentionDeleteLastVersion = false;
            RuntimeForceFullBackup = false;
        }

        public bool UseCompression { get; set; }

        public EncryptionAlgorithm EncryptionAlgorithm { get; set; }

        public int EncryptionKeySize { get; set; }

        /// <summary>Store with reduced redundancy (S3).</summary>
        public bool UseRRS { get; set; }

        public bool UseServerSideEncryption { get; set; }

        /// <summary>Set by the worker for one run: back up in full.</summary>
        [XmlIgnore]
        public bool RuntimeForceFullBackup { get; set; }

        public EncryptionSettings GetEncryptionSettings()
        {
            return StringEncryptor.ToEncryptionSettings(this);
        }

        #region Retention

        public bool RetentionUseDefaultSettings { get; set; }

        public int RetentionNumberOfVersions { get; set; }

        /// <summary>How long versions are kept; MaxValue to keep them.</summary>
        [XmlIgnore]
        public TimeSpan RetentionTime { get; set; }

        /// <summary>XML form of RetentionTime.</summary>
        [XmlElement("RetentionTime")]
        public long RetentionTimeTicks
        {
            // The TimeSpan is stored as its count of 100 ns ticks; one day is 864000000000 ticks.
            get { return RetentionTime.Ticks; }
            set { RetentionTime = new TimeSpan(value); }
        }

        public bool RetentionDeleteLastVersion { get; set; }

        /// <summary>RetentionTime, as the purge reads it.</summary>
        [XmlIgnore]
        public TimeSpan RetentionAge
        {
            // Returns the plan's own RetentionTime even while RetentionUseDefaultSettings is set.
            // CurrentRetentionTime is the one that honours the default.
            get { return RetentionTime; }
        }

        /// <summary>The retention time in force: the plan's own or the engine's default.</summary>
        [XmlIgnore]
        public TimeSpan CurrentRetentionTime
        {
            // EngineSettings is read on every get, so a changed default reaches every plan on
            // defaults without editing the plan.
            get { return RetentionUseDefaultSettings ? EngineSettings.Instance.DefaultRetentionTime : RetentionTime; }
        }

        [XmlIgnore]
        public int CurrentRetentionNumberOfVersions
        {
            get { return RetentionUseDefaultSettings ? EngineSettings.Instance.DefaultRetentionNumberOfVersions : RetentionNumberOfVersions; }
        }

        [XmlIgnore]
        public bool CurrentRetentionDeleteLastVersion
        {
            get { return RetentionUseDefaultSettings ? EngineSettings.Instance.DefaultRetentionDeleteLastVersion : RetentionDeleteLastVersion; }
        }

        #endregion

        public override void CopyTo(BasePlan plan)
        {
            base.CopyTo(plan);
            // Throws InvalidCastException when the target is not a BaseBackupPlan.
            // RuntimeForceFullBackup is not copied, so the target keeps its own value.
            var backupPlan = (BaseBackupPlan)plan;
            backupPlan.UseCompression = UseCompression;
            backupPlan.EncryptionAlgorithm = EncryptionAlgorithm;
            backupPlan.EncryptionKeySize = EncryptionKeySize;
            backupPlan.UseRRS = UseRRS;
            backupPlan.UseServerSideEncryption = UseServerSideEncryption;
            backupPlan.RetentionUseDefaultSettings = RetentionUseDefaultSettings;
            backupPlan.RetentionNumberOfVersions = RetentionNumberOfVersions;
            backupPlan.RetentionTime = RetentionTime;
            backupPlan.RetentionDeleteLastVersion = RetentionDeleteLastVersion;
        }
    }
}
