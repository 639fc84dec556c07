using System.Windows.Forms;
using System.Collections.Generic;
using TorbeRo.Backup.Console.Properties;

internal class MssqlInstancesNode : BackupTreeNode
{
	CloudHistoryDatabase plan;
	MssqlInstanceSource connectionInfo;

	public void Initialize(CloudHistoryDatabase plan)
	{
		this.plan = plan;
		// Without a root node the list view stays unset, so HandleSelect would fail on it.
		if (versionControl != null)
		{
			listView = versionControl.databaseBackupFiles;
		}

		Text = Resources.strMSSQLServerInstances;
		ImageIndex = 25;
		SelectedImageIndex = 25;
		Nodes.Add(CreateDumyNode());

		// Instance info is read from the account's local history; its IsLoaded flag decides whether
		// children are fetched.
		this.connectionInfo = MssqlInstanceSource.GetInfo(((DatabaseBase)this.plan).GetConnection(), true);
		m_connection = ((DatabaseBase)plan).GetConnection();
	}

	public override void HandleSelect(object s, TreeViewEventArgs ev)
	{
		if (connectionInfo.IsLoaded)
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
			connectionInfo.ReloadProperties();
		}

		List<DatabaseInstanceSet> infos = connectionInfo.Instances;
		List<DatabaseInstancesNode> nodes = new List<DatabaseInstancesNode>(infos.Count);

		DatabaseInstancesNode node;
		foreach (DatabaseInstanceSet instanceInfo in infos)
		{
			node = new DatabaseInstancesNode();
			node.SetVersionControlPage(versionControl);
			node.Initialize(instanceInfo);
			nodes.Add(node);
		}
		// Empty, not null: instances appear only as tree nodes, never as list rows.
		cachedElements = new List<VirtualListItem>(0);

		return nodes.ToArray();
	}

	public override bool UpdateRefreshMenu()
	{
		if (versionControl == null) return false;

		// Only refresh is offered here; restore starts from an instance set or a database below.
		versionControl.mnuRefresh.Visible = true;
		versionControl.mnuRefresh.Enabled = !IsLoading;
		return true;
	}
}
