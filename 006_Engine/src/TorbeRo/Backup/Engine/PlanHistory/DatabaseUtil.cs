using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Text.RegularExpressions;
using TorbeRo.Backup.Engine.BackupBrowser.Exchange;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine.PlanHistory;
using TorbeRo.Backup.Engine.Status;
using TorbeRo.Backup.Engine.Utils;
using TorbeRo.Base.StreamImpl;
using File = TorbeRo.Backup.Engine.PlanHistory.File;

/// <summary>
/// The history database of one storage account: BackupDatabase on the account's database file
/// (the default database when no path is given), plus the per-account file history: folders,
/// files and their stored versions, the files of the running backup set, the SQL Server backups
/// and the runs of the plans. Rows of the account are told apart by the account's key (storage
/// type, account, bucket and prefix). Dates are kept as UTC ticks.
/// </summary>
public class DatabaseUtil : BackupDatabase
{
    private static readonly string[] Schema =
    {
        "CREATE TABLE IF NOT EXISTS hist_folders (id INTEGER PRIMARY KEY AUTOINCREMENT, account TEXT NOT NULL, parent_id INTEGER NOT NULL, name TEXT NOT NULL, path TEXT NOT NULL, UNIQUE (account, path))",
        "CREATE TABLE IF NOT EXISTS hist_files (id INTEGER PRIMARY KEY AUTOINCREMENT, account TEXT NOT NULL, folder_id INTEGER NOT NULL, history_path TEXT NOT NULL, name TEXT NOT NULL, display_name TEXT, drive_id TEXT, deleted_utc INTEGER NOT NULL DEFAULT 0, UNIQUE (account, history_path))",
        "CREATE TABLE IF NOT EXISTS hist_versions (id INTEGER PRIMARY KEY AUTOINCREMENT, file_id INTEGER NOT NULL, modify_utc INTEGER NOT NULL, compressed_size INTEGER NOT NULL, original_size INTEGER, is_simple INTEGER NOT NULL, is_differential INTEGER NOT NULL, parent_version_id INTEGER NOT NULL DEFAULT 0, page_size INTEGER NOT NULL DEFAULT 0, is_broken INTEGER NOT NULL DEFAULT 0, is_compressed INTEGER, is_encrypted INTEGER, cloud_path TEXT, upload_id TEXT, name_iv BLOB, encryption_iv BLOB, kdf_salt BLOB, md5_calculated INTEGER NOT NULL DEFAULT 0, attributes INTEGER, job_id INTEGER NOT NULL DEFAULT 0, history_path TEXT)",
        "CREATE TABLE IF NOT EXISTS hist_hashes (version_id INTEGER NOT NULL, object_id TEXT NOT NULL, hash_count INTEGER NOT NULL)",
        "CREATE TABLE IF NOT EXISTS hist_set_files (set_id TEXT NOT NULL, account TEXT NOT NULL, history_path TEXT NOT NULL, modify_utc INTEGER NOT NULL, is_simple INTEGER NOT NULL, is_differential INTEGER NOT NULL)",
        "CREATE TABLE IF NOT EXISTS hist_sets (set_id TEXT NOT NULL, account TEXT NOT NULL, plan_id TEXT NOT NULL, archived_utc INTEGER NOT NULL)",
        "CREATE TABLE IF NOT EXISTS hist_runs (id INTEGER PRIMARY KEY AUTOINCREMENT, account TEXT NOT NULL, plan_id TEXT NOT NULL, status INTEGER NOT NULL, running_seconds INTEGER NOT NULL, bytes INTEGER NOT NULL, date_utc INTEGER NOT NULL)",
        "CREATE TABLE IF NOT EXISTS hist_sql_backups (id INTEGER PRIMARY KEY AUTOINCREMENT, account TEXT NOT NULL, server TEXT NOT NULL, database TEXT NOT NULL, backup_type INTEGER NOT NULL, created_utc INTEGER NOT NULL, size INTEGER NOT NULL, in_cloud INTEGER NOT NULL, upload_id TEXT, encryption_iv BLOB, cloud_path TEXT, is_encrypted INTEGER, is_compressed INTEGER)",
        "CREATE TABLE IF NOT EXISTS hist_chunks (object_id TEXT NOT NULL, history_path TEXT NOT NULL, chunk_index INTEGER NOT NULL, hash_low INTEGER NOT NULL, hash_high INTEGER NOT NULL)",
        "CREATE INDEX IF NOT EXISTS hist_versions_file ON hist_versions (file_id)",
        "CREATE INDEX IF NOT EXISTS hist_files_folder ON hist_files (account, folder_id)"
    };

    private const string FileColumns = "id, folder_id, history_path, name, display_name, drive_id, deleted_utc";

    private const string VersionColumns = "id, file_id, modify_utc, compressed_size, original_size, is_simple, is_differential, parent_version_id, page_size, is_broken, is_compressed, is_encrypted, cloud_path, upload_id, name_iv, encryption_iv, kdf_salt, md5_calculated, attributes, job_id, history_path";

    private readonly BaseConnection _connection;

    private readonly string _account;

    // files read by history path, dropped by Remove and ClearCaches
    private readonly Dictionary<string, File> _fileCache = new Dictionary<string, File>(StringComparer.OrdinalIgnoreCase);

    // the backup set that ShadowFile and CalculateBackupMode write to
    private Guid _setId = Guid.Empty;

    public DatabaseUtil(BaseConnection connection, string dbPath)
        : base(dbPath)
    {
        _connection = connection;
        _account = connection == null ? string.Empty
            : string.Join("|", new[] { connection.CloudType, connection.AccountID, connection.Bucket, connection.BackupPrefix });
        using (DatabaseConnection db = OpenConnection())
        {
            foreach (string sql in Schema)
            {
                Execute(db, sql);
            }
        }
    }

    public DatabaseUtil(BaseConnection connection)
        : this(connection, string.Empty)
    {
    }

    public BaseConnection Connection
    {
        get { return _connection; }
    }

    #region Files

    /// <summary>The file of a history path with its versions, or null.</summary>
    public File GetFile(string historyPath)
    {
        lock (_fileCache)
        {
            File cached;
            if (_fileCache.TryGetValue(historyPath, out cached))
                return cached;
        }
        File file = FirstOrNull(ReadFiles("SELECT " + FileColumns + " FROM hist_files WHERE account = ? AND history_path = ?", _account, historyPath));
        if (file != null)
        {
            lock (_fileCache)
            {
                _fileCache[historyPath] = file;
            }
        }
        return file;
    }

