/*
 * Leaf tree node for one restore point: assigning Host binds the node, and LoadChildNodes fills
 * VirtualListNodes with one VersionListItem per backup version instead of returning subnodes.
 * OnAfterSelect shows those versions once they are loaded. CreateRestorePlan builds a
 * latest-version ESXi restore of this restore point alone, named under its parent's host name.
 */
using TorbeRo.Backup.Console.Dialogs;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.Plan.VM;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RestorePoint = BackupFileNode;
using VersionInfo2 = BackupFileVersion;

internal class VMwareHostNode : BackupTreeNode
{
    #region Private Fields

    private RestorePoint m_host;

    #endregion // Private Fields

    #region Public Properties

    /// <summary>
    /// Host shown by this node
    /// </summary>
    public RestorePoint Host
    {
        get
        {
            return m_host;
        }
        set
        {
            // The setter does all the binding and dereferences MainView, so SetMainView must be
            // called before Host is assigned.
            m_host = value;
            RightPanel = MainView.vmwareBackupControl;

            Text = m_host.GetName();

            // No dummy child is added, so the node shows no expander.
            ImageIndex = 24;
            SelectedImageIndex = 24;

            m_connection = m_host.Database.GetConnection();
            this.ID = m_host.Id;
        }
    }

    #endregion // Public Properties

    #region Public Methods

    /// <summary>
    /// Configures context menu
    /// </summary>
    /// <returns>True if need update context menu.</returns>
    public override Boolean ConfigureContextMenu()
    {
        if (MainView == null)
        {
            return false;
        }

        // Restore is always enabled here, while Refresh is enabled only when the node is not busy.
        MainView.mnuRestore.Visible = MainView.mnuRestore.Enabled = true;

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
        // The plan's host name is the parent's name, and the single VM entry pairs it with this
        // restore point's name.
        restorePlan.SetHostName(m_host.GetParent().GetName());
        restorePlan.RestorePlanType = GetRestorePlanType();
        restorePlan.RestoreType = RestoreType.LatestVersion;

        restorePlan.GetVirtualMachines().Add(new RestoredVirtualMachine
        {
            HostName = m_host.GetParent().GetName(),
            VMName = m_host.GetName()
        });

        return restorePlan;
    }

    /// <summary>
    /// Adds Virtual List
    /// </summary>
    /// <param name="sender">Source.</param>
    /// <param name="e">Event args.</param>
    public override void OnAfterSelect(Object sender, TreeViewEventArgs e)
    {
        // VirtualListNodes stays null until LoadChildNodes has run; after that, even an empty
        // version list is shown as it is.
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
    /// Fills version list items.
    /// </summary>
    /// <param name="force">True if need update nodes.</param>
    /// <returns>TreeNodes array.</returns>
    public override TreeNode[] LoadChildNodes(Boolean force)
    {
        if (force)
        {
            // With force, the restore point is re-read before its versions are listed.
            m_host.Refresh();
        }

        VirtualListNodes = new List<VirtualListItem>();

        foreach (VersionInfo2 version in m_host.GetVersions())
        {
            var item = new VersionListItem(version);
            VirtualListNodes.Add(item);
        }

        // Versions go to the right-hand list, not the tree, so the node gets no children.
        return new TreeNode[0];
    }

    #endregion // Public Methods
}
