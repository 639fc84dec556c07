using System;
using TorbeRo.Backup.Engine.Cloud.Connection;

/// <summary>
/// The history database of one storage account: BackupDatabase on the account's database file
/// (the default database when no path is given), plus the per-account file history.
/// </summary>
public class DatabaseUtil : BackupDatabase
{
    private readonly BaseConnection _connection;

    public DatabaseUtil(BaseConnection connection, string dbPath)
        : base(dbPath)
    {
        _connection = connection;
    }

    public DatabaseUtil(BaseConnection connection)
        : this(connection, string.Empty)
    {
    }

    public BaseConnection Connection
    {
        get { return _connection; }
    }
}