    public File GetFileById(int id)
    {
        return FirstOrNull(ReadFiles("SELECT " + FileColumns + " FROM hist_files WHERE account = ? AND id = ?", _account, id));
    }

    /// <summary>The files stored directly in a folder.</summary>
    public File[] GetFolderFiles(int folderId)
    {
        return ReadFiles("SELECT " + FileColumns + " FROM hist_files WHERE account = ? AND folder_id = ? ORDER BY name", _account, folderId).ToArray();
    }

    /// <summary>
    /// The system image backups this history records: one per version of the system image marker
    /// file, with its time and sizes (kind and file list are only in the description stored with
    /// the backup).
    /// </summary>
    public IEnumerable<TorbeRo.Backup.Engine.WindowsServer.SystemImageBackupData> EnumSystemImageBackups()
    {
        var result = new List<TorbeRo.Backup.Engine.WindowsServer.SystemImageBackupData>();
        File marker = GetFile(SystemImagePaths.BuildPath(true, SystemImagePaths.GetRootPath()));
        if (marker != null && marker.Versions != null)
        {
            foreach (FileVersion version in marker.Versions)
            {
                var data = new TorbeRo.Backup.Engine.WindowsServer.SystemImageBackupData();
                data.CreateDateUTC = version.ModifyDateUTC;
                data.CompressedSize = version.CompressedSize;
                data.OriginalSize = version.OriginalSize.GetValueOrDefault();
                result.Add(data);
            }
        }
        return result;
    }

    /// <summary>The sub-folders of a folder (0: the top level): Offset is the id, Length the parent id, Label the name.</summary>
    internal FileRange[] GetSubFolders(int folderId)
    {
        var result = new List<FileRange>();
        using (DatabaseConnection db = OpenConnection())
        using (DatabaseCommand command = db.CreateCommand("SELECT id, parent_id, name FROM hist_folders WHERE account = ? AND parent_id = ? ORDER BY name", new object[] { _account, folderId }))
        using (SQLiteDataReader reader = command.ExecuteReader())
        {
            while (reader.Read())
            {
                var folder = new FileRange();
                folder.Offset(Convert.ToInt32(reader.GetValue(0)));
                folder.Length(Convert.ToInt32(reader.GetValue(1)));
                folder.Label(reader.GetValue(2).ToString());
                result.Add(folder);
            }
        }
        return result.ToArray();
    }

    /// <summary>Id and modify date of the last version of every file that has a version.</summary>
    public Dictionary<int, DateTime> GetFileDates()
    {
        var result = new Dictionary<int, DateTime>();
        using (DatabaseConnection db = OpenConnection())
        using (DatabaseCommand command = db.CreateCommand("SELECT f.id, MAX(v.modify_utc) FROM hist_files f JOIN hist_versions v ON v.file_id = f.id WHERE f.account = ? GROUP BY f.id", new object[] { _account }))
        using (SQLiteDataReader reader = command.ExecuteReader())
        {
            while (reader.Read())
            {
                result[Convert.ToInt32(reader.GetValue(0))] = new DateTime(Convert.ToInt64(reader.GetValue(1)), DateTimeKind.Utc);
            }
        }
        return result;
    }

    /// <summary>Drops a file from the cache, so that the next read takes it from the database.</summary>
    public void Remove(File file)
    {
        lock (_fileCache)
        {
            _fileCache.Remove(file.HistoryPath);
        }
    }

    public override void ClearCaches()
    {
        base.ClearCaches();
        lock (_fileCache)
        {
            _fileCache.Clear();
        }
    }

    /// <summary>Stores a file and all its versions.</summary>
    public void AddOrUpdate(File file)
    {
        using (DatabaseConnection db = OpenConnection())
        using (SQLiteTransaction transaction = db.BeginTransaction())
        {
            SaveFile(db, file);
            foreach (FileVersion version in file.Versions)
            {
                SaveVersion(db, file, version);
            }
            transaction.Commit();
        }
    }

    /// <summary>Stores a file and one of its versions.</summary>
    public void AddOrUpdate(File file, FileVersion version)
    {
        using (DatabaseConnection db = OpenConnection())
        using (SQLiteTransaction transaction = db.BeginTransaction())
        {
            SaveFile(db, file);
            SaveVersion(db, file, version);
            transaction.Commit();
        }
    }

    /// <summary>Stores files and their versions in one transaction; stops early when cancelled.</summary>
    public void SaveFiles(IEnumerable<File> files, ICancelable cancelToken = null)
    {
        using (DatabaseConnection db = OpenConnection())
        using (SQLiteTransaction transaction = db.BeginTransaction())
        {
            foreach (File file in files)
            {
                if (cancelToken != null && cancelToken.Cancelled)
                    break;
                SaveFile(db, file);
                foreach (FileVersion version in file.Versions)
                {
                    SaveVersion(db, file, version);
                }
            }
            transaction.Commit();
        }
    }

    /// <summary>Deletes a version; a file left without versions is deleted too.</summary>
    public void DeleteFileVersion(File file, FileVersion version)
    {
        using (DatabaseConnection db = OpenConnection())
        {
            Execute(db, "DELETE FROM hist_hashes WHERE version_id = ?", version.DBId);
            Execute(db, "DELETE FROM hist_versions WHERE id = ?", version.DBId);
            file.RemoveVersion(version);
            if (file.Versions.Count == 0)
            {
                Execute(db, "DELETE FROM hist_files WHERE id = ?", file.DBId);
                Remove(file);
            }
        }
    }

    /// <summary>Deletes the version of a history path that has this date and kind (a version gone from the storage).</summary>
    public void DeleteFileVersion(string historyPath, DateTime modifyDate, bool isSimple, bool isDifferential)
    {
        File file = GetFile(historyPath);
        if (file == null)
        {
            Log2.WarnFormat5("No history for deleted version: {0}", historyPath);
            return;
        }
        FileVersion version = file.GetFileVersion(modifyDate.ToUniversalTime(), isSimple, isDifferential);
        if (version == null)
        {
            Log2.WarnFormat4("No history version {1} for: {0}", historyPath, modifyDate);
            return;
        }
        DeleteFileVersion(file, version);
    }

