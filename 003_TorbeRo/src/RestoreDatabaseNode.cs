using System;
using System.Collections.Generic;
using System.ComponentModel;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine.Plan;

/// <summary>
/// Root node of the restore selection tree for SQL Server backups: one child per database of each
/// instance in the account's local history. It takes the whole stored selection and hands each
/// database to the child it names.
/// </summary>
internal class RestoreDatabaseNode : PlanTreeNode
{
    public void Bind(CloudHistoryDatabase source)
    {
        restoreContext = source;
        Text = Resources.strMSSQLServerInstances;
        ImageIndex = 25;
        SelectedImageIndex = 25;
        Nodes.Add(PlanTreeNode.CreateEmptyNode());
    }

    /// <summary>Reads every database of every instance (each is a DatabaseNode of the history).</summary>
    protected override void OnDoWork(DoWorkEventArgs e)
    {
        BackupTree tree = BackupTree.Create(restoreContext.GetConnection(), true);
        List<DatabaseNode> databases = new List<DatabaseNode>();
        foreach (var server in tree.GetConnection())
        {
            foreach (DatabaseNode database in server.Label)
            {
                databases.Add(database);
            }
        }
        e.Result = databases;
    }

    protected override void LoadInstances(RunWorkerCompletedEventArgs e)
    {
        foreach (DatabaseNode database in (List<DatabaseNode>)e.Result)
        {
            PlanTreeNode node = new PlanTreeNode(GetInstanceName(database) + "\\" + ((BackupItem)database).Label, 25, 25);
            node.RestoreTreeView = restoreTreeView;
            node.SetItem(database);
            node.State = 0;
            RestoreDatabase selected = restoreDatabases.Find(d => IsSame(d, database));
            if (selected != null)
            {
                node.State = 1;
                restoreDatabases.Remove(selected);
            }
            Nodes.Add(node);
        }
    }

    /// <summary>The whole list is copied and the caller's list is cleared, so this node owns every database.</summary>
    public override void FillRestoreDatabases(ref List<RestoreDatabase> databases)
    {
        restoreDatabases = new List<RestoreDatabase>(databases);
        databases.Clear();
    }

    /// <summary>The ticked databases, plus those of the stored selection no child has claimed yet.</summary>
    public override List<RestoreDatabase> GetSelectedRestoreDatabases()
    {
        List<RestoreDatabase> result = new List<RestoreDatabase>(restoreDatabases);
        foreach (RestorePlanTreeNode node in Nodes)
        {
            DatabaseNode database = node.NodeInfo as DatabaseNode;
            if (database != null && node.State == 1)
            {
                result.Add(new RestoreDatabase { InstanceName = GetInstanceName(database), DatabaseName = ((BackupItem)database).Label });
            }
        }
        return result;
    }

    public override bool HasCheckedState
    {
        get
        {
            if (restoreDatabases != null && restoreDatabases.Count > 0)
            {
                return true;
            }
            foreach (RestorePlanTreeNode node in Nodes)
            {
                if (node.HasCheckedState)
                {
                    return true;
                }
            }
            return false;
        }
    }

    private static string GetInstanceName(DatabaseNode database)
    {
        return ((BackupItem)database.Id).Label;
    }

    private static bool IsSame(RestoreDatabase selected, DatabaseNode database)
    {
        return string.Equals(selected.InstanceName, GetInstanceName(database), StringComparison.OrdinalIgnoreCase)
            && string.Equals(selected.DatabaseName, ((BackupItem)database).Label, StringComparison.Ordinal);
    }
}
