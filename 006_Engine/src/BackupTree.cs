/*
 * Holds the list of server nodes read from backup history, loaded lazily through the SQLite reader
 * or the database reader chosen in Create. The first call to GetConnection, or the first after
 * Reset, releases the reader, refills the list and points each server back at this tree.
 * FindServer searches that list. The constructor is private, so instances come from Create or its
 * aliases.
 */
using System;
using System.Collections.Generic;
using TorbeRo.Backup.Engine.Cloud.Connection;
using Obfuscated.Strings;

public class BackupTree : DatabaseBase
{
    private bool _loaded;
    private readonly DatabaseHistoryReaderBase _reader;
    private readonly List<ServerNode> _servers = new List<ServerNode>();

    private BackupTree(DatabaseHistoryReaderBase reader, BaseConnection connection)
        : base(true, connection)
    {
        _reader = reader;
    }

    public static BackupTree Create(BaseConnection connection, bool useSqlite)
    {
        DatabaseHistoryReaderBase reader;
        if (useSqlite)
            reader = new SqliteHistoryReader(connection);
        else
            reader = new DatabaseHistoryReader(connection);

        return new BackupTree(reader, connection);
    }

    private void LoadServers()
    {
        try
        {
            // Runs before each reload; if any step throws, the error is logged, the tree stays
            // marked unloaded so the next GetConnection retries, and the exception is rethrown.
            _reader.Release();
            _servers.Clear();
            _servers.AddRange(_reader.ListDatabases());
            foreach (var server in _servers)
            {
                server.Database = this;
            }
            _loaded = true;
        }
        catch (Exception ex)
        {
            Log2.Error2(AppStrings.StringTable.Bk(), ex);
            _loaded = false;
            throw;
        }
    }

    public new List<ServerNode> GetConnection()
    {
        if (!_loaded)
            LoadServers();
        // Returns the same list instance every time, and a reload clears and refills it in place,
        // so a caller holding it sees the new contents.
        return _servers;
    }

    public ServerNode FindServer(string name)
    {
        foreach (var server in GetConnection())
        {
            // The cast reaches the inherited string label, since ServerNode hides Label; this
            // match ignores case, unlike ServerNode.FindDatabase.
            if (string.Compare(((BackupItem)server).Label, name, StringComparison.OrdinalIgnoreCase) == 0)
                return server;
        }
        return null;
    }

    public override void Reset()
    {
        // Only clears the flag; the old servers stay in the list until the next GetConnection
        // reloads it.
        _loaded = false;
    }

    public new bool GetDatabase()
    {
        return _loaded;
    }

    // The worker's names (RestoreSession) for the members above.
    public static BackupTree GetHistory(BaseConnection connection, bool useSqlite) { return Create(connection, useSqlite); }
    public static BackupTree Load(BaseConnection connection, bool useSqlite) { return Create(connection, useSqlite); }
    public ServerNode GetInstance(string name) { return FindServer(name); }
}