    /// <summary>Records the chunk hashes of a stored version: its MD5 list is complete.</summary>
    public void AddHashes(Guid objectId, FileVersion version, uint hashCount)
    {
        using (DatabaseConnection db = OpenConnection())
        {
            Execute(db, "DELETE FROM hist_hashes WHERE version_id = ?", version.DBId);
            Execute(db, "INSERT INTO hist_hashes (version_id, object_id, hash_count) VALUES (?, ?, ?)", version.DBId, objectId.ToString(), (long)hashCount);
            Execute(db, "UPDATE hist_versions SET md5_calculated = 1 WHERE id = ?", version.DBId);
        }
        version.IsMd5Calculated = true;
    }

    /// <summary>The stored size of the last version of a history path, 0 without one.</summary>
    public long GetCompressedSize(string historyPath)
    {
        File file = GetFile(historyPath);
        return file == null ? 0 : file.LastVersionSize;
    }

    public long GetTotalCompressedSize()
    {
        using (DatabaseConnection db = OpenConnection())
        using (DatabaseCommand command = db.CreateCommand("SELECT COALESCE(SUM(v.compressed_size), 0) FROM hist_versions v JOIN hist_files f ON f.id = v.file_id WHERE f.account = ?", new object[] { _account }))
        {
            return Convert.ToInt64(command.ExecuteScalar());
        }
    }

    /// <summary>
    /// Ids of the files the retention rules may purge: files with more than one version, and,
    /// unless the retention time is TimeSpan.MaxValue, files with a version older than it.
    /// </summary>
    public int[] GetRetentionCandidates(TimeSpan retentionTime)
    {
        long oldest = retentionTime == TimeSpan.MaxValue ? 0 : DateTime.UtcNow.Subtract(retentionTime).Ticks;
        return ReadIds("SELECT f.id FROM hist_files f JOIN hist_versions v ON v.file_id = f.id WHERE f.account = ? GROUP BY f.id HAVING COUNT(v.id) > 1 OR MIN(v.modify_utc) < ?", _account, oldest);
    }

    /// <summary>Ids of the files deleted locally or with a broken version.</summary>
    public int[] GetBrokenFileIds()
    {
        return ReadIds("SELECT DISTINCT f.id FROM hist_files f LEFT JOIN hist_versions v ON v.file_id = f.id WHERE f.account = ? AND (f.deleted_utc > 0 OR v.is_broken = 1)", _account);
    }

    /// <summary>Folder paths under a base path whose name matches a wildcard pattern (* and ?).</summary>
    public IEnumerable<string> FindFolderPaths(string basePath, string namePattern, ICancelable cancelToken)
    {
        return FindPaths("SELECT path, name FROM hist_folders WHERE account = ? AND path LIKE ?", basePath, namePattern, cancelToken);
    }

    /// <summary>File history paths under a base path whose name matches a wildcard pattern (* and ?).</summary>
    public IEnumerable<string> FindFilePaths(string basePath, string namePattern, ICancelable cancelToken)
    {
        return FindPaths("SELECT history_path, name FROM hist_files WHERE account = ? AND history_path LIKE ?", basePath, namePattern, cancelToken);
    }

    #endregion

    #region Files missing from the sources

    /// <summary>Whether the history holds a file at this history path (a plan root that is a file).</summary>
    public bool IsMonitoredFolder(string historyPath)
    {
        return GetFile(historyPath) != null;
    }

    /// <summary>
    /// Marks a file as gone from the sources (its versions become due for purge), or, with false,
    /// as present again.
    /// </summary>
    public void RemoveRootInfo(File file, bool deleted)
    {
        if (deleted)
        {
            if (file.DeletedDateUTC == DateTime.MinValue)
                file.DeletedDateUTC = DateTime.UtcNow;
        }
        else
        {
            file.DeletedDateUTC = DateTime.MinValue;
        }
        AddOrUpdate(file);
    }

    /// <summary>Marks every file stored directly in a folder as gone from the sources.</summary>
    public void RemoveQueueItem(int folderId)
    {
        using (DatabaseConnection db = OpenConnection())
        {
            Execute(db, "UPDATE hist_files SET deleted_utc = ? WHERE account = ? AND folder_id = ? AND deleted_utc = 0",
                DateTime.UtcNow.Ticks, _account, folderId);
        }
        ClearCaches();
    }

    #endregion

    #region Chunk hashes of differential uploads

    /// <summary>
    /// Stores the chunk hashes a run (object id) computed for a file; AddHashes ties them to the
    /// version they describe.
    /// </summary>
    public void SaveDifferentialMd5(Guid objectId, string historyPath, List<FileFingerprint> chunks)
    {
        using (DatabaseConnection db = OpenConnection())
        {
            foreach (FileFingerprint chunk in chunks)
            {
                Execute(db, "INSERT INTO hist_chunks (object_id, history_path, chunk_index, hash_low, hash_high) VALUES (?, ?, ?, ?, ?)",
                    objectId.ToString(), historyPath, (long)chunk.Checksum, chunk.Size, chunk.Timestamp);
            }
        }
    }

    public void SaveDifferentialMd5(Guid objectId, FileVersion version, List<FileFingerprint> chunks)
    {
        SaveDifferentialMd5(objectId, version.HistoryPath, chunks);
    }

