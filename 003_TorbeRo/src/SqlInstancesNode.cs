/*
 * Tree node that lists the SQL Server instances of a backup plan, and the first step in handing
 * out restored machines. FilterVms takes over the caller's whole list. LoadInstances then creates
 * a ServerNode per instance, and each one takes the machines on its host. The claims narrow from
 * this node to servers to restore points.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine.Plan.VM;
using SqlInstanceLoader = BackupRoot2;
using BackupPlan = CloudHistoryDatabase;
using SqlInstance = BackupFolder3;

internal class SqlInstancesNode : PlanTreeNode
{
    private SqlInstanceLoader m_loader;

    public void Bind(BackupPlan plan)
    {
        restoreContext = plan;
        Text = Resources.strMSSQLServerInstances;
        ImageIndex = 26;
        SelectedImageIndex = 26;
        Nodes.Add(PlanTreeNode.CreateEmptyNode());
        // The loader is created from the plan's connection at bind time and LoadInstances depends
        // on it, so Bind must come first.
        m_loader = BackupRoot2.Create(restoreContext.GetConnection(), true);
    }

    protected override void OnDoWork(DoWorkEventArgs e)
    {
    }

    protected override void LoadInstances(RunWorkerCompletedEventArgs e)
    {
        List<SqlInstance> instances = m_loader.GetInstances().ToList();
        foreach (SqlInstance instance in instances)
        {
            ServerNode node = new ServerNode();
            node.Bind(instance);
            node.FilterVms(ref restoredVirtualMachines);
            node.Expand();
            Nodes.Add(node);
        }
    }

    public override void FilterVms(ref List<RestoredVirtualMachine> vms)
    {
        restoredVirtualMachines = new List<RestoredVirtualMachine>(vms);
        // The caller's list is emptied, so every machine now belongs to this node.
        vms.Clear();
    }

    public override bool HasVms
    {
        get
        {
            if (restoredVirtualMachines != null && restoredVirtualMachines.Count > 0)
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
}
