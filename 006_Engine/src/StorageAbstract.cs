/*
 * Enumerates a backup history store as BackupRoot, BackupFolder and BackupFile objects. A subclass
 * must set the protected connection before any enumeration. All methods are lazy iterators, so
 * storage is queried only while the caller iterates. Each folder is handed its data, metadata and
 * history nodes, looked up through BackupPaths. File sizes are later summed from those nodes.
 */
using System.Collections.Generic;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine.PlanHistory;

internal abstract class BackupSource
{
    protected CloudHistoryDatabase connection;

    public abstract void Initialize();

    public virtual IEnumerable<BackupRoot> GetRootItems()
    {
        // A store without the exchange folder yields no roots, not an error.
        FolderNode rootNode = connection.FindFolderByPath(HistoryPathHelper.ExchangeFolderName);
        if (rootNode == null)
        {
            yield break;
        }
        foreach (FolderNode childNode in rootNode.GetFolders())
        {
            BackupRoot folder = new BackupRoot(this, ((BackupItem)childNode).Label, null);
            folder.SetNode(childNode);
            yield return folder;
        }
    }

    public virtual IEnumerable<BackupFolder> GetChildFolders(BackupRoot root)
    {
        FolderNode rootNode = connection.FindFolderByPath(string.Format(@"{0}/{1}", HistoryPathHelper.ExchangeFolderName, ((BackupItem)root).Label));
        if (rootNode == null)
        {
            yield break;
        }
        foreach (FolderNode folderNode in rootNode.GetFolders())
        {
            // Children named with the cloud prefix are not folders themselves: their two nested
            // levels hold the version directory and then the item names.
            if (string.Compare(((BackupItem)folderNode).Label, BackupPaths.GetS3Prefix()) == 0)
            {
                foreach (FolderNode versionNode in folderNode.GetFolders())
                {
                    foreach (FolderNode fileNode in versionNode.GetFolders())
                    {
                        // The data folder sits beside the item names at this level and is skipped
                        // so it does not appear as an item.
                        if (string.Compare(((BackupItem)fileNode).Label, BackupPaths.GetDataFolderName()) == 0)
                        {
                            continue;
                        }
                        BackupFolder entry = new BackupFolder(root, ((BackupItem)versionNode).Label, ((BackupItem)fileNode).Label, (ConnectionBackupCatalog)root.Database);
                        // Node lookups may return null, which is stored as-is; GetChildFiles
                        // checks the metadata and history nodes for null before using them.
                        entry.SetDataNode(connection.FindFolderByPath(BackupPaths.BuildDataPath(true, ((BackupItem)entry.Id()).Label, entry.Label(), true)));
                        entry.SetMetadataNode(connection.FindFolderByPath(BackupPaths.BuildFormattedPath(true, ((BackupItem)entry.Id()).Label, entry.Label(), entry.DisplayName())));
                        entry.SetHistoryNode(connection.FindFolderByPath(BackupPaths.BuildDataPath(true, ((BackupItem)entry.Id()).Label, entry.Label(), false)));
                        yield return entry;
                    }
                }
            }
            else
            {
                BackupFolder folderEntry = new BackupFolder(root, ((BackupItem)folderNode).Label, (ConnectionBackupCatalog)root.Database);
                // A plain folder's data node is the folder itself, and its metadata and history
                // nodes are its item paths with the history and data suffixes.
                folderEntry.SetDataNode(connection.FindFolderByPath(BackupPaths.BuildNamedPath(true, ((BackupItem)folderEntry.Id()).Label, ((BackupItem)folderEntry).Label)));
                folderEntry.SetMetadataNode(connection.FindFolderByPath(BackupPaths.BuildItemPath(true, ((BackupItem)folderEntry.Id()).Label, ((BackupItem)folderEntry).Label, true, null)));
                folderEntry.SetHistoryNode(connection.FindFolderByPath(BackupPaths.BuildItemPath(true, ((BackupItem)folderEntry.Id()).Label, ((BackupItem)folderEntry).Label, false, null)));
                yield return folderEntry;
            }
        }
    }

    public virtual IEnumerable<BackupFile> GetChildFiles(BackupFolder folder)
    {
        BackupVersionList archiveSet = null;
        if (folder.GetMetadataNode() != null)
        {
            // Uses the first metadata file whose label is not the metadata folder name; any later
            // files are ignored.
            foreach (BackupVersionList item in folder.GetMetadataNode().GetFiles())
            {
                if (string.CompareOrdinal(((BackupItem)item).Label, BackupPaths.GetMetadataFolderName()) != 0)
                {
                    archiveSet = item;
                    break;
                }
            }
        }
        // Without such a file the folder has no versions and the sequence is empty.
        if (archiveSet == null)
        {
            yield break;
        }
        foreach (StoredVersion archiveEntry in archiveSet.GetVersions())
        {
            BackupFile file = new BackupFile(folder, archiveEntry.ModifyDateUTC, (ConnectionBackupCatalog)folder.Id().Database);
            file.SetIsCompressed(archiveEntry.IsCompressed);
            file.SetIsEncrypted(archiveEntry.IsEncrypted);
            long compressedTotal = archiveEntry.CompressedSize;
            if (folder.GetHistoryNode() != null)
            {
                foreach (BackupVersionList history in folder.GetHistoryNode().GetFiles())
                {
                    // Each history file adds the size of its latest version at or before this
                    // version's time. For example, a version of size 100 with history matches of
                    // 30 and 20 reports 150, and a history file with no earlier version adds
                    // nothing.
                    StoredVersion version = history.FindVersionOnOrBefore(archiveEntry.ModifyDateUTC);
                    if (version != null)
                    {
                        // Checked arithmetic makes an overflowing total throw OverflowException
                        // instead of wrapping.
                        compressedTotal = checked(compressedTotal + version.CompressedSize);
                    }
                }
            }
            file.SetCompressedSize(compressedTotal);
            yield return file;
        }
    }

    protected BackupSource()
    {
    }
}

internal class CloudBackupSource : BackupSource
{
    public CloudBackupSource(BaseConnection baseConnection)
    {
        // Sets the connection that the base class enumerations depend on, and enables the exchange
        // folder that GetRootItems looks up.
        connection = new CloudHistoryDatabase(baseConnection, false, false);
        connection.IsExchangeFolderIncluded(true);
    }

    public override void Initialize()
    {
    }
}
