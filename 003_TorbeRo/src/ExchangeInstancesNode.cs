using System.Windows.Forms;
using System.Collections.Generic;
using TorbeRo.Backup.Engine.PlanHistory;
using Res = TorbeRo.Backup.Console.Properties.Resources;

public class ExchangeInstancesNode : BackupTreeNode
{
	CloudHistoryDatabase plan;
	ExchangeInstanceSource exchangeConnectionInfo;

	public void Initialize(CloudHistoryDatabase plan)
	{
		this.plan = plan;
		listView = versionControl.exchangeBackupControl;
		// A separate history with the Exchange folder included is built only to locate the history info under the
		// Exchange folder.
		CloudHistoryDatabase historyInfoFolder = new CloudHistoryDatabase(((DatabaseBase)plan).GetConnection());
		historyInfoFolder.IsExchangeFolderIncluded(true);
		PlanHistoryInfo = historyInfoFolder.FindFolderByPath(HistoryPathHelper.ExchangeFolderName);

		Text = Res.strExchangeServerInstances;
		ImageIndex = 17;
		SelectedImageIndex = 17;
		Nodes.Add(CreateDumyNode());

		// Catalog info is looked up by connection, and its IsLoaded flag decides whether
		// HandleSelect fetches.
		this.exchangeConnectionInfo = ExchangeInstanceSource.GetInfo(((DatabaseBase)this.plan).GetConnection());
		m_connection = ((DatabaseBase)plan).GetConnection();
	}

	public override void HandleSelect(object s, TreeViewEventArgs ev)
	{
		// Loaded state comes from the shared source info, not from the cache, so the cached rows
		// are assumed to be set by then.
		if (exchangeConnectionInfo.IsLoaded)
		{
			listView.Elements = cachedElements;
			return;
		}
		List<VirtualListItem> items = new List<VirtualListItem>(1);
		items.Add(listView.VirtualListViewManager.CreatePlaceholderElement());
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
			node.SetVersionControlPage(versionControl);
			node.SetServer(serverInfo);
			nodes.Add(node);
		}
		// Empty but non-null: this node lists nothing and shows servers only as child nodes.
		cachedElements = new List<VirtualListItem>(0);

		return nodes.ToArray();
	}
}
