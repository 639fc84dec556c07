using System.Collections.Generic;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Properties;

/// <summary>
/// Model of the storage page's file list (FilesBackupControl): one row per backed-up file with
/// its name, date, size and compressed size (FileVersionItem's sub-items), sorted by name with
/// the placeholder row last. The rows themselves come from the selected folder's tree node.
/// </summary>
public class IVirtualListViewManager : BackupNodeBase
{
    public override ColumnHeader[] GetColumnHeaders()
    {
        return new ColumnHeader[] {
            new ColumnHeader { Text = Resources.strColumnName, Width = 300 },
            new ColumnHeader { Text = Resources.strColumnLastModifyDate, Width = 150 },
            new ColumnHeader { Text = Resources.strColumnLastSize, Width = 100 },
            new ColumnHeader { Text = Resources.strColumnLastCompressedSize, Width = 100 }
        };
    }

    public override VirtualListItem CreatePlaceholderElement()
    {
        string[] texts = { Resources.strRetrievingData, string.Empty, string.Empty, string.Empty };
        VirtualListItem loadingItem = new VirtualListItem(texts, 3);
        // Checked marks the placeholder; the comparer puts it after every real entry.
        loadingItem.SetChecked(true);
        return loadingItem;
    }

    public override ItemSorter GetViewSettings()
    {
        return viewSettings ?? (viewSettings = new BackupItemComparer());
    }

    /// <summary>
    /// Starts showing another folder (null: none, as on a full refresh): the rows shown so far are
    /// cleared until the folder's node fills them.
    /// </summary>
    public void OpenFolder(FolderNode folder)
    {
        RaiseItemsChanged(false, new List<VirtualListItem>(0));
    }
}
