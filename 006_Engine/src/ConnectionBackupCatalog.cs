/*
 * Lazily loads and caches the backup root items of a connection from a source picked at creation:
 * a history-database provider when liteCache is set, a cloud source otherwise. GetConnection
 * reloads only while the loaded flag is false, and Reset clears it so the next call enumerates
 * again. FindByName searches the cached list.
 */
using System;
using System.Collections.Generic;
using TorbeRo.Backup.Engine.Cloud.Connection;
using MsSql = LocalizationProvider.Strings;

public class ConnectionBackupCatalog : DatabaseBase
{
	private bool _isL;

	private readonly BackupSource _connectionLister;

	private List<BackupRoot> _databases = new List<BackupRoot>();

	private void ReInitDatabases()
	{
		try
		{
			_connectionLister.Initialize();
			_databases.Clear();
			_databases.AddRange(_connectionLister.GetRootItems());
			foreach (BackupRoot database in _databases)
			{
				// Each root is pointed back at this catalog, so the items can reach their owning
				// catalog.
				database.Database = this;
			}

			// The flag is set only after the list is refilled and every root is attached.
			_isL = true;
		}
		catch (Exception e)
		{
			Log2.Error2(MsSql.EnumerationError, e);
			_isL = false;
			// Clears the flag and rethrows, so the next GetConnection retries the enumeration
			// instead of returning a partial list.
			throw;
		}
	}

	private ConnectionBackupCatalog(BackupSource lister, BaseConnection connection) : base(true, connection)
	{
		_connectionLister = lister;
	}

	public static ConnectionBackupCatalog Create(BaseConnection connection, bool liteCache)
	{
		BackupSource lister;
		if (liteCache)
		{
			lister = new DatabaseHistoryProvider(connection);
		}
		else
		{
			lister = new CloudBackupSource(connection);
		}

		ConnectionBackupCatalog catalog = new ConnectionBackupCatalog(lister, connection);
		return catalog;
	}

	public List<BackupRoot> GetConnection()
	{
		if (!_isL)
		{
			ReInitDatabases();
		}

		return _databases;
	}

	public BackupRoot FindByName(string name)
	{
		foreach (BackupRoot database in GetConnection())
		{
			// Labels are compared ordinal and case-insensitive; the first match in list order
			// wins, and null comes back when none matches.
			if (string.Compare(((BackupItem)database).Label, name, StringComparison.OrdinalIgnoreCase) == 0)
			{
				return database;
			}
		}
		return null;
	}

	public override void Reset()
	{
		_isL = false;
	}

	public bool GetDatabase()
	{
		return _isL;
	}
}
