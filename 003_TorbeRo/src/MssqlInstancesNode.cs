/*
 * Top tree node for the SQL Server instances of a backup plan. Initialize looks up shared instance
 * data by the plan's connection and tag. Expanding runs FetchNodes, which makes one
 * DatabaseInstancesNode per instance set in source order. The node's own list rows stay empty.
 */
using System.Windows.Forms;
using System.Collections.Generic;
using TorbeRo.Backup.Console.Properties;
using BackupPlan = CloudHistoryDatabase;

internal class MssqlInstancesNode : BackupTreeNode
{
	BackupPlan plan;
	MssqlInstanceSource connectionInfo;

	public void Initialize(BackupPlan plan)
	{
		this.plan = plan;
		if (PlanHistoryRootNode != null)
		{
			listView = PlanHistoryRootNode.databaseBackupFiles;
		}

		Text = Resources.strMSSQLServerInstances;
		ImageIndex = 25;
		SelectedImageIndex = 25;
		Nodes.Add(NullTreeNode);

		this.connectionInfo = MssqlInstanceSource.GetInfo(this.plan.Connection, this.plan.Tag);
		PlanConnection = plan.Connection;
	}

	public override void LoadChildren(object s, TreeViewEventArgs ev)
	{
		// Only the shared source's IsLoaded flag is checked, not this node's cache, so data loaded
		// through another node counts as loaded here.
		if (connectionInfo.IsLoaded)
		{
			listView.Elements = cachedElements;
			return;
		}
		List<VirtualListItem> items = new List<VirtualListItem>(1);
		items.Add(listView.VirtualListViewManager.CreateLoadingItem());
		listView.Elements = items;
		BeginLoading();
	}

	public override TreeNode[] FetchNodes(bool reload)
	{
		if (reload)
		{
			connectionInfo.ReloadProperties();
		}

		List<DatabaseInstanceSet> infos = connectionInfo.Instances;
		List<DatabaseInstancesNode> nodes = new List<DatabaseInstancesNode>(infos.Count);

		DatabaseInstancesNode node;
		foreach (DatabaseInstanceSet instanceInfo in infos)
		{
			node = new DatabaseInstancesNode();
			node.PlanHistoryRootNode = PlanHistoryRootNode;
			node.Initialize(instanceInfo);
			nodes.Add(node);
		}
		cachedElements = new List<VirtualListItem>(0);

		return nodes.ToArray();
	}

	public override bool ApplyMenuState()
	{
		if (PlanHistoryRootNode == null) return false;

		// Only the refresh item is changed; the restore menu state is left as it was.
		PlanHistoryRootNode.mnuRefresh.Visible = true;
		PlanHistoryRootNode.mnuRefresh.Enabled = !IsLoading;
		return true;
	}
}
