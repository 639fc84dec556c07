/*
 * The top of a backup tree. Create chooses a database-backed or a local source, and the folder
 * list is filled from that source the first time Folders is read. Reset only clears the loaded
 * flag, so the next read of Folders enumerates the source again. FindFolder and the console
 * aliases all go through Folders, so any of them can trigger that load.
 */
using System;
using System.Collections.Generic;

using TorbeRo.Backup.Engine.Cloud.Connection;
using Obfuscated.Strings;

public class BackupRoot2 : DatabaseBase
{
    #region Private members
    bool _IsInitialized;
    readonly BackupSourceBase _source;
    readonly List<BackupFolder3> _backupsList = new List<BackupFolder3>();
    #endregion

    #region Private methods
    void Initialize()
    {
        try
        {
            // The source is closed and the list is cleared first, so a reload replaces the folders
            // instead of adding to them.
            _source.Close();
            _backupsList.Clear();

            _backupsList.AddRange(_source.EnumerateRootFolders());

            foreach(BackupFolder3 folder in _backupsList)
            {
                // Links each folder back to this root as its database.
                folder.Database = this;
            }

            // The flag is set only after enumeration succeeds. On an exception the error is
            // logged, the flag stays false and the exception is rethrown, so the next read of
            // Folders tries again.
            _IsInitialized = true;
        }
        catch (System.Exception exc)
        {
            Log2.Error2(StringTable.FolderEnumerationFailed(), exc);
            _IsInitialized = false;
            throw;
        }
    }
    #endregion

    #region Constructors
    private BackupRoot2(BackupSourceBase source, BaseConnection connection)
        : base(true, connection)
    {
        _source = source;
    }

    public static BackupRoot2 Create(BaseConnection connection, bool useDatabase)
    {
        BackupSourceBase source;
        if (useDatabase)
        {
            source = new DatabaseBackupSource(connection);
        }
        else
        {
            source = new LocalBackupSource(connection);
        }
        var root = new BackupRoot2(source, connection);
        return root;
    }
    #endregion

    #region Public properties
    public bool IsInitialized
    {
        get { return _IsInitialized; }
    }

    public IEnumerable<BackupFolder3> Folders
    {
        get
        {
            if (!IsInitialized)
            {
                Initialize();
            }

            return _backupsList;
        }
    }
    #endregion

    #region Public methods
    public BackupFolder3 FindFolder(string name)
    {
        foreach(var folder in Folders)
        {
            // The match ignores case, unlike the ordinal, case-sensitive match in
            // BackupFolder3.FindFile. The first match wins, and null means no folder matched.
            if(string.Compare(folder.Label, name, StringComparison.OrdinalIgnoreCase)==0)
            {
                return folder;
            }
        }
        return null;
    }

    public override void Reset()
    {
        // Only marks the root as not loaded. The list is cleared and the source is closed in
        // Initialize, on the next read of Folders.
        _IsInitialized = false;
    }
    #endregion

    // The console's names for Create, Folders, IsInitialized and Reset.
    public static BackupRoot2 Get(BaseConnection connection, bool useDatabase) { return Create(connection, useDatabase); }
    public IEnumerable<BackupFolder3> ItemList { get { return Folders; } }
    public IEnumerable<BackupFolder3> GetInstances() { return Folders; }
    public bool IsLoaded() { return IsInitialized; }
    public void Reload() { Reset(); }
}
