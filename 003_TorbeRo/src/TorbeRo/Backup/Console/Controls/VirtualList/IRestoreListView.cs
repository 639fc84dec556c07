using System.Collections.Generic;
using System.Windows.Forms;
using TorbeRo.Backup.Engine.Plan;

namespace TorbeRo.Backup.Console.Controls.VirtualList
{
    /// <summary>
    /// A right panel of the storage page (files, computers, SQL Server, Exchange, system image,
    /// VMware): the tree node selected on the left fills its rows, and the page asks it for the
    /// checked items and the restore plan built from them.
    /// </summary>
    public interface IRestoreListView<out R>
    {
        Control Control { get; }

        BackupTreeNode FolderNode { set; }

        List<VirtualListItem> Elements { set; }

        BackupNodeBase VirtualListViewManager { get; }

        R SelectedItem { get; }

        List<BackupItem> GetCheckedItems();

        BaseRestorePlan GetRestorePlan();
    }
}
