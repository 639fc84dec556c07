/*
 * Shows a connection's stored backup plans as entries in a virtual list rather than as child tree
 * nodes. SetConnection has to run first, because it creates the provider that both
 * OnTreeNodeSelected and GetTreeNodes read. GetTreeNodes builds one DirectoryVersionItem per plan
 * into m_backupNodes. On selection, those items are reused while the provider's cache is valid and
 * the counts agree. Otherwise a single placeholder entry is shown and Reload is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Console.Controls.VirtualList;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Console.Properties;
using ConfigurationBrowser = ConfigurationLoader;

public class BackupFolderNode : BackupTreeNode
{
    /// <summary>
    /// Null until SetConnection runs, so selecting the node or calling GetTreeNodes before that
    /// throws a NullReferenceException.
    /// </summary>
    private ConfigurationBrowser m_storedBackupPlansProvider;

    /// <summary>
    /// Each call builds a new provider, which drops any cache held by the previous one.
    /// </summary>
    public override void SetConnection(BaseConnection connection)
    {
        m_connection = connection;
        Text = Resources.strStoredBackupPlans;
        m_storedBackupPlansProvider = new ConfigurationBrowser(m_connection);
    }

    public override BaseConnection GetConnection()
    {
        return base.GetConnection();
    }

    public override void OnTreeNodeSelected(object sender, TreeViewEventArgs e)
    {
        ((FilesBackupControl)m_filesVersionedControl).versionsListView.Items.Clear();

        // Reuse needs a valid cache, built items and equal counts. For example, 3 plans with 3
        // items reuses the list, while a newly stored 4th plan against 3 items takes the rebuild
        // path.
        if (m_storedBackupPlansProvider.IsCacheValid && m_backupNodes != null && m_storedBackupPlansProvider.BackupPlans.Count == m_backupNodes.Count)
        {
            ((FilesBackupControl)m_filesVersionedControl).virtualListView.ListEntries = m_backupNodes;
        }
        else
        {
            var items = new List<VirtualListItem>(1);
            items.Add(((FilesBackupControl) m_filesVersionedControl).virtualListView.Root.EntryC());
            ((FilesBackupControl)m_filesVersionedControl).virtualListView.ListEntries = items;
            // The placeholder is set before Reload, so the list holds that single entry instead of
            // the old items while reloading.
            Reload();
        }
        ((FilesBackupControl)m_filesVersionedControl).FillVersionsList();

    }

    public override TreeNode[] GetTreeNodes(bool refresh)
    {
        // With false, whatever plans the provider already holds are used as they are.
        if (refresh)
            m_storedBackupPlansProvider.Refresh();


        var backupPlans = m_storedBackupPlansProvider.BackupPlans;
        // Replaced on every call, so its count always equals the plan count that the cache check
        // compares against.
        m_backupNodes = new List<VirtualListItem>(backupPlans.Count);
        foreach (var plan in backupPlans)
        {
            var node = new DirectoryVersionItem(this, plan);
            node.SetListView(((FilesBackupControl)m_filesVersionedControl).virtualListView);
            // Children copy state image 1 only; any other value on this node, such as -1 or 2,
            // gives them 0.
            node.SetStateImageIndex(StateImageIndex == 1 ? 1 : 0);
            m_backupNodes.Add(node);
        }

        // The plans live in the list view, so the tree gets no children.
        return new TreeNode[0];
    }


    /// <summary>
    /// Returns false without a main form; otherwise the refresh menu is shown, and disabled while
    /// work is in progress.
    /// </summary>
    public override bool UpdateRefreshMenu()
    {
        if (m_mainForm == null)
            return false;

        m_mainForm.mnuRefresh.Visible = true;
        m_mainForm.mnuRefresh.Enabled = !m_inProgress;
        return true;
    }
}
