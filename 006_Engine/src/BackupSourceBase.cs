/*
 * Builds a three-level browse tree (folders, file nodes, versions) by walking a cloud history
 * session held in Session. Root folders are the VM folder's children. Each folder's children
 * become file nodes whose CloudItem is found again by a built path. Each node's versions come from
 * one chosen child file. A subclass constructor must set Session before any enumeration. Every
 * method is a lazy iterator, so lookups run only as the caller enumerates.
 */
using System.Collections.Generic;
using TorbeRo.Backup.Engine.PlanHistory;
using Obfuscated.Strings;

internal abstract class BackupSourceBase
{
    /// <summary>
    /// Set by each derived constructor; the base enumerations use it without checking for null.
    /// </summary>
    protected CloudHistoryDatabase Session;

    public abstract void Close();

    /// <summary>
    /// Top-level folders are the children of the VM folder (the hosts). If that folder is absent,
    /// the sequence is empty rather than null.
    /// </summary>
    public virtual IEnumerable<BackupFolder3> EnumerateRootFolders()
    {
        var file = Session.FindFolderByPath(HistoryPathHelper.VMFolderName);
        if (file != null)
        {
            foreach (var cmFile in file.GetFolders())
            {
                yield return new BackupFolder3(this, ((BackupItem)cmFile).Label, null) { CloudItem =  cmFile } ;
            }
        }
    }

    public virtual IEnumerable<BackupFileNode> EnumerateFiles(BackupFolder3 a)
    {
        // The path is made from a StringTable format string, the VM folder name and the folder
        // label; if nothing is found there, the sequence is empty.
        var cmFile = Session.FindFolderByPath(string.Format(StringTable.n(), HistoryPathHelper.VMFolderName, a.Label));
        if (cmFile != null)
        {
            foreach (var file in cmFile.GetFolders())
            {
                var backup = new BackupFileNode(a, ((BackupItem)file).Label, (BackupRoot2)a.Database);
                // CloudItem stays null when no folder exists at the built path, which later makes
                // EnumerateEntries yield nothing for this node.
                backup.CloudItem = Session.FindFolderByPath(BackupPaths2.BuildFilePath(true, backup.Folder.Label, backup.Label, null));

                yield return backup;
            }
        }
    }

    public virtual IEnumerable<BackupFileVersion> EnumerateEntries(BackupFileNode a)
    {
        BackupVersionList containerFile = null;
        if (a.CloudItem != null)
        {
            var children = a.CloudItem.GetFiles();
            foreach (var file in children)
            {
                // Children labelled with the backup root name are skipped, and only the first
                // other child is used, because of the break.
                if (string.CompareOrdinal(file.Label, BackupPaths2.GetBackupRoot()) != 0)
                {
                    containerFile = file;
                    break;
                }
            }
        }
        // When CloudItem was null or every child carried the backup root label, no versions are
        // produced.
        if (containerFile != null)
        {
            foreach (var fileInfo in containerFile.GetVersions())
            {
                BackupFileVersion backupFileItem = null;
                backupFileItem = new BackupFileVersion(a, fileInfo.ModifyDateUTC, (BackupRoot2)a.Database);
                backupFileItem.IsEncrypted = fileInfo.IsEncrypted;
                backupFileItem.IsCompressed = fileInfo.IsCompressed;
                long compressedSize = fileInfo.CompressedSize;
                // Size holds the compressed size, not the original length.
                backupFileItem.Size = compressedSize;
                yield return backupFileItem;
            }
        }
    }
}
