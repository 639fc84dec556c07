using TorbeRo.Backup.Console.Dialogs;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.Plan.VM;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

/// <summary>
/// Tree node for one backed-up machine under a server node. Its versions appear as rows in the
/// right panel, not as child tree nodes.
/// </summary>
internal class VMwareHostNode : BackupTreeNode
{
    #region Private Fields

    private BackupFileNode m_host;

    #endregion // Private Fields

    #region Public Properties

    /// <summary>
    /// Host shown by this node
    /// </summary>
    public BackupFileNode Host
    {
        get
        {
            return m_host;
        }
        // The value must not be null. versionControl must already be set, because the right panel is
        // taken from it.
        set
        {
            m_host = value;
            listView = versionControl.vmwareBackupControl;

            Text = m_host.Name;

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
    public override Boolean UpdateRefreshMenu()
    {
        // Without a main view there are no menus to configure, so false is returned.
        if (versionControl == null)
        {
            return false;
        }

        versionControl.mnuRestore.Visible = versionControl.mnuRestore.Enabled = true;

        versionControl.toolStripSeparator1.Visible = true;

        versionControl.mnuRefresh.Visible = true;
        // Refresh stays visible but is disabled while the node is busy.
        versionControl.mnuRefresh.Enabled = !IsLoading;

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
        // The plan's host is this machine's parent, and the machine is added under that same host
        // name. GetParent() must not return null.
        restorePlan.SetSourceHostName(m_host.Folder.Label);
        restorePlan.RestorePlanType = GetRestorePlanType();
        restorePlan.RestoreType = RestoreType.LatestVersion;

        restorePlan.GetRestoredVirtualMachines().Add(new RestoredVirtualMachine
        {
            HostName = m_host.Folder.Label,
            VMName = m_host.Name
        });

        return restorePlan;
    }

    /// <summary>
    /// Adds Virtual List
    /// </summary>
    /// <param name="sender">Source.</param>
    /// <param name="e">Event args.</param>
    public override void HandleSelect(Object sender, TreeViewEventArgs e)
    {
        // A null list means the versions have not been loaded yet. Until then, only the
        // placeholder row is shown.
        if (cachedElements != null)
        {
            listView.Elements = cachedElements;
            return;
        }

        var list = new List<VirtualListItem>(1);
        list.Add(listView.VirtualListViewManager.CreatePlaceholderElement());
        listView.Elements = list;

        BeginLoading();
    }

    /// <summary>
    /// Fills version list items.
    /// </summary>
    /// <param name="force">True if need update nodes.</param>
    /// <returns>TreeNodes array.</returns>
    public override TreeNode[] FetchNodes(Boolean force)
    {
        // Only a forced load refreshes the machine before its versions are read.
        if (force)
        {
            m_host.Load();
        }

        // The list is rebuilt on every load, with one row per version.
        cachedElements = new List<VirtualListItem>();

        foreach (BackupFileVersion version in m_host.Versions)
        {
            var item = new VersionListItem(version);
            cachedElements.Add(item);
        }

        // Returns no tree children, because the versions live in the list.
        return new TreeNode[0];
    }

    #endregion // Public Methods
}
