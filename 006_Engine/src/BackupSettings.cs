/*
 * Holds the options for one backup as a mutable property bag that implements both the
 * file-settings and encryption-settings interfaces, so one object serves either consumer. The
 * constructor fixes the defaults. Only CustomPath has logic: it hides its stored value unless
 * IsSimple is true. GetEncryptionSettings hands the whole object to StringEncryptor for
 * conversion.
 */
using System;
using System.Collections.Generic;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.Utils;
using TorbeRo.Backup.Engine.Utils.Options;
using TorbeRo.Base.Encryption;

public class BackupSettings : IBackupFileSettings, IEncryptionSettings
{
    private string customPath;

    /// <summary>
    /// Properties not assigned here keep the language defaults of 0, false or null:
    /// BackupOnlyModifiedDaysAgo, UseFileNameEncryption, AlwaysUseVSS, UseVSSFullMode,
    /// UseServerSideEncryption, ImportSettings and customPath.
    /// </summary>
    public BackupSettings()
    {
        UseCompression = false;
        CompressionFilter = new FilesFilter();
        BackupFilter = new FilesFilter();
        BackupFilter.IncludeSystemAndHidden = false;
        ExcludeFodlerList = new List<string>();
        // DateTime.MinValue is the earliest representable date, and GetRealBackupOnlyAfterUTC
        // returns it until a caller sets a later one.
        BackupOnlyAfterUTC = DateTime.MinValue;
        UseEncryption = false;
        UseRRS = false;
        EncryptionAlgorithm = (EncryptionAlgorithm)3;
        EncryptionKeySize = 128;
        EncryptionPassword = string.Empty;
        IsSimple = false;
        UseDifferentialUpload = false;
        BackupEmptyFolders = false;
        RuntimeForceFullBackup = false;
        ForceFullDiffSizeCondition = 50;
        ForceFullApplyDiffSizeCondition = false;
        UseShareReadWriteModeOnError = false;
        UseVSSForDifferentialUpload = true;
        // long.MaxValue puts the size cap at the largest possible value.
        MaxFileSize = long.MaxValue;
    }

    public bool UseShareReadWriteModeOnError { get; set; }

    public bool UseDifferentialUpload { get; set; }

    public bool UseCompression { get; set; }

    public FilesFilter CompressionFilter { get; set; }

    public FilesFilter BackupFilter { get; set; }

    public long MaxFileSize { get; set; }

    public List<string> ExcludeFodlerList { get; set; }

    public DateTime BackupOnlyAfterUTC { get; set; }

    /// <summary>
    /// Returns BackupOnlyAfterUTC unchanged; BackupOnlyModifiedDaysAgo is not consulted here.
    /// </summary>
    public DateTime GetRealBackupOnlyAfterUTC()
    {
        return BackupOnlyAfterUTC;
    }

    public int BackupOnlyModifiedDaysAgo { get; set; }

    public bool UseEncryption { get; set; }

    public bool UseRRS { get; set; }

    public EncryptionAlgorithm EncryptionAlgorithm { get; set; }

    public int EncryptionKeySize { get; set; }

    public string EncryptionPassword { get; set; }

    public bool UseFileNameEncryption { get; set; }

    public bool IsSimple { get; set; }

    public string CustomPath
    {
        get
        {
            // A stored path reads as null while IsSimple is false, and setting IsSimple back to
            // true exposes the earlier value again.
            if (!IsSimple)
            {
                return null;
            }
            return customPath;
        }
        set
        {
            customPath = value;
        }
    }

    public ImportSettings ImportSettings { get; set; }

    public bool AlwaysUseVSS { get; set; }

    public bool BackupEmptyFolders { get; set; }

    public bool UseVSSForDifferentialUpload { get; set; }

    public bool UseVSSFullMode { get; set; }

    public bool UseServerSideEncryption { get; set; }

    public EncryptionSettings GetEncryptionSettings()
    {
        return StringEncryptor.ToEncryptionSettings(this);
    }

    public bool RuntimeForceFullBackup { get; set; }

    public bool ForceFullApplyDiffSizeCondition { get; set; }

    public int ForceFullDiffSizeCondition { get; set; }
}
