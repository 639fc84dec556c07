/*
 * Declares the four listing levels of a database history reader (servers, database entries, dated
 * instances and SQL backups) and Release.
 */
using System.Collections.Generic;

internal abstract class DatabaseHistoryReaderBase
{
	public abstract IEnumerable<ServerNode> ListDatabases();

	public abstract IEnumerable<DatabaseNode> ListDatabaseEntries(ServerNode server);

	public abstract IEnumerable<DateNode> ListBackupInstances(DatabaseNode database);

	public abstract IEnumerable<BackupNode> ListSqlBackups(DateNode date);

	public abstract void Release();
}
