using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Console.Controls.VirtualList;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Console.Properties;

/// <summary>
/// Stored plans appear as entries in the virtual list rather than as child tree nodes.
/// </summary>
public class BackupFolderNode : BackupTreeNode
{
    private ConfigurationLoader m_storedBackupPlansProvider;

    public override void SetConnection(BaseConnection connection)
    {
        m_connection = connection;
        Text = Resources.strStoredBackupPlans;
        // Each new connection gets its own provider, so cached plans never carry over between
        // connections.
        m_storedBackupPlansProvider = new ConfigurationLoader(m_connection);
    }

    public override BaseConnection GetConnection()
    {
        return base.GetConnection();
    }

    public override void HandleSelect(object sender, TreeViewEventArgs e)
    {
        ((FilesBackupControl)listView).versionsListView.Items.Clear();

        // The built entries are reused only while the cache is valid and the plan count still
        // matches. Otherwise a single root placeholder is shown and the list is reloaded.
        if (m_storedBackupPlansProvider.IsLoaded && cachedElements != null && m_storedBackupPlansProvider.GetProjectFiles().Count == cachedElements.Count)
        {
            ((FilesBackupControl)listView).virtualListView.Elements = cachedElements;
        }
        else
        {
            var items = new List<VirtualListItem>(1);
            items.Add(((FilesBackupControl) listView).virtualListView.VirtualListViewManager.CreatePlaceholderElement());
            ((FilesBackupControl)listView).virtualListView.Elements = items;
            BeginLoading();
        }
        ((FilesBackupControl)listView).FillVersionsList();

    }

    public override TreeNode[] FetchNodes(bool refresh)
    {
        if (refresh)
            m_storedBackupPlansProvider.Invalidate();


        var backupPlans = m_storedBackupPlansProvider.GetProjectFiles();
        cachedElements = new List<VirtualListItem>(backupPlans.Count);
        foreach (var plan in backupPlans)
        {
            var node = new DirectoryVersionItem(this, plan);
            node.SetListView(((FilesBackupControl)listView).virtualListView);
            // Entries take state image 1 only when this node has 1; every other value maps to 0.
            node.SetStateImageIndex(StateImageIndex == 1 ? 1 : 0);
            cachedElements.Add(node);
        }

        // No child tree nodes are ever returned; the plans live in cachedElements.
        return new TreeNode[0];
    }


    public override bool UpdateRefreshMenu()
    {
        if (versionControl == null)
            return false;

        versionControl.mnuRefresh.Visible = true;
        // Refresh stays visible but is disabled while a load is in progress.
        versionControl.mnuRefresh.Enabled = !IsLoading;
        return true;
    }
}
