/*
 * Serves the same folder, file and version tree from database queries instead of cloud folders:
 * hosts, then machines per host, then backups per machine. The constructor also builds a
 * CloudHistoryDatabase session, which Close resets before SetKeepConnectionOpen(false) is called
 * on the database helper. None of the overrides sets CloudItem.
 */
using System.Collections.Generic;
using TorbeRo.Backup.Engine.BackupBrowser.VM;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine.PlanHistory;

internal class DatabaseBackupSource : BackupSourceBase
{
    private BaseConnection connection;
    private DatabaseUtil databaseUtil;

    public DatabaseBackupSource(BaseConnection a)
    {
        connection = a;
        // Both flags are true here, whereas LocalBackupSource passes false for both.
        Session = new CloudHistoryDatabase(connection, true, true);
        Session.IsVmFolderIncluded(true);
        databaseUtil = SqliteDatabaseAccessor.GetDatabaseUtil(connection, true);
    }

    public override void Close()
    {
        Session.Reset();
        databaseUtil.SetKeepConnectionOpen(false);
    }

    public override IEnumerable<BackupFolder3> EnumerateRootFolders()
    {
        var schemesFromDb = databaseUtil.GetVMHosts();
        foreach (var raw in schemesFromDb)
        {
            // Each raw host value becomes a folder label directly, with no cloud item attached.
            yield return new BackupFolder3(this, raw, null);
        }
    }

    public override IEnumerable<BackupFileNode> EnumerateFiles(BackupFolder3 a)
    {
        var externalMachines = databaseUtil.GetVirtualMachines(a.Label);
        foreach (var raw in externalMachines)
        {
            yield return new BackupFileNode(a, raw, (BackupRoot2)a.Database);
        }
    }

    public override IEnumerable<BackupFileVersion> EnumerateEntries(BackupFileNode a)
    {
        // Backups are looked up by host label and machine label; the version time comes from
        // CreateDateUTC, where the base class uses ModifyDateUTC.
        var fileDatum = databaseUtil.GetVMBackups(a.Folder.Label, a.Label);
        foreach (var datum in fileDatum)
        {
            BackupFileVersion file = null;
            file = new BackupFileVersion(a, datum.CreateDateUTC, (BackupRoot2)a.Database);
            file.Size = datum.CompressedSize;
            file.IsEncrypted = datum.Encrypted;
            file.IsCompressed = datum.Compressed;
            yield return file;
        }
    }
}
