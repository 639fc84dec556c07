using TorbeRo.Backup.Engine.PlanHistory;

/// <summary>
/// A stored version of a file together with the file on this computer it was backed up from
/// (LocalPath), as the storage browser offers it for View Differences.
/// </summary>
public class FileVersionItem2 : FileVersionNode
{
    public FileVersionItem2(BackupVersionList historyFile, FileVersion version, CloudHistoryDatabase history, string localPath)
        : base(historyFile, version, history)
    {
        LocalPath = localPath;
    }

    public string LocalPath { get; private set; }
}
