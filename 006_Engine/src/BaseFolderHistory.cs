/*
 * Supports a storage account's history in two ways. A base class holds an account connection and
 * an enabled flag, and obtains the history's SQLite database on first use. A loader reads the
 * backup configuration stored in that account: it builds a CloudHistoryDatabase over the
 * connection, finds the configuration folder and sorts the files there into engine settings, UI
 * settings and plan project files. The loader caches its results behind a loaded flag, so each
 * getter loads on its first call or after Invalidate, and a failed load rethrows and leaves the
 * cache marked unloaded.
 */
using System;
using System.Collections.Generic;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine.PlanHistory;
using Obfuscated.Strings;

public class DatabaseBase
{
    /// <summary>
    /// Created by the first GetDatabase call made while enabled, then kept for later calls; it
    /// stays null while the history is disabled.
    /// </summary>
    private DatabaseUtil database;
    protected string databaseFile;
    private bool enabled;
    private BaseConnection connection;

    public bool GetEnabled()
    {
        return enabled;
    }

    private void SetEnabled(bool value)
    {
        enabled = value;
    }

    public BaseConnection GetConnection()
    {
        return connection;
    }

    private void SetConnection(BaseConnection value)
    {
        connection = value;
    }

    /// <summary>
    /// When disabled, logs an error and returns null, so callers must handle null. When enabled,
    /// the first call obtains the database through SqliteDatabaseAccessor with this connection and
    /// databaseFile, and later calls return that same instance.
    /// </summary>
    public DatabaseUtil GetDatabase()
    {
        if (GetEnabled())
        {
            if (database == null)
            {
                database = SqliteDatabaseAccessor.GetDatabaseUtil(GetConnection(), databaseFile, true);
            }
            return database;
        }
        Log2.Error3(StringTable.R());
        return null;
    }

    /// <summary>The history database of the stored files (GetDatabase).</summary>
    public DatabaseUtil GetFileList()
    {
        return GetDatabase();
    }

    public virtual void Reset()
    {
    }

    /// <summary>
    /// Protected, so only subclasses build a history; the enabled flag and connection are fixed
    /// here because their setters are private.
    /// </summary>
    protected DatabaseBase(bool enabled, BaseConnection connection)
    {
        SetEnabled(enabled);
        SetConnection(connection);
    }

    // The console's names for the account and the database flag.
    public BaseConnection Account { get { return GetConnection(); } }
    public Guid GetId() { return GetConnection().ID; }
    public BaseConnection Connection { get { return GetConnection(); } }
    public bool Tag { get { return GetEnabled(); } }

    /// <summary>
    /// True when the history is that of the registered storage account itself; a history over a
    /// copy of the account (another backup prefix) is not its owner.
    /// </summary>
    public bool ConnectionOwner
    {
        // Compares by reference: the registered account looked up by this connection's ID must be
        // this very object, so a different connection object with the same ID gives false. A null
        // connection also gives false.
        get { return GetConnection() != null && EngineSettings.Instance.GetAccountByID(GetConnection().ID) == GetConnection(); }
    }
    /// <summary>
    /// Short aliases that forward to GetConnection, GetEnabled and Reset.
    /// </summary>
    public BaseConnection a() => GetConnection();
    public bool A() => GetEnabled();
    public void bR() => Reset();
}

public class ConfigurationLoader
{
    private bool loaded;
    private CloudHistoryDatabase history;
    private BackupVersionList uiSettings;
    private BackupVersionList engineSettings;

    /// <summary>
    /// Rebuilds every cached result from scratch: the old lists and settings are cleared before the
    /// history is reset and read again, so a failure part-way leaves them partly filled.
    /// </summary>
    private void LoadConfiguration()
    {
        try
        {
            projectFiles.Clear();
            uiSettings = null;
            engineSettings = null;
            history.Reset();
            FolderNode configFolder = history.FindFolderByPath(HistoryPathHelper.ConfigurationFolderName);
            if (configFolder != null)
            {
                foreach (BackupVersionList file in configFolder.GetFiles())
                {
                    // Matches the Label against the bare file name of each settings path, ignoring
                    // case; the project-file test below checks the file name of HistoryPath
                    // instead.
                    if (string.Compare(((BackupItem)file).Label, PathHelper.GetFileName(EngineSettings.FileName), StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        engineSettings = file;
                    }
                    else if (string.Compare(((BackupItem)file).Label, PathHelper.GetFileName(EngineSettings.UISettings), StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        uiSettings = file;
                    }
                    else if (string.Compare(PathHelper.GetFileName(file.HistoryPath), StringTable.r() + EngineSettings.ProjectFileExtension, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        projectFiles.Add(file);
                    }
                    else
                    {
                        // A file that matches none of the three kinds is logged and skipped.
                        Log2.ErrorFormat5(StringTable.S(), file.HistoryPath);
                    }
                }
            }
            // Set only after the whole folder was read; a missing configuration folder still
            // counts as loaded, with empty results.
            loaded = true;
        }
        catch (Exception ex)
        {
            // Clears the flag so the next getter tries again, then rethrows to the caller.
            Log2.Error2(StringTable.s(), ex);
            loaded = false;
            throw;
        }
    }

    /// <summary>
    /// Cleared in place on each load, so a list returned earlier by GetProjectFiles changes when a
    /// reload happens.
    /// </summary>
    private List<BackupVersionList> projectFiles = new List<BackupVersionList>();

    public ConfigurationLoader(BaseConnection connection)
    {
        // The configuration folder is switched on here, in the constructor, before any load looks
        // it up through FindFolderByPath.
        history = new CloudHistoryDatabase(connection, true, false);
        history.IsConfigFolderIncluded(true);
    }

    /// <summary>
    /// Only marks the cache stale; the next getter call reloads.
    /// </summary>
    public void Invalidate()
    {
        loaded = false;
    }

    // The storage page's names for Invalidate, IsLoaded and GetProjectFiles.
    public void Refresh() { Invalidate(); }
    public bool IsCacheValid { get { return IsLoaded; } }
    public List<BackupVersionList> BackupPlans { get { return GetProjectFiles(); } }

    public List<BackupVersionList> GetProjectFiles()
    {
        if (!loaded)
        {
            LoadConfiguration();
        }
        return projectFiles;
    }

    public BackupVersionList GetUiSettings()
    {
        if (!loaded)
        {
            LoadConfiguration();
        }
        return uiSettings;
    }

    public BackupVersionList GetEngineSettings()
    {
        if (!loaded)
        {
            LoadConfiguration();
        }
        return engineSettings;
    }

    public bool IsLoaded
    {
        get
        {
            return loaded;
        }
    }

    /// <summary>
    /// GetPlanVersions forwards to the engine settings and GetHistoryVersions to the UI settings.
    /// </summary>
    public BackupVersionList GetPlanVersions() => GetEngineSettings();
    public BackupVersionList GetHistoryVersions() => GetUiSettings();
}
