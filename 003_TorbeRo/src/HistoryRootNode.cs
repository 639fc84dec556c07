/*
 * Builds the root of a tree branch from a BackupPlan. BindRoot, called directly or through
 * Initialize, sets the node's text and icon, adds a dummy child, and creates an SqlInstanceLoader
 * over the plan's connection. LoadChildNodes turns each instance the loader returns into a
 * VMwareVCenterNode and sets VirtualListNodes to an empty list, so this node lists no items of its
 * own. OnAfterSelect shows that list once the loader reports it is loaded, and a placeholder row
 * otherwise.
 */
using TorbeRo.Backup.Console.Dialogs;
using TorbeRo.Backup.Console.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BackupPlan = CloudHistoryDatabase;
using SqlInstanceLoader = BackupRoot2;

internal class HistoryRootNode : BackupTreeNode
{
    #region Private Fields

    private BackupPlan m_plan;
    /// <summary>
    /// Created in BindRoot, and OnAfterSelect and LoadChildNodes dereference it, so BindRoot must
    /// run before either of them.
    /// </summary>
    private SqlInstanceLoader m_loader;

    #endregion // Private Fields

    #region Public Methods

    /// <summary>The version node's name for BindRoot.</summary>
    public void Initialize(BackupPlan plan)
    {
        BindRoot(plan);
    }

    public void BindRoot(BackupPlan plan)
    {
        m_plan = plan;

        // RightPanel is left unset when no MainView is attached yet.
        if (MainView != null)
        {
            RightPanel = MainView.vmwareBackupControl;
        }

        Text = Resources.strVMwareHosts;
        ImageIndex = 26;
        SelectedImageIndex = 26;

        // Gives the node a child so the tree can show it as expandable before the real children
        // are loaded.
        Nodes.Add(GetDummyNode());

        m_loader = BackupRoot2.Create(((DatabaseBase)m_plan).GetConnection(), true);

        m_connection = ((DatabaseBase)plan).GetConnection();
        this.ID = plan.GetId();
    }

    /// <summary>
    /// Fills backup info list for management console.
    /// </summary>
    /// <param name="sender">Source.</param>
    /// <param name="e">Event args.</param>
    public override void OnAfterSelect(object sender, TreeViewEventArgs e)
    {
        if (m_loader.IsLoaded())
        {
            RightPanel.Elements = VirtualListNodes;
            return;
        }

        var list = new List<VirtualListItem>(1);
        list.Add(RightPanel.VirtualListViewManager.CreatePlaceholderElement());
        RightPanel.Elements = list;

        BackToParentNode();
    }

    /// <summary>
    /// Adds VMWare backups for tree node as subnodes.
    /// </summary>
    /// <param name="force">True if need update node subnodes.</param>
    /// <returns>TreeNodes array.</returns>
    public override TreeNode[] LoadChildNodes(bool force)
    {
        if (force)
        {
            m_loader.Reload();
        }

        var infos = m_loader.GetInstances().ToList();

        var nodes = new List<VMwareVCenterNode>(infos.Count);

        foreach (var info in infos)
        {
            var node = new VMwareVCenterNode();
            node.SetMainView(MainView);
            node.BindVCenter(info);
            nodes.Add(node);
        }

        VirtualListNodes = new List<VirtualListItem>(0);

        return nodes.ToArray();
    }

    /// <summary>
    /// Configure main form context menu
    /// </summary>
    /// <returns>True if need update context menu.</returns>
    public override Boolean ConfigureContextMenu()
    {
        if (MainView == null)
        {
            return false;
        }

        MainView.mnuRefresh.Visible = true;
        MainView.mnuRefresh.Enabled = !IsBusy;

        return true;
    }

    #endregion // Public Methods
}
