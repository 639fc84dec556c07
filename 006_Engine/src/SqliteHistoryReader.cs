/*
 * Reads SQL backup history from a SQLite database reached through a connection and presents it as
 * a hierarchy of servers, databases, dates and backups. Each List method queries the DatabaseUtil
 * and yields nodes lazily, so the work happens as the caller enumerates.
 */
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine.PlanHistory;
using System.Collections.Generic;
using Obfuscated.Strings;


internal class SqliteHistoryReader : DatabaseHistoryReaderBase
{
	private readonly BaseConnection Connection;
	private readonly DatabaseUtil databaseUtil;

	public SqliteHistoryReader(BaseConnection connection)
	{
		Connection = connection;
		databaseUtil = SqliteDatabaseAccessor.GetDatabaseUtil(Connection, true);
	}

	public override IEnumerable<ServerNode> ListDatabases()
	{
		foreach (var name in databaseUtil.GetBackupSetNames())
			yield return new ServerNode(this, name, null);
	}

	public override IEnumerable<DatabaseNode> ListDatabaseEntries(ServerNode server)
	{
		foreach (var name in databaseUtil.GetPlanNames(((BackupItem)server).Label))
			yield return new DatabaseNode(server, name, (BackupTree)server.Database);
	}

	public override IEnumerable<DateNode> ListBackupInstances(DatabaseNode database)
	{
		// Each Full backup starts a new DateNode, and later non-full backups join the most recent
		// one. A non-full backup seen before any Full is logged and dropped. For full,
		// differential, log, full, the first node holds three backups and the second holds one. A
		// node is yielded right after its Full is added, so backups are appended after the caller
		// receives it.
		DateNode dateNode = null;

		foreach (var backup in databaseUtil.GetSQLBackup(((BackupItem)database.Id).Label, ((BackupItem)database).Label))
		{
			if (backup.BackupType != BackupType.Full)
			{
				if (dateNode == null)
					Log2.ErrorFormat3(AppStrings.StringTable.cs(), database.DisplayName, backup.DateCreatedUTC, backup.BackupType);
				else
					dateNode.AddBackup(new BackupNode(dateNode, backup, (BackupTree)dateNode.Database));

				continue;
			}

			dateNode = new DateNode(database, backup.DateCreatedUTC, (BackupTree)database.Id.Database);
			dateNode.AddBackup(new BackupNode(dateNode, backup, (BackupTree)dateNode.Database));

			yield return dateNode;
		}
	}

	public override IEnumerable<BackupNode> ListSqlBackups(DateNode date)
	{
		// Yields the Full backup whose creation date equals the date node's label, then each later
		// backup up to the next Full.
		bool fullBackupFound = false;

		foreach (var backup in databaseUtil.GetSQLBackup(((BackupItem)date.Id.Id).Label, ((BackupItem)date.Id).Label))
		{
			if (fullBackupFound)
			{
				if (backup.BackupType == BackupType.Full)
					yield break;

				yield return new BackupNode(date, backup, (BackupTree)date.Database);
			}
			else if (backup.BackupType == BackupType.Full && backup.DateCreatedUTC == date.Label)
			{
				yield return new BackupNode(date, backup, (BackupTree)date.Database);
				fullBackupFound = true;
			}
		}
	}

	public override void Release()
	{

	}
}
