using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Controls.Pages;
using TorbeRo.Backup.Console.Controls.VirtualList;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine.Plan;

/// <summary>
/// Node of the storage page's tree. A node links to the page (VersionControl) and to the right
/// panel that shows its rows; its children and rows are fetched in the background the first time
/// it is expanded or selected (FetchNodes), and again on Refresh. A node built for a backed-up
/// folder (SetEntity) lists its subfolders as child nodes and its files as rows.
/// </summary>
public class BackupTreeNode : TreeNode
{
    /// <summary>The child that stands in for the children until they are fetched.</summary>
    private class DummyNode : TreeNode
    {
        public DummyNode() : base(Resources.strRetrievingData)
        {
        }
    }

    protected VersionControl versionControl;

    /// <summary>The right panel this node fills.</summary>
    protected IRestoreListView<object> listView;

    /// <summary>The node's rows for the right panel; null until they are fetched.</summary>
    protected List<VirtualListItem> cachedElements;

    protected BaseConnection m_connection;

    protected BackupFolder2 m_folder;

    protected IVirtualListViewManager m_virtualListViewManager;

    private BackgroundWorker m_loader;

    private bool m_reload;

    public BackupTreeNode()
    {
    }

    public BackupTreeNode(string text, int imageIndex, int selectedImageIndex)
        : base(text, imageIndex, selectedImageIndex)
    {
    }

    public static TreeNode CreateDumyNode()
    {
        return new DummyNode();
    }

    public object PlanHistoryInfo { get; set; }

    public object ID { get; set; }

    public virtual VersionControl VersionControlPage
    {
        get { return versionControl; }
    }

    /// <summary>Links the node to the page; its panel is the page's file list unless the node picks another.</summary>
    public virtual void SetVersionControlPage(VersionControl value)
    {
        versionControl = value;
        listView = value == null ? null : value.filesBackupControl;
    }

    public void SetListViewManager(IVirtualListViewManager manager)
    {
        m_virtualListViewManager = manager;
    }

    public virtual BaseConnection GetConnection()
    {
        return m_connection;
    }

    public virtual void SetConnection(BaseConnection connection)
    {
        m_connection = connection;
    }

    /// <summary>ID of the storage account the node shows.</summary>
    public Guid ConnectionId
    {
        get { return GetConnection().ID; }
    }

    public BackupFolder2 GetFolder()
    {
        return m_folder;
    }

    /// <summary>Makes this a node of a backed-up folder.</summary>
    public void SetEntity(BackupFolder2 folder)
    {
        m_folder = folder;
        Text = folder.GetName();
    }

    public virtual string StoragePathString
    {
        get { return Text; }
    }

    public Control GetContentView()
    {
        return listView == null ? null : listView.Control;
    }

    protected bool IsLoading
    {
        get { return m_loader != null; }
    }

    /// <summary>
    /// Fetches children and rows in the background; when done the children replace the old ones
    /// and, if the node is still selected, its rows are shown. A failure shows as one error child.
    /// </summary>
    protected void BeginLoading()
    {
        if (m_loader != null)
            return;

        bool reload = m_reload;
        m_reload = false;
        m_loader = new BackgroundWorker();
        m_loader.DoWork += delegate (object sender, DoWorkEventArgs e) { e.Result = FetchNodes(reload); };
        m_loader.RunWorkerCompleted += OnLoaded;
        m_loader.RunWorkerAsync();
    }

    private void OnLoaded(object sender, RunWorkerCompletedEventArgs e)
    {
        m_loader = null;
        Nodes.Clear();
        if (e.Error != null)
        {
            Log.ErrorWithException("BackupTreeNode.FetchNodes", e.Error);
            Nodes.Add(new BackupTreeNode(e.Error.Message, 4, 4));
            return;
        }

        Nodes.AddRange((TreeNode[])e.Result);
        if (TreeView != null && TreeView.SelectedNode == this && listView != null && cachedElements != null)
        {
            listView.Elements = cachedElements;
        }
    }

    /// <summary>Fetches children and rows again, reloading them from their source.</summary>
    public void Refresh()
    {
        cachedElements = null;
        m_reload = true;
        BeginLoading();
    }

    public virtual void NavigateTree_AfterExpand(object sender, TreeViewEventArgs e)
    {
        if (Nodes.Count == 1 && Nodes[0] is DummyNode)
        {
            BeginLoading();
        }
    }

    /// <summary>Shows the rows, or a placeholder row while they are fetched.</summary>
    public virtual void HandleSelect(object sender, TreeViewEventArgs e)
    {
        if (listView == null)
            return;

        if (cachedElements != null)
        {
            listView.Elements = cachedElements;
            return;
        }

        List<VirtualListItem> items = new List<VirtualListItem>(1);
        items.Add(listView.VirtualListViewManager.CreatePlaceholderElement());
        listView.Elements = items;
        BeginLoading();
    }

    /// <summary>
    /// Runs in the background: returns the child nodes and sets cachedElements to the rows.
    /// For a folder node: one child per subfolder, one row per file.
    /// </summary>
    public virtual TreeNode[] FetchNodes(bool reload)
    {
        List<TreeNode> nodes = new List<TreeNode>();
        List<VirtualListItem> rows = new List<VirtualListItem>();
        if (m_folder != null)
        {
            if (reload)
            {
                m_folder.Reset();
            }
            foreach (BackupFolder2 subFolder in m_folder.RecursiveSubItems)
            {
                BackupTreeNode node = new BackupTreeNode();
                node.SetVersionControlPage(versionControl);
                node.SetListViewManager(m_virtualListViewManager);
                node.SetConnection(m_connection);
                node.SetEntity(subFolder);
                node.Nodes.Add(CreateDumyNode());
                nodes.Add(node);
            }
            foreach (BackupFile file in m_folder.PlainSubItems)
            {
                rows.Add(new FileVersionItem(this, file));
            }
        }
        cachedElements = rows;
        return nodes.ToArray();
    }

    /// <summary>Shows Refresh in the page's context menu, disabled while fetching.</summary>
    public virtual bool UpdateRefreshMenu()
    {
        if (versionControl == null)
            return false;

        versionControl.mnuRefresh.Visible = true;
        versionControl.mnuRefresh.Enabled = !IsLoading;
        return true;
    }

    public virtual List<BackupItem> GetBackupItems()
    {
        List<BackupItem> items = new List<BackupItem>();
        if (m_folder != null)
        {
            items.Add(m_folder);
        }
        return items;
    }

    public virtual RestorePlanType GetRestorePlanType()
    {
        return RestorePlanType.Files;
    }

    /// <summary>A plan restoring the latest versions of this node's items.</summary>
    public virtual BaseRestorePlan CreateRestorePlan()
    {
        RestorePlan plan = new RestorePlan();
        plan.ConnectionID = GetConnection().ID;
        foreach (BackupItem item in GetBackupItems())
        {
            plan.Items.AddPath(item.HistoryPath);
        }
        plan.RestorePlanType = GetRestorePlanType();
        plan.RestoreType = RestoreType.LatestVersion;
        return plan;
    }
}
