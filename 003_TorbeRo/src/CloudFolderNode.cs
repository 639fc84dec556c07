/*
 * Tree node for the cloud folder of a backup plan's history. It lists children only once the
 * folder is found, and it gives each child image 22.
 */
using System.Windows.Forms;
using TorbeRo.Backup.Engine.PlanHistory;
using BackupPlan = CloudHistoryDatabase;
using BrowserContext = DatabaseBase;

internal class CloudFolderNode : BackupTreeNode
{
    private BackupPlan m_plan;

    public CloudFolderNode()
    {
        ImageIndex = 21;
        SelectedImageIndex = 21;
    }

    public void Initialize(BackupPlan plan)
    {
        m_plan = plan;
        m_folder = plan.GetFolder(HistoryPathHelper.CloudFolderName);
        m_connection = ((BrowserContext)plan).GetConnection();
    }

    public override TreeNode[] GetTreeNodes(bool forse)
    {
        // A forced refresh retries a lookup that failed in Initialize; Initialize must have run
        // first, since m_plan is used here.
        if (forse && m_folder == null)
        {
            m_folder = m_plan.GetFolder(HistoryPathHelper.CloudFolderName);
        }
        if (m_folder != null)
        {
            TreeNode[] nodes = base.GetTreeNodes(forse);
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
