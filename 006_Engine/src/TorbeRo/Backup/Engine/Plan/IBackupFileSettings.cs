using System;
using System.Collections.Generic;
using TorbeRo.Backup.Engine.Utils;
using TorbeRo.Backup.Engine.Utils.Options;
using TorbeRo.Base.Encryption;

namespace TorbeRo.Backup.Engine.Plan
{
    /// <summary>
    /// Per-plan file backup options read by the engine: filtering, compression, encryption,
    /// snapshot use and full-backup triggers.
    /// </summary>
    public interface IBackupFileSettings
    {
        bool UseRRS { get; set; }

        /// <summary>
        /// Use Read/Write Sharing mode to open file. 
        /// Read-only by default
        /// </summary>
        bool UseShareReadWriteModeOnError { get; set; }

        bool UseDifferentialUpload { get; set; }

        bool UseCompression { get; set; }

        FilesFilter CompressionFilter { get; set; }

        FilesFilter BackupFilter { get; set; }

        long MaxFileSize { get; set; }

        /// <summary>
        /// Folder paths left out of the backup.
        /// </summary>
        List<string> ExcludeFodlerList { get; set; }

        /// <summary>
        /// Returns the date after which modified files are backed up
        /// </summary>
        /// <returns>Date in UTC</returns>
        DateTime GetRealBackupOnlyAfterUTC();

        /// <summary>
        /// The algorithm, key size and password below are read together when this is true;
        /// GetEncryptionSettings turns them into one settings object.
        /// </summary>
        bool UseEncryption { get; set; }

        EncryptionAlgorithm EncryptionAlgorithm { get; set; }
        int EncryptionKeySize { get; set; }
        string EncryptionPassword { get; set; }

        bool UseFileNameEncryption { get; set; }

        bool IsSimple { get; set; }

        /// <summary>
        /// Backup period. Optional. 
        /// </summary>
        DateTime BackupOnlyAfterUTC { get; set; }

        /// <summary>
        /// Backup period. Optional. 
        /// </summary>
        int BackupOnlyModifiedDaysAgo { get; set; }

        /// <summary>
        /// Manually set custom path to store in backup
        /// </summary>
        string CustomPath { get; set; }

        /// <summary>
        /// Import information about imported file
        /// </summary>
        ImportSettings ImportSettings { get; set; }

        /// <summary>
        /// Always use VSS when enabled in OptionsManager
        /// </summary>
        bool AlwaysUseVSS { get; set; }

        /// <summary>
        /// Indicates whether empty folders must be backed up
        /// <para>Default: false</para>
        /// </summary>
        bool BackupEmptyFolders { get; set; }

        /// <summary>
        /// Should VSS be used for incremental items?
        /// <para>Default true</para>
        /// </summary>
        bool UseVSSForDifferentialUpload { get; set; }

        /// <summary>
        /// Snapshot mode used when VSS applies.
        /// </summary>
        bool UseVSSFullMode { get; set; }

        bool UseServerSideEncryption { get; set; }

        EncryptionSettings GetEncryptionSettings();

        /// <summary>
        /// Set while running to force a full backup for the current run.
        /// </summary>
        bool RuntimeForceFullBackup { get; set; }

        /// <summary>
        /// When true, ForceFullDiffSizeCondition decides whether a full backup replaces a
        /// differential one.
        /// </summary>
        bool ForceFullApplyDiffSizeCondition { get; set; }
        int ForceFullDiffSizeCondition { get; set; }
    }
}
