using System.Collections.Generic;
using System.Windows.Forms;
using TorbeRo.Backup.Engine.Plan;

internal class DatabaseInstancesNode : BackupTreeNode
{
	DatabaseInstanceSet instanceSet;
	static System.Comparison<DatabaseInstanceNode> compare =  CompareInstanceNode;
									
	public void Initialize(DatabaseInstanceSet instanceSet)
	{
		this.instanceSet = instanceSet;
		listView = versionControl.databaseBackupFiles;

		Text = instanceSet.Name;
		ImageIndex = 11;
		SelectedImageIndex = 11;
		// A placeholder child gives the node an expand marker before instances are loaded.
		Nodes.Add(CreateDumyNode());
		m_connection = instanceSet.Context.Connection;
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
			instanceSet.ReloadProperties();
		}
		List<DatabaseInstanceNode> nodes = new List<DatabaseInstanceNode>();
		DatabaseInstanceNode node;
		foreach (DatabaseInstance instance in instanceSet.Databases)
		{
			node = new DatabaseInstanceNode();
			node.SetVersionControlPage(versionControl);
			node.SetInstance(instance);
			nodes.Add(node);
		}
		// Ordinal sort by display name gives a stable, culture-independent child order.
		nodes.Sort(compare);
		cachedElements = new List<VirtualListItem>(0);

		return nodes.ToArray();
	}

	public override bool UpdateRefreshMenu()
	{
		if (versionControl == null) return false;

		versionControl.mnuRestore.Visible = true;
		// Restore is disabled during loading because the plan is built from the database list
		// being refreshed.
		versionControl.mnuRestore.Enabled = !IsLoading;
		versionControl.toolStripSeparator1.Visible = true;
		versionControl.mnuRefresh.Visible = true;
		versionControl.mnuRefresh.Enabled = !IsLoading;
		return true;
	}

	public override BaseRestorePlan CreateRestorePlan()
	{
		RestoreDatabasePlan plan = new RestoreDatabasePlan();
		plan.ConnectionID = GetConnection().ID;

		// Every database in the set goes into one plan, all under this set's name as instance.
		foreach (DatabaseInstance database in instanceSet.Databases)
		{
			plan.GetRestoreDatabases().Add(new RestoreDatabase(){
			               		DatabaseName = database.Name,
			               		InstanceName = instanceSet.Name
			               });
		}
		plan.RestorePlanType = GetRestorePlanType();
		plan.RestoreType = RestoreType.ToPath;
		return plan;
	}

	public override RestorePlanType GetRestorePlanType()
	{
		return RestorePlanType.MSSQLPart;
	}

	static int CompareInstanceNode(DatabaseInstanceNode x, DatabaseInstanceNode y)
	{
		return string.CompareOrdinal(x.GetInstance().DisplayName, y.GetInstance().DisplayName);
	}
}
