/*
 * Shows a root cloud bucket in the backup tree: the node takes the bucket's name and type icon,
 * starts unchecked, and gets a loading placeholder so that expanding it fetches its children.
 */
using TorbeRo.Backup.Engine.Plan;
using System.Diagnostics.CodeAnalysis;
using TorbeRo.Client;
using Bucket = TorbeRo.Client.CloudFolder;

class BucketTreeNode : StorageTreeNode
{
    public override object GetDataItem()
    {
        return base.GetDataItem();
    }

    public override void SetDataItem(object value)
    {
        DataItem = value;

        Bucket item = (Bucket)GetDataItem();

        Text = item.Name;
        Tag = item;

        int indx = GetImageIndex(item);
        ImageIndex = indx;
        SelectedImageIndex = indx;
        StateImageIndex = 0;

        Nodes.Add(CreateLoadingNode());
    }
}
