/*
 * Reuses the base cloud-folder traversal unchanged, with a session created with both flags false.
 * Close does nothing.
 */
using TorbeRo.Backup.Engine.Cloud.Connection;

internal class LocalBackupSource : BackupSourceBase
{
    public LocalBackupSource(TorbeRo.Backup.Engine.Cloud.Connection.BaseConnection a)
    {
        Session = new CloudHistoryDatabase(a, false, false);
        Session.IsVmFolderIncluded(true);
    }

    public override void Close()
    {
        return;
    }
}
