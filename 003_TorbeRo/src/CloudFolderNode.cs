using System.Windows.Forms;
using TorbeRo.Backup.Engine.PlanHistory;

/// <summary>
/// Node for the cloud folder of a plan; it and all of its child nodes use the cloud icons.
/// </summary>
internal class CloudFolderNode : BackupTreeNode
{
    private CloudHistoryDatabase m_plan;

    public CloudFolderNode()
    {
        ImageIndex = 21;
        SelectedImageIndex = 21;
    }

    public void Initialize(CloudHistoryDatabase plan)
    {
        m_plan = plan;
        m_folder = plan.FindFolderByPath(HistoryPathHelper.CloudFolderName);
        m_connection = ((DatabaseBase)plan).GetConnection();
    }

    /// <summary>
    /// The folder lookup is retried only on a forced refresh; while it is still null the node has
    /// no children.
    /// </summary>
    public override TreeNode[] FetchNodes(bool forse)
    {
        if (forse && m_folder == null)
        {
            m_folder = m_plan.FindFolderByPath(HistoryPathHelper.CloudFolderName);
        }
        if (m_folder != null)
        {
            TreeNode[] nodes = base.FetchNodes(forse);
            foreach (TreeNode node in nodes)
            {
                node.ImageIndex = 22;
                node.SelectedImageIndex = 22;
            }
            return nodes;
        }
        return new TreeNode[0];
    }
}
