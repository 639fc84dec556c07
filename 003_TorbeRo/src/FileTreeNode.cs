using TorbeRo.Client;
using TorbeRo.Backup.Engine.Plan;
using System.Diagnostics.CodeAnalysis;
using TorbeRo.Backup.Engine;

/// <summary>
/// Leaf node for a file; adds no placeholder, so it never expands or loads children.
/// </summary>
class FileTreeNode : StorageTreeNode
{
    public override object GetDataItem()
    {
        return DataItem;
    }

    public override void SetDataItem(object value)
    {
        DataItem = value;

        CloudFile2 item = (CloudFile2)DataItem;

        Text = item.Name;
        Tag = item;

        // File icons index straight into the list, without the CountOfTreeImages offset.
        int indx = IconProvider.GetFileIconIndex(item.Name);
        ImageIndex = indx;
        SelectedImageIndex = indx;
        StateImageIndex = 0;
    }
}
