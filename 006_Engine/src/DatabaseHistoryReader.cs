/*
 * Reads a tree of database backups from the cloud history database, one folder level per method.
 * Servers are the subfolders of the database folder, database entries are the subfolders of a
 * server's folder, backup instances are date-named subfolders, and SQL backups are the parsable
 * file names in a date folder. Each level builds its folder path from the labels of the node
 * passed in and gives its new nodes the same tree. Release does nothing.
 */
using System;
using System.Collections.Generic;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine.PlanHistory;
using TorbeRo.Backup.Engine.Utils;
using Obfuscated.Strings;

internal class DatabaseHistoryReader : DatabaseHistoryReaderBase
{
	private readonly BaseConnection _connection;

	private readonly CloudHistoryDatabase _history;

	public DatabaseHistoryReader(BaseConnection connection)
	{
		_connection = connection;
		// The history database is told to include both its config folder and its database folder.
		_history = new CloudHistoryDatabase(connection, false, false);
		_history.IsConfigFolderIncluded(true);
		_history.IsDatabaseFolderIncluded(true);
	}

	public override IEnumerable<ServerNode> ListDatabases()
	{
		// A missing database folder gives an empty sequence instead of an error.
		FolderNode databaseFolder = _history.FindFolderByPath(HistoryPathHelper.DatabaseFolderName);
		if (databaseFolder == null)
		{
			yield break;
		}

		foreach (FolderNode folder in databaseFolder.GetFolders())
		{
			yield return new ServerNode(this, ((BackupItem)folder).Label, null);
		}
	}

	public override IEnumerable<DatabaseNode> ListDatabaseEntries(ServerNode server)
	{
		// The path is the database folder name and the server label joined by the separator from
		// the string table.
		string folderPath = string.Join(StringTable.BL(), new string[] { HistoryPathHelper.DatabaseFolderName, ((BackupItem)server).Label });
		FolderNode databaseFolder = _history.FindFolderByPath(folderPath);
		if (databaseFolder == null)
		{
			yield break;
		}

		foreach (FolderNode folder in databaseFolder.GetFolders())
		{
			yield return new DatabaseNode(server, ((BackupItem)folder).Label, (BackupTree)server.Database);
		}
	}

	public override IEnumerable<DateNode> ListBackupInstances(DatabaseNode database)
	{
		// The database's folder is named by combining the label of its server id with its display
		// name.
		string folderPath = string.Join(StringTable.BL(), new string[] { HistoryPathHelper.DatabaseFolderName, PathBuilder.FormatPair(((BackupItem)database.Id).Label, database.DisplayName) });
		FolderNode databaseFolder = _history.FindFolderByPath(folderPath);

		foreach (FolderNode folder in databaseFolder.GetFolders())
		{
			DateNode instance;
			try
			{
				// The folder label is read as a UTC date; a label that does not parse, or an
				// instance whose Load throws, is logged and skipped, so one bad folder doesn't end
				// the enumeration.
				DateTime date = BackupConvert.ParseUtcDate(((BackupItem)folder).Label);
				new SQLBackup(date, BackupType.Full, -1);
				instance = new DateNode(database, date, (BackupTree)database.Id.Database);
				instance.Load();
			}
			catch (Exception e)
			{
				Log2.Error2(string.Format(StringTable.Bl(), ((BackupItem)folder).Label), e);
				continue;
			}

			yield return instance;
		}
	}

	public override IEnumerable<BackupNode> ListSqlBackups(DateNode date)
	{
		string folderPath = string.Join(StringTable.BL(), new string[] { HistoryPathHelper.DatabaseFolderName, PathBuilder.BuildDatePath(date.Id, date.Label) });
		FolderNode folder = _history.FindFolderByPath(folderPath);
		List<BackupNode> backups = new List<BackupNode>();

		string name;
		DateTime backupDate;
		BackupType backupType;
		foreach (BackupVersionList file in folder.GetFiles())
		{
			// Files whose names don't parse into name, date and backup type are left out.
			if (PathBuilder.TryParsePath(((BackupItem)file).Label, out name, out backupDate, out backupType))
			{
				SQLBackup backup = new SQLBackup(backupDate, backupType, -1);
				// The size shown is the compressed size of the file's first version.
				backup.Size = file.GetVersions()[0].CompressedSize;
				backups.Add(new BackupNode(date, backup, (BackupTree)date.Database));
			}
		}

		// The list is ordered by the BackupNode comparison and returned whole, not streamed.
		backups.Sort();
		return backups;
	}

	public override void Release()
	{
	}
}
