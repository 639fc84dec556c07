using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine.Plan.VM;

/// <summary>
/// Root node for SQL Server instances of a plan; it takes every VM and hands them down to the
/// server nodes.
/// </summary>
internal class SqlInstancesNode : PlanTreeNode
{
    private BackupRoot2 m_loader;

    public void Bind(CloudHistoryDatabase plan)
    {
        restoreContext = plan;
        Text = Resources.strMSSQLServerInstances;
        ImageIndex = 26;
        SelectedImageIndex = 26;
        Nodes.Add(PlanTreeNode.CreateEmptyNode());
        // The loader is created at bind time from the plan's connection, before any expansion; it
        // reads the account's local history.
        m_loader = BackupRoot2.Create(restoreContext.GetConnection(), true);
    }

    protected override void OnDoWork(DoWorkEventArgs e)
    {
    }

    protected override void LoadInstances(RunWorkerCompletedEventArgs e)
    {
        // Each server takes its VMs from this node's list in the order the loader returns the
        // instances, so a VM is claimed by the first instance whose name matches.
        List<BackupFolder3> instances = m_loader.Folders.ToList();
        foreach (BackupFolder3 instance in instances)
        {
            ServerNode node = new ServerNode();
            node.Bind(instance);
            node.FillRestoredVirtualMachines(ref restoredVirtualMachines);
            node.Expand();
            Nodes.Add(node);
        }
    }

    /// <summary>
    /// The whole list is copied and the caller's list is cleared, so this node owns every VM.
    /// </summary>
    public override void FillRestoredVirtualMachines(ref List<RestoredVirtualMachine> vms)
    {
        restoredVirtualMachines = new List<RestoredVirtualMachine>(vms);
        vms.Clear();
    }

    public override bool HasCheckedState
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