    /// <summary>
    /// The chunk hashes of a file as its versions (a full version and its differentials, newest
    /// first) leave it, for the chunks from startIndex on (count of them): a later version's hash
    /// of a chunk replaces an earlier one's, and chunks past the file's chunk count are dropped.
    /// </summary>
    public Dictionary<uint, FileFingerprint> GetDifferentialVersionMd5s(List<FileVersion> versions, uint chunkCount, uint startIndex, uint count)
    {
        var result = new Dictionary<uint, FileFingerprint>();
        using (DatabaseConnection db = OpenConnection())
        {
            for (int i = versions.Count - 1; i >= 0; i--)
            {
                using (DatabaseCommand command = db.CreateCommand(
                    "SELECT c.chunk_index, c.hash_low, c.hash_high FROM hist_chunks c JOIN hist_hashes h ON h.object_id = c.object_id " +
                    "WHERE h.version_id = ? AND c.history_path = ? AND c.chunk_index >= ? AND c.chunk_index < ? AND c.chunk_index < ?",
                    new object[] { versions[i].DBId, versions[i].HistoryPath, (long)startIndex, (long)startIndex + count, (long)chunkCount }))
                using (SQLiteDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        uint index = Convert.ToUInt32(reader.GetValue(0));
                        result[index] = new FileFingerprint(index, Convert.ToInt64(reader.GetValue(1)), Convert.ToInt64(reader.GetValue(2)));
                    }
                }
            }
        }
        return result;
    }

    #endregion

    #region Backup set

    /// <summary>Sets the backup set that the following files belong to.</summary>
    public void SetProgressIdentificator(Guid setId)
    {
        _setId = setId;
    }

    /// <summary>Records a file that the running backup set stores.</summary>
    public void ShadowFile(string historyPath, DateTime modifyDate, bool isSimple, bool isDifferential)
    {
        using (DatabaseConnection db = OpenConnection())
        {
            Execute(db, "INSERT INTO hist_set_files (set_id, account, history_path, modify_utc, is_simple, is_differential) VALUES (?, ?, ?, ?, ?, ?)",
                _setId.ToString(), _account, historyPath, modifyDate.ToUniversalTime().Ticks, isSimple, isDifferential);
        }
    }

    /// <summary>Records an unchanged file in the running backup set with its last stored version.</summary>
    public void CalculateBackupMode(string historyPath)
    {
        File file = GetFile(historyPath);
        if (file == null || file.LastVersion == null)
            return;
        ShadowFile(historyPath, file.LastVersion.ModifyDateUTC, file.LastVersion.isSimple, file.LastVersion.IsDifferential);
    }

    /// <summary>Closes the running backup set as a set of the plan.</summary>
    public void Archive(Guid planId)
    {
        using (DatabaseConnection db = OpenConnection())
        {
            Execute(db, "INSERT INTO hist_sets (set_id, account, plan_id, archived_utc) VALUES (?, ?, ?, ?)",
                _setId.ToString(), _account, planId.ToString(), DateTime.UtcNow.Ticks);
        }
    }

    /// <summary>Records a run of a plan and returns its id.</summary>
    public int UpdateHistory(Guid planId, CopyStatus status, TimeSpan runningTime, long bytes)
    {
        using (DatabaseConnection db = OpenConnection())
        {
            Execute(db, "INSERT INTO hist_runs (account, plan_id, status, running_seconds, bytes, date_utc) VALUES (?, ?, ?, ?, ?, ?)",
                _account, planId.ToString(), (int)status.Mode, (long)runningTime.TotalSeconds, bytes, DateTime.UtcNow.Ticks);
            using (DatabaseCommand command = db.CreateCommand("SELECT last_insert_rowid()", new object[0]))
            {
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }
    }

    #endregion

    #region SQL Server backups

    /// <summary>The servers with SQL Server backups.</summary>
    public List<string> GetBackupSetNames()
    {
        return ReadStrings("SELECT DISTINCT server FROM hist_sql_backups WHERE account = ? ORDER BY server", _account);
    }

    /// <summary>The databases of a server with SQL Server backups.</summary>
    public List<string> GetPlanNames(string server)
    {
        return ReadStrings("SELECT DISTINCT database FROM hist_sql_backups WHERE account = ? AND server = ? ORDER BY database", _account, server);
    }

    /// <summary>The backups of a database, oldest first.</summary>
    public List<SQLBackup> GetSQLBackup(string server, string database)
    {
        var result = new List<SQLBackup>();
        using (DatabaseConnection db = OpenConnection())
        using (DatabaseCommand command = db.CreateCommand("SELECT id, backup_type, created_utc, size, in_cloud, upload_id, encryption_iv, cloud_path, is_encrypted, is_compressed FROM hist_sql_backups WHERE account = ? AND server = ? AND database = ? ORDER BY created_utc", new object[] { _account, server, database }))
        using (SQLiteDataReader reader = command.ExecuteReader())
        {
            while (reader.Read())
            {
                var backup = new SQLBackup(new DateTime(Convert.ToInt64(reader.GetValue(2)), DateTimeKind.Utc), (BackupType)Convert.ToInt32(reader.GetValue(1)), Convert.ToInt32(reader.GetValue(0)));
                backup.Size = Convert.ToInt64(reader.GetValue(3));
                backup.IsInCloud = (MSSQLBackupFileStatus)Convert.ToInt32(reader.GetValue(4));
                backup.UploadID = reader.IsDBNull(5) ? null : reader.GetString(5);
                backup.EncryptionIV = reader.IsDBNull(6) ? null : (byte[])reader.GetValue(6);
                backup.CloudPath = reader.IsDBNull(7) ? null : reader.GetString(7);
                backup.IsEncrypted = reader.IsDBNull(8) ? (bool?)null : Convert.ToInt32(reader.GetValue(8)) != 0;
                backup.IsCompressed = reader.IsDBNull(9) ? (bool?)null : Convert.ToInt32(reader.GetValue(9)) != 0;
                result.Add(backup);
            }
        }
        return result;
    }

    /// <summary>
    /// Records a new SQL Server backup file of a database (the worker's MssqlDatabaseBackup) and
    /// returns its id; the upload later updates it through UpdateBackupFile.
    /// </summary>
    public int AddBackupFile(string server, string database, BackupType backupType, DateTime createdUtc, long size, bool isCompressed, bool isEncrypted, byte[] encryptionIV, MSSQLBackupFileStatus status)
    {
        using (DatabaseConnection db = OpenConnection())
        {
            Execute(db, "INSERT INTO hist_sql_backups (account, server, database, backup_type, created_utc, size, in_cloud, upload_id, encryption_iv, cloud_path, is_encrypted, is_compressed) VALUES (?, ?, ?, ?, ?, ?, ?, NULL, ?, NULL, ?, ?)",
                _account, server, database, (int)backupType, createdUtc.ToUniversalTime().Ticks, size, (int)status, encryptionIV, isEncrypted ? 1 : 0, isCompressed ? 1 : 0);
            using (DatabaseCommand command = db.CreateCommand("SELECT last_insert_rowid()", new object[0]))
            {
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }
    }

    /// <summary>The outcome of an SQL Server backup file: its state, upload id, IV, cloud path and size.</summary>
    public void UpdateBackupFile(int id, MSSQLBackupFileStatus status, string uploadId, byte[] encryptionIV, string cloudPath, long size)
    {
        using (DatabaseConnection db = OpenConnection())
        {
            Execute(db, "UPDATE hist_sql_backups SET in_cloud = ?, upload_id = ?, encryption_iv = ?, cloud_path = ?, size = ? WHERE id = ? AND account = ?",
                (int)status, uploadId, encryptionIV, cloudPath, size, id, _account);
        }
    }

    /// <summary>Deletes the record of an SQL Server backup (purged, or gone from the storage).</summary>
    public void DeleteSQLBackup(int id)
    {
        using (DatabaseConnection db = OpenConnection())
        {
            Execute(db, "DELETE FROM hist_sql_backups WHERE id = ?", id);
        }
    }

    #endregion

    #region The connection's transfer facts (diagnostics report)

    /// <summary>Whether the storage of this history keeps folders (ReportSubmitter).</summary>
    public bool SupportFolders()
    {
        return _connection.IsSupportVirtualFolders;
    }

    /// <summary>Whether the storage uploads large files in parts.</summary>
    public bool SupportMultipart()
    {
        return _connection.GetSettings().IsMultipartSupported;
    }

    /// <summary>Tries of a failed request: the engine setting that SetCloudOptions gives the storage client.</summary>
    public int MaxRetryCount()
    {
        return TorbeRo.Backup.Engine.EngineSettings.Instance.RetryAttempts;
    }

    /// <summary>Request timeout in milliseconds: the client's HTTP layer sets none of its own, so
    /// requests run with HttpWebRequest's default timeout.</summary>
    public long ConnectionTimeout()
    {
        return ((System.Net.HttpWebRequest)System.Net.WebRequest.Create("http://127.0.0.1/")).Timeout;
    }

    #endregion

    #region Exchange backups

    /// <summary>The hosts with Exchange backups: the folders right under the Exchange folder of the history.</summary>
    public List<string> GetRegisteredAccounts()
    {
        string prefix = HistoryPathHelper.ExchangeFolderName + "\\";
        return ReadStrings("SELECT name FROM hist_folders WHERE account = ? AND path LIKE ? AND path NOT LIKE ? ORDER BY name", _account, prefix + "%", prefix + "%\\%");
    }

    /// <summary>The storage groups and databases of a host: the folders two levels under it (group\database).</summary>
    public List<Tuple<string, string>> GetDatabaseNames(string host)
    {
        string prefix = HistoryPathHelper.ExchangeFolderName + "\\" + host + "\\";
        var result = new List<Tuple<string, string>>();
        foreach (string path in ReadStrings("SELECT path FROM hist_folders WHERE account = ? AND path LIKE ? AND path NOT LIKE ? ORDER BY path", _account, prefix + "%\\%", prefix + "%\\%\\%"))
        {
            string[] names = path.Substring(prefix.Length).Split('\\');
            result.Add(Tuple.Create(names[0], names[1]));
        }
        return result;
    }

    /// <summary>The backups of a database: every version of the files in its folder, oldest first.</summary>
    public List<ExchangeBackupData> GetVersions(string host, string storageGroup, string database)
    {
        string folderPath = HistoryPathHelper.ExchangeFolderName + "\\" + host + "\\" + storageGroup + "\\" + database;
        var result = new List<ExchangeBackupData>();
        foreach (File file in ReadFiles("SELECT " + FileColumns + " FROM hist_files WHERE account = ? AND history_path LIKE ?", _account, folderPath + "\\%"))
        {
            foreach (FileVersion version in file.Versions)
            {
                result.Add(new ExchangeBackupData { CreateDateUTC = version.ModifyDateUTC, CompressedSize = version.CompressedSize, Compressed = version.IsCompressed, Encrypted = version.IsEncrypted, DataFileID = version.DBId, DataFileIsDifferential = version.IsDifferential, HostName = host, StorageGroupName = storageGroup, DatabaseName = database });
            }
        }
        result.Sort();
        return result;
    }

    /// <summary>
    /// Brings an Exchange backup up to date from this history: each of its files gets the id and
    /// sizes of its stored version at the file's time (files not stored yet keep id 0); with
    /// recalculateSizes the backup's sizes become the sums over its files.
    /// </summary>
    public void NotifyBackupInMemory(ExchangeBackupData backup, bool recalculateSizes)
    {
        long compressedSize = 0;
        long originalSize = 0;
        foreach (ExchangeFile exchangeFile in backup.Files)
        {
            File file = GetFile(exchangeFile.HistoryPath);
            if (file == null || file.Versions == null)
                continue;
            foreach (FileVersion version in file.Versions)
            {
                if (version.ModifyDateUTC == exchangeFile.DateModifiedUTC)
                {
                    exchangeFile.FileVersionID = version.DBId;
                    exchangeFile.Size = version.CompressedSize;
                    exchangeFile.OriginalSize = version.OriginalSize;
                    break;
                }
            }
            compressedSize += exchangeFile.Size;
            originalSize += exchangeFile.OriginalSize.GetValueOrDefault();
        }
        if (recalculateSizes)
        {
            backup.CompressedSize = compressedSize;
            backup.OriginalSize = originalSize;
        }
    }

    /// <summary>
    /// Saves an Exchange backup in this history: each of its files that has a stored version at
    /// its time is recorded with that version in the running backup set, so the set holds the
    /// whole backup.
    /// </summary>
    public void SaveBackupData(ExchangeBackupData backup)
    {
        foreach (ExchangeFile exchangeFile in backup.Files)
        {
            ShadowStoredVersion(exchangeFile.HistoryPath, exchangeFile.DateModifiedUTC);
        }
    }

    /// <summary>Commits a system image backup to this history as SaveBackupData does an Exchange one.</summary>
    public void Commit(TorbeRo.Backup.Engine.WindowsServer.SystemImageBackupData backup)
    {
        foreach (TorbeRo.Backup.Engine.WindowsServer.SystemImageFile imageFile in backup.Files)
        {
            ShadowStoredVersion(imageFile.HistoryPath, imageFile.DateModifiedUTC);
        }
    }

    private void ShadowStoredVersion(string historyPath, DateTime modifyDate)
    {
        File file = GetFile(historyPath);
        FileVersion version = file == null || file.Versions == null ? null : file.Versions.Find(v => v.ModifyDateUTC == modifyDate);
        if (version != null)
            ShadowFile(historyPath, version.ModifyDateUTC, version.isSimple, version.IsDifferential);
    }

    /// <summary>
    /// Brings a VMware machine's backup up to date from this history: each of its files gets the
    /// id and sizes of its stored version at the file's time (files not stored yet keep theirs),
    /// and the backup's sizes become the sums over its files.
    /// </summary>
    public void NotifyBackupInMemory(TorbeRo.Backup.Engine.BackupBrowser.VM.VMBackupData backup)
    {
        long compressedSize = 0;
        long originalSize = 0;
        foreach (TorbeRo.Backup.Engine.BackupBrowser.VM.VMFile vmFile in backup.Files)
        {
            File file = GetFile(vmFile.HistoryPath);
            if (file != null && file.Versions != null)
            {
                foreach (FileVersion version in file.Versions)
                {
                    if (version.ModifyDateUTC == vmFile.DateModifiedUTC)
                    {
                        vmFile.FileVersionID = version.DBId;
                        vmFile.Size = version.CompressedSize;
                        vmFile.OriginalSize = version.OriginalSize.GetValueOrDefault();
                        break;
                    }
                }
            }
            compressedSize += vmFile.Size;
            originalSize += vmFile.OriginalSize;
        }
        backup.CompressedSize = compressedSize;
        backup.OriginalSize = originalSize;
    }

    #endregion

    #region VMware backups

    /// <summary>The hosts with VMware backups: the folders right under the VM folder of the history.</summary>
    public List<string> GetVMHosts()
    {
        string prefix = HistoryPathHelper.VMFolderName + "\\";
        return ReadStrings("SELECT name FROM hist_folders WHERE account = ? AND path LIKE ? AND path NOT LIKE ? ORDER BY name", _account, prefix + "%", prefix + "%\\%");
    }

    /// <summary>The machines of a host: the folders right under the host's folder.</summary>
    public List<string> GetVirtualMachines(string host)
    {
        string prefix = HistoryPathHelper.VMFolderName + "\\" + host + "\\";
        return ReadStrings("SELECT name FROM hist_folders WHERE account = ? AND path LIKE ? AND path NOT LIKE ? ORDER BY name", _account, prefix + "%", prefix + "%\\%");
    }

    /// <summary>
    /// The backups of a machine: one per time its files were stored, oldest first, with the sizes
    /// summed over the files stored at that time.
    /// </summary>
    public List<TorbeRo.Backup.Engine.BackupBrowser.VM.VMBackupData> GetVMBackups(string host, string machine)
    {
        string folderPath = HistoryPathHelper.VMFolderName + "\\" + host + "\\" + machine;
        var backups = new Dictionary<DateTime, TorbeRo.Backup.Engine.BackupBrowser.VM.VMBackupData>();
        foreach (File file in ReadFiles("SELECT " + FileColumns + " FROM hist_files WHERE account = ? AND history_path LIKE ?", _account, folderPath + "\\%"))
        {
            foreach (FileVersion version in file.Versions)
            {
                TorbeRo.Backup.Engine.BackupBrowser.VM.VMBackupData backup;
                if (!backups.TryGetValue(version.ModifyDateUTC, out backup))
                {
                    backup = new TorbeRo.Backup.Engine.BackupBrowser.VM.VMBackupData(machine, version.ModifyDateUTC) { HostName = host, Compressed = version.IsCompressed == true, Encrypted = version.IsEncrypted == true };
                    backups.Add(version.ModifyDateUTC, backup);
                }
                backup.CompressedSize += version.CompressedSize;
                backup.OriginalSize += version.OriginalSize.GetValueOrDefault();
            }
        }
        var result = new List<TorbeRo.Backup.Engine.BackupBrowser.VM.VMBackupData>(backups.Values);
        result.Sort();
        return result;
    }

    #endregion

    #region Backups out of retention

    // Ids of the versions whose backups were let go (LoadHistoryFiles, DeleteBackupData): no kept
    // backup holds them any more.
    private readonly HashSet<int> _releasedVersions = new HashSet<int>();

    /// <summary>The Exchange backups of a database (GetVersions).</summary>
    public IEnumerable<TorbeRo.Backup.Engine.BackupBrowser.BaseBackupData> GetFullBackupHistory(string host, string storageGroup, string database)
    {
        return GetVersions(host, storageGroup, database).ConvertAll(backup => (TorbeRo.Backup.Engine.BackupBrowser.BaseBackupData)backup);
    }

    /// <summary>
    /// Loads an Exchange backup out of retention with the versions of its files, and lets them go:
    /// from now on no kept backup holds them.
    /// </summary>
    public void LoadHistoryFiles(ExchangeBackupData backup)
    {
        NotifyBackupInMemory(backup, false);
        lock (_releasedVersions)
        {
            _releasedVersions.Add(backup.DataFileID);
            foreach (ExchangeFile file in backup.Files)
            {
                _releasedVersions.Add(file.FileVersionID);
            }
        }
    }

    /// <summary>The VMware backups of a machine of a host (GetVMBackups).</summary>
    public IEnumerable<TorbeRo.Backup.Engine.BackupBrowser.BaseBackupData> FindFileDataAndCloudFilesDataByListCached(string host, string machine)
    {
        return GetVMBackups(host, machine).ConvertAll(backup => (TorbeRo.Backup.Engine.BackupBrowser.BaseBackupData)backup);
    }

    /// <summary>
    /// Deletes a VMware backup out of retention: the versions its machine's files have at the
    /// backup's time are held by no kept backup any more.
    /// </summary>
    public void DeleteBackupData(TorbeRo.Backup.Engine.BackupBrowser.VM.VMBackupData backup)
    {
        string folderPath = HistoryPathHelper.VMFolderName + "\\" + backup.HostName + "\\" + backup.MachineName;
        foreach (File file in ReadFiles("SELECT " + FileColumns + " FROM hist_files WHERE account = ? AND history_path LIKE ?", _account, folderPath + "\\%"))
        {
            foreach (FileVersion version in file.Versions)
            {
                if (version.ModifyDateUTC == backup.CreateDateUTC)
                {
                    lock (_releasedVersions)
                    {
                        _releasedVersions.Add(version.DBId);
                    }
                }
            }
        }
    }

    /// <summary>The id of the history folder of a path, 0 when there is none.</summary>
    public int GetNodeId(string folderPath)
    {
        List<string> ids = ReadStrings("SELECT id FROM hist_folders WHERE account = ? AND path = ?", _account, folderPath);
        return ids.Count == 0 ? 0 : int.Parse(ids[0]);
    }

    public int GetIdFromHistoryCached(string folderPath)
    {
        return GetNodeId(folderPath);
    }

    /// <summary>The files anywhere under a history folder, with their versions.</summary>
    public List<File> GetFileHistory(int folderId)
    {
        List<string> paths = ReadStrings("SELECT path FROM hist_folders WHERE account = ? AND id = ?", _account, folderId);
        if (paths.Count == 0)
            return new List<File>();
        return ReadFiles("SELECT " + FileColumns + " FROM hist_files WHERE account = ? AND history_path LIKE ?", _account, paths[0] + "\\%");
    }

    public List<File> FindFilesById(int folderId)
    {
        return GetFileHistory(folderId);
    }

    /// <summary>
    /// For each file under a history folder (by its id), the ids of its versions that kept backups
    /// still hold: all but the ones let go.
    /// </summary>
    public Dictionary<int, HashSet<int>> GetNodeHistory(int folderId)
    {
        var result = new Dictionary<int, HashSet<int>>();
        foreach (File file in GetFileHistory(folderId))
        {
            var kept = new HashSet<int>();
            foreach (FileVersion version in file.Versions)
            {
                lock (_releasedVersions)
                {
                    if (!_releasedVersions.Contains(version.DBId))
                        kept.Add(version.DBId);
                }
            }
            result[file.DBId] = kept;
        }
        return result;
    }

    public Dictionary<int, HashSet<int>> FindFilesDataByFileId(int folderId)
    {
        return GetNodeHistory(folderId);
    }

    #endregion

    #region Helpers

    private static File FirstOrNull(List<File> files)
    {
        return files.Count == 0 ? null : files[0];
    }

    private static void Execute(DatabaseConnection db, string sql, params object[] values)
    {
        using (DatabaseCommand command = db.CreateCommand(sql, values))
        {
            command.ExecuteNonQuery();
        }
    }

    private static long? NullableBool(bool? value)
    {
        return value.HasValue ? (value.Value ? 1L : 0L) : (long?)null;
    }

    private int[] ReadIds(string sql, params object[] values)
    {
        var result = new List<int>();
        using (DatabaseConnection db = OpenConnection())
        using (DatabaseCommand command = db.CreateCommand(sql, values))
        using (SQLiteDataReader reader = command.ExecuteReader())
        {
            while (reader.Read())
                result.Add(Convert.ToInt32(reader.GetValue(0)));
        }
        return result.ToArray();
    }

    private List<string> ReadStrings(string sql, params object[] values)
    {
        var result = new List<string>();
        using (DatabaseConnection db = OpenConnection())
        using (DatabaseCommand command = db.CreateCommand(sql, values))
        using (SQLiteDataReader reader = command.ExecuteReader())
        {
            while (reader.Read())
                result.Add(reader.GetValue(0).ToString());
        }
        return result;
    }

    private IEnumerable<string> FindPaths(string sql, string basePath, string namePattern, ICancelable cancelToken)
    {
        string prefix = basePath.TrimEnd('\\');
        var pattern = new Regex("^" + Regex.Escape(namePattern).Replace("\\*", ".*").Replace("\\?", ".") + "$", RegexOptions.IgnoreCase);
        var result = new List<string>();
        using (DatabaseConnection db = OpenConnection())
        using (DatabaseCommand command = db.CreateCommand(sql, new object[] { _account, prefix + "\\%" }))
        using (SQLiteDataReader reader = command.ExecuteReader())
        {
            while (reader.Read())
            {
                if (cancelToken != null && cancelToken.Cancelled)
                    break;
                if (pattern.IsMatch(reader.GetValue(1).ToString()))
                    result.Add(reader.GetValue(0).ToString());
            }
        }
        return result;
    }

    private List<File> ReadFiles(string sql, params object[] values)
    {
        var files = new List<File>();
        using (DatabaseConnection db = OpenConnection())
        {
            using (DatabaseCommand command = db.CreateCommand(sql, values))
            using (SQLiteDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    var file = new File(reader.GetString(2), reader.GetString(3), reader.IsDBNull(4) ? reader.GetString(3) : reader.GetString(4));
                    file.DBId = Convert.ToInt32(reader.GetValue(0));
                    file.DriveDbID = Convert.ToInt32(reader.GetValue(1));
                    file.ParentID = file.DriveDbID;
                    file.DriveID = reader.IsDBNull(5) ? null : reader.GetString(5);
                    long deleted = Convert.ToInt64(reader.GetValue(6));
                    file.DeletedDateUTC = deleted == 0 ? DateTime.MinValue : new DateTime(deleted, DateTimeKind.Utc);
                    files.Add(file);
                }
            }
            foreach (File file in files)
            {
                ReadVersions(db, file);
            }
        }
        return files;
    }

    private static void ReadVersions(DatabaseConnection db, File file)
    {
        var byId = new Dictionary<int, FileVersion>();
        using (DatabaseCommand command = db.CreateCommand("SELECT " + VersionColumns + " FROM hist_versions WHERE file_id = ? ORDER BY modify_utc", new object[] { file.DBId }))
        using (SQLiteDataReader reader = command.ExecuteReader())
        {
            while (reader.Read())
            {
                var version = new FileVersion(file, new DateTime(Convert.ToInt64(reader.GetValue(2)), DateTimeKind.Utc), Convert.ToInt64(reader.GetValue(3)));
                version.DBId = Convert.ToInt32(reader.GetValue(0));
                version.DBFileID = file.DBId;
                version.OriginalSize = reader.IsDBNull(4) ? (long?)null : Convert.ToInt64(reader.GetValue(4));
                version.isSimple = Convert.ToInt32(reader.GetValue(5)) != 0;
                version.IsDifferential = Convert.ToInt32(reader.GetValue(6)) != 0;
                version.DBDifferentialParentID = Convert.ToInt32(reader.GetValue(7));
                version.DifferentialPageSize = Convert.ToInt32(reader.GetValue(8));
                version.IsBroken = Convert.ToInt32(reader.GetValue(9)) != 0;
                version.IsCompressed = reader.IsDBNull(10) ? (bool?)null : Convert.ToInt32(reader.GetValue(10)) != 0;
                version.IsEncrypted = reader.IsDBNull(11) ? (bool?)null : Convert.ToInt32(reader.GetValue(11)) != 0;
                version.CloudPath = reader.IsDBNull(12) ? null : reader.GetString(12);
                version.UploadID = reader.IsDBNull(13) ? null : reader.GetString(13);
                version.FileNameIV = reader.IsDBNull(14) ? null : (byte[])reader.GetValue(14);
                version.EncrpyptionIV = reader.IsDBNull(15) ? null : (byte[])reader.GetValue(15);
                version.KDFSalt = reader.IsDBNull(16) ? null : (byte[])reader.GetValue(16);
                version.IsMd5Calculated = Convert.ToInt32(reader.GetValue(17)) != 0;
                version.Attributes = reader.IsDBNull(18) ? (FileAttributes?)null : (FileAttributes)Convert.ToInt32(reader.GetValue(18));
                version.DBJobID = Convert.ToInt32(reader.GetValue(19));
                version.HistoryPath = reader.IsDBNull(20) ? file.HistoryPath : reader.GetString(20);
                file.Versions.Add(version);
                byId[version.DBId] = version;
            }
        }
        file.Versions.Sort();
        foreach (FileVersion version in file.Versions)
        {
            FileVersion parent;
            if (version.IsDifferential && byId.TryGetValue(version.DBDifferentialParentID, out parent))
                version.DifferentialParent = parent;
        }
    }

    /// <summary>Inserts or updates the row of a file, with the folders of its path, and sets its ids.</summary>
    private void SaveFile(DatabaseConnection db, File file)
    {
        int folderId = ResolveFolder(db, file.GetDirectoryName());
        file.DriveDbID = folderId;
        file.ParentID = folderId;
        long deleted = file.DeletedDateUTC == DateTime.MinValue ? 0 : file.DeletedDateUTC.ToUniversalTime().Ticks;
        if (file.DBId <= 0)
        {
            using (DatabaseCommand command = db.CreateCommand("SELECT id FROM hist_files WHERE account = ? AND history_path = ?", new object[] { _account, file.HistoryPath }))
            {
                object id = command.ExecuteScalar();
                if (id != null && id != DBNull.Value)
                    file.DBId = Convert.ToInt32(id);
            }
        }
        if (file.DBId <= 0)
        {
            Execute(db, "INSERT INTO hist_files (account, folder_id, history_path, name, display_name, drive_id, deleted_utc) VALUES (?, ?, ?, ?, ?, ?, ?)",
                _account, folderId, file.HistoryPath, file.FileName, file.FileDisplayName, file.DriveID, deleted);
            file.DBId = LastId(db);
        }
        else
        {
            Execute(db, "UPDATE hist_files SET folder_id = ?, name = ?, display_name = ?, drive_id = ?, deleted_utc = ? WHERE id = ?",
                folderId, file.FileName, file.FileDisplayName, file.DriveID, deleted, file.DBId);
        }
        lock (_fileCache)
        {
            _fileCache[file.HistoryPath] = file;
        }
    }

    /// <summary>Inserts or updates the row of a version and sets its ids.</summary>
    private static void SaveVersion(DatabaseConnection db, File file, FileVersion version)
    {
        version.DBFileID = file.DBId;
        if (version.IsDifferential && version.DifferentialParent is FileVersion)
            version.DBDifferentialParentID = ((FileVersion)version.DifferentialParent).DBId;
        object[] values =
        {
            file.DBId, version.ModifyDateUTC.ToUniversalTime().Ticks, version.CompressedSize, version.OriginalSize, version.isSimple, version.IsDifferential,
            version.DBDifferentialParentID, version.DifferentialPageSize, version.IsBroken, NullableBool(version.IsCompressed), NullableBool(version.IsEncrypted),
            version.CloudPath, version.UploadID, version.FileNameIV, version.EncrpyptionIV, version.KDFSalt, version.IsMd5Calculated,
            version.Attributes.HasValue ? (object)(int)version.Attributes.Value : null, version.DBJobID, version.HistoryPath
        };
        if (version.DBId <= 0)
        {
            Execute(db, "INSERT INTO hist_versions (file_id, modify_utc, compressed_size, original_size, is_simple, is_differential, parent_version_id, page_size, is_broken, is_compressed, is_encrypted, cloud_path, upload_id, name_iv, encryption_iv, kdf_salt, md5_calculated, attributes, job_id, history_path) VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)", values);
            version.DBId = LastId(db);
        }
        else
        {
            var update = new List<object>(values);
            update.Add(version.DBId);
            Execute(db, "UPDATE hist_versions SET file_id = ?, modify_utc = ?, compressed_size = ?, original_size = ?, is_simple = ?, is_differential = ?, parent_version_id = ?, page_size = ?, is_broken = ?, is_compressed = ?, is_encrypted = ?, cloud_path = ?, upload_id = ?, name_iv = ?, encryption_iv = ?, kdf_salt = ?, md5_calculated = ?, attributes = ?, job_id = ?, history_path = ? WHERE id = ?", update.ToArray());
        }
    }

    /// <summary>The id of a folder path ("c:\a\b"), creating the missing folders from the top down.</summary>
    private int ResolveFolder(DatabaseConnection db, string folderPath)
    {
        int parentId = 0;
        string path = string.Empty;
        foreach (string name in folderPath.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries))
        {
            path = path.Length == 0 ? name : path + "\\" + name;
            int id;
            using (DatabaseCommand command = db.CreateCommand("SELECT id FROM hist_folders WHERE account = ? AND path = ?", new object[] { _account, path }))
            {
                object found = command.ExecuteScalar();
                id = found == null || found == DBNull.Value ? 0 : Convert.ToInt32(found);
            }
            if (id == 0)
            {
                Execute(db, "INSERT INTO hist_folders (account, parent_id, name, path) VALUES (?, ?, ?, ?)", _account, parentId, name, path);
                id = LastId(db);
            }
            parentId = id;
        }
        return parentId;
    }

    private static int LastId(DatabaseConnection db)
    {
        using (DatabaseCommand command = db.CreateCommand("SELECT last_insert_rowid()", new object[0]))
        {
            return Convert.ToInt32(command.ExecuteScalar());
        }
    }

    #endregion

    public long GetTotalSize() { return GetTotalCompressedSize(); }
    public File FindFile(string historyPath) { return GetFile(historyPath); }
    public File GetFileInfo(string historyPath) { return GetFile(historyPath); }
    public void MarkDeleted(File file, bool deleted) { RemoveRootInfo(file, deleted); }
    public void Save(File file) { AddOrUpdate(file); }

    public void Save(File file, FileVersion version) { AddOrUpdate(file, version); }

    public void DeleteHistoryLocalCopies() { ClearCaches(); }
}

