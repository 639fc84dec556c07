/*
 * Tree node for one restore point of a virtual machine. It picks its own machine out of a shared
 * list of restored machines and reports that machine back. FilterVms claims the first machine
 * whose name matches the restore point and sets state 1. GetRestoredVms then rebuilds that machine
 * from the item's path. For state 0 it returns nothing, and for other states it gathers the
 * selections of its child nodes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using TorbeRo.Backup.Engine.Plan.VM;
using BackupEntity = BackupItem;
using RestorePoint = BackupFileNode;

internal class RestoredVmNode : PlanTreeNode
{
    private RestorePoint m_item;
    private string m_newVmName;

    public override BackupEntity Item
    {
        get { return m_item; }
    }

    public override void SetItem(BackupEntity item)
    {
        m_item = (RestorePoint)item;
        Text = m_item.GetDisplayName();
        ImageIndex = 24;
        SelectedImageIndex = 24;
    }

    protected override void OnRunCompleted(RunWorkerCompletedEventArgs e)
    {
    }

    public override void FilterVms(ref List<RestoredVirtualMachine> vms)
    {
        foreach (RestoredVirtualMachine vm in vms)
        {
            // Names are compared case-insensitively. The match is removed from the caller's list
            // so sibling nodes can't claim it too, and the loop stops right away, because
            // continuing a foreach over a list it just changed would throw.
            if (vm != null && vm.VMName != null && vm.VMName.Equals(m_item.GetName(), StringComparison.OrdinalIgnoreCase))
            {
                m_newVmName = vm.NewVMName;
                SetState(1);
                vms.Remove(vm);
                break;
            }
        }
    }

    public override void OnLoad()
    {
    }

    public override void OnUnload()
    {
    }

    public override List<RestoredVirtualMachine> GetRestoredVms()
    {
        List<RestoredVirtualMachine> result = new List<RestoredVirtualMachine>();
        if (Item == null)
        {
            return result;
        }
        if (GetState() == 0)
        {
            return result;
        }
        if (GetState() == 1)
        {
            RestoredVirtualMachine vm = new RestoredVirtualMachine();
            // The path is split at the last separator, so the VM name follows it and the host name
            // precedes it. If no separator is found, the whole path is the VM name and the host is empty.
            string path = Item.GetPath().Trim('\\');
            int separatorIndex = path.LastIndexOf(Localization.ResourceKeys.VmNameSeparator(), StringComparison.OrdinalIgnoreCase);
            vm.VMName = path.Substring(separatorIndex + 1);
            vm.HostName = separatorIndex >= 0 ? path.Substring(0, separatorIndex) : string.Empty;
            vm.NewVMName = m_newVmName;
            result.Add(vm);
            return result;
        }
        // When the first child's node info is null, the node returns its own
        // restoredVirtualMachines list instead of asking the children.
        if (Nodes.Count > 0 && ((RestorePlanTreeNode)Nodes[0]).GetNodeInfo() == null)
        {
            return restoredVirtualMachines;
        }
        foreach (RestorePlanTreeNode node in Nodes)
        {
            result.AddRange(node.GetSelectedRestoredVirtualMachines());
        }
        return result;
    }
}
