/*
 * Tree node for one server instance; its children are the restore points of the machines it hosts.
 * The parent passes in the shared list of restored machines through FilterVms, which moves out
 * those whose host name matches the instance. LoadInstances then builds one RestoredVmNode per
 * restore point, lets each claim its own machine from this node's list, and adds them sorted by
 * name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using TorbeRo.Backup.Engine.Plan.VM;
using SqlInstance = BackupFolder3;
using RestorePoint = BackupFileNode;

internal class ServerNode : PlanTreeNode
{
    private SqlInstance m_instance;

    public void Bind(SqlInstance instance)
    {
        m_instance = instance;
        Text = m_instance.GetDisplayName();
        ImageIndex = 11;
        SelectedImageIndex = 11;
        // The placeholder child shows an expander until LoadInstances adds the real children.
        Nodes.Add(PlanTreeNode.CreateEmptyNode());
    }

    protected override void OnDoWork(DoWorkEventArgs e)
    {
    }

    protected override void LoadInstances(RunWorkerCompletedEventArgs e)
    {
        List<RestoredVmNode> nodes = new List<RestoredVmNode>();
        foreach (RestorePoint point in m_instance.GetRestorePoints())
        {
            RestoredVmNode node = new RestoredVmNode();
            node.SetItem(point);
            // State is reset to 0 before FilterVms, which sets 1 only when a machine name matches.
            node.SetStateRecursive(0);
            node.FilterVms(ref restoredVirtualMachines);
            nodes.Add(node);
        }
        nodes.Sort(CompareByName);
        Nodes.AddRange(nodes.ToArray());
    }

    public override void FilterVms(ref List<RestoredVirtualMachine> vms)
    {
        List<RestoredVirtualMachine> matched = new List<RestoredVirtualMachine>();
        restoredVirtualMachines = new List<RestoredVirtualMachine>();
        foreach (RestoredVirtualMachine vm in vms)
        {
            // Matches are collected first and removed from the caller's list in a second loop,
            // since removing inside this foreach would throw.
            if (vm != null && vm.HostName != null && vm.HostName.Equals(m_instance.GetName(), StringComparison.OrdinalIgnoreCase))
            {
                restoredVirtualMachines.Add(vm);
                matched.Add(vm);
            }
        }
        foreach (RestoredVirtualMachine vm in matched)
        {
            vms.Remove(vm);
        }
    }

    public override bool HasVms
    {
        get
        {
            // Machines that no restore point has claimed still count, as does any child with a
            // checked state.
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

    public override void OnLoad()
    {
    }

    public override void OnUnload()
    {
    }

    private static int CompareByName(RestoredVmNode first, RestoredVmNode second)
    {
        // Ordinal comparison is case-sensitive and compares character codes, so "VM10" sorts
        // before "VM2" and "Zeta" before "alpha".
        return string.CompareOrdinal(first.Item.GetName(), second.Item.GetName());
    }
}
