/*
 * Shows a cloud file as a leaf in the backup tree, with an icon chosen from the file name and an
 * unchecked start; it gets no loading placeholder, so it never expands.
 */
using TorbeRo.Backup.Engine.Plan;
using System.Diagnostics.CodeAnalysis;
using TorbeRo.Backup.Engine;
using TorbeRo.Client;
using StorageFile = TorbeRo.Client.CloudFile2;

class FileTreeNode : StorageTreeNode
{
    public override object GetDataItem()
    {
        return DataItem;
    }

    public override void SetDataItem(object value)
    {
        DataItem = value;

        StorageFile item = (StorageFile)DataItem;

        Text = item.Name;
        Tag = item;

        int indx = IconProvider.GetFileIconIndex(item.Name);
        ImageIndex = indx;
        SelectedImageIndex = indx;
        StateImageIndex = 0;
    }
}
