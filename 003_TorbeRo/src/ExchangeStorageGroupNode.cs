/*
 * Tree node for one Exchange storage group: a leaf whose list rows are the group's backups.
 * LoadChildren shows cached rows, or shows a placeholder and starts loading. FetchNodes then
 * builds one ExchangeBackupItem per backup. The restore plan path joins the root archive folder,
 * the server's archive folder and the group name.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.PlanHistory;
using BackupEntity = BackupItem;

public class ExchangeStorageGroupNode : BackupTreeNode
{
	ExchangeStorageGroup storageGroup;

	public ExchangeStorageGroup GetStorageGroup()
	{
		return storageGroup;
	}

	/// <summary>
	/// Needs PlanHistoryRootNode already set. No placeholder child is added, so the node is not
	/// expandable.
	/// </summary>
	public void SetStorageGroup(ExchangeStorageGroup storageGroup)
	{
		this.storageGroup = storageGroup;
		PlanHistoryInfo = storageGroup.HistoryInfo;
		listView = PlanHistoryRootNode.exchangeBackupControl;

		Text = storageGroup.Name;
		ImageIndex = 15;
		SelectedImageIndex = 15;

		PlanConnection = storageGroup.Context.Connection;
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
			storageGroup.ReloadProperties();
		}
		
		// A fresh list replaces any earlier rows, so a reload does not duplicate them.
		cachedElements = new List<VirtualListItem>();

		ExchangeBackupItem node;
		foreach (ExchangeBackupInfo backupInfo in storageGroup.Backups)
		{
			node = new ExchangeBackupItem(this, backupInfo);
			cachedElements.Add(node);
		}
		return new TreeNode[0];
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
		return new List<BackupEntity> { storageGroup };
	}

	public override BaseRestorePlan CreateRestorePlan()
	{
		RestorePlan plan = new RestorePlan();
		plan.ConnectionID = PlanConnection.ID;

		// Assumes the tree shape root, server, storage group: the grandparent supplies the archive
		// folder, and the parent must be an ExchangeServerNode.
		BackupTreeNode rootNode = (BackupTreeNode)Parent.Parent;
		string archiveFolder = rootNode.PlanHistoryInfo != null ? ((BackupEntity)rootNode.PlanHistoryInfo).ArchiveFolder : HistoryPathHelper.ExchangeFolderName;
		string hostFolderName = ((ExchangeServerNode)Parent).GetServer().ArchiveFolder;

		// Each item is cast to ExchangeStorageGroup, which holds because GetBackupItems returns
		// only storageGroup.
		foreach (ExchangeStorageGroup item in GetBackupItems())
		{
			plan.Items.Add(string.Format(Localization.ResourceKeys.ExchangeStorageGroupFolderFormat(), archiveFolder, hostFolderName, item.Name));
		}
		plan.RestorePlanType = GetRestorePlanType();
		plan.RestoreType = RestoreType.ToPath;
		return plan;
	}
}
