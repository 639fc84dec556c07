/*
 * Keeps a SQLite backup catalogue on disk. The constructor creates the database file, or walks an
 * existing one up a chain of schema steps. The other methods read and write history, settings,
 * accounts, import jobs, folder branches and Exchange backup records, each through a connection
 * from OpenConnection. Instances on the same file share one DatabaseInfo, stored in the static
 * DatabaseInfos map under the trimmed, case-folded path, so only the first instance per file runs
 * CreateOrUpgradeDatabase and later ones copy its versions. Folder, folder-record, host and
 * database-id lookups use per-instance dictionaries that are emptied once they pass 1000 entries.
 * A read handle per file stays in OpenedFiles until CloseAllConnections disposes it, clears the
 * shared info and clears the SQLite connection pools.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Threading;
using System.Xml.Serialization;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.BackupBrowser.Exchange;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.Properties;
using TorbeRo.Backup.Engine.Status;
using TorbeRo.Backup.Engine.Status.Error;
using TorbeRo.Backup.Engine.Utils.Report;
using Obfuscated.Strings;
using MessageEventArgs2 = MessageEventArgs;

// ReSharper disable once CheckNamespace
public class BackupDatabase {
    #region Constants and Fields

    // database update constant value
    public const string ComponentVersion = "3.9.0.10";

    // path to database file
    private string _dbFilePath;

    // keep one shared connection open
    private bool _keepConnectionOpen;

    // shared connection
    private DatabaseConnection _sharedConnection;

    // folder entries by serial
    private Dictionary<string, DriveDetails> _folderEntries;

    // integer settings cache
    private SortedDictionary<string, int> _settings;

    // database information shared by all instances on the same file
    private DatabaseInfo _databaseInfo;

    /// <summary>
    /// Holds the engine version text read by ReadDatabaseInfo or set by InitializeDatabaseInfo.
    /// When another instance already prepared the same file, the constructor copies it from the
    /// shared DatabaseInfo instead.
    /// </summary>
    private string _engineVersion;
    /// <summary>
    /// Backing value of SchemaVersion. It is null until the constructor copies it from the shared
    /// info or the create or upgrade path sets it, and it decides which index scripts and upgrade
    /// steps run.
    /// </summary>
    private Version _schemaVersion;
    /// <summary>
    /// InitializeDatabaseInfo stores this in UTC. ReadDatabaseInfo takes whatever date the database
    /// holds and only logs it converted to local time.
    /// </summary>
    private DateTime _lastUpdated;

    // time of the last progress report
    protected DateTime lastProgressReport = DateTime.MinValue;

    // folder keys cache
    private readonly KeyedSet<FolderKey> _folderCache = new KeyedSet<FolderKey>();

    // folder records by id
    private readonly Dictionary<int, FileRange> _folderRecordCache = new Dictionary<int, FileRange>();

    // database ids cache
    private readonly Dictionary<string, int> _databaseIdCache = new Dictionary<string, int>();

    // host ids cache
    private readonly Dictionary<string, int> _hostIdCache = new Dictionary<string, int>();

    // import job ids cache
    private readonly Dictionary<string, int> _importJobCache = new Dictionary<string, int>();

    // lock for the folder caches
    private static readonly object FolderCacheLock = new object();

    // lock for account creation
    private static readonly object AccountLock = new object();

    // database information by database file
    private static readonly Dictionary<string, DatabaseInfo> DatabaseInfos = new Dictionary<string, DatabaseInfo>();

    // opened database files
    private static readonly Dictionary<string, FileStream> OpenedFiles = new Dictionary<string, FileStream>();

    // lock for import jobs
    private static readonly object ImportLock = new object();
    #endregion

    #region DatabaseFilePath

    /// <summary>path to database file</summary>
    private string DatabaseFilePath
    {
        // Whenever no path was given to the constructor, this reads
        // EngineSettings.CurrentDatabaseFilePath again on every access, so a default-constructed
        // instance follows that setting.
        get
        {
            if (string.IsNullOrEmpty(_dbFilePath))
            {
                // Trimmed and case-folded like the constructor argument, so both forms give the
                // same DatabaseInfos and OpenedFiles key.
                return PathHelper.ToFileSystemCase(EngineSettings.CurrentDatabaseFilePath.Trim());
            }
            return _dbFilePath;
        }
    }

    /// <summary>Sets whether one shared connection is kept open</summary>
    public void SetKeepConnectionOpen(bool keepOpen)
    {
        // Any existing shared connection has its keep-open flag cleared and is disposed, even when
        // keepOpen is true. The next OpenConnection therefore starts fresh under the new mode.
        _keepConnectionOpen = keepOpen;
        if (_sharedConnection != null) {
            _sharedConnection.SetKeepOpen(false);
            _sharedConnection.Dispose();
        }
        _sharedConnection = null;
    }

    /// <summary>Gets a connection</summary>
    protected DatabaseConnection OpenConnection()
    {
        // In keep-open mode every caller gets the same DatabaseConnection, though callers still
        // wrap the result in using blocks. The shared object is flagged with SetKeepOpen(true)
        // when it is created, and SetKeepConnectionOpen clears that flag before disposing it.
        if (_keepConnectionOpen)
        {
            if (_sharedConnection == null)
            {
                _sharedConnection = new DatabaseConnection(DatabaseFilePath);
                _sharedConnection.SetKeepOpen(true);
            }

            return _sharedConnection;
        }
        // Otherwise each call opens a new connection that the caller owns and disposes.
        var connection = new DatabaseConnection(DatabaseFilePath);
        return connection;
    }
    #endregion

    #region Database information

    internal string GetEngineVersion()
    {
        return _engineVersion;
    }

    private void SetEngineVersion(string value)
    {
        _engineVersion = value;
    }

    /// <summary>
    /// The property is left out of XML serialization. Its setter is private, so only the
    /// constructor, the create and upgrade paths and UpdateSchemaVersion change it.
    /// </summary>
    [XmlIgnore]
    public Version SchemaVersion
    {
        get { return _schemaVersion; }
        private set { _schemaVersion = value; }
    }

    internal DateTime GetLastUpdated()
    {
        return _lastUpdated;
    }

    /// <summary>The files of this database on disk: the database file and the SQLite side files
    /// (journal, write-ahead log, shared memory) that exist beside it.</summary>
    internal List<string> GetPathToDbFiles()
    {
        var files = new List<string>();
        // The empty suffix names the main file itself. A name is added only if it exists at call
        // time, so the list is empty when no file is there yet.
        foreach (string suffix in new[] { string.Empty, "-journal", "-wal", "-shm" })
        {
            if (System.IO.File.Exists(DatabaseFilePath + suffix))
                files.Add(DatabaseFilePath + suffix);
        }
        return files;
    }

    private void SetLastUpdated(DateTime value)
    {
        _lastUpdated = value;
    }

    /// <summary>
    /// Runs the DY() command, then fills the in-memory engine version from EngineSettings. The
    /// schema version comes from the Dy() text, which CreateOrUpgradeDatabase also uses as its
    /// final upgrade target. The time is taken as UTC. All three are then written as parameters of
    /// the DZ() command. It is called only for a brand-new file, inside the creation transaction.
    /// </summary>
    private void InitializeDatabaseInfo(DatabaseConnection connection)
    {
        using (var command = connection.CreateCommand(AppStrings.StringTable.DY(), new object[0]))
        {
            command.ExecuteNonQuery();
        }
        SetEngineVersion(EngineSettings.GetEngineVersion());
        SchemaVersion = new Version(AppStrings.StringTable.Dy());
        SetLastUpdated(DateTime.Now.ToUniversalTime());
        using (var command = connection.CreateCommand(AppStrings.StringTable.DZ(),
            new object[] { GetEngineVersion(), SchemaVersion.ToString(), ValueConverter.FormatDateTime(GetLastUpdated()) }))
        {
            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Reads the first row of the Dz() query into the engine version, schema version and
    /// last-updated time, and logs them. string.Format with DX() turns each raw column into text
    /// before it is parsed. A query with no row raises an exception. Every failure is logged and
    /// rethrown, so the constructor fails instead of going on with an unknown version.
    /// </summary>
    private void ReadDatabaseInfo()
    {
        try
        {
            using (DatabaseConnection connection = OpenConnection())
            using (var command = connection.CreateCommand(AppStrings.StringTable.Dz(), new object[0]))
            using (SQLiteDataReader reader = command.ExecuteReader())
            {
                if (reader.Read())
                {
                    SetEngineVersion(string.Format(AppStrings.StringTable.DX(), reader[AppStrings.StringTable.dA()]));
                    SchemaVersion = new Version(string.Format(AppStrings.StringTable.DX(), reader[AppStrings.StringTable.da()]));
                    // The stored date is read with DateTime.MinValue as the fallback value.
                    SetLastUpdated(ValueConverter.ToDateTimeOrDefault(reader[AppStrings.StringTable.dB()], DateTime.MinValue));
                    Log2.InfoFormat2(AppStrings.StringTable.db(), SchemaVersion, GetEngineVersion(), GetLastUpdated().ToLocalTime());
                }
                else
                {
                    throw new Exception(AppStrings.StringTable.dC());
                }
            }
        }
        catch (Exception ex)
        {
            Log2.Error2(AppStrings.StringTable.dc(), ex);
            throw;
        }
    }

    /// <summary>
    /// Writes the new version through dD(), updates the in-memory SchemaVersion that later upgrade
    /// checks compare against, then adds a database log entry. It runs on the caller's connection,
    /// so inside a step's transaction the stored version changes only on Commit. The in-memory
    /// value changes at once either way.
    /// </summary>
    private void UpdateSchemaVersion(DatabaseConnection connection, string version)
    {
        using (var command = connection.CreateCommand(AppStrings.StringTable.dD(), new object[] { version }))
        {
            command.ExecuteNonQuery();
        }
        // This must come before WriteDatabaseLog. That method stamps the entry with SchemaVersion
        // and writes nothing while it is below the FJ() version.
        SchemaVersion = new Version(version);
        WriteDatabaseLog(connection, string.Format(AppStrings.StringTable.dd(), version));
    }
    #endregion

    #region Schema

    /// <summary>
    /// Builds the list of index scripts for the current SchemaVersion. Eight scripts always run,
    /// and each version threshold adds more once SchemaVersion has reached it. Each script runs on
    /// its own, and a failure is only logged, so one failing script stops neither the rest nor the
    /// upgrade step around it.
    /// </summary>
    private void CreateIndexes(DatabaseConnection connection)
    {
        var scripts = new List<string>
        {
            AppStrings.StringTable.dE(),
            AppStrings.StringTable.de(),
            AppStrings.StringTable.dF(),
            AppStrings.StringTable.df(),
            AppStrings.StringTable.dG(),
            AppStrings.StringTable.dg(),
            AppStrings.StringTable.dH(),
            AppStrings.StringTable.dh()
        };
        // The check reads the in-memory SchemaVersion. An upgrade step that calls CreateIndexes
        // before UpdateSchemaVersion therefore gets only the scripts of the version it starts
        // from. Example: the dL() step runs CreateIndexes before moving to dL(), so dl() is not
        // added in that call. For a new file, InitializeDatabaseInfo has already set the Dy()
        // version, so every threshold at or below it applies.
        if (SchemaVersion >= new Version(AppStrings.StringTable.dI()))
        {
            scripts.Add(AppStrings.StringTable.di());
        }
        if (SchemaVersion >= new Version(AppStrings.StringTable.dJ()))
        {
            scripts.Add(AppStrings.StringTable.dj());
            scripts.Add(AppStrings.StringTable.dK());
            scripts.Add(AppStrings.StringTable.dk());
        }
        if (SchemaVersion >= new Version(AppStrings.StringTable.dL()))
        {
            scripts.Add(AppStrings.StringTable.dl());
        }
        if (SchemaVersion >= new Version(AppStrings.StringTable.dM()))
        {
            scripts.Add(AppStrings.StringTable.dm());
        }
        if (SchemaVersion >= new Version(AppStrings.StringTable.dN()))
        {
            scripts.Add(AppStrings.StringTable.dn());
            scripts.Add(AppStrings.StringTable.dO());
        }
        if (SchemaVersion >= new Version(AppStrings.StringTable.@do()))
        {
            scripts.Add(AppStrings.StringTable.dP());
            scripts.Add(AppStrings.StringTable.dp());
        }
        if (SchemaVersion >= new Version(AppStrings.StringTable.dQ()))
        {
            scripts.Add(AppStrings.StringTable.dq());
        }

        // Scripts run in list order on the caller's connection, inside any transaction the caller
        // opened.
        foreach (var script in scripts)
        {
            try
            {
                using (var command = connection.CreateCommand(script, new object[0]))
                {
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                // The error is logged together with the script text and then swallowed. The caller
                // is not told which scripts failed.
                Log2.Error2(string.Format(AppStrings.StringTable.dR(), script), ex);
            }
        }
    }

    /// <summary>
    /// CreateSchemaStep1 to CreateSchemaStep17 each run fixed command text without parameters on
    /// the caller's connection. Unlike CreateIndexes, they let any exception propagate. A new file
    /// runs all of them in number order in one transaction. The upgrade chain reuses steps 6 to 17
    /// one by one at the matching version steps.
    /// </summary>
    private static void CreateSchemaStep1(DatabaseConnection connection)
    {
        using (var command = connection.CreateCommand(AppStrings.StringTable.Dx(), new object[0]))
        {
            command.ExecuteNonQuery();
        }
    }

    private static void CreateSchemaStep2(DatabaseConnection connection)
    {
        using (var command = connection.CreateCommand(AppStrings.StringTable.dr(), new object[0]))
        {
            command.ExecuteNonQuery();
        }
    }

    private static void CreateSchemaStep3(DatabaseConnection connection)
    {
        using (var command = connection.CreateCommand(AppStrings.StringTable.En(), new object[0]))
        {
            command.ExecuteNonQuery();
        }
    }

    private static void CreateSchemaStep4(DatabaseConnection connection)
    {
        using (var command = connection.CreateCommand(AppStrings.StringTable.Ep(), new object[0]))
        {
            command.ExecuteNonQuery();
        }
    }

    private static void CreateSchemaStep5(DatabaseConnection connection)
    {
        using (var command = connection.CreateCommand(AppStrings.StringTable.EQ(), new object[0]))
        {
            command.ExecuteNonQuery();
        }
    }

    private static void CreateSchemaStep6(DatabaseConnection connection)
    {
        using (var command = connection.CreateCommand(AppStrings.StringTable.EJ(), new object[0]))
        {
            command.ExecuteNonQuery();
        }
    }

    private static void CreateSchemaStep7(DatabaseConnection connection)
    {
        using (var command = connection.CreateCommand(AppStrings.StringTable.Ej(), new object[0]))
        {
            command.ExecuteNonQuery();
        }
    }

    private static void CreateSchemaStep8(DatabaseConnection connection)
    {
        using (var command = connection.CreateCommand(AppStrings.StringTable.dS(), new object[0]))
        {
            command.ExecuteNonQuery();
        }
    }

    private static void CreateSchemaStep9(DatabaseConnection connection)
    {
        using (var command = connection.CreateCommand(AppStrings.StringTable.EP(), new object[0]))
        {
            command.ExecuteNonQuery();
        }
    }

    private static void CreateSchemaStep10(DatabaseConnection connection)
    {
        using (var command = connection.CreateCommand(AppStrings.StringTable.EO(), new object[0]))
        {
            command.ExecuteNonQuery();
        }
    }

    private static void CreateSchemaStep11(DatabaseConnection connection)
    {
        using (var command = connection.CreateCommand(AppStrings.StringTable.Eo(), new object[0]))
        {
            command.ExecuteNonQuery();
        }
    }

    private static void CreateSchemaStep12(DatabaseConnection connection)
    {
        using (var command = connection.CreateCommand(AppStrings.StringTable.Eq(), new object[0]))
        {
            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Runs three scripts in list order, and the first failure stops the rest.
    /// </summary>
    private static void CreateSchemaStep13(DatabaseConnection connection)
    {
        var scripts = new List<string> { AppStrings.StringTable.ds(), AppStrings.StringTable.dT(), AppStrings.StringTable.dt() };
        foreach (string script in scripts)
        {
            using (var command = connection.CreateCommand(script, new object[0]))
            {
                command.ExecuteNonQuery();
            }
        }
    }

    /// <summary>
    /// Runs two commands in order; a failure in the second leaves the first uncommitted along with
    /// the caller's transaction.
    /// </summary>
    private static void CreateSchemaStep14(DatabaseConnection connection)
    {
        using (var command = connection.CreateCommand(AppStrings.StringTable.Ek(), new object[0]))
        {
            command.ExecuteNonQuery();
        }
        using (var command = connection.CreateCommand(AppStrings.StringTable.EL(), new object[0]))
        {
            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Runs four scripts in array order, stopping at the first exception.
    /// </summary>
    private static void CreateSchemaStep15(DatabaseConnection connection)
    {
        string[] scripts = { AppStrings.StringTable.El(), AppStrings.StringTable.EM(), AppStrings.StringTable.Em(), AppStrings.StringTable.EN() };
        foreach (string script in scripts)
        {
            using (var command = connection.CreateCommand(script, new object[0]))
            {
                command.ExecuteNonQuery();
            }
        }
    }

    /// <summary>
    /// Runs four scripts in array order, stopping at the first exception, like step 15.
    /// </summary>
    private static void CreateSchemaStep16(DatabaseConnection connection)
    {
        string[] scripts = { AppStrings.StringTable.ER(), AppStrings.StringTable.Er(), AppStrings.StringTable.ES(), AppStrings.StringTable.Es() };
        foreach (string script in scripts)
        {
            using (var command = connection.CreateCommand(script, new object[0]))
            {
                command.ExecuteNonQuery();
            }
        }
    }

    private static void CreateSchemaStep17(DatabaseConnection connection)
    {
        using (var command = connection.CreateCommand(AppStrings.StringTable.EK(), new object[0]))
        {
            command.ExecuteNonQuery();
        }
    }
    #endregion

    #region Update DB

    /// <summary>Converts stored paths to folder references</summary>
    private void ConvertLegacyPaths(DatabaseConnection connection)
    {
        // CountPendingPaths supplies total, which is used only for the early return and the
        // progress percentage. The loop below ends when a batch query returns no rows.
        int processed = 0;
        int total = CountPendingPaths(connection);
        if (total == 0)
        {
            return;
        }
        Log2.InfoFormat4(AppStrings.StringTable.dU(), total);
        try
        {
            // Each pass re-runs the same batch query and stops only when a pass reads no rows.
            // Progress therefore depends on the per-row update changing what the query selects.
            while (true)
            {
                var records = new List<PathRecord>();
                using (var command = connection.CreateCommand(AppStrings.StringTable.du(), new object[0]))
                using (SQLiteDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Columns are read by position: 0 is the record id, 1 the stored path and
                        // 2 the parent id. A missing id becomes int.MinValue, and a null path
                        // becomes an empty string.
                        var values = new object[3];
                        reader.GetValues(values);
                        var record = new PathRecord();
                        record.SetId(ValueConverter.ToIntOrDefault(values[0], int.MinValue));
                        record.SetParentId(ValueConverter.ToIntOrDefault(values[2], int.MinValue));
                        record.SetPath(values[1] == null ? string.Empty : values[1].ToString());
                        records.Add(record);
                    }
                }

                if (records.Count == 0)
                {
                    break;
                }

                foreach (PathRecord record in records)
                {
                    // Only paths that contain the BL() text are converted. The others are logged
                    // as errors but still count toward progress.
                    if (record.GetPath().Contains(AppStrings.StringTable.BL()))
                    {
                        // Keeps everything before the last backslash, which is the folder part.
                        // Example: C:\data\a.txt gives C:\data.
                        string folder = record.GetPath().Substring(0, record.GetPath().LastIndexOf('\\'));
                        List<int> createdIds;
                        // ResolveFolderId walks the folder chain under the record's parent id,
                        // inserting missing levels because allowInsert is true, and returns the id
                        // of the deepest folder. The list of created ids is not used here.
                        int folderId = ResolveFolderId(connection, folder, record.GetParentId(), true, out createdIds);
                        // Points the record at the resolved folder, binding the folder id first
                        // and then the record id.
                        using (var command = connection.CreateCommand(AppStrings.StringTable.dV(), new object[] { folderId, record.GetId() }))
                        {
                            command.ExecuteNonQuery();
                        }
                    }
                    else
                    {
                        Log2.ErrorFormat5(AppStrings.StringTable.dv(), record.GetPath());
                    }

                    processed++;
                    // Progress is sent only when more than 250 milliseconds have passed since
                    // lastProgressReport, so large conversions do not report on every row.
                    if (DateTime.Now.Subtract(lastProgressReport) > new TimeSpan(0, 0, 0, 0, 250))
                    {
                        // The percentage is capped at 99, so 100 is sent only once, after the
                        // loop. Example: processed 1990 of 2000 gives 99.5, which truncates to 99.
                        // If processed runs past total, such as 2100 of 2000, the 105 is clamped
                        // to 99.
                        int percent = (int)(processed * 100d / total);
                        if (percent > 99)
                        {
                            percent = 99;
                        }
                        // Both progress arguments get the same percent, with a processed-of-total
                        // text from dW().
                        DatabaseSync.ReportProgress(percent, percent, LogLevel.Error,
                            string.Format(AppStrings.StringTable.dW(), processed, total));
                        lastProgressReport = DateTime.Now;
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // Folder ids cached during this run can belong to rows inserted in the caller's
            // transaction, which is not committed on this path. ClearCaches drops them before the
            // exception is rethrown.
            Log2.Error2(AppStrings.StringTable.dw(), ex);
            ClearCaches();
            throw;
        }
        // This final report is reached only when the loop ends normally. The early return for a
        // zero total skips it.
        DatabaseSync.ReportProgress(100, 100, LogLevel.Error, AppStrings.StringTable.dX());
    }

    /// <summary>Counts paths that still wait for conversion</summary>
    protected static int CountPendingPaths(DatabaseConnection connection)
    {
        // Reads one value from the first row of the dx() query. No row or a null value gives 0,
        // which makes ConvertLegacyPaths return at once.
        int result = 0;
        using (var command = connection.CreateCommand(AppStrings.StringTable.dx(), new object[0]))
        using (SQLiteDataReader reader = command.ExecuteReader())
        {
            if (reader.Read())
            {
                result = ValueConverter.ToIntOrDefault(reader[0], 0);
            }
        }
        return result;
    }

    /// <summary>
    /// Runs ApplyMaintenance on its own connection and outside any transaction.
    /// </summary>
    public void RefreshDatabase()
    {
        using (DatabaseConnection connection = OpenConnection())
        {
            ApplyMaintenance(connection);
        }
    }

    /// <summary>
    /// Chooses between two maintenance commands by comparing the in-memory SchemaVersion with the
    /// dy() version: below it dZ() runs, otherwise dz(). Besides RefreshDatabase, the es() upgrade
    /// step calls it before moving the version on, so there it sees the version that step starts
    /// from.
    /// </summary>
    private void ApplyMaintenance(DatabaseConnection connection)
    {
        Log2.Info3(AppStrings.StringTable.dY());
        string script;
        if (SchemaVersion < new Version(AppStrings.StringTable.dy()))
        {
            script = AppStrings.StringTable.dZ();
        }
        else
        {
            script = AppStrings.StringTable.dz();
        }
        using (var command = connection.CreateCommand(script, new object[0]))
        {
            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Inserts the name lower-cased together with the value. On SQLite error code 19, it checks
    /// with EB() whether a row for the value exists. If one does, the failure is treated as an
    /// existing entry and swallowed; if not, the original exception is rethrown. Other SQLite
    /// errors are logged and swallowed, and any other exception is logged and rethrown.
    /// </summary>
    protected static void InsertFolderOrIgnore(DatabaseConnection connection, string name, string value)
    {
        try
        {
            using (var command = connection.CreateCommand(AppStrings.StringTable.EA(), new object[] { name.ToLower(), value }))
            {
                command.ExecuteNonQuery();
            }
        }
        catch (SQLiteException ex)
        {
            Log2.Error2(AppStrings.StringTable.Ea(), ex);
            // 19 is SQLite's constraint-violation result code.
            if (ex.ErrorCode == 19)
            {
                using (var command = connection.CreateCommand(AppStrings.StringTable.EB(), new object[] { value }))
                using (SQLiteDataReader reader = command.ExecuteReader())
                {
                    if (!reader.Read())
                    {
                        // Rethrows the caught SQLiteException with its original stack. The
                        // enclosing using blocks dispose the reader and command on the way out.
                        throw;
                    }
                }
            }
        }
        catch (Exception ex)
        {
            Log2.Error2(AppStrings.StringTable.Eb(), ex);
            throw;
        }
    }

    /// <summary>Creates a new database or upgrades it to the actual version</summary>
    private void CreateOrUpgradeDatabase()
    {
        // The whole create or upgrade runs while the ET() file lock is held. The finally block
        // releases it on every exit, including the early return after creating a new file and any
        // rethrown failure.
        try
        {
            try
            {
                FileLockHelper.Lock(AppStrings.StringTable.ET());
                var databaseFile = new FileInfo(DatabaseFilePath);
                // A missing or zero-length file counts as new. Its directory and an empty file are
                // created if needed, and then the full schema is built in one transaction.
                if (!databaseFile.Exists || databaseFile.Length == 0L)
                {
                    // Directory is null only for a path that has no parent, such as a drive root.
                    // That case is logged and fails with DirectoryNotFoundException.
                    if (databaseFile.Directory == null)
                    {
                        Log2.ErrorFormat5(AppStrings.StringTable.Et(), DatabaseFilePath);
                        throw new DirectoryNotFoundException();
                    }
                    if (!databaseFile.Directory.Exists)
                    {
                        databaseFile.Directory.Create();
                    }
                    if (!databaseFile.Exists)
                    {
                        // The empty using block closes the new FileStream straight away, so no
                        // handle stays open on the file.
                        using (databaseFile.Create())
                        {
                        }
                    }
                    using (DatabaseConnection connection = OpenConnection())
                    {
                        try
                        {
                            // Every creation step shares this one transaction. If any step throws,
                            // the transaction is disposed without Commit and none of the schema is
                            // kept; the error is then logged and rethrown.
                            using (SQLiteTransaction transaction = connection.BeginTransaction())
                            {
                                // InitializeDatabaseInfo goes first so that SchemaVersion already
                                // holds the Dy() version when CreateIndexes picks its scripts and
                                // WriteDatabaseLog decides whether to write.
                                InitializeDatabaseInfo(connection);
                                CreateSchemaStep1(connection);
                                CreateSchemaStep2(connection);
                                CreateSchemaStep3(connection);
                                CreateSchemaStep4(connection);
                                CreateSchemaStep5(connection);
                                CreateSchemaStep6(connection);
                                CreateSchemaStep7(connection);
                                CreateSchemaStep8(connection);
                                CreateSchemaStep9(connection);
                                CreateSchemaStep10(connection);
                                CreateSchemaStep11(connection);
                                CreateSchemaStep12(connection);
                                CreateSchemaStep13(connection);
                                CreateSchemaStep14(connection);
                                CreateSchemaStep15(connection);
                                CreateSchemaStep16(connection);
                                CreateSchemaStep17(connection);
                                CreateIndexes(connection);
                                WriteDatabaseLog(connection, AppStrings.StringTable.EU());
                                transaction.Commit();
                            }
                        }
                        catch (Exception ex)
                        {
                            Log2.Error2(AppStrings.StringTable.Eu(), ex);
                            throw;
                        }
                    }
                    // A new file is already at the Dy() version, so the upgrade chain below is
                    // skipped.
                    return;
                }

                // For an existing file, the stored versions are read first. Each block below then
                // runs only while SchemaVersion is below its target, in the order written. Every
                // block ends with UpdateSchemaVersion, so the next comparison sees the new value.
                ReadDatabaseInfo();
                // A file stamped with a version above Dy() is not changed back. A warning is
                // logged, and a message naming both versions goes to the database log through
                // DeleteExecutions.
                if (SchemaVersion > new Version(AppStrings.StringTable.Dy()))
                {
                    Log2.WarnFormat5(AppStrings.StringTable.EV(), DatabaseFilePath);
                    DeleteExecutions(string.Format(AppStrings.StringTable.Ev(), AppStrings.StringTable.Dy(), SchemaVersion));
                }

                // This block has no transaction. CreateIndexes swallows its own script errors, so
                // only the version update can make it fail.
                if (SchemaVersion < new Version(AppStrings.StringTable.EW()))
                {
                    try
                    {
                        using (DatabaseConnection connection = OpenConnection())
                        {
                            CreateIndexes(connection);
                            UpdateSchemaVersion(connection, AppStrings.StringTable.EW());
                        }
                        Log2.Info3(AppStrings.StringTable.Ew());
                    }
                    catch (Exception ex)
                    {
                        Log2.Error2(AppStrings.StringTable.EX(), ex);
                        throw;
                    }
                }

                // If any command here throws, the transaction is disposed uncommitted and the
                // stored version stays below dI(). The constructor then fails, and the next
                // instance for this file retries this same step.
                if (SchemaVersion < new Version(AppStrings.StringTable.dI()))
                {
                    try
                    {
                        using (DatabaseConnection connection = OpenConnection())
                        using (SQLiteTransaction transaction = connection.BeginTransaction())
                        {
                            CreateSchemaStep6(connection);
                            using (var command = connection.CreateCommand(AppStrings.StringTable.Ex(), new object[0]))
                            {
                                command.ExecuteNonQuery();
                            }
                            using (var command = connection.CreateCommand(AppStrings.StringTable.EY(), new object[0]))
                            {
                                command.ExecuteNonQuery();
                            }
                            using (var command = connection.CreateCommand(AppStrings.StringTable.Ey(), new object[0]))
                            {
                                command.ExecuteNonQuery();
                            }
                            UpdateSchemaVersion(connection, AppStrings.StringTable.dI());
                            transaction.Commit();
                        }
                        Log2.Info3(AppStrings.StringTable.EZ());
                    }
                    catch (Exception ex)
                    {
                        Log2.Error2(AppStrings.StringTable.Ez(), ex);
                        throw;
                    }
                }

                if (SchemaVersion < new Version(AppStrings.StringTable.eA()))
                {
                    try
                    {
                        using (DatabaseConnection connection = OpenConnection())
                        using (SQLiteTransaction transaction = connection.BeginTransaction())
                        {
                            CreateSchemaStep7(connection);
                            using (var command = connection.CreateCommand(AppStrings.StringTable.ea(), new object[0]))
                            {
                                command.ExecuteNonQuery();
                            }
                            UpdateSchemaVersion(connection, AppStrings.StringTable.eA());
                            transaction.Commit();
                        }
                        Log2.Info3(AppStrings.StringTable.eB());
                    }
                    catch (Exception ex)
                    {
                        Log2.Error2(AppStrings.StringTable.eb(), ex);
                        throw;
                    }
                }

                if (SchemaVersion < new Version(AppStrings.StringTable.eC()))
                {
                    try
                    {
                        using (DatabaseConnection connection = OpenConnection())
                        using (SQLiteTransaction transaction = connection.BeginTransaction())
                        {
                            // Rewrites are collected into hostPaths first and applied only after
                            // the reader is disposed.
                            var hostPaths = new Dictionary<int, string>();
                            using (var command = connection.CreateCommand(AppStrings.StringTable.ec(), new object[0]))
                            using (SQLiteDataReader reader = command.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    var path = string.Format(AppStrings.StringTable.DX(), reader[AppStrings.StringTable.eD()]);
                                    var id = ValueConverter.ToIntOrDefault(reader[AppStrings.StringTable.Ec()], int.MinValue);
                                    // Only paths starting with the ed() text are rewritten.
                                    // Leading backslashes are trimmed, and the rest is split at
                                    // the next backslash into the two arguments of eE(). Example:
                                    // host\share\dir splits at index 4 into host and share\dir. A
                                    // path with no further backslash is left out.
                                    if (path.StartsWith(AppStrings.StringTable.ed()))
                                    {
                                        path = path.TrimStart('\\');
                                        int index = path.IndexOf('\\');
                                        if (index > 0)
                                        {
                                            path = string.Format(AppStrings.StringTable.eE(), path.Substring(0, index),
                                                path.Substring(index + 1));
                                            // Dictionary.Add throws on a repeated id, which would
                                            // roll the whole step back.
                                            hostPaths.Add(id, path);
                                            Log2.InfoFormat3(AppStrings.StringTable.ee(), id, path);
                                        }
                                    }
                                }
                            }

                            foreach (KeyValuePair<int, string> hostPath in hostPaths)
                            {
                                using (var command = connection.CreateCommand(AppStrings.StringTable.eF(), new object[] { hostPath.Value, hostPath.Key }))
                                {
                                    command.ExecuteNonQuery();
                                }
                            }
                            UpdateSchemaVersion(connection, AppStrings.StringTable.eC());
                            transaction.Commit();
                        }
                        Log2.Info3(AppStrings.StringTable.ef());
                    }
                    catch (Exception ex)
                    {
                        Log2.Error2(AppStrings.StringTable.eG(), ex);
                        throw;
                    }
                }

                if (SchemaVersion < new Version(AppStrings.StringTable.eg()))
                {
                    try
                    {
                        using (DatabaseConnection connection = OpenConnection())
                        using (SQLiteTransaction transaction = connection.BeginTransaction())
                        {
                            using (var command = connection.CreateCommand(AppStrings.StringTable.eH(), new object[0]))
                            {
                                command.ExecuteNonQuery();
                            }
                            UpdateSchemaVersion(connection, AppStrings.StringTable.eg());
                            transaction.Commit();
                        }
                        Log2.Info3(AppStrings.StringTable.eh());
                    }
                    catch (Exception ex)
                    {
                        Log2.Error2(AppStrings.StringTable.eI(), ex);
                        throw;
                    }
                }

                if (SchemaVersion < new Version(AppStrings.StringTable.ei()))
                {
                    try
                    {
                        using (DatabaseConnection connection = OpenConnection())
                        using (SQLiteTransaction transaction = connection.BeginTransaction())
                        {
                            using (var command = connection.CreateCommand(AppStrings.StringTable.eJ(), new object[0]))
                            {
                                command.ExecuteNonQuery();
                            }
                            using (var command = connection.CreateCommand(AppStrings.StringTable.ej(), new object[0]))
                            {
                                command.ExecuteNonQuery();
                            }
                            UpdateSchemaVersion(connection, AppStrings.StringTable.ei());
                            transaction.Commit();
                        }
                        Log2.Info3(AppStrings.StringTable.eK());
                    }
                    catch (Exception ex)
                    {
                        Log2.Error2(AppStrings.StringTable.ek(), ex);
                        throw;
                    }
                }

                if (SchemaVersion < new Version(AppStrings.StringTable.dJ()))
                {
                    try
                    {
                        using (DatabaseConnection connection = OpenConnection())
                        using (SQLiteTransaction transaction = connection.BeginTransaction())
                        {
                            using (var command = connection.CreateCommand(AppStrings.StringTable.eL(), new object[0]))
                            {
                                command.ExecuteNonQuery();
                            }
                            CreateSchemaStep8(connection);
                            UpdateSchemaVersion(connection, AppStrings.StringTable.dJ());
                            transaction.Commit();
                        }
                        Log2.Info3(AppStrings.StringTable.el());
                    }
                    catch (Exception ex)
                    {
                        Log2.Error2(AppStrings.StringTable.eM(), ex);
                        throw;
                    }
                }

                // The path conversion commits together with the version update. If it fails part
                // way, none of it is kept, the folder caches are cleared, and the step runs again
                // on the next start.
                if (SchemaVersion < new Version(AppStrings.StringTable.em()))
                {
                    try
                    {
                        using (DatabaseConnection connection = OpenConnection())
                        using (SQLiteTransaction transaction = connection.BeginTransaction())
                        {
                            CreateIndexes(connection);
                            ConvertLegacyPaths(connection);
                            UpdateSchemaVersion(connection, AppStrings.StringTable.em());
                            transaction.Commit();
                        }
                        Log2.Info3(AppStrings.StringTable.eN());
                    }
                    catch (Exception ex)
                    {
                        Log2.Error2(AppStrings.StringTable.en(), ex);
                        throw;
                    }
                }

                if (SchemaVersion < new Version(AppStrings.StringTable.eO()))
                {
                    try
                    {
                        using (DatabaseConnection connection = OpenConnection())
                        using (SQLiteTransaction transaction = connection.BeginTransaction())
                        {
                            using (var command = connection.CreateCommand(AppStrings.StringTable.eo(), new object[0]))
                            {
                                command.ExecuteNonQuery();
                            }
                            CreateSchemaStep9(connection);
                            UpdateSchemaVersion(connection, AppStrings.StringTable.eO());
                            transaction.Commit();
                        }
                        Log2.Info3(AppStrings.StringTable.eP());
                    }
                    catch (Exception ex)
                    {
                        Log2.Error2(AppStrings.StringTable.ep(), ex);
                        throw;
                    }
                }

                if (SchemaVersion < new Version(AppStrings.StringTable.eQ()))
                {
                    try
                    {
                        using (DatabaseConnection connection = OpenConnection())
                        using (SQLiteTransaction transaction = connection.BeginTransaction())
                        {
                            using (var command = connection.CreateCommand(AppStrings.StringTable.eq(), new object[0]))
                            {
                                command.ExecuteNonQuery();
                            }
                            using (var command = connection.CreateCommand(AppStrings.StringTable.eR(), new object[0]))
                            {
                                command.ExecuteNonQuery();
                            }
                            UpdateSchemaVersion(connection, AppStrings.StringTable.eQ());
                            transaction.Commit();
                        }
                        Log2.Info3(AppStrings.StringTable.er());
                    }
                    catch (Exception ex)
                    {
                        Log2.Error2(AppStrings.StringTable.eS(), ex);
                        throw;
                    }
                }

                // Runs three commands, then reads each row of eV() into an ExchangeRecord. After
                // that reader closes, each record is logged as a warning and handled by two
                // commands: eX() with its number and id, then ex() with its id. ApplyMaintenance
                // runs before the version moves to es().
                if (SchemaVersion < new Version(AppStrings.StringTable.es()))
                {
                    try
                    {
                        using (DatabaseConnection connection = OpenConnection())
                        using (SQLiteTransaction transaction = connection.BeginTransaction())
                        {
                            using (var command = connection.CreateCommand(AppStrings.StringTable.eT(), new object[0]))
                            {
                                command.ExecuteNonQuery();
                            }
                            using (var command = connection.CreateCommand(AppStrings.StringTable.et(), new object[0]))
                            {
                                command.ExecuteNonQuery();
                            }
                            using (var command = connection.CreateCommand(AppStrings.StringTable.eU(), new object[0]))
                            {
                                command.ExecuteNonQuery();
                            }
                            Log2.Info3(AppStrings.StringTable.eu());

                            var records = new List<ExchangeRecord>();
                            using (var command = connection.CreateCommand(AppStrings.StringTable.eV(), new object[0]))
                            using (SQLiteDataReader reader = command.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    var record = new ExchangeRecord();
                                    // A missing id or number becomes 0, and a null text becomes an
                                    // empty string.
                                    record.SetId(ValueConverter.ToIntOrDefault(reader[AppStrings.StringTable.Ec()], 0));
                                    record.SetNumber(ValueConverter.ToIntOrDefault(reader[AppStrings.StringTable.ev()], 0));
                                    record.SetText(ValueConverter.ToStringOrEmpty(reader[AppStrings.StringTable.eW()]));
                                    records.Add(record);
                                }
                            }

                            foreach (ExchangeRecord record in records)
                            {
                                Log2.WarnFormat3(AppStrings.StringTable.ew(), record.GetText(), record.GetId(), record.GetNumber());
                                using (var command = connection.CreateCommand(AppStrings.StringTable.eX(), new object[] { record.GetNumber(), record.GetId() }))
                                {
                                    command.ExecuteNonQuery();
                                }
                                using (var command = connection.CreateCommand(AppStrings.StringTable.ex(), new object[] { record.GetId() }))
                                {
                                    command.ExecuteNonQuery();
                                }
                            }
                            ApplyMaintenance(connection);
                            UpdateSchemaVersion(connection, AppStrings.StringTable.es());
                            transaction.Commit();
                        }
                        Log2.Info3(AppStrings.StringTable.eY());
                    }
                    catch (Exception ex)
                    {
                        Log2.Error2(AppStrings.StringTable.ey(), ex);
                        throw;
                    }
                }

                // Reads a count, then scans in windows of 1000 bound as offset and offset + 1000.
                // Names that differ from their lower-case form are rewritten in lower case and
                // logged. Example: a count of 2500 gives windows 0 to 1000, 1000 to 2000 and 2000
                // to 3000.
                if (SchemaVersion < new Version(AppStrings.StringTable.eZ()))
                {
                    try
                    {
                        int count = 0;
                        using (DatabaseConnection connection = OpenConnection())
                        using (SQLiteTransaction transaction = connection.BeginTransaction())
                        {
                            using (var command = connection.CreateCommand(AppStrings.StringTable.ez(), new object[0]))
                            using (SQLiteDataReader reader = command.ExecuteReader())
                            {
                                if (reader.Read())
                                {
                                    count = ValueConverter.ToIntOrDefault(reader[0], 0);
                                }
                            }

                            for (int offset = 0; offset < count; offset += 1000)
                            {
                                var names = new Dictionary<int, string>();
                                using (var command = connection.CreateCommand(AppStrings.StringTable.FA(), new object[] { offset, offset + 1000 }))
                                using (SQLiteDataReader reader = command.ExecuteReader())
                                {
                                    while (reader.Read())
                                    {
                                        int id = ValueConverter.ToIntOrDefault(reader[0], -1);
                                        string name = ValueConverter.ToStringOrDefault(reader[1], string.Empty);
                                        // This is a case-sensitive comparison. A name already all
                                        // in lower case compares equal and is skipped. Example:
                                        // Docs is queued and rewritten as docs, while docs is left
                                        // alone.
                                        if (string.Compare(name, name.ToLower(), false) != 0)
                                        {
                                            names.Add(id, name);
                                        }
                                    }
                                }

                                foreach (KeyValuePair<int, string> name in names)
                                {
                                    Log2.WarnFormat5(AppStrings.StringTable.Fa(), name.Value);
                                    using (var command = connection.CreateCommand(AppStrings.StringTable.FB(), new object[] { name.Value.ToLower(), name.Key }))
                                    {
                                        command.ExecuteNonQuery();
                                    }
                                }
                            }
                            UpdateSchemaVersion(connection, AppStrings.StringTable.eZ());
                            transaction.Commit();
                        }
                        Log2.Info3(AppStrings.StringTable.Fb());
                    }
                    catch (Exception ex)
                    {
                        Log2.Error2(AppStrings.StringTable.FC(), ex);
                        throw;
                    }
                }

                // RemoveInvalidPaths reports progress, deletes emptied folder branches and ends
                // with ConvertLegacyPaths, all inside this one transaction with the version
                // update.
                if (SchemaVersion < new Version(AppStrings.StringTable.Fc()))
                {
                    try
                    {
                        using (DatabaseConnection connection = OpenConnection())
                        using (SQLiteTransaction transaction = connection.BeginTransaction())
                        {
                            CreateIndexes(connection);
                            RemoveInvalidPaths(connection);
                            UpdateSchemaVersion(connection, AppStrings.StringTable.Fc());
                            transaction.Commit();
                        }
                        Log2.Info3(AppStrings.StringTable.FD());
                    }
                    catch (Exception ex)
                    {
                        Log2.Error2(AppStrings.StringTable.Fd(), ex);
                        throw;
                    }
                }

                if (SchemaVersion < new Version(AppStrings.StringTable.dL()))
                {
                    try
                    {
                        using (DatabaseConnection connection = OpenConnection())
                        using (SQLiteTransaction transaction = connection.BeginTransaction())
                        {
                            CreateSchemaStep10(connection);
                            CreateIndexes(connection);
                            UpdateSchemaVersion(connection, AppStrings.StringTable.dL());
                            transaction.Commit();
                        }
                        Log2.Info3(AppStrings.StringTable.FE());
                    }
                    catch (Exception ex)
                    {
                        Log2.Error2(AppStrings.StringTable.Fe(), ex);
                        throw;
                    }
                }

                // If the FF() query returns any row, an error is logged and FG() is skipped;
                // otherwise FG() runs. Either way the version moves to dy(), so this check runs
                // once per file.
                if (SchemaVersion < new Version(AppStrings.StringTable.dy()))
                {
                    try
                    {
                        using (DatabaseConnection connection = OpenConnection())
                        using (SQLiteTransaction transaction = connection.BeginTransaction())
                        {
                            bool exists = false;
                            using (var command = connection.CreateCommand(AppStrings.StringTable.FF(), new object[0]))
                            using (SQLiteDataReader reader = command.ExecuteReader())
                            {
                                if (reader.Read())
                                {
                                    exists = true;
                                    Log2.ErrorFormat2(AppStrings.StringTable.Ff(), new object[0]);
                                }
                            }
                            if (!exists)
                            {
                                using (var command = connection.CreateCommand(AppStrings.StringTable.FG(), new object[0]))
                                {
                                    command.ExecuteNonQuery();
                                }
                            }
                            UpdateSchemaVersion(connection, AppStrings.StringTable.dy());
                            transaction.Commit();
                        }
                        Log2.Info3(AppStrings.StringTable.Fg());
                    }
                    catch (Exception ex)
                    {
                        Log2.Error2(AppStrings.StringTable.FH(), ex);
                        throw;
                    }
                }

                // This block has no transaction, so the Fh() command takes effect even if the
                // version update after it fails.
                if (SchemaVersion < new Version(AppStrings.StringTable.dM()))
                {
                    try
                    {
                        using (DatabaseConnection connection = OpenConnection())
                        {
                            string script = AppStrings.StringTable.Fh();
                            using (var command = connection.CreateCommand(script, new object[0]))
                            {
                                command.ExecuteNonQuery();
                            }
                            UpdateSchemaVersion(connection, AppStrings.StringTable.dM());
                        }
                        Log2.Info3(AppStrings.StringTable.FI());
                    }
                    catch (Exception ex)
                    {
                        Log2.Error2(AppStrings.StringTable.Fi(), ex);
                        throw;
                    }
                }

                // This is computed before the FJ() block below raises SchemaVersion. It is true
                // only when the version at this point lies between FJ() and Fj(), inclusive. A
                // file that started below FJ() ends that block at exactly FJ() but still has false
                // here, so the Fj() block skips the date reset for it.
                bool resetImportDates = SchemaVersion >= new Version(AppStrings.StringTable.FJ()) &&
                                        SchemaVersion <= new Version(AppStrings.StringTable.Fj());

                if (SchemaVersion < new Version(AppStrings.StringTable.FJ()))
                {
                    try
                    {
                        using (DatabaseConnection connection = OpenConnection())
                        using (SQLiteTransaction transaction = connection.BeginTransaction())
                        {
                            CreateSchemaStep11(connection);
                            CreateSchemaStep12(connection);
                            CreateIndexes(connection);
                            UpdateSchemaVersion(connection, AppStrings.StringTable.FJ());
                            transaction.Commit();
                        }
                        Log2.Info3(AppStrings.StringTable.FK());
                    }
                    catch (Exception ex)
                    {
                        Log2.Error2(AppStrings.StringTable.Fk(), ex);
                        throw;
                    }
                }

                if (SchemaVersion < new Version(AppStrings.StringTable.Fj()))
                {
                    try
                    {
                        using (DatabaseConnection connection = OpenConnection())
                        using (SQLiteTransaction transaction = connection.BeginTransaction())
                        {
                            // FL() runs with DateTime.MinValue, formatted by ValueConverter, as
                            // its only parameter.
                            if (resetImportDates)
                            {
                                string script = AppStrings.StringTable.FL();
                                using (var command = connection.CreateCommand(script, new object[] { ValueConverter.FormatDateTime(DateTime.MinValue) }))
                                {
                                    command.ExecuteNonQuery();
                                }
                            }
                            UpdateSchemaVersion(connection, AppStrings.StringTable.Fj());
                            transaction.Commit();
                        }
                        Log2.Info3(AppStrings.StringTable.Fl());
                    }
                    catch (Exception ex)
                    {
                        Log2.Error2(AppStrings.StringTable.FM(), ex);
                        throw;
                    }
                }

                if (SchemaVersion < new Version(AppStrings.StringTable.Fm()))
                {
                    try
                    {
                        using (DatabaseConnection connection = OpenConnection())
                        using (SQLiteTransaction transaction = connection.BeginTransaction())
                        {
                            using (var command = connection.CreateCommand(AppStrings.StringTable.FN(), new object[0]))
                            {
                                command.ExecuteNonQuery();
                            }
                            UpdateSchemaVersion(connection, AppStrings.StringTable.Fm());
                            transaction.Commit();
                        }
                        Log2.Info3(AppStrings.StringTable.Fn());
                    }
                    catch (Exception ex)
                    {
                        Log2.Error2(AppStrings.StringTable.FO(), ex);
                        throw;
                    }
                }

                // From here on each block keeps its target in targetVersion. The check, the
                // version update and both log messages therefore use the same text.
                string targetVersion = AppStrings.StringTable.dN();
                if (SchemaVersion < new Version(targetVersion))
                {
                    try
                    {
                        using (DatabaseConnection connection = OpenConnection())
                        using (SQLiteTransaction transaction = connection.BeginTransaction())
                        {
                            using (var command = connection.CreateCommand(AppStrings.StringTable.Fo(), new object[0]))
                            {
                                command.ExecuteNonQuery();
                            }
                            UpdateSchemaVersion(connection, targetVersion);
                            transaction.Commit();
                        }
                        Log2.InfoFormat4(AppStrings.StringTable.FP(), targetVersion);
                    }
                    catch (Exception ex)
                    {
                        Log2.Error2(string.Format(AppStrings.StringTable.Fp(), targetVersion), ex);
                        throw;
                    }
                }

                targetVersion = AppStrings.StringTable.FQ();
                if (SchemaVersion < new Version(targetVersion))
                {
                    try
                    {
                        using (DatabaseConnection connection = OpenConnection())
                        using (SQLiteTransaction transaction = connection.BeginTransaction())
                        {
                            using (var command = connection.CreateCommand(AppStrings.StringTable.Fq(), new object[0]))
                            {
                                command.ExecuteNonQuery();
                            }
                            CreateSchemaStep13(connection);
                            CreateIndexes(connection);
                            UpdateSchemaVersion(connection, targetVersion);
                            transaction.Commit();
                        }
                        Log2.InfoFormat4(AppStrings.StringTable.FP(), targetVersion);
                    }
                    catch (Exception ex)
                    {
                        Log2.Error2(string.Format(AppStrings.StringTable.Fp(), targetVersion), ex);
                        throw;
                    }
                }

                targetVersion = AppStrings.StringTable.FR();
                if (SchemaVersion < new Version(targetVersion))
                {
                    try
                    {
                        using (DatabaseConnection connection = OpenConnection())
                        using (SQLiteTransaction transaction = connection.BeginTransaction())
                        {
                            using (var command = connection.CreateCommand(AppStrings.StringTable.Fr(), new object[0]))
                            {
                                command.ExecuteNonQuery();
                            }
                            UpdateSchemaVersion(connection, targetVersion);
                            transaction.Commit();
                        }
                        Log2.InfoFormat4(AppStrings.StringTable.FP(), targetVersion);
                    }
                    catch (Exception ex)
                    {
                        Log2.Error2(string.Format(AppStrings.StringTable.Fp(), targetVersion), ex);
                        throw;
                    }
                }

                targetVersion = AppStrings.StringTable.FS();
                if (SchemaVersion < new Version(targetVersion))
                {
                    try
                    {
                        using (DatabaseConnection connection = OpenConnection())
                        using (SQLiteTransaction transaction = connection.BeginTransaction())
                        {
                            using (var command = connection.CreateCommand(AppStrings.StringTable.Fs(), new object[0]))
                            {
                                command.ExecuteNonQuery();
                            }
                            using (var command = connection.CreateCommand(AppStrings.StringTable.FT(), new object[0]))
                            {
                                command.ExecuteNonQuery();
                            }
                            UpdateSchemaVersion(connection, targetVersion);
                            transaction.Commit();
                        }
                        Log2.InfoFormat4(AppStrings.StringTable.FP(), targetVersion);
                    }
                    catch (Exception ex)
                    {
                        Log2.Error2(string.Format(AppStrings.StringTable.Fp(), targetVersion), ex);
                        throw;
                    }
                }

                targetVersion = AppStrings.StringTable.@do();
                if (SchemaVersion < new Version(targetVersion))
                {
                    try
                    {
                        using (DatabaseConnection connection = OpenConnection())
                        using (SQLiteTransaction transaction = connection.BeginTransaction())
                        {
                            CreateSchemaStep14(connection);
                            UpdateSchemaVersion(connection, targetVersion);
                            transaction.Commit();
                        }
                        Log2.InfoFormat4(AppStrings.StringTable.FP(), targetVersion);
                    }
                    catch (Exception ex)
                    {
                        Log2.Error2(string.Format(AppStrings.StringTable.Fp(), targetVersion), ex);
                        throw;
                    }
                }

                targetVersion = AppStrings.StringTable.Ft();
                if (SchemaVersion < new Version(targetVersion))
                {
                    try
                    {
                        using (DatabaseConnection connection = OpenConnection())
                        using (SQLiteTransaction transaction = connection.BeginTransaction())
                        {
                            CreateSchemaStep15(connection);
                            CreateIndexes(connection);
                            // hostFilter 0 adds no host filter, so backups of every host are
                            // copied within this step's transaction.
                            LoadExchangeBackups(connection, 0);
                            UpdateSchemaVersion(connection, targetVersion);
                            transaction.Commit();
                        }
                        Log2.InfoFormat4(AppStrings.StringTable.FP(), targetVersion);
                    }
                    catch (Exception ex)
                    {
                        Log2.Error2(string.Format(AppStrings.StringTable.Fp(), targetVersion), ex);
                        throw;
                    }
                }

                targetVersion = AppStrings.StringTable.dQ();
                if (SchemaVersion < new Version(targetVersion))
                {
                    try
                    {
                        using (DatabaseConnection connection = OpenConnection())
                        using (SQLiteTransaction transaction = connection.BeginTransaction())
                        {
                            CreateSchemaStep16(connection);
                            CreateIndexes(connection);
                            UpdateSchemaVersion(connection, targetVersion);
                            transaction.Commit();
                        }
                        Log2.InfoFormat4(AppStrings.StringTable.FP(), targetVersion);
                    }
                    catch (Exception ex)
                    {
                        Log2.Error2(string.Format(AppStrings.StringTable.Fp(), targetVersion), ex);
                        throw;
                    }
                }

                targetVersion = AppStrings.StringTable.FU();
                if (SchemaVersion < new Version(targetVersion))
                {
                    try
                    {
                        using (DatabaseConnection connection = OpenConnection())
                        using (SQLiteTransaction transaction = connection.BeginTransaction())
                        {
                            using (var command = connection.CreateCommand(AppStrings.StringTable.Fu(), new object[0]))
                            {
                                command.ExecuteNonQuery();
                            }
                            UpdateSchemaVersion(connection, targetVersion);
                            transaction.Commit();
                        }
                        Log2.InfoFormat4(AppStrings.StringTable.FP(), targetVersion);
                    }
                    catch (Exception ex)
                    {
                        Log2.Error2(string.Format(AppStrings.StringTable.Fp(), targetVersion), ex);
                        throw;
                    }
                }

                // The last step targets Dy(), the same version InitializeDatabaseInfo stamps on a
                // new file. A fully upgraded file and a new one therefore end at the same version.
                targetVersion = AppStrings.StringTable.Dy();
                if (SchemaVersion < new Version(targetVersion))
                {
                    try
                    {
                        using (DatabaseConnection connection = OpenConnection())
                        using (SQLiteTransaction transaction = connection.BeginTransaction())
                        {
                            CreateSchemaStep17(connection);
                            UpdateSchemaVersion(connection, targetVersion);
                            transaction.Commit();
                        }
                        Log2.InfoFormat4(AppStrings.StringTable.FP(), targetVersion);
                    }
                    catch (Exception ex)
                    {
                        Log2.Error2(string.Format(AppStrings.StringTable.Fp(), targetVersion), ex);
                        throw;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including one a block already logged, is logged once more here and
                // rethrown to the constructor.
                Log2.Error2(AppStrings.StringTable.FV(), ex);
                throw;
            }
        }
        finally
        {
            // Runs on every exit from the method, so the ET() lock is released after a creation,
            // an upgrade or a failure.
            FileLockHelper.Unlock(AppStrings.StringTable.ET());
        }
    }
    #endregion

    #region Paths caching

    /// <summary>
    /// Where the mapped network drives of the plans point (drive letter to share), as last set.
    /// </summary>
    public static Dictionary<string, string> FoldersLocations { get; private set; } = new Dictionary<string, string>();

    /// <summary>Records where the mapped network drives of the plans point (drive letter to share).</summary>
    public void SetFoldersLocations(Dictionary<string, string> foldersLocations)
    {
        // Stores a copy with case-insensitive keys, so c: and C: find the same share. Later
        // changes to the caller's dictionary are not seen. The property is static, so the last
        // call from any instance wins.
        FoldersLocations = new Dictionary<string, string>(foldersLocations, StringComparer.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Removes the older virtual machine backup records of a host and returns how many were
    /// removed. This database keeps no such records per host, so none is removed.
    /// </summary>
    public int DeleteOlderVersions(string hostName)
    {
        return 0;
    }

    /// <summary>Clears folder, database and host caches</summary>
    public virtual void ClearCaches()
    {
        // Takes each cache's lock in turn. The static FolderCacheLock covers both folder caches,
        // and the database-id and host-id dictionaries are locked on themselves, matching
        // ResolveFolderId, InvalidateCacheEntries, GetOrCreateDatabaseId and GetOrCreateHostId.
        // The folder-entry, settings and import-job caches are left as they are.
        lock (FolderCacheLock)
        {
            _folderCache.Clear();
            _folderRecordCache.Clear();
        }
        lock (_databaseIdCache)
        {
            _databaseIdCache.Clear();
        }
        lock (_hostIdCache)
        {
            _hostIdCache.Clear();
        }
    }

    /// <summary>Reset internal cache for folder entries</summary>
    protected void ResetFolderCache()
    {
        // LoadFolderEntries queries the database again the next time it is called.
        _folderEntries = null;
    }

    /// <summary>
    /// The root path recorded for each volume serial (DrivePathResolver.MapSharePath).
    /// </summary>
    public Dictionary<string, string> GetFolderListHistoryOfBackup()
    {
        // Returns a new dictionary from volume serial to root path, built from the cached folder
        // entries. The database is queried only when that cache is null.
        var result = new Dictionary<string, string>();
        using (DatabaseConnection connection = OpenConnection())
        {
            LoadFolderEntries(connection);
            foreach (DriveDetails entry in _folderEntries.Values)
            {
                result[entry.VolumeSerial] = entry.RootPath;
            }
        }
        return result;
    }

    private void LoadFolderEntries(DatabaseConnection connection)
    {
        // The map is loaded once and kept until ResetFolderCache sets it back to null.
        if (_folderEntries == null)
        {
            _folderEntries = new Dictionary<string, DriveDetails>();
            try
            {
                using (var command = connection.CreateCommand(AppStrings.StringTable.EC(), new object[0]))
                using (SQLiteDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var entry = new DriveDetails();
                        entry.Sequence = ValueConverter.ToIntOrDefault(reader[AppStrings.StringTable.Ec()], 0);
                        entry.VolumeSerial = string.Format(AppStrings.StringTable.DX(), reader[AppStrings.StringTable.ED()]);
                        entry.RootPath = string.Format(AppStrings.StringTable.DX(), reader[AppStrings.StringTable.Ed()]);
                        // The first row for a volume serial wins, and later rows with the same
                        // serial are ignored.
                        if (!_folderEntries.ContainsKey(entry.VolumeSerial))
                        {
                            _folderEntries.Add(entry.VolumeSerial, entry);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log2.Error2(AppStrings.StringTable.EE(), ex);
                throw;
            }
        }
    }

    /// <summary>
    /// Returns the VolumeSerial of the first cached entry whose Sequence matches. Sequence 0
    /// returns an empty string without loading anything, and an unknown sequence also gives an
    /// empty string.
    /// </summary>
    protected string GetFolderPath(DatabaseConnection connection, int sequence)
    {
        if (sequence == 0)
        {
            return string.Empty;
        }
        LoadFolderEntries(connection);
        foreach (DriveDetails entry in _folderEntries.Values)
        {
            if (entry.Sequence == sequence)
            {
                return entry.VolumeSerial;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Looks the name up as a volume-serial key with the default case-sensitive comparer, and
    /// returns that entry's Sequence or -1.
    /// </summary>
    protected int GetFolderId(DatabaseConnection connection, string name)
    {
        LoadFolderEntries(connection);
        if (_folderEntries.ContainsKey(name))
        {
            return _folderEntries[name].Sequence;
        }
        return -1;
    }

    /// <summary>Gets the id of a folder branch, creating missing folders when allowed</summary>
    protected int ResolveFolderId(DatabaseConnection connection, string path, int parentId, bool allowInsert, out List<int> createdIds)
    {
        // createdIds receives the id of every level resolved below the cached ancestor, whether it
        // was found in the database or newly inserted.
        createdIds = new List<int>();
        // The whole walk holds the static FolderCacheLock, so folder resolution runs one call at a
        // time across all instances.
        lock (FolderCacheLock)
        {
            var folderId = 0;
            var pending = new Stack<FolderKey>();
            var current = path.TrimEnd(new[] { '\\' });
            // Climbs from the full path toward the root, pushing one key per level until a level
            // is found in _folderCache or a root key is pushed. Example: C:\a\b with nothing
            // cached pushes C:\a\b, then C:\a, then C:, so they pop root first.
            while (true)
            {
                var key = new FolderKey(parentId, current);
                if (_folderCache.Contains(key))
                {
                    folderId = _folderCache.Get(key).GetId();
                    break;
                }

                pending.Push(key);

                if (key.IsRoot())
                {
                    break;
                }

                // Drops the last segment. Example: C:\a\b becomes C:\a.
                current = current.Substring(0, current.LastIndexOf('\\'));
            }

            // Pops from the root downward, so folderId always holds the id of the level just above
            // the key being resolved. It starts as the cached ancestor's id, or 0 when the walk
            // reached a root.
            while (pending.Count > 0)
            {
                FolderKey key = pending.Pop();
                // Looks the name up under the outer parentId and the current folderId.
                // FindChildFolderId returns -1 when nothing matches, which the check below treats
                // as missing.
                key.SetId(FindChildFolderId(connection, key.GetParentId(), folderId, key.GetPath()));
                if (key.GetId() <= 0)
                {
                    if (allowInsert)
                    {
                        // After the insert, the id is read back with the same lookup.
                        InsertChildFolder(connection, key.GetParentId(), folderId, key.GetPath());
                        key.SetId(FindChildFolderId(connection, key.GetParentId(), folderId, key.GetPath()));
                    }
                    else
                    {
                        // With inserts disallowed, a missing level ends the walk with 0. Keys
                        // already added for the levels above it stay cached.
                        return 0;
                    }
                }

                folderId = key.GetId();

                try
                {
                    // If Add throws, the segment, the parent id, the full path and whether the
                    // cache already contains the key are logged as fatal, and the exception is
                    // rethrown.
                    _folderCache.Add(key);
                }
                catch
                {
                    Log2.FatalFormat3(AppStrings.StringTable.Ee(), new object[] { key.GetPath(), key.GetParentId(), path, _folderCache.Contains(key) });
                    throw;
                }
                createdIds.Add(key.GetId());
            }

            // Once the cache holds more than 1000 keys it is emptied completely, not trimmed, and
            // later lookups go back to the database.
            if (_folderCache.Count > 1000)
            {
                _folderCache.Clear();
            }

            return folderId;
        }
    }

    /// <summary>
    /// Binds the outer parent id, the parent folder id and the lower-cased name. Returns the first
    /// column of the first row, or -1 when there is no row.
    /// </summary>
    protected static int FindChildFolderId(DatabaseConnection connection, int parentId, int folderId, string name)
    {
        using (var command = connection.CreateCommand(AppStrings.StringTable.EF(), new object[] { parentId, folderId, name.ToLower() }))
        using (SQLiteDataReader reader = command.ExecuteReader())
        {
            if (reader.Read())
            {
                return ValueConverter.ToIntOrDefault(reader.GetValue(0), -1);
            }
        }
        return -1;
    }

    /// <summary>
    /// Binds both the lower-cased name that lookups match on and the name in its original case.
    /// </summary>
    private static void InsertChildFolder(DatabaseConnection connection, int parentId, int folderId, string name)
    {
        using (var command = connection.CreateCommand(AppStrings.StringTable.Ef(), new object[] { parentId, folderId, name.ToLower(), name }))
        {
            command.ExecuteNonQuery();
        }
    }

    private void InvalidateCacheEntry(int folderId)
    {
        InvalidateCacheEntries(new List<int> { folderId });
    }

    /// <summary>Deletes empty folders up the branch</summary>
    protected void DeleteFolderBranch(DatabaseConnection connection, int folderId)
    {
        // At each level, reads a count through EG(), binding the id twice. A count above 0 stops
        // the walk. Otherwise the folder is deleted and the walk moves to the id stored in the
        // record's Length. It ends at a folder with a count above 0, or when that next id is 0 or
        // less.
        while (folderId > 0)
        {
            int children = 0;
            using (var command = connection.CreateCommand(AppStrings.StringTable.EG(), new object[] { folderId, folderId }))
            {
                children = ValueConverter.ToInt(command.ExecuteScalar());
            }
            if (children > 0)
            {
                Log2.DebugFormat5(AppStrings.StringTable.Eg(), folderId);
                return;
            }
            // The record is read before DeleteFolder, so the next id up is still known after the
            // row and its cache entries are gone.
            FileRange record = GetFolderRecord(connection, folderId);
            DeleteFolder(connection, folderId);
            // GetFolderRecord returns Length 0 when no row exists or the read fails, which ends
            // the loop.
            folderId = record.Length();
        }
    }

    /// <summary>
    /// Fills a FileRange as a folder record. Offset holds the folder id, Length the first column,
    /// which DeleteFolderBranch and BuildFolderPath follow as the next id up, and Label the second
    /// column. Results are cached per id. A failure is logged and gives an empty record with Offset
    /// and Length 0.
    /// </summary>
    private FileRange GetFolderRecord(DatabaseConnection connection, int folderId)
    {
        try
        {
            if (_folderRecordCache.ContainsKey(folderId))
            {
                return _folderRecordCache[folderId];
            }
            using (var command = connection.CreateCommand(AppStrings.StringTable.EH(), new object[] { folderId }))
            using (SQLiteDataReader reader = command.ExecuteReader())
            {
                if (reader.Read())
                {
                    var values = new object[3];
                    reader.GetValues(values);
                    var record = new FileRange();
                    record.Offset(folderId);
                    record.Length(ValueConverter.ToIntOrDefault(values[0], 0));
                    record.Label(values[1] == null ? string.Empty : values[1].ToString());
                    // The cache is emptied once it holds more than 1000 records, before the new
                    // record is added.
                    if (_folderRecordCache.Count > 1000)
                    {
                        _folderRecordCache.Clear();
                    }
                    _folderRecordCache.Add(folderId, record);
                    return record;
                }
            }
        }
        catch (Exception ex)
        {
            Log2.Error2(AppStrings.StringTable.Eh(), ex);
        }
        var empty = new FileRange();
        empty.Offset(0);
        empty.Length(0);
        return empty;
    }

    /// <summary>
    /// Drops the id from both folder caches only after the delete succeeds. A failure is logged and
    /// not rethrown, so DeleteFolderBranch still moves on to the next id up.
    /// </summary>
    private void DeleteFolder(DatabaseConnection connection, int folderId)
    {
        try
        {
            using (var command = connection.CreateCommand(AppStrings.StringTable.EI(), new object[] { folderId }))
            {
                command.ExecuteNonQuery();
            }
            InvalidateCacheEntry(folderId);
        }
        catch (Exception ex)
        {
            Log2.Error2(AppStrings.StringTable.Ei(), ex);
        }
    }

    /// <summary>
    /// For each id, removes the first matching key from _folderCache and its entry in
    /// _folderRecordCache. The loop breaks right after Remove, so the key set is not enumerated
    /// after it changes.
    /// </summary>
    protected void InvalidateCacheEntries(List<int> folderIds)
    {
        lock (FolderCacheLock)
        {
            foreach (int folderId in folderIds)
            {
                foreach (FolderKey key in _folderCache)
                {
                    if (key.GetId() == folderId)
                    {
                        _folderCache.Remove(key);
                        break;
                    }
                }
                if (_folderRecordCache.ContainsKey(folderId))
                {
                    _folderRecordCache.Remove(folderId);
                }
            }
        }
    }

    /// <summary>Gets the full branch of a folder</summary>
    protected string BuildFolderPath(DatabaseConnection connection, int folderId)
    {
        // Walks up from folderId through GetFolderRecord, putting each record's Label in front of
        // the path built so far with the n() format, until the id reaches 0. processedIds holds
        // the ids already reached. Meeting one again means a cycle, and the partial path is then
        // returned wrapped in fX(). A record that cannot be read has Length 0, which ends the
        // walk.
        var path = string.Empty;
        var id = folderId;
        var processedIds = new List<int>();

        while (id != 0)
        {
            FileRange record = GetFolderRecord(connection, id);
            path = string.Format(AppStrings.StringTable.n(), record.Label(), path);
            id = record.Length();
            if (processedIds.Contains(id))
            {
                return string.Format(AppStrings.StringTable.fX(), path);
            }

            processedIds.Add(id);
        }

        return path;
    }

    /// <summary>
    /// Called right after an insert on the same connection, as GetOrCreateDatabaseId,
    /// GetOrCreateHostId and SaveBackupData do.
    /// </summary>
    protected int GetLastInsertId(DatabaseConnection connection)
    {
        using (var command = connection.CreateCommand(AppStrings.StringTable.fS(), new object[0]))
        {
            return ValueConverter.ToInt(command.ExecuteScalar());
        }
    }

    /// <summary>Compares stored paths with their folder branches</summary>
    public void CheckFolderConsistency()
    {
        // Rebuilds each record's folder path with BuildFolderPath and compares it, ignoring case,
        // with the folder part of the stored path. Mismatches are counted, and nothing is written
        // to the database.
        int mismatchCount = 0;
        using (DatabaseConnection connection = OpenConnection())
        {
            int total;
            using (var command = connection.CreateCommand(AppStrings.StringTable.ez(), new object[0]))
            {
                total = ValueConverter.ToIntOrDefault(command.ExecuteScalar(), 0);
            }

            // Windows start at 1 and move by 1000, bound as index and index + 1000. Example: a
            // total of 2500 gives windows starting at 1, 1001 and 2001, while a total of 1 gives
            // none. checked makes an overflow throw instead of wrapping.
            for (var index = 1; index < total; index = checked(index + 1000))
            {
                var records = new List<PathRecord>();
                using (var command = connection.CreateCommand(AppStrings.StringTable.fs(), new object[] { index, checked(index + 1000) }))
                using (SQLiteDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var record = new PathRecord();
                        record.SetPath(ValueConverter.ToStringOrEmpty(reader[AppStrings.StringTable.eD()]));
                        record.SetSequence(ValueConverter.ToIntOrDefault(reader[AppStrings.StringTable.fT()], 0));
                        records.Add(record);
                    }
                }

                foreach (var record in records)
                {
                    var fullPath = BuildFolderPath(connection, record.GetSequence()).TrimEnd('\\').ToLower();
                    // The folder part is everything before the last backslash. With no backslash,
                    // Math.Max turns -1 into 0 and the folder part is empty. Example: C:\a\b.txt
                    // gives c:\a.
                    var storedPath = record.GetPath()
                        .Substring(0, Math.Max(0, record.GetPath().LastIndexOf('\\'))).ToLower();

                    if (string.Compare(fullPath, storedPath, true) != 0)
                    {
                        mismatchCount = checked(mismatchCount + 1);
                    }
                }
            }
        }
    }

    /// <summary>Remove invalid paths from database</summary>
    private void RemoveInvalidPaths(DatabaseConnection connection)
    {
        // Counts paths still pending conversion as removed. It then checks each record's stored
        // folder against its rebuilt branch. A mismatch gets fv() with 0 and the record id, and
        // its old folder id is kept. Afterwards it deletes emptied branches, runs
        // ConvertLegacyPaths and logs the total removed.
        var removedCount = 0;
        Log2.Info3(AppStrings.StringTable.ft());

        var pending = CountPendingPaths(connection);
        if (pending > 0)
        {
            Log2.ErrorFormat5(AppStrings.StringTable.fU(), pending);
            removedCount += pending;
        }

        int total;
        using (var command = connection.CreateCommand(AppStrings.StringTable.ez(), new object[0]))
        {
            total = ValueConverter.ToIntOrDefault(command.ExecuteScalar(), 0);
        }

        var processedIds = new HashSet<int>();

        for (var index = 1; index < total; index += 1000)
        {
            // Progress is reported before each window. Example: a total of 5000 at index 2001
            // gives 200100 / 5000 = 40 percent.
            var percents = (index * 100) / total;
            DatabaseSync.ReportProgress(percents, percents, LogLevel.Error,
                string.Format(AppStrings.StringTable.fu(), index, total));

            var records = new List<PathRecord>();
            using (var command = connection.CreateCommand(AppStrings.StringTable.fs(), new object[] { index, index + 1000 }))
            using (SQLiteDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    var record = new PathRecord();
                    // Unlike CheckFolderConsistency, the id and sequence here are read with ToInt
                    // and no default value.
                    record.SetId(ValueConverter.ToInt(reader[AppStrings.StringTable.Ec()]));
                    record.SetPath(ValueConverter.ToStringOrEmpty(reader[AppStrings.StringTable.eD()]));
                    record.SetSequence(ValueConverter.ToInt(reader[AppStrings.StringTable.fT()]));
                    records.Add(record);
                }
            }

            foreach (var record in records)
            {
                var fullPath = BuildFolderPath(connection, record.GetSequence()).TrimEnd('\\').ToLower();
                var storedPath = record.GetPath()
                    .Substring(0, Math.Max(0, record.GetPath().LastIndexOf('\\'))).ToLower();

                if (string.Compare(fullPath, storedPath, true) != 0)
                {
                    Log2.WarnFormat5(AppStrings.StringTable.fV(), record.GetPath());
                    removedCount++;

                    using (var command = connection.CreateCommand(AppStrings.StringTable.fv(), new object[] { 0, record.GetId() }))
                    {
                        command.ExecuteNonQuery();
                    }

                    // Each folder id is kept once, however many records pointed at it.
                    if (!processedIds.Contains(record.GetSequence()))
                    {
                        processedIds.Add(record.GetSequence());
                    }
                }
            }
        }

        // Branches are deleted only after every window has been processed. Each walk stops at the
        // first folder whose count is not 0.
        foreach (int folderId in processedIds)
        {
            DeleteFolderBranch(connection, folderId);
        }

        ConvertLegacyPaths(connection);

        if (removedCount > 0)
        {
            // The removed total is appended to the fW() text and logged at error level.
            Log2.ErrorFormat2(AppStrings.StringTable.fW() + removedCount, new object[0]);
            return;
        }
        Log2.Info3(AppStrings.StringTable.fw());
    }
    #endregion

    #region Exchange

    /// <summary>Moves stored Exchange backups to the current tables</summary>
    protected void LoadExchangeBackups(DatabaseConnection connection, int hostFilter = 0)
    {
        // Reads hosts from FW(), then each host's databases, then their backups. It drops
        // duplicates by creation time, attaches log files and saves each kept backup with
        // SaveBackupData under the host's account key. The outer readers stay open while the inner
        // queries and inserts run on the same connection.
        string filter = string.Empty;
        if (hostFilter != 0)
        {
            // 0 means no filter. Any other value is formatted into Fv() and spliced into the FW()
            // text rather than bound as a parameter.
            filter = string.Format(AppStrings.StringTable.Fv(), hostFilter);
        }
        string query = string.Format(AppStrings.StringTable.FW(), filter);
        using (var hostCommand = connection.CreateCommand(query, new object[0]))
        using (SQLiteDataReader hostReader = hostCommand.ExecuteReader())
        {
            while (hostReader.Read())
            {
                int hostId = ValueConverter.ToInt(hostReader[AppStrings.StringTable.Ec()]);
                string hostName = ValueConverter.ToStringOrEmpty(hostReader[AppStrings.StringTable.Fw()]);
                int accountKey = ValueConverter.ToInt(hostReader[AppStrings.StringTable.FX()]);
                using (var databaseCommand = connection.CreateCommand(AppStrings.StringTable.Fx(), new object[] { hostId }))
                using (SQLiteDataReader databaseReader = databaseCommand.ExecuteReader())
                {
                    while (databaseReader.Read())
                    {
                        int databaseId = ValueConverter.ToInt(databaseReader[AppStrings.StringTable.Ec()]);
                        string databaseName = ValueConverter.ToStringOrEmpty(databaseReader[AppStrings.StringTable.Fw()]);
                        var backups = new List<ExchangeBackupData>();
                        // A database named exactly FY(), compared ordinally, is read group by
                        // group along with its store names. Any other database is read directly.
                        if (string.CompareOrdinal(databaseName, AppStrings.StringTable.FY()) == 0)
                        {
                            using (var groupCommand = connection.CreateCommand(AppStrings.StringTable.Fy(), new object[] { databaseId }))
                            using (SQLiteDataReader groupReader = groupCommand.ExecuteReader())
                            {
                                var logFiles = new Dictionary<int, List<ExchangeFile>>();
                                while (groupReader.Read())
                                {
                                    int groupId = ValueConverter.ToInt(groupReader[AppStrings.StringTable.FZ()]);
                                    string groupName = ValueConverter.ToStringOrEmpty(groupReader[AppStrings.StringTable.Fz()]);
                                    int storeId = ValueConverter.ToInt(groupReader[AppStrings.StringTable.fA()]);
                                    string storeName = ValueConverter.ToStringOrEmpty(groupReader[AppStrings.StringTable.fa()]);
                                    // Log files are fetched once per group id and reused for every
                                    // store in that group.
                                    if (!logFiles.ContainsKey(groupId))
                                    {
                                        logFiles[groupId] = GetExchangeLogFiles(connection, groupId);
                                    }
                                    using (var backupCommand = connection.CreateCommand(AppStrings.StringTable.fB(), new object[] { storeId }))
                                    {
                                        foreach (ExchangeBackupData backup in ReadExchangeBackups(backupCommand))
                                        {
                                            backup.DatabaseName = storeName;
                                            backup.StorageGroupName = groupName;
                                            backup.HostName = hostName;
                                            // Duplicate rule: an earlier backup with the same UTC
                                            // creation time and database name is removed if it is
                                            // differential, and the new one is added. Otherwise
                                            // the new one is dropped. Example: a differential then
                                            // a full at the same time keeps only the full, and a
                                            // full then a differential also keeps only the full.
                                            bool duplicate = false;
                                            foreach (ExchangeBackupData existing in backups)
                                            {
                                                if (existing.CreateDateUTC.CompareTo(backup.CreateDateUTC) == 0 &&
                                                    string.CompareOrdinal(backup.DatabaseName, existing.DatabaseName) == 0)
                                                {
                                                    if (existing.DataFileIsDifferential)
                                                    {
                                                        // The break is needed because continuing a foreach
                                                        // over a List after Remove throws.
                                                        backups.Remove(existing);
                                                        break;
                                                    }
                                                    duplicate = true;
                                                }
                                            }
                                            if (!duplicate)
                                            {
                                                // Log files are attached only to a backup that is
                                                // kept, and in this branch they come from its group.
                                                backup.AddLogFiles(logFiles[groupId]);
                                                backups.Add(backup);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            using (var backupCommand = connection.CreateCommand(AppStrings.StringTable.fb(), new object[] { databaseId }))
                            {
                                foreach (ExchangeBackupData backup in ReadExchangeBackups(backupCommand))
                                {
                                    backup.DatabaseName = databaseName;
                                    backup.StorageGroupName = null;
                                    backup.HostName = hostName;
                                    bool duplicate = false;
                                    foreach (ExchangeBackupData existing in backups)
                                    {
                                        // Same rule as in the group branch, but matching on
                                        // creation time alone, since every backup here belongs to
                                        // one database.
                                        if (existing.CreateDateUTC.CompareTo(backup.CreateDateUTC) == 0)
                                        {
                                            if (existing.DataFileIsDifferential)
                                            {
                                                backups.Remove(existing);
                                                break;
                                            }
                                            duplicate = true;
                                        }
                                    }
                                    if (!duplicate)
                                    {
                                        backups.Add(backup);
                                    }
                                }
                            }
                            // In this branch the log files are read for the database id and added
                            // to every backup that survived deduplication.
                            List<ExchangeFile> logFiles = GetExchangeLogFiles(connection, databaseId);
                            foreach (ExchangeBackupData backup in backups)
                            {
                                backup.AddLogFiles(logFiles);
                            }
                        }

                        foreach (ExchangeBackupData backup in backups)
                        {
                            SaveBackupData(connection, accountKey, backup);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Binds the id twice into fC() and maps each row to an ExchangeFile with its version id, size
    /// and optional original size. Callers pass a group id or a database id, depending on the
    /// branch.
    /// </summary>
    private List<ExchangeFile> GetExchangeLogFiles(DatabaseConnection connection, int id)
    {
        string query = AppStrings.StringTable.fC();
        var files = new List<ExchangeFile>();
        using (var command = connection.CreateCommand(query, new object[] { id, id }))
        using (SQLiteDataReader reader = command.ExecuteReader())
        {
            while (reader.Read())
            {
                var file = new ExchangeFile();
                file.FileVersionID = ValueConverter.ToInt(reader[AppStrings.StringTable.Ec()]);
                file.Size = ValueConverter.ToLong(reader[AppStrings.StringTable.fc()]);
                file.OriginalSize = ValueConverter.ToNullableLong(reader[AppStrings.StringTable.fD()]);
                files.Add(file);
            }
        }
        return files;
    }

    /// <summary>
    /// This is an iterator. The reader opens on the first MoveNext and closes when enumeration ends
    /// or the foreach is left, so the command must stay undisposed until then, as the callers'
    /// using blocks ensure. Each row becomes one backup carrying a single ExchangeFile that repeats
    /// its data file id and creation time.
    /// </summary>
    private IEnumerable<ExchangeBackupData> ReadExchangeBackups(DatabaseCommand command)
    {
        using (SQLiteDataReader reader = command.ExecuteReader())
        {
            while (reader.Read())
            {
                var backup = new ExchangeBackupData();
                backup.DataFileID = ValueConverter.ToInt(reader[AppStrings.StringTable.Ec()]);
                long? compressedSize = ValueConverter.ToNullableLong(reader[AppStrings.StringTable.fc()]);
                // A null compressed size is stored as 0, while the original size stays nullable.
                backup.CompressedSize = compressedSize.HasValue ? compressedSize.Value : 0L;
                backup.OriginalSize = ValueConverter.ToNullableLong(reader[AppStrings.StringTable.fD()]);
                backup.CreateDateUTC = ValueConverter.ToDateTimeOrDefault(reader[AppStrings.StringTable.gD()], DateTime.MinValue);
                backup.Compressed = ValueConverter.ToNullableBool(reader[AppStrings.StringTable.gw()]);
                backup.Encrypted = ValueConverter.ToNullableBool(reader[AppStrings.StringTable.gX()]);
                // Any non-zero value marks the backup as differential, which decides the duplicate
                // rule in LoadExchangeBackups.
                backup.DataFileIsDifferential = ValueConverter.ToInt(reader[AppStrings.StringTable.gx()]) != 0;
                string historyPath = ValueConverter.ToStringOrEmpty(reader[AppStrings.StringTable.gY()]);
                var file = new ExchangeFile();
                file.DateModifiedUTC = backup.CreateDateUTC;
                file.HistoryPath = historyPath;
                file.FileVersionID = backup.DataFileID;
                backup.Files.Add(file);
                yield return backup;
            }
        }
    }

    /// <summary>
    /// Caches by account, host, group and database name, with a null group keyed as empty. On a
    /// miss it resolves the host first and returns -1 if that fails. It then looks the database up,
    /// and failing that inserts it and caches the last insert id. The _databaseIdCache lock is held
    /// throughout, and GetOrCreateHostId takes the _hostIdCache lock inside it.
    /// </summary>
    protected int GetOrCreateDatabaseId(DatabaseConnection connection, int accountId, string hostName, string groupName, string databaseName, bool allowInsert = true)
    {
        lock (_databaseIdCache)
        {
            string key = string.Format(AppStrings.StringTable.fd(), new object[] { accountId, hostName, groupName ?? string.Empty, databaseName });
            if (_databaseIdCache.ContainsKey(key))
            {
                return _databaseIdCache[key];
            }
            // The cache is emptied, not trimmed, once it holds more than 1000 keys.
            if (_databaseIdCache.Count > 1000)
            {
                _databaseIdCache.Clear();
            }
            int hostId = GetOrCreateHostId(connection, accountId, hostName, allowInsert);
            if (hostId == -1)
            {
                return -1;
            }

            DatabaseCommand command;
            // A null or empty group selects the query without a group parameter. The insert below
            // still binds groupName as given, null included.
            if (string.IsNullOrEmpty(groupName))
            {
                command = connection.CreateCommand(AppStrings.StringTable.fE(), new object[] { hostId, databaseName });
            }
            else
            {
                command = connection.CreateCommand(AppStrings.StringTable.fe(), new object[] { hostId, groupName, databaseName });
            }
            using (command)
            using (SQLiteDataReader reader = command.ExecuteReader())
            {
                if (reader.Read())
                {
                    _databaseIdCache[key] = ValueConverter.ToInt(reader.GetValue(0));
                    return _databaseIdCache[key];
                }
            }

            // With inserts off, a missing database returns -1 and is not cached, so the next call
            // queries again.
            if (!allowInsert)
            {
                return -1;
            }
            using (var insert = connection.CreateCommand(AppStrings.StringTable.fF(), new object[] { hostId, groupName, databaseName }))
            {
                insert.ExecuteNonQuery();
                _databaseIdCache[key] = GetLastInsertId(connection);
            }
            return _databaseIdCache[key];
        }
    }

    /// <summary>
    /// Same pattern for hosts: cache by account and host name, query, then insert and cache the
    /// last insert id. It returns -1 when the host is absent and inserts are off.
    /// </summary>
    protected int GetOrCreateHostId(DatabaseConnection connection, int accountId, string hostName, bool allowInsert = true)
    {
        lock (_hostIdCache)
        {
            string key = string.Format(AppStrings.StringTable.ff(), accountId, hostName);
            if (_hostIdCache.ContainsKey(key))
            {
                return _hostIdCache[key];
            }
            if (_hostIdCache.Count > 1000)
            {
                _hostIdCache.Clear();
            }
            using (var command = connection.CreateCommand(AppStrings.StringTable.fG(), new object[] { hostName, accountId }))
            using (SQLiteDataReader reader = command.ExecuteReader())
            {
                if (reader.Read())
                {
                    _hostIdCache[key] = ValueConverter.ToInt(reader.GetValue(0));
                    return _hostIdCache[key];
                }
            }
            if (!allowInsert)
            {
                return -1;
            }
            using (var insert = connection.CreateCommand(AppStrings.StringTable.fg(), new object[] { hostName, accountId }))
            {
                insert.ExecuteNonQuery();
                _hostIdCache[key] = GetLastInsertId(connection);
            }
            return _hostIdCache[key];
        }
    }

    /// <summary>
    /// Resolves the database id with inserts allowed and inserts one backup row with its creation
    /// time formatted by ValueConverter. Each file is then linked by FileVersionID through fh().
    /// Files with an id of 0 or less are not linked and are logged with their history path and
    /// date.
    /// </summary>
    protected void SaveBackupData(DatabaseConnection connection, int accountId, ExchangeBackupData backup)
    {
        int databaseId = GetOrCreateDatabaseId(connection, accountId, backup.HostName, backup.StorageGroupName, backup.DatabaseName, true);
        int backupId;
        using (var command = connection.CreateCommand(AppStrings.StringTable.fH(),
            new object[] { databaseId, backup.CompressedSize, backup.OriginalSize, ValueConverter.FormatDateTime(backup.CreateDateUTC), backup.DataFileID, backup.Compressed, backup.Encrypted }))
        {
            command.ExecuteNonQuery();
            backupId = GetLastInsertId(connection);
        }
        foreach (ExchangeFile file in backup.Files)
        {
            if (file.FileVersionID > 0)
            {
                using (var command = connection.CreateCommand(AppStrings.StringTable.fh(), new object[] { backupId, file.FileVersionID }))
                {
                    command.ExecuteNonQuery();
                }
            }
            else
            {
                Log2.ErrorFormat4(AppStrings.StringTable.fI(), file.HistoryPath, file.DateModifiedUTC);
            }
        }
    }
    #endregion

    #region Settings

    /// <summary>
    /// LoadSettingsCache reads the settings again the next time one is requested.
    /// </summary>
    protected void ResetSettingsCache()
    {
        _settings = null;
    }

    /// <summary>
    /// Loads every integer setting once into a case-insensitive sorted map, where the first row for
    /// a name wins. The map is assigned before the query runs. If the query fails, the empty map
    /// stays, and reads return defaults until ResetSettingsCache.
    /// </summary>
    private void LoadSettingsCache()
    {
        if (_settings == null)
        {
            _settings = new SortedDictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            using (DatabaseConnection connection = OpenConnection())
            {
                try
                {
                    using (var command = connection.CreateCommand(AppStrings.StringTable.fi(), new object[0]))
                    using (SQLiteDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            string name = ValueConverter.ToStringOrEmpty(reader[AppStrings.StringTable.fJ()]);
                            int value = ValueConverter.ToInt(reader[AppStrings.StringTable.fj()]);
                            if (!_settings.ContainsKey(name))
                            {
                                _settings[name] = value;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log2.Error2(AppStrings.StringTable.EE(), ex);
                    throw;
                }
            }
        }
    }

    /// <summary>
    /// Names are matched ignoring case. An unknown name returns 1, not 0.
    /// </summary>
    public int GetSetting(string name)
    {
        if (_settings == null)
        {
            LoadSettingsCache();
        }
        if (_settings.ContainsKey(name))
        {
            return _settings[name];
        }
        return 1;
    }

    /// <summary>
    /// A known name whose value is unchanged returns without touching the database. Otherwise the
    /// row is updated or inserted with the name lower-cased invariantly. The cache is updated only
    /// after the write succeeds, because a failed write is logged and rethrown before that point.
    /// </summary>
    public void SetSetting(string name, int value)
    {
        if (_settings == null)
        {
            LoadSettingsCache();
        }
        if (_settings.ContainsKey(name))
        {
            if (_settings[name] == value)
            {
                return;
            }
            using (DatabaseConnection connection = OpenConnection())
            {
                try
                {
                    using (var command = connection.CreateCommand(AppStrings.StringTable.fK(), new object[] { value, name.ToLowerInvariant() }))
                    {
                        command.ExecuteNonQuery();
                    }
                }
                catch (Exception ex)
                {
                    Log2.Error2(AppStrings.StringTable.fk(), ex);
                    throw;
                }
            }
        }
        else
        {
            using (DatabaseConnection connection = OpenConnection())
            {
                try
                {
                    using (var command = connection.CreateCommand(AppStrings.StringTable.fL(), new object[] { name.ToLowerInvariant(), value }))
                    {
                        command.ExecuteNonQuery();
                    }
                }
                catch (Exception ex)
                {
                    Log2.Error2(AppStrings.StringTable.fl(), ex);
                    throw;
                }
            }
        }
        _settings[name] = value;
    }
    #endregion

    #region Accounts

    /// <summary>Gets the last backup time of an account</summary>
    public DateTime GetLastBackupTime(BaseConnection account)
    {
        // Looks the account up by cloud type, account id, bucket and prefix. No row or a null date
        // gives DateTime.MinValue, returned as it is. A real value is converted to local time.
        DateTime result = DateTime.MinValue;
        using (DatabaseConnection connection = OpenConnection())
        {
            try
            {
                using (var command = connection.CreateCommand(AppStrings.StringTable.fM(),
                    new object[] { account.CloudType, account.AccountID, account.Bucket, account.BackupPrefix }))
                using (SQLiteDataReader reader = command.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        result = ValueConverter.ToDateTimeOrDefault(reader[AppStrings.StringTable.fm()], DateTime.MinValue);
                    }
                }
            }
            catch (Exception ex)
            {
                Log2.Error2(AppStrings.StringTable.fN(), ex);
                throw;
            }
        }
        if (result == DateTime.MinValue)
        {
            return result;
        }
        return result.ToLocalTime();
    }

    /// <summary>Stores the current time as the last backup time of an account</summary>
    public void UpdateLastBackupTime(BaseConnection account)
    {
        // GetOrCreateAccountId creates the account row if needed, and then the current UTC time is
        // stored for that id.
        using (DatabaseConnection connection = OpenConnection())
        {
            try
            {
                int accountId = GetOrCreateAccountId(connection, account);
                DateTime now = DateTime.UtcNow;
                using (var command = connection.CreateCommand(AppStrings.StringTable.fn(), new object[] { ValueConverter.FormatDateTime(now), accountId }))
                {
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                Log2.Error2(AppStrings.StringTable.fO(), ex);
                throw;
            }
        }
    }

    /// <summary>
    /// Checks the account list in the shared DatabaseInfo first, matching with
    /// BaseConnection.IsEqual. On a miss it runs fo() with the four account fields and a MinValue
    /// date, then reads the id back by the same fields. It caches a Clone() of the account with
    /// that id. A query that returns no row throws, and failures are logged and rethrown.
    /// </summary>
    protected int GetOrCreateAccountId(DatabaseConnection connection, BaseConnection account)
    {
        // The lock is static, so it covers every instance that shares a DatabaseInfo.
        lock (AccountLock)
        {
            int cachedId = _databaseInfo.GetAccountId(account);
            if (cachedId != -1)
            {
                return cachedId;
            }
            string cloudType = account.CloudType;
            string accountName = account.AccountID;
            string bucket = account.Bucket;
            string prefix = account.BackupPrefix;
            try
            {
                using (var command = connection.CreateCommand(AppStrings.StringTable.fo(),
                    new object[] { cloudType, accountName, bucket, prefix, ValueConverter.FormatDateTime(DateTime.MinValue) }))
                {
                    command.ExecuteNonQuery();
                }
                using (var command = connection.CreateCommand(AppStrings.StringTable.fP(), new object[] { cloudType, accountName, bucket, prefix }))
                using (SQLiteDataReader reader = command.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        int id = ValueConverter.ToIntOrDefault(reader[AppStrings.StringTable.Ec()], int.MinValue);
                        _databaseInfo.AddAccount(account.Clone(), id);
                        return id;
                    }
                    throw new Exception(AppStrings.StringTable.fp());
                }
            }
            catch (Exception ex)
            {
                Log2.Error2(AppStrings.StringTable.fQ(), ex);
                throw;
            }
        }
    }
    #endregion

    /// <summary>Class constructor</summary>
    /// <param name="dbFilePath">path to database file</param>
    public BackupDatabase(string dbFilePath)
    {
        // A null or blank path leaves _dbFilePath unset, so DatabaseFilePath follows the engine's
        // current database path.
        if (!string.IsNullOrEmpty(dbFilePath))
        {
            _dbFilePath = PathHelper.ToFileSystemCase(dbFilePath.Trim());
        }

        // The static DatabaseInfos lock is held through the whole create or upgrade and the
        // file-open retries. An instance for any file waits until the current one has finished.
        lock (DatabaseInfos)
        {
            // When this file was already prepared, the versions are copied from the shared info
            // and CreateOrUpgradeDatabase is skipped.
            if (DatabaseInfos.ContainsKey(DatabaseFilePath))
            {
                SetEngineVersion(DatabaseInfos[DatabaseFilePath].GetEngineVersion());
                SchemaVersion = DatabaseInfos[DatabaseFilePath].GetSchemaVersion();
                SetLastUpdated(DatabaseInfos[DatabaseFilePath].GetLastUpdated());
            }
            else
            {
                Log2.InfoFormat4(AppStrings.StringTable.fq(), DatabaseFilePath);
                SetEngineVersion(string.Empty);
                SchemaVersion = null;
                SetLastUpdated(DateTime.MinValue);

                // A failure here throws out of the constructor before the info is stored, so the
                // next instance for this file tries again.
                CreateOrUpgradeDatabase();

                var info = new DatabaseInfo();
                info.SetEngineVersion(GetEngineVersion());
                info.SetSchemaVersion(SchemaVersion);
                info.SetLastUpdated(GetLastUpdated());

                DatabaseInfos[DatabaseFilePath] = info;
            }

            _databaseInfo = DatabaseInfos[DatabaseFilePath];

            // Makes up to 10 attempts to open a read handle kept in OpenedFiles under the
            // lower-cased path. Each of the first nine failures sleeps 10 seconds, so the worst
            // case waits 90 seconds while the DatabaseInfos lock is held. After the tenth failure
            // it logs and the constructor still returns.
            int retryCount = 10;
            while (retryCount > 0)
            {
                retryCount--;
                try
                {
                    // Only the first instance per file opens the handle. FileShare.ReadWrite lets
                    // other readers and writers keep using the file.
                    if (!OpenedFiles.ContainsKey(DatabaseFilePath.ToLower()))
                    {
                        OpenedFiles.Add(DatabaseFilePath.ToLower(),
                            new FileInfo(DatabaseFilePath).Open(FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
                    }

                    break;
                }
                catch
                {
                    if (retryCount > 0)
                    {
                        Log2.ErrorFormat4(AppStrings.StringTable.fR(), DatabaseFilePath, retryCount);
                        Thread.Sleep(10000);
                    }
                    else
                    {
                        Log2.ErrorFormat5(AppStrings.StringTable.fr(), DatabaseFilePath);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Constructor
    /// </summary>
    public BackupDatabase() : this(string.Empty)
    {
    }

    #region Sync

    /// <summary>Registers an import job and returns its id</summary>
    public int RegisterImportJob(ImportSettings settings)
    {
        // Caches ids by JobID under the static ImportLock, and this cache has no size limit. On a
        // miss it runs fx() with the job id and current UTC time, then reads the id back with
        // fY(). The id is cached even when it is int.MinValue, but only a real id is returned;
        // otherwise an exception is logged and thrown. A cached int.MinValue is returned on later
        // calls.
        lock (ImportLock)
        {
            if (_importJobCache.ContainsKey(settings.JobID))
            {
                return _importJobCache[settings.JobID];
            }

            try
            {
                using (DatabaseConnection connection = OpenConnection())
                {
                    using (var command = connection.CreateCommand(AppStrings.StringTable.fx(),
                        new object[] { settings.JobID, ValueConverter.FormatDateTime(DateTime.UtcNow) }))
                    {
                        command.ExecuteNonQuery();
                    }

                    using (var command = connection.CreateCommand(AppStrings.StringTable.fY(), new object[] { settings.JobID }))
                    using (SQLiteDataReader reader = command.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            var id = ValueConverter.ToIntOrDefault(reader[AppStrings.StringTable.Ec()], int.MinValue);

                            _importJobCache[settings.JobID] = id;

                            if (id != int.MinValue)
                            {
                                return id;
                            }
                        }
                    }
                }

                throw new Exception(AppStrings.StringTable.fy());
            }
            catch (Exception ex)
            {
                Log2.Error2(AppStrings.StringTable.fZ(), ex);
                throw;
            }
        }
    }

    /// <summary>
    /// Get database import status
    /// </summary>
    /// <param name="dbKey">remote db key</param>
    /// <returns>status</returns>
    public ImportStatus GetImportStatus(string dbKey)
    {
        // Casts the stored integer to ImportStatus, with null as 0. When no row exists it logs an
        // error and returns NotStarted. Database exceptions are logged and rethrown.
        try
        {
            using (DatabaseConnection connection = OpenConnection())
            using (var command = connection.CreateCommand(AppStrings.StringTable.fz(), new object[] { dbKey }))
            using (SQLiteDataReader reader = command.ExecuteReader())
            {
                if (reader.Read())
                {
                    return (ImportStatus)ValueConverter.ToIntOrDefault(reader[AppStrings.StringTable.GA()], 0);
                }
            }

            Log2.Error3(AppStrings.StringTable.Ga());
            return ImportStatus.NotStarted;
        }
        catch (Exception ex)
        {
            Log2.Error2(AppStrings.StringTable.GB(), ex);
            throw;
        }
    }

    /// <summary>
    /// Get last import date from remote site
    /// </summary>
    /// <param name="dbKey">remote db key</param>
    /// <returns>date</returns>
    public DateTime GetImportEndTime(string dbKey)
    {
        // A null date falls back to DateTime.MaxValue before ToLocalTime, and a missing row logs
        // an error and returns MaxValue. Callers therefore see MaxValue when no end time is known.
        try
        {
            using (DatabaseConnection connection = OpenConnection())
            using (var command = connection.CreateCommand(AppStrings.StringTable.Gb(), new object[] { dbKey }))
            using (SQLiteDataReader reader = command.ExecuteReader())
            {
                if (reader.Read())
                {
                    return ValueConverter.ToDateTimeOrDefault(reader[AppStrings.StringTable.GC()], DateTime.MaxValue).ToLocalTime();
                }
            }

            Log2.Error3(AppStrings.StringTable.Gc());

            return DateTime.MaxValue;
        }
        catch (Exception ex)
        {
            Log2.Error2(AppStrings.StringTable.GD(), ex);
            throw;
        }
    }

    /// <summary>
    /// Update import status for remote database
    /// </summary>
    /// <param name="dbKey">remote db key</param>
    /// <param name="status">database import status</param>
    public void SetImportStatus(string dbKey, ImportStatus status)
    {
        // Binds the enum status and the key in that order. Exceptions are logged and rethrown.
        try
        {
            using (DatabaseConnection connection = OpenConnection())
            using (var command = connection.CreateCommand(AppStrings.StringTable.Gd(), new object[] { status, dbKey }))
            {
                command.ExecuteNonQuery();
            }
        }
        catch (Exception ex)
        {
            Log2.Error2(AppStrings.StringTable.GE(), ex);
            throw;
        }
    }

    /// <summary>
    /// Resets database import for remote database
    /// </summary>
    /// <param name="dbKey">remote db key</param>
    public void DeleteImport(string dbKey)
    {
        using (DatabaseConnection connection = OpenConnection())
        {
            try
            {
                using (var command = connection.CreateCommand(AppStrings.StringTable.Ge(), new object[] { dbKey }))
                {
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                Log2.Error2(AppStrings.StringTable.GF(), ex);
                throw;
            }
        }
    }

    /// <summary>
    /// Deletes imported data of a remote database
    /// </summary>
    /// <param name="dbKey">remote db key</param>
    public void DeleteImportData(string dbKey)
    {
        // The two keyed commands and the parameterless Gg() command commit together or not at all.
        using (DatabaseConnection connection = OpenConnection())
        {
            try
            {
                using (SQLiteTransaction transaction = connection.BeginTransaction())
                {
                    using (var command = connection.CreateCommand(AppStrings.StringTable.Gf(), new object[] { dbKey }))
                    {
                        command.ExecuteNonQuery();
                    }
                    using (var command = connection.CreateCommand(AppStrings.StringTable.GG(), new object[] { dbKey }))
                    {
                        command.ExecuteNonQuery();
                    }
                    using (var command = connection.CreateCommand(AppStrings.StringTable.Gg(), new object[0]))
                    {
                        command.ExecuteNonQuery();
                    }
                    transaction.Commit();
                }
            }
            catch (Exception ex)
            {
                Log2.Error2(AppStrings.StringTable.GH(), ex);
                throw;
            }
        }
    }
    #endregion Sync

    #region History

    /// <summary>
    /// Wraps the one entry in an array, so it follows the single-entry path of SaveExecutions.
    /// </summary>
    internal void SaveExecution(BackupHistoryEntry entry)
    {
        SaveExecutions(new BackupHistoryEntry[] { entry });
    }

    /// <summary>
    /// The order follows the Gi() parameter positions: account id, plan id, operation type as int,
    /// duration with negatives clamped to 0, local date, UTC date, account, bucket, instance id as
    /// text, storage id and size.
    /// </summary>
    private object[] BuildExecutionParameters(int accountId, BackupHistoryEntry entry, Guid instanceId)
    {
        return new object[]
        {
            accountId,
            entry.PlanId,
            (int)entry.OperationType,
            entry.Duration < 0 ? 0 : entry.Duration,
            ValueConverter.FormatDateTime(entry.Date),
            ValueConverter.FormatDateTime(entry.DateUtc),
            entry.Account,
            entry.Bucket,
            instanceId.ToString(),
            entry.StorageId,
            entry.Size
        };
    }

    /// <summary>
    /// A single entry with a non-zero StorageId first looks for an earlier row with the same plan,
    /// storage, type and UTC date. If one is found, Retries is set to that row's value plus 1,
    /// where a null value counts as 1 and gives 2. Several entries, or one with StorageId 0, are
    /// inserted as given. Everything commits in one transaction, and failures are logged and
    /// swallowed.
    /// </summary>
    public void SaveExecutions(IList<BackupHistoryEntry> entries)
    {
        try
        {
            using (DatabaseConnection connection = OpenConnection())
            using (SQLiteTransaction transaction = connection.BeginTransaction())
            {
                if (entries.Count == 1 && entries[0].StorageId != 0)
                {
                    using (var command = connection.CreateCommand(AppStrings.StringTable.Gh(),
                        new object[] { entries[0].PlanId, entries[0].StorageId, (int)entries[0].OperationType, ValueConverter.FormatDateTime(entries[0].DateUtc) }))
                    using (SQLiteDataReader reader = command.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            entries[0].Retries = ValueConverter.ToIntOrDefault(reader[AppStrings.StringTable.GI()], 1) + 1;
                        }
                    }

                    using (var command = connection.CreateCommand(AppStrings.StringTable.Gi(),
                        BuildExecutionParameters(GetOrCreateAccountId(connection, entries[0].Connection), entries[0], entries[0].InstanceId)))
                    {
                        command.ExecuteNonQuery();
                    }
                }
                else
                {
                    foreach (BackupHistoryEntry entry in entries)
                    {
                        using (var command = connection.CreateCommand(AppStrings.StringTable.Gi(),
                            BuildExecutionParameters(GetOrCreateAccountId(connection, entry.Connection), entry, entry.InstanceId)))
                        {
                            command.ExecuteNonQuery();
                        }
                    }
                }

                transaction.Commit();
            }
        }
        catch (Exception ex)
        {
            Log2.Error2(AppStrings.StringTable.GJ(), ex);
        }
    }

    /// <summary>Writes a message to the database log</summary>
    public void DeleteExecutions(string message)
    {
        // Opens its own connection for WriteDatabaseLog. Failures are logged with the message and
        // swallowed.
        try
        {
            using (DatabaseConnection connection = OpenConnection())
            {
                WriteDatabaseLog(connection, message);
            }
        }
        catch (Exception ex)
        {
            Log2.Error2(string.Format(AppStrings.StringTable.Gj(), message), ex);
        }
    }

    /// <summary>Gets the database log</summary>
    public List<string> GetExecutionLog()
    {
        // Each row becomes one line built by Gl() from the local date, schema version, engine
        // version and message. A failed query is logged and returns the lines read so far.
        var query = AppStrings.StringTable.GK();
        var result = new List<string>();
        try
        {
            using (DatabaseConnection connection = OpenConnection())
            using (var command = connection.CreateCommand(query, new object[0]))
            using (SQLiteDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    var date = ValueConverter.ToDateTimeOrDefault(reader[AppStrings.StringTable.Gk()], DateTime.MinValue);
                    DateTime localDate = date.ToLocalTime();
                    var engineVersion = ValueConverter.ToStringOrEmpty(reader[AppStrings.StringTable.dA()]);
                    var schemaVersion = ValueConverter.ToStringOrEmpty(reader[AppStrings.StringTable.da()]);
                    var message = ValueConverter.ToStringOrEmpty(reader[AppStrings.StringTable.GL()]);
                    var item = string.Format(AppStrings.StringTable.Gl(), new object[] { localDate, schemaVersion, engineVersion, message });
                    result.Add(item);
                }
            }
        }
        catch (Exception ex)
        {
            Log2.Error2(AppStrings.StringTable.GM(), ex);
        }

        return result;
    }

    /// <summary>
    /// Writes nothing while SchemaVersion is below FJ(). Each entry stamps the current UTC time,
    /// the running engine version and the in-memory SchemaVersion. Failures are logged and never
    /// propagate, so a log write cannot abort a create or upgrade step.
    /// </summary>
    private void WriteDatabaseLog(DatabaseConnection connection, string message)
    {
        try
        {
            if (SchemaVersion >= new Version(AppStrings.StringTable.FJ()))
            {
                using (var command = connection.CreateCommand(AppStrings.StringTable.Gm(),
                    new object[] { ValueConverter.FormatDateTime(DateTime.UtcNow), EngineSettings.GetEngineVersion(), SchemaVersion.ToString(), message }))
                {
                    command.ExecuteNonQuery();
                }
            }
        }
        catch (Exception ex)
        {
            Log2.Error2(string.Format(AppStrings.StringTable.Gj(), message), ex);
        }
    }

    /// <summary>Gets the most recent execution reports</summary>
    internal IEnumerable<ExecutionReport> GetRecentExecutions(int count = 10)
    {
        // Guid.Empty selects the Go() condition instead of one for a single instance, and count is
        // bound as the query's only parameter.
        return LoadExecutions(Guid.Empty, count);
    }

    /// <summary>Gets the last execution report by Backup Set ID</summary>
    public ExecutionReport GetExecution(Guid instanceId)
    {
        // Returns the first report, or null when none was found or loading failed.
        var result = LoadExecutions(instanceId, 1);

        foreach (var item in result)
        {
            return item;
        }

        return null;
    }

    /// <summary>Updates status of a history record</summary>
    public void SetExecutionStatus(int sourceId, ExecutionStatus status)
    {
        // Binds the status as int and the record id. Failures are logged and swallowed.
        var query = AppStrings.StringTable.GN();
        try
        {
            using (DatabaseConnection connection = OpenConnection())
            using (var command = connection.CreateCommand(query, new object[] { (int)status, sourceId }))
            {
                command.ExecuteNonQuery();
            }
        }
        catch (Exception ex)
        {
            Log2.Error2(AppStrings.StringTable.Gn(), ex);
        }
    }

    /// <summary>
    /// The instance id is formatted into the GO() condition and spliced into GP(), while count is
    /// bound as a parameter. Load errors are logged, and the reports read so far are returned.
    /// </summary>
    private IEnumerable<ExecutionReport> LoadExecutions(Guid instanceId, int count = 10)
    {
        var list = new List<ExecutionReport>();

        var condition = string.Empty;
        if (instanceId != Guid.Empty)
        {
            condition = string.Format(AppStrings.StringTable.GO(), instanceId);
        }
        else
        {
            condition = AppStrings.StringTable.Go();
        }

        var query = string.Format(AppStrings.StringTable.GP(), condition);

        try
        {
            using (DatabaseConnection connection = OpenConnection())
            using (var command = connection.CreateCommand(query, new object[] { count }))
            using (SQLiteDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    var report = new ExecutionReport();
                    report.TotalFiles = ValueConverter.ToIntOrDefault(reader[AppStrings.StringTable.Ec()], 0);
                    // A null column gives an empty string, because DBNull.ToString returns one.
                    report.StatusText = reader[AppStrings.StringTable.Gp()].ToString();
                    report.StartTime = ValueConverter.ToDateTimeOrDefault(reader[AppStrings.StringTable.GQ()], DateTime.MinValue).ToLocalTime();
                    report.ElapsedTime = ValueConverter.ToTimeSpan(reader[AppStrings.StringTable.Gq()]);
                    report.Status = (ExecutionStatus)ValueConverter.ToIntOrDefault(reader[AppStrings.StringTable.GR()], 0);
                    report.FailedCount = ValueConverter.ToIntOrDefault(reader[AppStrings.StringTable.Gr()], 0);
                    report.TotalBytes = ValueConverter.ToLongOrDefault(reader[AppStrings.StringTable.GS()], 0L);
                    report.SkippedCount = ValueConverter.ToIntOrDefault(reader[AppStrings.StringTable.Gs()], 0);
                    report.BytesTransferred = ValueConverter.ToLongOrDefault(reader[AppStrings.StringTable.GT()], 0L);
                    report.RetryCount = ValueConverter.ToIntOrDefault(reader[AppStrings.StringTable.Gt()], 0);
                    report.BytesRemaining = ValueConverter.ToLongOrDefault(reader[AppStrings.StringTable.GU()], 0L);
                    report.ConflictCount = ValueConverter.ToIntOrDefault(reader[AppStrings.StringTable.Gu()], 0);
                    report.SuccessCount = ValueConverter.ToIntOrDefault(reader[AppStrings.StringTable.GV()], 0);
                    // A stored error is first deserialized as a BaseError. If that throws, the raw
                    // text is wrapped in an ExpectedError, so one unreadable value does not fail
                    // the whole load.
                    string error = reader[AppStrings.StringTable.Gv()].ToString();
                    if (!string.IsNullOrEmpty(error))
                    {
                        try
                        {
                            report.Error(ContentDeserializer<BaseError>.Deserialize(error));
                        }
                        catch
                        {
                            report.Error(new ExpectedError(error));
                        }
                    }
                    report.EstimatedRemaining = ValueConverter.ToTimeSpan(reader[AppStrings.StringTable.GW()]);
                    report.ChunkSize = ValueConverter.ToLongOrDefault(reader[AppStrings.StringTable.Gw()], 0L);

                    list.Add(report);
                }
            }
        }
        catch (Exception ex)
        {
            Log2.Error2(AppStrings.StringTable.GX(), ex);
        }

        return list;
    }

    /// <summary>Gets history items of all tasks</summary>
    public List<BackupHistoryEntry> GetOperations(OperationTypes operationTypes, bool onlyInProgress, DateTime lastDate)
    {
        // Passes no instance id and turns both import filters off.
        return QueryOperations(Guid.Empty, operationTypes, onlyInProgress, false, false, lastDate);
    }

    /// <summary>Gets history items of a backup set or of all tasks</summary>
    /// <param name="instanceId">Backup Set ID</param>
    /// <param name="operationTypes">Operation Type</param>
    /// <param name="onlyInProgress">first status filter</param>
    /// <param name="beforeImport">second status filter</param>
    /// <param name="afterImport">third status filter, used when the second is off</param>
    /// <param name="lastDate">Get items after this date</param>
    public List<BackupHistoryEntry> QueryOperations(
        Guid instanceId, OperationTypes operationTypes, bool onlyInProgress, bool beforeImport, bool afterImport, DateTime lastDate)
    {
        // Builds the query by appending fragments to the GY() text, joined by GZ() once an earlier
        // condition exists. The suffix is added to Gx() only when at least one condition was set.
        // Values are formatted into the text, not bound. afterImport counts only when beforeImport
        // is false. Failures are logged and return the rows read so far.
        var result = new List<BackupHistoryEntry>();
        var baseQuery = AppStrings.StringTable.Gx();
        var queryParams = new List<object>();
        var postQuery = AppStrings.StringTable.GY();

        var isQueryNotEmpty = false;
        if (operationTypes != OperationTypes.All)
        {
            postQuery += AppStrings.StringTable.Gy();
            postQuery += ((int)operationTypes).ToString();
            isQueryNotEmpty = true;
        }

        if (onlyInProgress)
        {
            if (isQueryNotEmpty)
            {
                postQuery += AppStrings.StringTable.GZ();
            }

            postQuery += AppStrings.StringTable.Gz();
            isQueryNotEmpty = true;
        }

        if (instanceId != Guid.Empty)
        {
            if (isQueryNotEmpty)
            {
                postQuery += AppStrings.StringTable.GZ();
            }

            postQuery += string.Format(AppStrings.StringTable.gA(), instanceId.ToString());
            isQueryNotEmpty = true;
        }

        if (beforeImport)
        {
            if (isQueryNotEmpty)
            {
                postQuery += AppStrings.StringTable.GZ();
            }

            postQuery += string.Format(AppStrings.StringTable.ga(), instanceId.ToString());
            isQueryNotEmpty = true;
        }
        else if (afterImport)
        {
            if (isQueryNotEmpty)
            {
                postQuery += AppStrings.StringTable.GZ();
            }

            postQuery += string.Format(AppStrings.StringTable.gB(), instanceId.ToString());
            isQueryNotEmpty = true;
        }

        // DateTime.MinValue means no date filter. Any other date is converted to UTC and formatted
        // into the text.
        if (lastDate != DateTime.MinValue)
        {
            if (isQueryNotEmpty)
            {
                postQuery += AppStrings.StringTable.GZ();
            }

            postQuery = postQuery + AppStrings.StringTable.gb() + ValueConverter.FormatDateTime(lastDate.ToUniversalTime());
            isQueryNotEmpty = true;
        }

        if (isQueryNotEmpty)
        {
            baseQuery += postQuery;
        }

        using (DatabaseConnection connection = OpenConnection())
        {
            try
            {
                using (var command = connection.CreateCommand(baseQuery, new object[] { queryParams }))
                using (SQLiteDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var logTaskId = ValueConverter.ToGuidOrDefault(reader[AppStrings.StringTable.Gp()], Guid.Empty);
                        // Rows whose task id differs from a requested instance id are skipped here
                        // as well.
                        if (instanceId != Guid.Empty && instanceId != logTaskId)
                        {
                            continue;
                        }

                        var item = new BackupHistoryEntry();
                        item.OperationType = (OperationTypes)ValueConverter.ToIntOrDefault(reader[AppStrings.StringTable.gC()], 0);
                        // A null duration or storage id becomes int.MinValue, and null retries
                        // become 1.
                        item.Duration = ValueConverter.ToIntOrDefault(reader[AppStrings.StringTable.Gq()], int.MinValue);
                        item.Path = string.Format(AppStrings.StringTable.DX(), reader[AppStrings.StringTable.eD()]);
                        item.Size = ValueConverter.ToLongOrDefault(reader[AppStrings.StringTable.fc()], 0L);
                        item.Date = ValueConverter.ToDateTimeOrDefault(reader[AppStrings.StringTable.gc()], DateTime.MinValue);
                        // The UTC date is given DateTimeKind.Utc explicitly, while the local date
                        // keeps whatever kind the converter returns.
                        item.DateUtc = DateTime.SpecifyKind(
                            ValueConverter.ToDateTimeOrDefault(reader[AppStrings.StringTable.gD()], DateTime.MinValue), DateTimeKind.Utc);
                        item.Account = string.Format(AppStrings.StringTable.DX(), reader[AppStrings.StringTable.gd()]);
                        item.StorageId = ValueConverter.ToIntOrDefault(reader[AppStrings.StringTable.gE()], int.MinValue);
                        item.Retries = ValueConverter.ToIntOrDefault(reader[AppStrings.StringTable.GI()], 1);
                        item.InstanceId = logTaskId;

                        result.Add(item);
                    }
                }
            }
            catch (Exception ex)
            {
                Log2.Error2(AppStrings.StringTable.ge(), ex);
            }
        }

        return result;
    }

    /// <summary>
    /// Removes history records older than the retention settings allow
    /// </summary>
    public void ApplyRetentionPolicy()
    {
        // A zero retention time is rewritten in the shared settings as TimeSpan.MaxValue, which
        // means no age limit. With no age limit and a record limit of int.MaxValue there is
        // nothing to do. Otherwise a cutoff is taken from the record limit and from the age limit,
        // the later one wins, and gG() runs with it. Everything runs in one transaction, and
        // failures are logged and rethrown.
        if (EngineSettings.Instance.HistoryDefaultRetentionTime == TimeSpan.Zero)
        {
            EngineSettings.Instance.HistoryDefaultRetentionTime = TimeSpan.MaxValue;
        }

        if (EngineSettings.Instance.HistoryDefaultRetentionTime == TimeSpan.MaxValue &&
            EngineSettings.Instance.DefaultRetentionNumberOfHistoryRecords == int.MaxValue)
        {
            return;
        }

        using (DatabaseConnection connection = OpenConnection())
        {
            try
            {
                using (SQLiteTransaction transaction = connection.BeginTransaction())
                {
                    int count = 0;
                    if (EngineSettings.Instance.DefaultRetentionNumberOfHistoryRecords != int.MaxValue)
                    {
                        using (var command = connection.CreateCommand(AppStrings.StringTable.gF(), new object[0]))
                        {
                            count = ValueConverter.ToIntOrDefault(command.ExecuteScalar(), 0);
                        }
                    }

                    DateTime dateTime = DateTime.MinValue;
                    // Reads rows until readIndex equals the limit minus 1 and takes that row's
                    // date as the cutoff. Example: a limit of 100 with 150 records takes the date
                    // from the 99th row read.
                    if (count > EngineSettings.Instance.DefaultRetentionNumberOfHistoryRecords)
                    {
                        using (var command = connection.CreateCommand(AppStrings.StringTable.gf(), new object[0]))
                        using (SQLiteDataReader reader = command.ExecuteReader())
                        {
                            long readIndex = 0;
                            while (reader.Read())
                            {
                                readIndex += 1;
                                if (readIndex == EngineSettings.Instance.DefaultRetentionNumberOfHistoryRecords - 1)
                                {
                                    dateTime = ValueConverter.ToDateTimeOrDefault(reader[AppStrings.StringTable.gc()], DateTime.MinValue);
                                    break;
                                }
                            }
                        }
                    }

                    if (EngineSettings.Instance.HistoryDefaultRetentionTime != TimeSpan.MaxValue)
                    {
                        try
                        {
                            // Subtracting a span longer than the time since DateTime.MinValue
                            // throws ArgumentOutOfRangeException, which derives from
                            // ArgumentException. It is ignored, and the count-based date is kept.
                            DateTime dtTime = DateTime.UtcNow - EngineSettings.Instance.HistoryDefaultRetentionTime;
                            // The later cutoff wins. Example: a count cutoff on day 1 and an age
                            // cutoff on day 10 give day 10.
                            if (dateTime < dtTime)
                            {
                                dateTime = dtTime;
                            }
                        }
                        catch (ArgumentException)
                        {
                            // ignored
                        }
                    }

                    // MinValue means neither limit produced a cutoff, so nothing is deleted.
                    if (dateTime > DateTime.MinValue)
                    {
                        using (var command = connection.CreateCommand(AppStrings.StringTable.gG(), new object[] { ValueConverter.FormatDateTime(dateTime) }))
                        {
                            command.ExecuteNonQuery();
                        }
                    }

                    transaction.Commit();
                }
            }
            catch (Exception ex)
            {
                Log2.Error2(AppStrings.StringTable.gg(), ex);
                throw;
            }
        }
    }

    #endregion

    #region Shrink Database

    /// <summary>
    /// Removes data of unknown accounts and downsizes the SQLite database file
    /// </summary>
    public void ShrinkDatabase(EventHandler<MessageEventArgs2> shrinkDatabaseNotify)
    {
        // Measures the file and resolves ids for every configured account, creating rows as
        // needed. It then deletes the records of each stored account not in that list, runs gJ()
        // and measures again. The handler is invoked directly at each stage, so it must not be
        // null. An exception, including one from the handler, is logged and rethrown.
        try
        {
            long dbSize = new DatabaseFile(DatabaseFilePath).GetSize();
            Log2.InfoFormat4(AppStrings.StringTable.gH(), BackupConvert.FormatByteSize(dbSize));
            shrinkDatabaseNotify.Invoke(this, new MessageEventArgs2(Resources.shrinkDatabase_clearing));
            using (DatabaseConnection connection = OpenConnection())
            {
                var accountIds = new List<int>();
                foreach (BaseConnection account in EngineSettings.Instance.Accounts)
                {
                    accountIds.Add(GetOrCreateAccountId(connection, account));
                }

                using (var command = connection.CreateCommand(AppStrings.StringTable.gh(), new object[0]))
                using (SQLiteDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Column 0 is the account id, with null read as 1. Columns 1 to 3 are the
                        // account's fields, shown in the log and the notification.
                        var accountId = ValueConverter.ToIntOrDefault(reader[0], 1);
                        if (!accountIds.Contains(accountId))
                        {
                            Log2.InfoFormat2(AppStrings.StringTable.gI(),
                                ValueConverter.ToStringOrEmpty(reader[1]), ValueConverter.ToStringOrEmpty(reader[2]),
                                ValueConverter.ToStringOrEmpty(reader[3]));
                            shrinkDatabaseNotify.Invoke(
                                this,
                                new MessageEventArgs2(
                                    Resources.shrinkDatabase_removingAccountData,
                                    new object[]
                                    {
                                        ValueConverter.ToStringOrEmpty(reader[1]),
                                        ValueConverter.ToStringOrEmpty(reader[2]),
                                        ValueConverter.ToStringOrEmpty(reader[3])
                                    }));
                            // Deletions run while the account reader is still open on the same
                            // connection. DeleteAccountRecords opens its own transaction for each
                            // account.
                            DeleteAccountRecords(connection, accountId);
                            using (var deleteCommand = connection.CreateCommand(AppStrings.StringTable.gi(), new object[] { accountId }))
                            {
                                deleteCommand.ExecuteNonQuery();
                            }
                        }
                    }
                }

                shrinkDatabaseNotify.Invoke(this, new MessageEventArgs2(Resources.shrinkDatabase_starting));
                using (var command = connection.CreateCommand(AppStrings.StringTable.gJ(), new object[0]))
                {
                    command.ExecuteNonQuery();
                }
            }

            // The saved amount is the size before minus the size after. It is formatted as given,
            // so it can be negative if the file grew.
            long resultSize = new DatabaseFile(DatabaseFilePath).GetSize();
            Log2.InfoFormat4(AppStrings.StringTable.gj(), BackupConvert.FormatByteSize(resultSize));
            shrinkDatabaseNotify.Invoke(
                this,
                new MessageEventArgs2(Resources.shrinkDatabase_completed, new object[]
                {
                    BackupConvert.FormatByteSize(dbSize - resultSize)
                }));

            // The summary goes to the database log through DeleteExecutions.
            DeleteExecutions(
                string.Format(
                    AppStrings.StringTable.gK(), BackupConvert.FormatByteSize(resultSize),
                    BackupConvert.FormatByteSize(dbSize - resultSize)));
        }
        catch (Exception ex)
        {
            Log2.Error2(AppStrings.StringTable.gk(), ex);
            throw;
        }
    }

    /// <summary>
    /// DeleteAccountData, DeleteJobRecords, DeleteFileRecords and DeleteVersionRecords each run
    /// fixed commands bound to the account id, in list order. None has its own transaction or error
    /// handling, so each relies on the caller's transaction.
    /// </summary>
    protected static void DeleteAccountData(DatabaseConnection connection, int accountId)
    {
        using (var command = connection.CreateCommand(AppStrings.StringTable.gL(), new object[] { accountId }))
        {
            command.ExecuteNonQuery();
        }
        using (var command = connection.CreateCommand(AppStrings.StringTable.gl(), new object[] { accountId }))
        {
            command.ExecuteNonQuery();
        }
        using (var command = connection.CreateCommand(AppStrings.StringTable.gM(), new object[] { accountId }))
        {
            command.ExecuteNonQuery();
        }
    }

    protected static void DeleteJobRecords(DatabaseConnection connection, int accountId)
    {
        using (var command = connection.CreateCommand(AppStrings.StringTable.gm(), new object[] { accountId }))
        {
            command.ExecuteNonQuery();
        }
        using (var command = connection.CreateCommand(AppStrings.StringTable.gN(), new object[] { accountId }))
        {
            command.ExecuteNonQuery();
        }
    }

    protected static void DeleteFileRecords(DatabaseConnection connection, int accountId)
    {
        string[] queries = { AppStrings.StringTable.gn(), AppStrings.StringTable.gO(), AppStrings.StringTable.go(), AppStrings.StringTable.gP() };
        foreach (string query in queries)
        {
            using (var command = connection.CreateCommand(query, new object[] { accountId }))
            {
                command.ExecuteNonQuery();
            }
        }
    }

    protected static void DeleteVersionRecords(DatabaseConnection connection, int accountId)
    {
        string[] queries = { AppStrings.StringTable.gp(), AppStrings.StringTable.gQ(), AppStrings.StringTable.gq(), AppStrings.StringTable.gR() };
        foreach (string query in queries)
        {
            using (var command = connection.CreateCommand(query, new object[] { accountId }))
            {
                command.ExecuteNonQuery();
            }
        }
    }

    /// <summary>
    /// Removes all records of an account
    /// </summary>
    protected static void DeleteAccountRecords(DatabaseConnection connection, int accountId)
    {
        // Runs the four helper groups and then four more commands in one transaction. Any failure
        // rolls back all of them for this account and is logged and rethrown.
        try
        {
            using (SQLiteTransaction transaction = connection.BeginTransaction())
            {
                DeleteAccountData(connection, accountId);
                DeleteJobRecords(connection, accountId);
                DeleteFileRecords(connection, accountId);
                DeleteVersionRecords(connection, accountId);

                using (var command = connection.CreateCommand(AppStrings.StringTable.gr(), new object[] { accountId }))
                {
                    command.ExecuteNonQuery();
                }
                using (var command = connection.CreateCommand(AppStrings.StringTable.gS(), new object[] { accountId }))
                {
                    command.ExecuteNonQuery();
                }
                using (var command = connection.CreateCommand(AppStrings.StringTable.gs(), new object[] { accountId }))
                {
                    command.ExecuteNonQuery();
                }
                using (var command = connection.CreateCommand(AppStrings.StringTable.gT(), new object[] { accountId }))
                {
                    command.ExecuteNonQuery();
                }
                transaction.Commit();
            }
        }
        catch (Exception ex)
        {
            Log2.Error2(AppStrings.StringTable.gt(), ex);
            throw;
        }
    }

    #endregion //Shrink Database

    #region DB Settings

    /// <summary>Updates many database attributes</summary>
    /// <param name="attributesToUpdate">List of attributes names and values to update</param>
    public void SaveSettings(Dictionary<string, string> attributesToUpdate)
    {
        // An empty request returns at once. If every requested key already exists with an equal
        // value, ignoring case, nothing is written. Otherwise missing keys are inserted and
        // changed ones updated in one transaction. Failures are logged and swallowed.
        if (attributesToUpdate.Count == 0)
            return;

        // LoadSettings returns an empty map when it fails, and every key is then treated as new
        // and inserted.
        Dictionary<string, string> currentAttributes = LoadSettings();

        bool upToDate = true;

        foreach (KeyValuePair<string, string> kvp in attributesToUpdate)
        {
            if (!currentAttributes.ContainsKey(kvp.Key) ||
                (string.Compare(currentAttributes[kvp.Key], kvp.Value, true) != 0))
            {
                upToDate = false;
                break;
            }
        }

        if (upToDate)
            return;

        try
        {
            using (DatabaseConnection connection = OpenConnection())
            using (SQLiteTransaction transaction = connection.BeginTransaction())
            {
                foreach (KeyValuePair<string, string> kvp in attributesToUpdate)
                {
                    if (!currentAttributes.ContainsKey(kvp.Key))
                    {
                        using (var command = connection.CreateCommand(AppStrings.StringTable.gU(), new object[] { kvp.Key, kvp.Value }))
                        {
                            command.ExecuteNonQuery();
                            continue;
                        }
                    }

                    // Values that differ only in case count as equal and are not rewritten.
                    // Example: True and true.
                    if (string.Compare(currentAttributes[kvp.Key], kvp.Value, true) != 0)
                    {
                        using (var command = connection.CreateCommand(AppStrings.StringTable.gu(), new object[] { kvp.Value, kvp.Key }))
                        {
                            command.ExecuteNonQuery();
                        }
                    }
                }

                transaction.Commit();
            }
        }
        catch (Exception ex)
        {
            Log2.Error2(AppStrings.StringTable.gV(), ex);
        }
    }

    /// <summary>Gets database attributes</summary>
    public Dictionary<string, string> LoadSettings()
    {
        // Later rows overwrite earlier ones with the same key, and keys in the returned map are
        // case-sensitive. A failure is logged and returns what was read so far.
        var result = new Dictionary<string, string>();

        try
        {
            using (DatabaseConnection connection = OpenConnection())
            using (var command = connection.CreateCommand(AppStrings.StringTable.gv(), new object[0]))
            using (SQLiteDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                    result[reader.GetString(0)] = reader.GetString(1);
            }
        }
        catch (Exception ex)
        {
            Log2.Error2(AppStrings.StringTable.gW(), ex);
        }

        return result;
    }
    #endregion

    #region Static methods

    /// <summary>
    /// Close all used SQLite database files
    /// </summary>
    public static void CloseAllConnections()
    {
        // Disposes every kept file handle and empties OpenedFiles and DatabaseInfos, then clears
        // SQLite's connection pools. Because DatabaseInfos is emptied, the next instance for a
        // file runs CreateOrUpgradeDatabase and opens the handle again. Instances created earlier
        // keep their own DatabaseInfo and cached values.
        foreach (FileStream file in OpenedFiles.Values)
        {
            if (file != null)
            {
                file.Dispose();
            }
        }

        OpenedFiles.Clear();

        lock (DatabaseInfos)
        {
            DatabaseInfos.Clear();
        }

        SQLiteConnection.ClearAllPools();
    }
    #endregion

    #region Nested types

    /// <summary>
    /// Identifies a folder level by the outer parent id and the lower-cased full path. GetPath
    /// returns only the last segment, or the whole text for a root, and that is the name the
    /// database lookup uses. Equality and hashing use the parent id and the lower-cased key. Id is
    /// filled in after resolution and does not affect equality.
    /// </summary>
    protected class FolderKey : IComparable, IEquatable<FolderKey>
    {
        private int _id;
        private int _parentId;
        private string _path;
        private bool _isRoot;
        private string _key;

        public FolderKey(int parentId, string path)
        {
            SetParentId(parentId);
            path = path.TrimEnd('\\');
            SetKey(path.ToLower());
            // The test is greater than 0, so a path whose first backslash is at position 0 counts
            // as a root in full. Example: C:\a\b gives key c:\a\b and path b, and C: gives a root
            // with path C:.
            if (path.IndexOf('\\') > 0)
            {
                SetPath(path.Substring(path.LastIndexOf('\\') + 1));
                return;
            }
            SetPath(path);
            SetIsRoot(true);
        }

        public int GetId()
        {
            return _id;
        }

        public void SetId(int value)
        {
            _id = value;
        }

        public int GetParentId()
        {
            return _parentId;
        }

        internal void SetParentId(int value)
        {
            _parentId = value;
        }

        public string GetPath()
        {
            return _path;
        }

        internal void SetPath(string value)
        {
            _path = value;
        }

        public bool IsRoot()
        {
            return _isRoot;
        }

        private void SetIsRoot(bool value)
        {
            _isRoot = value;
        }

        private string GetKey()
        {
            return _key;
        }

        private void SetKey(string value)
        {
            _key = value;
        }

        /// <summary>
        /// Only a zero result has meaning. Another type or a different parent id gives -1 in both
        /// directions, and Equals uses the method only as an equality test.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (!(obj is FolderKey))
            {
                return -1;
            }
            var other = (FolderKey)obj;
            if (other.GetParentId() != GetParentId())
            {
                return -1;
            }
            return string.CompareOrdinal(other.GetKey(), GetKey());
        }

        /// <summary>
        /// XORs the hash of the key with the hash of the parent id. That agrees with Equals, since
        /// both compare only those two values.
        /// </summary>
        public override int GetHashCode()
        {
            return GetKey().GetHashCode() ^ GetParentId().GetHashCode();
        }

        public bool Equals(FolderKey other)
        {
            return CompareTo(other) == 0;
        }
    }

    /// <summary>
    /// Holds one record row for the conversion and path-check passes. Each pass fills only what it
    /// uses: ConvertLegacyPaths sets ParentId, and the path checks set Sequence.
    /// </summary>
    protected class PathRecord
    {
        private int _id;
        private int _parentId;
        private string _path;
        private int _sequence;

        public int GetId()
        {
            return _id;
        }

        public void SetId(int value)
        {
            _id = value;
        }

        public int GetParentId()
        {
            return _parentId;
        }

        public void SetParentId(int value)
        {
            _parentId = value;
        }

        public string GetPath()
        {
            return _path;
        }

        public void SetPath(string value)
        {
            _path = value;
        }

        public int GetSequence()
        {
            return _sequence;
        }

        public void SetSequence(int value)
        {
            _sequence = value;
        }
    }

    /// <summary>
    /// Holds one row of the es() upgrade step: an id, a number and a text.
    /// </summary>
    private class ExchangeRecord
    {
        private int _id;
        private int _number;
        private string _text;

        public int GetId()
        {
            return _id;
        }

        public void SetId(int value)
        {
            _id = value;
        }

        public int GetNumber()
        {
            return _number;
        }

        public void SetNumber(int value)
        {
            _number = value;
        }

        public string GetText()
        {
            return _text;
        }

        public void SetText(string value)
        {
            _text = value;
        }
    }

    /// <summary>
    /// Shared per database file through DatabaseInfos. It keeps the versions found or written by
    /// the first instance and the account ids resolved so far. The account list only grows, is
    /// searched linearly, and is reached through GetOrCreateAccountId under AccountLock.
    /// </summary>
    private class DatabaseInfo
    {
        private string _engineVersion;
        private Version _schemaVersion;
        private DateTime _lastUpdated;
        private readonly List<AccountMapping> _accounts = new List<AccountMapping>();

        public string GetEngineVersion()
        {
            return _engineVersion;
        }

        public void SetEngineVersion(string value)
        {
            _engineVersion = value;
        }

        public Version GetSchemaVersion()
        {
            return _schemaVersion;
        }

        public void SetSchemaVersion(Version value)
        {
            _schemaVersion = value;
        }

        public DateTime GetLastUpdated()
        {
            return _lastUpdated;
        }

        public void SetLastUpdated(DateTime value)
        {
            _lastUpdated = value;
        }

        /// <summary>
        /// Returns the id of the first mapping whose stored connection IsEqual to the argument, or
        /// -1.
        /// </summary>
        public int GetAccountId(BaseConnection connection)
        {
            foreach (AccountMapping mapping in _accounts)
            {
                if (mapping.GetConnection().IsEqual(connection))
                {
                    return mapping.GetId();
                }
            }
            return -1;
        }

        /// <summary>
        /// Appends without checking for an existing match.
        /// </summary>
        public void AddAccount(BaseConnection connection, int id)
        {
            var mapping = new AccountMapping();
            mapping.SetConnection(connection);
            mapping.SetId(id);
            _accounts.Add(mapping);
        }

        /// <summary>
        /// Pairs an account connection with its database id.
        /// </summary>
        private class AccountMapping
        {
            private BaseConnection _connection;
            private int _id;

            public BaseConnection GetConnection()
            {
                return _connection;
            }

            public void SetConnection(BaseConnection value)
            {
                _connection = value;
            }

            public int GetId()
            {
                return _id;
            }

            public void SetId(int value)
            {
                _id = value;
            }
        }
    }

    /// <summary>
    /// A callback taking a progress value that returns a bool through the out parameter cancel.
    /// </summary>
    public delegate void CancelRequestHandler(int progress, out bool cancel);
    #endregion

    // The console's names for the import-job members above.
    public int UpdateAwsDeviceInfo(ImportSettings settings) { return RegisterImportJob(settings); }
    /// <summary>
    /// Uses the same MaxValue convention as GetImportEndTime.
    /// </summary>
    public DateTime GetLastImportDate(string dbKey) { return GetImportEndTime(dbKey); }
    /// <summary>
    /// InsertImportStatus and UpdateImportStatus both forward to SetImportStatus, so both run the
    /// same update.
    /// </summary>
    public void InsertImportStatus(string dbKey, ImportStatus status) { SetImportStatus(dbKey, status); }
    /// <summary>
    /// B forwards to GetImportStatus unchanged.
    /// </summary>
    public ImportStatus B(string dbKey) => GetImportStatus(dbKey);
    /// <summary>Closes all used SQLite database files (CloseAllConnections).</summary>
    public static void Clear() { CloseAllConnections(); }
    /// <summary>
    /// Same as DeleteImportStatus: both forward to DeleteImport.
    /// </summary>
    public void RemoveImportJob(string dbKey) { DeleteImport(dbKey); }
    public void UpdateImportStatus(string dbKey, ImportStatus status) { SetImportStatus(dbKey, status); }
    /// <summary>
    /// Builds an ImportSettings with only JobID set. RegisterImportJob reads nothing else, so this
    /// matches passing full settings with that id.
    /// </summary>
    public int RegisterImportJob(string jobId) { return RegisterImportJob(new ImportSettings { JobID = jobId }); }
    /// <summary>
    /// The plan id is passed as the instance id that GetExecution filters on. It returns null when
    /// nothing matches.
    /// </summary>
    public ExecutionReport GetLastPlanResult(Guid planId) { return GetExecution(planId); }

    /// <summary>
    /// Returns the engine version text, not SchemaVersion.
    /// </summary>
    internal string GetDatabaseVersion() { return GetEngineVersion(); }

    /// <summary>
    /// Returns the in-memory last-updated time: UTC for a file this engine created, otherwise the
    /// value read from the database.
    /// </summary>
    public DateTime GetDatabaseCreationDateTime() { return GetLastUpdated(); }

    /// <summary>
    /// Count goes straight to the query's parameter, and the default there is 10.
    /// </summary>
    internal IEnumerable<ExecutionReport> GetBackupHistory(int count) { return GetRecentExecutions(count); }

    /// <summary>
    /// Returns MinValue when the account has no stored time, otherwise local time.
    /// </summary>
    public DateTime GetDatabaseTimestamp(BaseConnection account) { return GetLastBackupTime(account); }

    /// <summary>
    /// Only stores the current UTC time for the account, creating its row if needed.
    /// </summary>
    public void FlushDatabase(BaseConnection account) { UpdateLastBackupTime(account); }

    public void DeleteImportStatus(string dbKey) { DeleteImport(dbKey); }

    /// <summary>
    /// Same as UpdateAwsDeviceInfo and RegisterImportJob with these settings.
    /// </summary>
    public int GetDBJobId(ImportSettings settings) { return RegisterImportJob(settings); }

    /// <summary>
    /// Clears the folder, folder-record, database-id and host-id caches. The settings, folder-entry
    /// and import-job caches stay.
    /// </summary>
    public void ClearCache() { ClearCaches(); }
}
