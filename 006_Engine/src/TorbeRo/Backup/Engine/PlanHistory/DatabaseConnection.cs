using System;
using System.Data.SQLite;

/// <summary>
/// One connection to an SQLite history database file. Commands take their values as positional
/// parameters ("?" in the SQL, in the order of the array). With keep-open set, Dispose leaves the
/// connection open so that the owner can hand the same instance out again; SetKeepOpen(false)
/// followed by Dispose closes it.
/// </summary>
public class DatabaseConnection : IDisposable
{
    private readonly SQLiteConnection _connection;
    private SQLiteTransaction _transaction;
    private bool _keepOpen;

    public DatabaseConnection(string dbFilePath)
    {
        _connection = new SQLiteConnection("Data Source=" + dbFilePath + ";Version=3;");
        _connection.Open();
    }

    public void SetKeepOpen(bool keepOpen)
    {
        _keepOpen = keepOpen;
    }

    public DatabaseCommand CreateCommand(string sql, object[] values)
    {
        SQLiteCommand command = _connection.CreateCommand();
        command.CommandText = sql;
        if (_transaction != null)
        {
            command.Transaction = _transaction;
        }
        if (values != null)
        {
            foreach (object value in values)
            {
                command.AddParameter(null, value);
            }
        }
        return new DatabaseCommand(command);
    }

    public SQLiteTransaction BeginTransaction()
    {
        _transaction = _connection.BeginTransaction();
        return _transaction;
    }

    public void Dispose()
    {
        if (_keepOpen)
        {
            return;
        }
        _connection.Dispose();
    }
}

/// <summary>A command of a DatabaseConnection.</summary>
public class DatabaseCommand : IDisposable
{
    private readonly SQLiteCommand _command;

    internal DatabaseCommand(SQLiteCommand command)
    {
        _command = command;
    }

    public int ExecuteNonQuery()
    {
        return _command.ExecuteNonQuery();
    }

    public object ExecuteScalar()
    {
        return _command.ExecuteScalar();
    }

    public SQLiteDataReader ExecuteReader()
    {
        return _command.ExecuteReader();
    }

    public void Dispose()
    {
        _command.Dispose();
    }
}
