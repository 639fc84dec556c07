using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.Plan.VM;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SqlInstance = BackupFolder3;
using RestorePoint = BackupFileNode;

/// <summary>
/// Tree node for one server returned by the history loader. Its children are machine nodes.
/// </summary>
internal class VMwareVCenterNode : BackupTreeNode
{
    #region Private Fields

    private SqlInstance m_vCenter;

    #endregion // Private Fields

    #region Public Methods

    /// <summary>
    /// Sets the server shown by this node.
    /// </summary>
    /// <param name="vCenter">Server</param>
    public void BindVCenter(SqlInstance vCenter)
    {
        // MainView must already be set, since it is read on the next line.
        m_vCenter = vCenter;
        RightPanel = MainView.vmwareBackupControl;

        Text = m_vCenter.GetName();
        ImageIndex = 11;
        SelectedImageIndex = 11;

        // The dummy child gives the node something beneath it before LoadChildNodes runs.
        Nodes.Add(GetDummyNode());

        m_connection = vCenter.Database.GetConnection();
        this.ID = vCenter.Id;
    }

    /// <summary>
    /// Adds Virtual List
    /// </summary>
    /// <param name="sender">Source.</param>
    /// <param name="e">Event args.</param>
    public override void OnAfterSelect(object sender, TreeViewEventArgs e)
    {
        if (VirtualListNodes != null)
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
    /// Adds host nodes for tree node as subnodes.
    /// </summary>
    /// <param name="force">True if need update node subnodes.</param>
    /// <returns>TreeNodes array.</returns>
    public override TreeNode[] LoadChildNodes(bool force)
    {
        if (force)
        {
            // Only a forced load refreshes the server before its restore points are read.
            m_vCenter.Refresh();
        }

        List<VMwareHostNode> nodes = new List<VMwareHostNode>();
        foreach (RestorePoint host in m_vCenter.GetRestorePoints())
        {
            var node = new VMwareHostNode();
            node.SetMainView(MainView);
            // The main view is set first because the Host setter reads it.
            node.Host = host;
            nodes.Add(node);

        }

        // Machines are sorted by ordinal sort key, which is case-sensitive: "B" comes before "a".
        nodes.Sort(CompareNodes);
        // Once children are loaded, an empty list replaces the placeholder on selection.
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

        MainView.mnuRestore.Visible = true;
        // Unlike a machine node, restore here is disabled while busy.
        MainView.mnuRestore.Enabled = !IsBusy;

        MainView.toolStripSeparator1.Visible = true;

        MainView.mnuRefresh.Visible = true;
        MainView.mnuRefresh.Enabled = !IsBusy;

        return true;
    }

    /// <summary>
    /// Gets type of restore
    /// </summary>
    /// <returns>Restore type.</returns>
    public override RestorePlanType GetRestorePlanType()
    {
        return RestorePlanType.VirtualMachinesESXi;
    }

    /// <summary>
    /// Gets restore plan
    /// </summary>
    /// <returns>Restore plan</returns>
    public override BaseRestorePlan CreateRestorePlan()
    {
        var restorePlan = new RestoreVirtualMachinesESXiPlan();
        restorePlan.ConnectionID = GetConnection().ID;
        // The plan's host is the server itself. Every restore point is added as a machine under
        // that name, and none are added if the server has no restore points.
        restorePlan.SetHostName(m_vCenter.GetName());
        restorePlan.RestorePlanType = GetRestorePlanType();
        restorePlan.RestoreType = RestoreType.LatestVersion;

        foreach (RestorePoint vm in m_vCenter.GetRestorePoints())
        {
            restorePlan.GetVirtualMachines().Add(new RestoredVirtualMachine
            {
                HostName = m_vCenter.GetName(),
                VMName = vm.GetName()
            });
        }

        return restorePlan;
    }

    #endregion // Public Methods

    #region Private Methods

    /// <summary>
    /// Compares two nodes
    /// </summary>
    /// <param name="one">Node one.</param>
    /// <param name="two">Node two.</param>
    /// <returns>Compare result.</returns>
    private static Int32 CompareNodes(VMwareHostNode one, VMwareHostNode two)
    {
        // Ordinal comparison of sort keys. A null key sorts before any other value.
        return String.CompareOrdinal(one.Host.GetSortKey(), two.Host.GetSortKey());
    }

    #endregion // Private Methods
}
