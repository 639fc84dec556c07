using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine.Plan.VM;

/// <summary>
/// Node of the restore selection tree for one history item (Item, which is also the node's
/// NodeInfo). Until it is first expanded it holds one empty child; then its children are read on a
/// background worker (OnDoWork) and added on the UI thread (LoadInstances), after which
/// OnRunCompleted runs. By default the children are the folders and files of a history folder.
/// </summary>
public class PlanTreeNode : RestorePlanTreeNode
{
    private BackgroundWorker m_worker;
    private bool m_loaded;

    public PlanTreeNode()
    {
    }

    public PlanTreeNode(string text, int imageIndex, int selectedImageIndex)
        : base(text, imageIndex, selectedImageIndex)
    {
    }

    /// <summary>The child that stands in for the children until they are loaded; it has no NodeInfo.</summary>
    public static RestorePlanTreeNode CreateEmptyNode()
    {
        return new RestorePlanTreeNode(Resources.strRetrievingData, 3, 3);
    }

    public virtual BackupItem Item
    {
        get { return base.NodeInfo; }
    }

    public virtual void SetItem(BackupItem item)
    {
        base.NodeInfo = item;
    }

    /// <summary>The selection reads the node's item, so a node whose Item is overridden stays selectable.</summary>
    public override BackupItem NodeInfo
    {
        get { return Item; }
        set { SetItem(value); }
    }

    public override void OnBeforeExpand(object sender, TreeViewEventArgs e)
    {
        base.OnBeforeExpand(sender, e);
        if (m_loaded || m_worker != null)
        {
            return;
        }

        OnLoad();
        m_worker = new BackgroundWorker();
        m_worker.DoWork += (s, ea) => OnDoWork(ea);
        m_worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
        m_worker.RunWorkerAsync();
    }

    /// <summary>Runs before the children are loaded.</summary>
    public virtual void OnLoad()
    {
    }

    /// <summary>Runs once the children are loaded and the worker is released.</summary>
    public virtual void OnUnload()
    {
    }

    /// <summary>Runs on the worker: reads the children of a history folder into Result.</summary>
    protected virtual void OnDoWork(DoWorkEventArgs e)
    {
        FolderNode folder = Item as FolderNode;
        e.Result = folder == null ? new List<BackupItem>() : folder.GetAllChildren();
    }

    /// <summary>
    /// Runs on the UI thread: one node per child read by OnDoWork. A ticked node ticks its new
    /// children; a partly ticked one hands its stored selection down to them.
    /// </summary>
    protected virtual void LoadInstances(RunWorkerCompletedEventArgs e)
    {
        foreach (BackupItem child in (List<BackupItem>)e.Result)
        {
            PlanTreeNode node = new PlanTreeNode();
            node.RestoreTreeView = restoreTreeView;
            node.SetItem(child);
            node.Text = child.GetName();
            if (child is FolderNode)
            {
                node.Nodes.Add(CreateEmptyNode());
            }
            node.State = State == 1 ? 1 : 0;
            if (State == 2)
            {
                node.FilterPlanItems(ref planItems);
                node.FilterPlanVersions(ref planVersions);
            }
            Nodes.Add(node);
        }
    }

    /// <summary>Runs on the UI thread after the children are added.</summary>
    protected virtual void OnRunCompleted(RunWorkerCompletedEventArgs e)
    {
    }

    private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
        m_worker.Dispose();
        m_worker = null;
        m_loaded = true;

        TreeView tree = TreeView;
        if (tree != null)
        {
            tree.BeginUpdate();
        }
        Nodes.Clear();
        // A failed read is shown as one child carrying the message, as the tree does for a source.
        if (e.Error != null)
        {
            Log.ErrorWithException(e.Error.Message, e.Error);
            Nodes.Add(new RestorePlanTreeNode(e.Error.Message, 4, 4));
        }
        else
        {
            LoadInstances(e);
        }
        OnRunCompleted(e);
        if (tree != null)
        {
            tree.EndUpdate();
        }
        OnUnload();
    }

    // The restore nodes' names for the base class's machine selection: the tree calls the base
    // names, which lead to these.
    public override void FillRestoredVirtualMachines(ref List<RestoredVirtualMachine> vms) { FilterVms(ref vms); }
    public virtual void FilterVms(ref List<RestoredVirtualMachine> vms) { base.FillRestoredVirtualMachines(ref vms); }
    public override bool HasCheckedState { get { return HasVms; } }
    public virtual bool HasVms { get { return base.HasCheckedState; } }
    public override List<RestoredVirtualMachine> GetSelectedRestoredVirtualMachines() { return GetRestoredVms(); }
    public virtual List<RestoredVirtualMachine> GetRestoredVms() { return base.GetSelectedRestoredVirtualMachines(); }
}
