/*
 * Feeds a browsable tree from the history store: registered accounts become roots, database names
 * become folders and stored versions become files. The constructor sets the inherited connection
 * to a CloudHistoryDatabase and gets a DatabaseUtil helper for the same connection. The three
 * enumeration methods are iterators, so each queries the helper only when enumerated, and again on
 * every enumeration. Initialize resets the connection and deletes local copies of the history.
 */
using System.Collections.Generic;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine.PlanHistory;

class DatabaseHistoryProvider : BackupSource
{
    private readonly BaseConnection _connection;
    private readonly DatabaseUtil _historyHelper;

    public DatabaseHistoryProvider(BaseConnection connection)
    {
        _connection = connection;
        this.connection = new CloudHistoryDatabase(_connection, true, true);
        this.connection.IsExchangeFolderIncluded(true);
        _historyHelper = SqliteDatabaseAccessor.GetDatabaseUtil(_connection, true);
    }

    public override void Initialize()
    {
        connection.Reset();
        _historyHelper.DeleteHistoryLocalCopies();
    }

    public override IEnumerable<BackupRoot> GetRootItems()
    {
        foreach (var acc in _historyHelper.GetRegisteredAccounts())
        {
            yield return new BackupRoot(this, acc, null);
        }
    }

    public override IEnumerable<BackupFolder> GetChildFolders(BackupRoot root)
    {
        // The cast reads the root's inherited string label rather than any hiding member, and that
        // label is what the helper looks names up by.
        foreach (var tuple in _historyHelper.GetDatabaseNames(((BackupItem)root).Label))
        {
            yield return new BackupFolder(root, tuple.Item1, tuple.Item2, (ConnectionBackupCatalog)root.Database);
        }
    }

    public override IEnumerable<BackupFile> GetChildFiles(BackupFolder folder)
    {
        foreach (var ExchageVersion in _historyHelper.GetVersions(((BackupItem)folder.Id()).Label, folder.Label(), folder.DisplayName()))
        {
            // Each version becomes a file keyed by its UTC creation time, sharing the catalog of
            // the folder's root.
            var version = new BackupFile(folder, ExchageVersion.CreateDateUTC, (ConnectionBackupCatalog)folder.Id().Database);
            version.SetCompressedSize(ExchageVersion.CompressedSize);
            // The encrypted setter takes the Encrypted value and the compressed setter takes
            // Compressed.
            version.SetIsEncrypted(ExchageVersion.Encrypted);
            version.SetIsCompressed(ExchageVersion.Compressed);
            yield return version;
        }
    }
}
