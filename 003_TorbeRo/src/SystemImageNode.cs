/*
 * Tree node for the system image backups of a plan, with no child tree nodes. FetchNodes builds
 * its list rows, one SystemImageChildNode per entry, from a catalog looked up by connection and
 * tag. Restore uses the Payload plan type.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.PlanHistory;
using Res = TorbeRo.Backup.Console.Properties.Resources;
using BackupPlan = CloudHistoryDatabase;
using SystemImageCatalog = SystemImageBackupCatalog;
using BackupItemInfo = SystemImageBackupEntry;

public class SystemImageNode : BackupTreeNode
{
	BackupPlan plan;
	SystemImageCatalog connectionInfo;

	public void Initialize(BackupPlan plan)
	{
		this.plan = plan;
		listView = PlanHistoryRootNode.systemImageRightPanelControl;
		// A separate plan with the system image folder included is built only to resolve the system image
		// history folder.
		BackupPlan historyInfoFolder = new BackupPlan(plan.Connection, plan.Tag, false);
		historyInfoFolder.IsSystemImageFolderIncluded(true);
		PlanHistoryInfo = historyInfoFolder.PlanHistoryInfo(HistoryPathHelper.SystemImageFolderName);

		Text = Res.strSystemImageBackupNode;
		ImageIndex = 18;
		SelectedImageIndex = 18;

		// The catalog is shared per connection and tag. Its IsLoaded flag decides in LoadChildren
		// whether cached rows are shown or a load starts.
		this.connectionInfo = SystemImageCatalog.GetInfo(this.plan.Connection, this.plan.Tag);
		PlanConnection = plan.Connection;
	}

	public override void LoadChildren(object s, TreeViewEventArgs ev)
	{
		if (connectionInfo.IsLoaded)
		{
			listView.Elements = cachedElements;
			return;
		}

		// While loading, the list is empty rather than showing a placeholder row.
		listView.Elements = new List<VirtualListItem>(0);
		BeginLoading();
	}

	public override TreeNode[] FetchNodes(bool reload)
	{
		if (reload)
		{
			connectionInfo.ReloadProperties();
		}

		List<BackupItemInfo> instances = connectionInfo.VersionInfos;
		// Capacity matches the entry count because each entry becomes one row.
		cachedElements = new List<VirtualListItem>(instances.Count);
		
		SystemImageChildNode listItem;

		foreach (BackupItemInfo versionInfo in instances)
		{
			listItem = new SystemImageChildNode(versionInfo);
			cachedElements.Add(listItem);
		}
		return new TreeNode[] {};
	}

	public override RestorePlanType GetRestorePlanType()
	{
		return RestorePlanType.Payload;
	}
}
