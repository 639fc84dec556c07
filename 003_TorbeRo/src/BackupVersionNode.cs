/*
 * Builds the child tree nodes for one backup plan and mirrors them as rows in the right panel. The
 * constructor stores the plan and its connection, and the connection type later decides how the
 * cloud entry is labelled. SetVersionControl must run before BuildChildNodes or selection, because
 * it supplies the controls that every child node and the right panel use. LoadNodes can refresh
 * the plan, then builds the children in a fixed order and turns each child into a list row linked
 * back to it. OnNodeSelected shows rows that are already built; otherwise it shows a loading row
 * and starts loading.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Controls.Pages;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine.PlanHistory;
using BackupPlan = CloudHistoryDatabase;

internal class BackupVersionNode : BackupTreeNode
{
    private readonly BackupPlan plan;
    private bool isLoaded;

    public BackupVersionNode(BackupPlan plan)
    {
        this.plan = plan;
        // Cached here so BuildChildNodes can pick the cloud entry's text and icon by connection
        // type without asking the plan again.
        connection = ((DatabaseBase)plan).GetConnection();
    }

    public bool IsLoaded
    {
        get { return isLoaded; }
        set { isLoaded = value; }
    }

    public NodeKind NodeKind
    {
        get { return NodeKind.BackupVersion; }
    }

    public override VersionControl GetVersionControl()
    {
        return versionControl;
    }

    /// <summary>
    /// Also takes the backup control from the version control; OnNodeSelected writes its rows into
    /// that control, so this must be called before the node can be selected.
    /// </summary>
    public override void SetVersionControl(VersionControl control)
    {
        versionControl = control;
        backupControl = versionControl.computersBackupControl;
    }

    /// <summary>
    /// Reads the path through the plan's current connection on each call rather than through the
    /// cached connection field.
    /// </summary>
    public override string GetBackupPath()
    {
        return ((DatabaseBase)plan).GetConnection().BackupPath;
    }

    public BackupTreeNode[] BuildChildNodes()
    {
        // The capacity is only a starting size: with several feature flags on, the list grows
        // beyond folders plus one.
        List<BackupTreeNode> nodes = new List<BackupTreeNode>(plan.GetFolders().Count + 1);

        foreach (FolderNode folder in plan.GetFolders())
        {
            // An ordinal comparison, so only an exact, case-sensitive match with the cloud folder
            // name is skipped. When the cloud flag is on, a CloudFolderNode is added below in its
            // place.
            if (string.CompareOrdinal(folder.GetName(), HistoryPathHelper.CloudFolderName) == 0)
                continue;

            BackupTreeNode folderNode = new BackupTreeNode();
            folderNode.SetVersionControl(versionControl);
            folderNode.SetNodeContext(nodeContext);
            folderNode.SetEntity(folder);
            // A child node makes the tree show an expand marker before the folder's real contents
            // are loaded.
            folderNode.Nodes.Add(BackupTreeNode.CreatePlaceholderNode());
            // Folders whose name lacks the marker get image 5, the same index
            // FillRightPanelWithData gives its rows.
            if (!folder.GetName().Contains(Localization.ResourceKeys.FolderNameMarker()))
            {
                folderNode.ImageIndex = 5;
                folderNode.SelectedImageIndex = 5;
            }
            nodes.Add(folderNode);
        }

        // Each feature flag adds at most one fixed child, after the folders. Example: three
        // folders, one of them the cloud folder, with only the cloud and history flags on and
        // IsLoaded false, gives four children: two folders, cloud, history.
        if (FeatureFlags.IsCloudBackupEnabled())
        {
            CloudFolderNode cloudNode = new CloudFolderNode();
            // A file-system connection keeps the default icon; any other connection type gets
            // image 23 and the cloud-to-cloud label.
            if (connection is FileSystemConnection)
            {
                cloudNode.Text = Resources.strCloudBackupNode;
            }
            else
            {
                cloudNode.Text = Resources.strCloud2CloudBackupNode;
                cloudNode.ImageIndex = 23;
                cloudNode.SelectedImageIndex = 23;
            }
            cloudNode.SetVersionControl(versionControl);
            cloudNode.Initialize(plan);
            cloudNode.SetNodeContext(nodeContext);
            cloudNode.Nodes.Add(BackupTreeNode.CreatePlaceholderNode());
            nodes.Add(cloudNode);
        }

        if (FeatureFlags.IsSystemImageEnabled())
        {
            SystemImageNode systemImageNode = new SystemImageNode();
            systemImageNode.SetVersionControl(versionControl);
            systemImageNode.Initialize(plan);
            nodes.Add(systemImageNode);
        }

        if (FeatureFlags.IsMssqlEnabled())
        {
            MssqlInstancesNode mssqlNode = new MssqlInstancesNode();
            mssqlNode.SetVersionControl(versionControl);
            mssqlNode.Initialize(plan);
            nodes.Add(mssqlNode);
        }

        if (FeatureFlags.IsExchangeEnabled())
        {
            ExchangeInstancesNode exchangeNode = new ExchangeInstancesNode();
            exchangeNode.SetVersionControl(versionControl);
            exchangeNode.Initialize(plan);
            nodes.Add(exchangeNode);
        }

        if (FeatureFlags.IsHistoryEnabled())
        {
            HistoryRootNode historyNode = new HistoryRootNode();
            historyNode.SetVersionControl(versionControl);
            historyNode.Initialize(plan);
            nodes.Add(historyNode);
        }

        // The backup-folder child is added only once IsLoaded has been set, and always as the last
        // child, with an icon chosen from the plan's connection.
        if (IsLoaded)
        {
            int imageIndex = IconProvider.GetConnectionIconIndex(((DatabaseBase)plan).GetConnection());
            BackupFolderNode backupFolderNode = new BackupFolderNode();
            backupFolderNode.SetVersionControl(versionControl);
            backupFolderNode.SetConnection(((DatabaseBase)plan).GetConnection());
            backupFolderNode.ImageIndex = imageIndex;
            backupFolderNode.SelectedImageIndex = imageIndex;
            nodes.Add(backupFolderNode);
        }

        return nodes.ToArray();
    }

    public override TreeNode[] LoadNodes(bool refresh)
    {
        // The refresh has to happen before BuildChildNodes so the folder list reflects the plan's
        // current state.
        if (refresh)
        {
            plan.Refresh();
        }

        BackupTreeNode[] nodes = BuildChildNodes();
        // Replaces any rows from FillRightPanelWithData. There is one row per child, with the same
        // text and image, and each row keeps a link to its node.
        listItems = new List<VirtualListItem>(0);
        foreach (BackupTreeNode node in nodes)
        {
            VirtualListItem item = new VirtualListItem(new string[] { node.Text }, node.ImageIndex);
            item.SetParentNode(node);
            listItems.Add(item);
        }
        return nodes;
    }

    /// <summary>
    /// Shows the plan's backed-up folders as the right panel's rows before the node is expanded;
    /// LoadNodes replaces them with rows of the child nodes.
    /// </summary>
    public void FillRightPanelWithData(IEnumerable<FolderNode> folders)
    {
        listItems = new List<VirtualListItem>();
        foreach (FolderNode folder in folders)
        {
            listItems.Add(new VirtualListItem(new string[] { folder.GetName() }, 5));
        }
    }

    public override void OnNodeSelected(object sender, TreeViewEventArgs e)
    {
        // Without a node context, selection does nothing, not even showing the loading row.
        if (nodeContext == null)
            return;

        // A non-null list counts as loaded even when it is empty, so no new load is started.
        if (listItems != null)
        {
            backupControl.Elements = listItems;
            return;
        }

        // A single loading row stands in until StartLoading produces the real rows.
        List<VirtualListItem> loadingItems = new List<VirtualListItem>(1);
        loadingItems.Add(backupControl.VirtualListViewManager.CreateLoadingItem());
        backupControl.Elements = loadingItems;
        StartLoading();
    }

    public override bool CanRefresh()
    {
        // With no version control there is no refresh menu item to set, so refresh is reported as
        // unavailable.
        if (versionControl == null)
            return false;

        versionControl.mnuRefresh.Visible = true;
        // The menu item stays visible, but it is disabled while a load is running.
        versionControl.mnuRefresh.Enabled = !isLoading;
        return true;
    }
}
