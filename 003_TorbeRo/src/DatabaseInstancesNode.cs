/*
 * Tree node for a set of databases on one instance. After LoadChildren starts loading, FetchNodes
 * builds its children, one DatabaseInstanceNode per database sorted by display name. Its own list
 * rows stay empty. Its restore plan covers every database in the set.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using TorbeRo.Backup.Engine.Plan;

internal class DatabaseInstancesNode : BackupTreeNode
{
	DatabaseInstanceSet instanceSet;
	/// <summary>
	/// One static delegate, so each sort reuses the same comparison.
	/// </summary>
	static System.Comparison<DatabaseInstanceNode> compare =  CompareInstanceNode;
									
	public void Initialize(DatabaseInstanceSet instanceSet)
	{
		this.instanceSet = instanceSet;
		listView = PlanHistoryRootNode.databaseBackupFiles;

		Text = instanceSet.Name;
		ImageIndex = 11;
		SelectedImageIndex = 11;
		// The placeholder child makes the node expandable before its real children are fetched.
		Nodes.Add(NullTreeNode);
		PlanConnection = instanceSet.Context.Connection;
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
			instanceSet.ReloadProperties();
		}
		List<DatabaseInstanceNode> nodes = new List<DatabaseInstanceNode>();
		DatabaseInstanceNode node;
		foreach (DatabaseInstance instance in instanceSet.Databases)
		{
			node = new DatabaseInstanceNode();
			// The root node is assigned before SetInstance, which reads the list view from it.
			node.PlanHistoryRootNode = PlanHistoryRootNode;
			node.SetInstance(instance);
			nodes.Add(node);
		}
		nodes.Sort(compare);
		// An empty, non-null list marks the fetch as done, so later LoadChildren calls show an
		// empty list instead of a loading row.
		cachedElements = new List<VirtualListItem>(0);

		return nodes.ToArray();
	}

	public override bool ApplyMenuState()
	{
		if (PlanHistoryRootNode == null) return false;

		PlanHistoryRootNode.mnuRestore.Visible = true;
		// Restore is disabled while loading, whereas DatabaseInstanceNode leaves it enabled.
		PlanHistoryRootNode.mnuRestore.Enabled = !IsLoading;
		PlanHistoryRootNode.toolStripSeparator1.Visible = true;
		PlanHistoryRootNode.mnuRefresh.Visible = true;
		PlanHistoryRootNode.mnuRefresh.Enabled = !IsLoading;
		return true;
	}

	public override BaseRestorePlan CreateRestorePlan()
	{
		RestoreDatabasePlan plan = new RestoreDatabasePlan();
		plan.ConnectionID = GetConnection().ID;

		foreach (DatabaseInstance database in instanceSet.Databases)
		{
			((IMssqlDatabaseSelection)plan).Databases.Add(new RestoreDatabase(){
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
		// Ordinal comparison sorts by character code, so "Zeta" comes before "alpha".
		return string.CompareOrdinal(x.GetInstance().DisplayName, y.GetInstance().DisplayName);
	}
}
