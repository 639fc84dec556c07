/*
 * Builds the navigation tree for one cloud connection's backups and gives the same nodes to the
 * list on the right. BuildBackupNodes makes a node for the connection's current backup path. When
 * FeatureFlags.IsEnabled() is true it also adds sibling nodes for every other backup path found in
 * the bucket; otherwise it returns the current node's children in its place. GetTreeNodes calls it
 * and mirrors each returned node as a VirtualListItem in m_elements, which HandleSelect later
 * pushes to the computers backup control. SetVersionControlPage must run before HandleSelect,
 * because it caches that control.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Console.Controls.Pages;
using BackupPlan = CloudHistoryDatabase;
using BrowserContext = DatabaseBase;

internal class BackupRootNode : BackupTreeNode
{
    /// <summary>
    /// History database for this node's connection; GetTreeNodes resets it on a forced refresh and
    /// hands it to BuildBackupNodes.
    /// </summary>
    readonly BackupPlan m_connectionNode;

    public override VersionControl VersionControlPage
    {
        get
        {
            return this.versionControl;
        }
    }

    public override void SetVersionControlPage(VersionControl value)
    {
        this.versionControl = value;
        // Cached so HandleSelect can reach the list control; it stays unset until this method
        // runs.
        this.m_computersBackupControl = this.versionControl.computersBackupControl;
    }

    public BackupRootNode(BaseConnection connection)
    {
        m_connection = connection;
        m_connectionNode = new BackupPlan(connection, true, true);
    }

    public static List<TreeNode> BuildBackupNodes(BackupPlan connectionNode, VersionControl ver, IVirtualListViewManager manager)
    {
        List<TreeNode> list = new List<TreeNode>();

        // Node for the connection's current backup path. It is marked loaded and given its watch
        // folders right away, and uses image 8, while nodes for the other paths use 9.
        BackupVersionNode backupNode = new BackupVersionNode(connectionNode);
        backupNode.SetVersionControl(ver);
        backupNode.SetListViewManager(manager);
        backupNode.IsLoaded = true;
        backupNode.FillRightPanelWithData(connectionNode.GetWatchFolders());
        backupNode.Text = ((BrowserContext)connectionNode).GetConnection().BackupPath;
        backupNode.ImageIndex = 8;
        backupNode.SelectedImageIndex = 8;

        if (FeatureFlags.IsEnabled())
        {
            // A placeholder child makes the tree show an expander before the node's real children
            // are loaded.
            backupNode.Nodes.Add(BackupTreeNode.CreateEmptyNode());

            list.Add(backupNode);

            try
            {
                // Lists every backup path stored in the connection's bucket, including the current
                // one, which the ordinal comparison below skips.
                string[] backups = ((BrowserContext)connectionNode).GetConnection().GetAllBackupPaths(((BrowserContext)connectionNode).GetConnection().Bucket);

                foreach (string backup in backups)
                {
                    if (String.Compare(backup, ((BrowserContext)connectionNode).GetConnection().BackupPath, StringComparison.Ordinal) == 0)
                    {
                        continue;
                    }
                    // Each other path gets a cloned connection whose BackupPath is then set to
                    // that path, so the node is built against that path.
                    BaseConnection connection = ((BrowserContext)connectionNode).GetConnection().Clone();
                    connection.BackupPath = backup;
                    BackupPlan conNode = new BackupPlan(connection, false, false);
                    BackupVersionNode backupTreeNode = new BackupVersionNode(new BackupPlan(connection, false, false));
                    backupTreeNode.SetVersionControl(ver);
                    backupTreeNode.SetListViewManager(manager);
                    backupTreeNode.FillRightPanelWithData(conNode.GetWatchFolders());
                    backupTreeNode.Text = backup;
                    backupTreeNode.ImageIndex = 9;
                    backupTreeNode.SelectedImageIndex = 9;
                    backupTreeNode.Nodes.Add(BackupTreeNode.CreateEmptyNode());

                    list.Add(backupTreeNode);
                }
            }
            catch (Exception ex)
            {
                // If listing or building fails, the error is logged and the list keeps the nodes
                // added so far: at least the current path's node, plus any built before the
                // failure.
                Log.ErrorWithException(Localization.ResourceKeys.ErrorLoadingBackupPaths(), ex);
            }
        }
        else
        {
            // Without the flag, the current path's node is not shown itself; its children take its
            // place at the top level.
            list.AddRange(backupNode.BuildChildNodes());
        }
        return list;
    }

    /// <summary>
    /// A forced refresh resets the history before the nodes are rebuilt, and m_elements is always
    /// replaced with one list item per returned node.
    /// </summary>
    public override TreeNode[] GetTreeNodes(bool forse)
    {
        if (forse)
        {
            m_connectionNode.Reset();
        }
        List<TreeNode> nodeList = BuildBackupNodes(m_connectionNode, versionControl, m_virtualListViewManager);

        TreeNode[] nodes = new TreeNode[nodeList.Count];
        nodeList.CopyTo(nodes);

        // Each list item repeats the node's text and icon and links back to the node, so a row in
        // the right panel can lead to its tree node. The loop casts every returned node to
        // BackupTreeNode.
        m_elements = new List<VirtualListItem>();
        foreach (BackupTreeNode navigationTreeNode in nodeList)
        {
            var element = new VirtualListItem(new string[] { navigationTreeNode.Text }, navigationTreeNode.ImageIndex);
            element.SetParentNode(navigationTreeNode);
            m_elements.Add(element);
        }

        return nodes;
    }

    public override void HandleSelect(object sender, TreeViewEventArgs e) 
    {
        // m_elements is filled by GetTreeNodes. Before that runs, the panel shows a single
        // subfolder element and FillRightPanel is called.
        if (m_elements != null)
        {
            m_computersBackupControl.Elements = m_elements;
        }
        else
        {
            List<VirtualListItem> list = new List<VirtualListItem>(1);
            list.Add(m_computersBackupControl.VirtualListViewManager.GetSubFolderElement());
            m_computersBackupControl.Elements = list;

            FillRightPanel();
        }
    }

    public override bool UpdateRefreshMenu()
    {
        // Without a version control page there is no menu to update, so false tells the caller
        // nothing changed.
        if (versionControl == null)
        {
            return false;
        }
        versionControl.mnuRefresh.Visible = true;
        // Refresh stays visible but can't be used while the node is loading.
        versionControl.mnuRefresh.Enabled = !IsLoading;

        return true;
    }
}
