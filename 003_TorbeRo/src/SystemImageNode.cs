using System.Collections.Generic;
using System.Windows.Forms;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.PlanHistory;
using Res = TorbeRo.Backup.Console.Properties.Resources;

public class SystemImageNode : BackupTreeNode
{
	CloudHistoryDatabase plan;
	SystemImageBackupCatalog connectionInfo;

	public void Initialize(CloudHistoryDatabase plan)
	{
		this.plan = plan;
		listView = versionControl.systemImageRightPanelControl;
		// A separate history with the system image folder included is built only to resolve the system image
		// history folder.
		CloudHistoryDatabase historyInfoFolder = new CloudHistoryDatabase(((DatabaseBase)plan).GetConnection());
		historyInfoFolder.IsSystemImageFolderIncluded(true);
		PlanHistoryInfo = historyInfoFolder.FindFolderByPath(HistoryPathHelper.SystemImageFolderName);

		Text = Res.strSystemImageBackupNode;
		ImageIndex = 18;
		SelectedImageIndex = 18;

		this.connectionInfo = SystemImageBackupCatalog.Create(((DatabaseBase)this.plan).GetConnection(), true);
		m_connection = ((DatabaseBase)plan).GetConnection();
	}

	public override void HandleSelect(object s, TreeViewEventArgs ev)
	{
		// The catalog's loaded flag gates reuse; cachedElements is assumed filled by an earlier
		// fetch.
		if (connectionInfo.IsLoaded)
		{
			listView.Elements = cachedElements;
			return;
		}

		// Unlike the other nodes, no loading row is shown; the list stays empty until the fetch
		// ends.
		listView.Elements = new List<VirtualListItem>(0);
		BeginLoading();
	}

	public override TreeNode[] FetchNodes(bool reload)
	{
		if (reload)
		{
			connectionInfo.Reset();
		}

		List<SystemImageBackupEntry> instances = connectionInfo.GetConnection();
		cachedElements = new List<VirtualListItem>(instances.Count);
		
		SystemImageChildNode listItem;

		foreach (SystemImageBackupEntry versionInfo in instances)
		{
			listItem = new SystemImageChildNode(versionInfo);
			cachedElements.Add(listItem);
		}
		// System images have no child tree nodes; each version is a list row only.
		return new TreeNode[] {};
	}

	public override RestorePlanType GetRestorePlanType()
	{
		return RestorePlanType.Payload;
	}
}
