using System.Windows.Forms;
using System.Collections.Generic;
using TorbeRo.Backup.Engine.PlanHistory;
using Res = TorbeRo.Backup.Console.Properties.Resources;
using BackupPlan = CloudHistoryDatabase;

public class ExchangeInstancesNode : BackupTreeNode
{
	BackupPlan plan;
	ExchangeInstanceSource exchangeConnectionInfo;

	public void Initialize(BackupPlan plan)
	{
		this.plan = plan;
		listView = PlanHistoryRootNode.exchangeBackupControl;
		// A separate plan in Exchange mode is built only to locate the history info under the
		// Exchange folder.
		BackupPlan historyInfoFolder = new BackupPlan(plan.Connection, plan.Tag, false);
		historyInfoFolder.SetExchangeMode(true);
		PlanHistoryInfo = historyInfoFolder.PlanHistoryInfo(HistoryPathHelper.ExchangeFolderName);

		Text = Res.strExchangeServerInstances;
		ImageIndex = 17;
		SelectedImageIndex = 17;
		Nodes.Add(NullTreeNode);

		// Catalog info is looked up by connection, and its IsLoaded flag decides whether
		// LoadChildren fetches.
		this.exchangeConnectionInfo = ExchangeInstanceSource.GetInfo(this.plan.Connection);
		PlanConnection = plan.Connection;
	}

	public override void LoadChildren(object s, TreeViewEventArgs ev)
	{
		// Loaded state comes from the shared source info and from this node's own cache, since the
		// source info may have been loaded by another node.
		if (exchangeConnectionInfo.IsLoaded && cachedElements != null)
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
			exchangeConnectionInfo.ReloadProperties();
		}

		List<ExchangeServer> infos = exchangeConnectionInfo.Servers;
		List<ExchangeServerNode> nodes = new List<ExchangeServerNode>(infos.Count);

		ExchangeServerNode node;
		foreach (ExchangeServer serverInfo in infos)
		{
			node = new ExchangeServerNode();
			node.PlanHistoryRootNode = PlanHistoryRootNode;
			node.SetServer(serverInfo);
			nodes.Add(node);
		}
		// Empty but non-null: this node lists nothing and shows servers only as child nodes.
		cachedElements = new List<VirtualListItem>(0);

		return nodes.ToArray();
	}
}
