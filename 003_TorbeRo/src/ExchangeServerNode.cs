using System.Collections.Generic;
using System.Windows.Forms;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.PlanHistory;

public class ExchangeServerNode : BackupTreeNode
{
	ExchangeServer exchangeServer;
	static System.Comparison<ExchangeStorageGroupNode> compare = CompareStorageGroupNode;

	public ExchangeServer GetServer()
	{
		return exchangeServer;
	}

	public void SetServer(ExchangeServer exchangeServer)
	{
		this.exchangeServer = exchangeServer;
		PlanHistoryInfo = exchangeServer.HistoryInfo;
		listView = versionControl.exchangeBackupControl;

		Text = exchangeServer.Name;
		ImageIndex = 11;
		SelectedImageIndex = 11;
		// A placeholder child makes the node show an expand marker before its storage groups are
		// fetched.
		Nodes.Add(CreateDumyNode());
		m_connection = exchangeServer.Context.Connection;
	}

	public override void HandleSelect(object s, TreeViewEventArgs ev)
	{
		if (cachedElements != null)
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
			exchangeServer.ReloadProperties();
		}
		List<ExchangeStorageGroupNode> nodes = new List<ExchangeStorageGroupNode>();
		ExchangeStorageGroupNode node;
		foreach (ExchangeStorageGroup storageGroup in exchangeServer.StorageGroups)
		{
			node = new ExchangeStorageGroupNode();
			node.SetVersionControlPage(versionControl);
			node.SetStorageGroup(storageGroup);
			nodes.Add(node);
		}
		// Storage groups are sorted ordinally by display name, so the order is case-sensitive and
		// culture-independent.
		nodes.Sort(compare);
		// An empty cache, not null, marks the server as loaded; servers show no list rows
		// themselves.
		cachedElements = new List<VirtualListItem>(0);

		return nodes.ToArray();
	}

	public override bool UpdateRefreshMenu()
	{	 
		if (versionControl == null) return false;

		versionControl.mnuRestore.Visible = versionControl.mnuRestore.Enabled = true;
		versionControl.toolStripSeparator1.Visible = true;
		versionControl.mnuRefresh.Visible = true;
		versionControl.mnuRefresh.Enabled = !IsLoading;
		return true;
	}

	public override List<BackupItem> GetBackupItems()
	{
		return new List<BackupItem> { exchangeServer };
	}

	public override BaseRestorePlan CreateRestorePlan()
	{
		RestorePlan plan = new RestorePlan();
		plan.ConnectionID = m_connection.ID;

		BackupTreeNode parentNode = (BackupTreeNode)Parent;
		// The parent's history info supplies the archive root; without it the default Exchange
		// folder name is used.
		string archiveFolder = parentNode.PlanHistoryInfo != null ? ((BackupItem)parentNode.PlanHistoryInfo).Label : HistoryPathHelper.ExchangeFolderName;

		foreach (ExchangeServer item in GetBackupItems())
		{
			// The restore path joins the archive root with the server's own archive folder.
			plan.Items.AddPath(string.Format(Localization.ResourceKeys.ExchangeServerFolderFormat(), archiveFolder, item.ArchiveFolder));
		}
		plan.RestorePlanType = GetRestorePlanType();
		plan.RestoreType = RestoreType.ToPath;
		return plan;
	}

	static int CompareStorageGroupNode(ExchangeStorageGroupNode x, ExchangeStorageGroupNode y)
	{
		return string.CompareOrdinal(x.GetStorageGroup().DisplayName, y.GetStorageGroup().DisplayName);
	}
}
