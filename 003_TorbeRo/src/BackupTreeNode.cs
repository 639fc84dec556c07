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

    protected FolderNode m_folder;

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
        get { return GetVersionControl(); }
    }

    /// <summary>Links the node to the page; its panel is the page's file list unless the node picks another.</summary>
    public virtual void SetVersionControl(VersionControl value)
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

    public FolderNode GetFolder()
    {
        return m_folder;
    }

    /// <summary>Makes this a node of a backed-up folder.</summary>
    public void SetEntity(FolderNode folder)
    {
        m_folder = folder;
        Text = folder.GetName();
    }

    public virtual string StoragePathString
    {
        get { return GetBackupPath(); }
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
        m_loader.DoWork += delegate (object sender, DoWorkEventArgs e) { e.Result = GetTreeNodes(reload); };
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

    /// <summary>
    /// Fetches the children and rows on the calling thread. The node classes override this or one
    /// of the names it leads to (LoadNodes, LoadChildNodes, FetchNodes, which does the work).
    /// </summary>
    public virtual TreeNode[] GetTreeNodes(bool reload)
    {
        return LoadNodes(reload);
    }

    /// <summary>Puts fetched children in place of the current ones, as a finished background fetch does.</summary>
    public void RefreshContentState(TreeNode[] nodes)
    {
        Nodes.Clear();
        Nodes.AddRange(nodes);
    }

    public virtual void NavigateTree_AfterExpand(object sender, TreeViewEventArgs e)
    {
        if (Nodes.Count == 1 && Nodes[0] is DummyNode)
        {
            BeginLoading();
        }
    }

    /// <summary>Shows the rows, or a placeholder row while they are fetched.</summary>
    public virtual void OnAfterSelect(object sender, TreeViewEventArgs e)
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
                m_folder.Load();
            }
            foreach (FolderNode subFolder in m_folder.GetFolders())
            {
                BackupTreeNode node = new BackupTreeNode();
                node.SetVersionControlPage(versionControl);
                node.SetListViewManager(m_virtualListViewManager);
                node.SetConnection(m_connection);
                node.SetEntity(subFolder);
                node.Nodes.Add(CreateDumyNode());
                nodes.Add(node);
            }
            foreach (BackupVersionList file in m_folder.GetFiles())
            {
                rows.Add(new FileVersionItem(this, file));
            }
        }
        cachedElements = rows;
        return nodes.ToArray();
    }

    /// <summary>Shows Refresh in the page's context menu, disabled while fetching.</summary>
    public virtual bool ConfigureContextMenu()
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

    /// <summary>
    /// The node that shows item: the node of the folder itself, or of the folder that holds the
    /// file or version, going down by history path. With recursive, children not fetched yet are
    /// fetched on the way; without, only the nodes already there are searched.
    /// </summary>
    public BackupTreeNode FindNode(BackupItem item, bool recursive)
    {
        if (m_folder != null)
        {
            if (ReferenceEquals(m_folder, item) || string.Equals(m_folder.HistoryPath, item.HistoryPath, StringComparison.OrdinalIgnoreCase))
                return this;
            string folderPath = m_folder.HistoryPath.TrimEnd('\\', '/');
            if (item.HistoryPath == null || item.HistoryPath.Length <= folderPath.Length
                || !item.HistoryPath.StartsWith(folderPath, StringComparison.OrdinalIgnoreCase)
                || (item.HistoryPath[folderPath.Length] != '\\' && item.HistoryPath[folderPath.Length] != '/'))
                return null;
        }

        if (recursive && Nodes.Count == 1 && Nodes[0] is DummyNode)
        {
            Nodes.Clear();
            Nodes.AddRange(GetTreeNodes(false));
        }
        foreach (TreeNode child in Nodes)
        {
            BackupTreeNode node = child as BackupTreeNode;
            BackupTreeNode found = node == null ? null : node.FindNode(item, recursive);
            if (found != null)
                return found;
        }
        // A file or version below this folder and under no subfolder node is a row of this node.
        return m_folder != null && !(item is FolderNode) ? this : null;
    }

    /// <summary>
    /// Selects item's row in the node's file list (for a version, the row of its file), when the
    /// rows are there.
    /// </summary>
    public void SelectBackupContent(BackupItem item)
    {
        FilesBackupControl control = GetContentView() as FilesBackupControl;
        if (control == null || cachedElements == null)
            return;

        BackupItem target = item is StoredVersion ? ((StoredVersion)item).DisplayName() : item;
        for (int i = 0; i < cachedElements.Count; i++)
        {
            BackupItem rowItem = cachedElements[i].GetValue() as BackupItem;
            if (rowItem != null && string.Equals(rowItem.HistoryPath, target.HistoryPath, StringComparison.OrdinalIgnoreCase))
            {
                control.virtualListView.listView.SelectedIndices.Clear();
                control.virtualListView.listView.SelectedIndices.Add(i);
                control.virtualListView.listView.EnsureVisible(i);
                return;
            }
        }
    }

    // The names the node classes use. Where several name one step, the page calls the first
    // (HandleSelect, UpdateRefreshMenu, SetVersionControlPage...) and each leads to the next, so a
    // node overrides whichever name it uses.
    public virtual void HandleSelect(object sender, TreeViewEventArgs e) { OnTreeNodeSelected(sender, e); }
    public virtual void OnTreeNodeSelected(object sender, TreeViewEventArgs e) { OnNodeSelected(sender, e); }
    public virtual void OnNodeSelected(object sender, TreeViewEventArgs e) { LoadChildren(sender, e); }
    public virtual void LoadChildren(object sender, TreeViewEventArgs e) { OnAfterSelect(sender, e); }
    public virtual TreeNode[] LoadNodes(bool reload) { return LoadChildNodes(reload); }
    public virtual TreeNode[] LoadChildNodes(bool reload) { return FetchNodes(reload); }
    public virtual bool UpdateRefreshMenu() { return CanRefresh(); }
    public virtual bool CanRefresh() { return ApplyMenuState(); }
    public virtual bool ApplyMenuState() { return ConfigureContextMenu(); }
    public virtual void SetVersionControlPage(VersionControl value) { SetVersionControl(value); }
    public void SetMainView(VersionControl value) { SetVersionControlPage(value); }
    public virtual VersionControl GetVersionControl() { return versionControl; }
    public virtual string GetBackupPath() { return Text; }
    public BaseRestorePlan VirtualListElement() { return CreateRestorePlan(); }
    public Control GetOwnerControl() { return GetContentView(); }
    public void SetNodeContext(IVirtualListViewManager manager) { SetListViewManager(manager); }
    public static TreeNode CreateEmptyNode() { return CreateDumyNode(); }
    public static TreeNode CreatePlaceholderNode() { return CreateDumyNode(); }
    protected static TreeNode GetDummyNode() { return CreateDumyNode(); }
    protected static TreeNode NullTreeNode { get { return CreateDumyNode(); } }
    protected void Reload() { BeginLoading(); }
    protected void FillRightPanel() { BeginLoading(); }
    protected void StartLoading() { BeginLoading(); }
    protected void BackToParentNode() { BeginLoading(); }
    public VersionControl PlanHistoryRootNode { get { return versionControl; } set { SetVersionControlPage(value); } }
    protected VersionControl MainView { get { return versionControl; } }
    protected VersionControl m_mainForm { get { return versionControl; } }
    protected IRestoreListView<object> RightPanel { get { return listView; } set { listView = value; } }
    protected IRestoreListView<object> backupControl { get { return listView; } set { listView = value; } }
    protected IRestoreListView<object> m_computersBackupControl { get { return listView; } set { listView = value; } }
    protected IRestoreListView<object> m_filesVersionedControl { get { return listView; } }
    protected List<VirtualListItem> VirtualListNodes { get { return cachedElements; } set { cachedElements = value; } }
    protected List<VirtualListItem> listItems { get { return cachedElements; } set { cachedElements = value; } }
    protected List<VirtualListItem> m_elements { get { return cachedElements; } set { cachedElements = value; } }
    protected List<VirtualListItem> m_backupNodes { get { return cachedElements; } set { cachedElements = value; } }
    protected bool IsBusy { get { return IsLoading; } }
    protected bool isLoading { get { return IsLoading; } }
    protected bool m_inProgress { get { return IsLoading; } }
    protected BaseConnection connection { get { return m_connection; } set { m_connection = value; } }
    protected BaseConnection PlanConnection { get { return m_connection; } set { m_connection = value; } }
    protected IVirtualListViewManager nodeContext { get { return m_virtualListViewManager; } }
    // The names the storage browser's panels call.
    public BaseConnection Connection => GetConnection();
    public FolderNode VersionFile => GetFolder();
    public BaseRestorePlan GetRestorePlan() => CreateRestorePlan();
    public void InitCacheManager(IVirtualListViewManager manager) => SetListViewManager(manager);
}
