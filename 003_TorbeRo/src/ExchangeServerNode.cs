/*
 * Tree node for one Exchange server in the backup history tree. After SetServer, expanding it runs
 * FetchNodes, which loads storage groups into child nodes sorted by display name. Its own list
 * rows stay empty. Its restore plan names one folder path built from the parent node's archive
 * folder and the server's archive folder.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.PlanHistory;
using BackupEntity = BackupItem;

public class ExchangeServerNode : BackupTreeNode
{
	ExchangeServer exchangeServer;
	static System.Comparison<ExchangeStorageGroupNode> compare = CompareStorageGroupNode;

	public ExchangeServer GetServer()
	{
		return exchangeServer;
	}

	/// <summary>
	/// PlanHistoryRootNode must be set first because the list view comes from it;
	/// ExchangeInstancesNode does this before calling here.
	/// </summary>
	public void SetServer(ExchangeServer exchangeServer)
	{
		this.exchangeServer = exchangeServer;
		PlanHistoryInfo = exchangeServer.HistoryInfo;
		listView = PlanHistoryRootNode.exchangeBackupControl;

		Text = exchangeServer.Name;
		ImageIndex = 11;
		SelectedImageIndex = 11;
		// The placeholder child lets the node be expanded before storage groups are fetched.
		Nodes.Add(NullTreeNode);
		PlanConnection = exchangeServer.Context.Connection;
	}

	public override void LoadChildren(object s, TreeViewEventArgs ev)
	{
		if (cachedElements != null)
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
			exchangeServer.ReloadProperties();
		}
		List<ExchangeStorageGroupNode> nodes = new List<ExchangeStorageGroupNode>();
		ExchangeStorageGroupNode node;
		foreach (ExchangeStorageGroup storageGroup in exchangeServer.StorageGroups)
		{
			node = new ExchangeStorageGroupNode();
			node.PlanHistoryRootNode = PlanHistoryRootNode;
			node.SetStorageGroup(storageGroup);
			nodes.Add(node);
		}
		nodes.Sort(compare);
		// An empty, non-null cache tells LoadChildren that the fetch already ran, so later
		// selections show no rows.
		cachedElements = new List<VirtualListItem>(0);

		return nodes.ToArray();
	}

	public override bool ApplyMenuState()
	{	 
		if (PlanHistoryRootNode == null) return false;

		PlanHistoryRootNode.mnuRestore.Visible = PlanHistoryRootNode.mnuRestore.Enabled = true;
		PlanHistoryRootNode.toolStripSeparator1.Visible = true;
		PlanHistoryRootNode.mnuRefresh.Visible = true;
		PlanHistoryRootNode.mnuRefresh.Enabled = !IsLoading;
		return true;
	}

	public override List<BackupEntity> GetBackupItems()
	{
		// The server itself is the single item the restore plan is built from.
		return new List<BackupEntity> { exchangeServer };
	}

	public override BaseRestorePlan CreateRestorePlan()
	{
		RestorePlan plan = new RestorePlan();
		plan.ConnectionID = PlanConnection.ID;

		// Parent must be a BackupTreeNode. Its PlanHistoryInfo, when set, supplies the root
		// archive folder; otherwise the default Exchange folder name is used.
		BackupTreeNode parentNode = (BackupTreeNode)Parent;
		string archiveFolder = parentNode.PlanHistoryInfo != null ? ((BackupEntity)parentNode.PlanHistoryInfo).ArchiveFolder : HistoryPathHelper.ExchangeFolderName;

		foreach (BackupEntity item in GetBackupItems())
		{
			plan.Items.Add(string.Format(Localization.ResourceKeys.ExchangeServerFolderFormat(), archiveFolder, item.ArchiveFolder));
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
