/*
 * Tree node for one database on a SQL Server instance. It has no child tree nodes and instead
 * fills the shared database backup list with one row per stored backup. On selection it shows
 * cached rows, or a placeholder row followed by background loading in which FetchNodes builds the
 * rows. It can also produce a restore plan for this single database.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using TorbeRo.Backup.Engine.Plan;

internal class DatabaseInstanceNode : BackupTreeNode
{
	DatabaseInstance databaseInstance;

	public DatabaseInstance GetInstance()
	{
		return databaseInstance;
	}

	/// <summary>
	/// PlanHistoryRootNode must be set before this call because the list view is read from it. No
	/// placeholder child is added, so the node shows no expand sign.
	/// </summary>
	public void SetInstance(DatabaseInstance databaseInstance)
	{
		this.databaseInstance = databaseInstance;
		listView = PlanHistoryRootNode.databaseBackupFiles;

		Text = databaseInstance.Name;
		ImageIndex = 12;
		SelectedImageIndex = 12;

		PlanConnection = databaseInstance.Context.Connection;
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

	public override BaseRestorePlan CreateRestorePlan()
	{
		RestoreDatabasePlan plan = new RestoreDatabasePlan();
		plan.ConnectionID = GetConnection().ID;

		((IMssqlDatabaseSelection)plan).Databases.Add(new RestoreDatabase(){
		               		DatabaseName = databaseInstance.Name,
		               		InstanceName = databaseInstance.Instance.Name
		               });
		plan.RestorePlanType = GetRestorePlanType();
		plan.RestoreType = RestoreType.ToPath;

		return plan;

	}

	public override RestorePlanType GetRestorePlanType()
	{
		return RestorePlanType.MSSQLPart;
	}

	public override void LoadChildren(object s, TreeViewEventArgs ev)
	{
		// Once FetchNodes has run, its rows are reused without another fetch.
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
			databaseInstance.ReloadProperties();
		}

		// Rows from every DatabaseInstanceInfo are flattened into one list in enumeration order,
		// with no sorting here.
		cachedElements = new List<VirtualListItem>();

		DatabaseBackupItem node;
		foreach (DatabaseInstanceInfo instanceInfo in databaseInstance.BackupInfos)
		{
			foreach (DatabaseBackupInfo backupInfo in instanceInfo.Backups)
			{
				node = new DatabaseBackupItem(this, backupInfo);
				cachedElements.Add(node);
			}
		}
		return new TreeNode[0];
	}
}
