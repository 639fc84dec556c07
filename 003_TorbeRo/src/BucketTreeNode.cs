using TorbeRo.Client;
using TorbeRo.Backup.Engine.Plan;
using System.Diagnostics.CodeAnalysis;

class BucketTreeNode : StorageTreeNode
{
    public override object GetDataItem()
    {
        return base.GetDataItem();
    }

    /// <summary>
    /// Same as the base except the initial tick state is written as 0.
    /// </summary>
    public override void SetDataItem(object value)
    {
        DataItem = value;

        CloudFolder item = (CloudFolder)GetDataItem();

        Text = item.Name;
        Tag = item;

        int indx = GetImageIndex(item);
        ImageIndex = indx;
        SelectedImageIndex = indx;
        StateImageIndex = 0;

        Nodes.Add(CreateLoadingNode());
    }
}
