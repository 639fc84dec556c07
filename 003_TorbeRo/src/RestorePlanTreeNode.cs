/*
 * A tree node whose restore selection is kept in State, which is stored as the state image index:
 * 0 is unselected, 1 is fully selected and 2 is partly selected. Selections loaded from a plan
 * come in through FilterPlanItems and FilterPlanVersions, which claim matching entries from a list
 * that nodes share. A user toggle sends the new state down with SetStateRecursive and up with
 * UpdateParentState or MarkAncestorsPartial. The GetSelected methods then walk the tree and
 * rebuild lists. Children whose NodeInfo is null are skipped as unselectable, and parents and
 * children are cast to RestorePlanTreeNode.
 */
using System;
using System.Collections.Generic;
using TorbeRo.Backup.Console.Controls.FilesForRestore;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.Plan.VM;
using System.Windows.Forms;
using BrowserContext = DatabaseBase;
using BackupEntity = BackupItem;

public class RestorePlanTreeNode : TreeNode
{
    /// <summary>
    /// Changes only when OnBeforeExpand or OnAfterCollapse is called; ExpandSelectedBranches reads
    /// it to reopen branches.
    /// </summary>
    protected bool expanded;
    /// <summary>
    /// Must be set before UpdateParentState runs, because that method reads the restore type from
    /// it.
    /// </summary>
    protected RestoreTreeView restoreTreeView;
    protected BrowserContext restoreContext;
    public event EventHandler StateChanged;
    private BackupEntity nodeInfo;

    public virtual BackupEntity NodeInfo
    {
        get { return nodeInfo; }
        set { nodeInfo = value; }
    }

    public virtual RestoreTreeView RestoreTreeView
    {
        set { restoreTreeView = value; }
    }

    /// <summary>
    /// Every set raises StateChanged, even when the value stays the same.
    /// </summary>
    public int State
    {
        get { return StateImageIndex; }
        set
        {
            StateImageIndex = value;
            RaiseStateChanged();
        }
    }

    public new bool IsExpanded
    {
        get { return expanded; }
    }

    public virtual bool HasCheckedState
    {
        get { return State > 0; }
    }

    public BrowserContext RestoreContext
    {
        get { return restoreContext; }
    }

    /// <summary>
    /// Holds the paths below this node that were picked while the node is only partly selected; it
    /// is emptied once the node itself becomes fully selected.
    /// </summary>
    protected PlanItems planItems = new PlanItems();
    protected PlanVersions planVersions = new PlanVersions();
    protected List<RestoreDatabase> restoreDatabases = new List<RestoreDatabase>();
    protected List<RestoredVirtualMachine> restoredVirtualMachines = new List<RestoredVirtualMachine>();

    public RestorePlanTreeNode()
        : base()
    { }

    public RestorePlanTreeNode(string text, int imageIndex, int selectedImageIndex)
        : base(text, imageIndex, selectedImageIndex)
    {
    }

    /// <summary>
    /// Items whose path starts with this node's path are applied here and taken out of the caller's
    /// list, so each item is claimed by one node only. A match must end at a path separator, so a
    /// path like C:\Data does not match C:\Database.
    /// </summary>
    public void FilterPlanItems(ref PlanItems _selectedItems)
    {
        // Matches are removed in a second pass so the caller's list is not changed while it is
        // being enumerated.
        var filtered = new PlanItems();
        
        foreach (var item in _selectedItems)
        {
            if (IsSameOrBelowPath(item.Path, NodeInfo.GetPath()))
            {
                ApplyPlanItem(item);
                filtered.Add(item);
            }
        }

        foreach (var item in filtered)
        {
            _selectedItems.Remove(item);
        }
    }

    protected void ApplyPlanItem(PlanItem _item)
    {
        // Once the node is fully selected, later items under it add nothing here, though the
        // caller still removes them from its list.
        if (State == 1)
            return;

        // Example: for node C:\Data, the item C:\Data gives state 1 and drops the stored items,
        // while the item C:\Data\a.txt gives state 2 and is stored.
        if (NodeInfo.GetPath().Equals(_item.Path, StringComparison.InvariantCultureIgnoreCase))
        {
            State = 1;
            planItems.Clear();
            return;
        }
        
        State = 2;
        planItems.Add(_item);
    }

    public virtual void FilterPlanVersions(ref PlanVersions _selectedVersions)
    {
        var filtered = new PlanVersions();

        foreach (var item in _selectedVersions)
        {
            if (IsSameOrBelowPath(item.Path, NodeInfo.GetPath()))
            {
                ApplyVersionInfo(item);
                filtered.Add(item);
            }
        }

        foreach (var item in filtered)
        {
            _selectedVersions.Remove(item);
        }
    }

    protected void ApplyVersionInfo(VersionInfo item)
    {
        // Every matching version is stored, and unlike ApplyPlanItem, a below-path version that
        // comes after an exact match sets state 2 again.
        planVersions.Add(item);
        if (NodeInfo.GetPath().Equals(item.Path, StringComparison.InvariantCultureIgnoreCase))
        {
            State = 1;
            return;
        }
        State = 2;
    }

    public virtual void FillRestoreDatabases(ref List<RestoreDatabase> _selectedDatabases)
    {
    }

    public virtual void FillRestoredVirtualMachines(ref List<RestoredVirtualMachine> _selectedVMs)
    {
    }

    public virtual void OnBeforeExpand(Object sender, TreeViewEventArgs e)
    {
        expanded = true;
    }

    public void OnAfterCollapse(Object sender, TreeViewEventArgs e)
    {
        expanded = false;
    }

    public virtual void OnNodeSelected(Object sender, TreeViewEventArgs e)
    {
    }

    public void ExpandSelectedBranches()
    {
        // Recursion stops at a node that is not marked expanded, so its descendants stay closed.
        if (!expanded)
            return;

        Expand();

        foreach (RestorePlanTreeNode node in Nodes)
        {
            node.ExpandSelectedBranches();
        }
    }

    public virtual void ClearPlanSelection()
    {
        planItems.Clear();
        planVersions.Clear();
    }

    public virtual void ToggleSelection()
    {
        if (NodeInfo == null)
            return;

        ClearPlanSelection();
        // States 0 and 2 both become 1; only state 1 becomes 0.
        SetStateRecursive(State == 1 ? 0 : 1);

        if (Parent != null)
            ((RestorePlanTreeNode)Parent).UpdateParentState();
    }

    public virtual void SetStateRecursive(int state)
    {
        State = state;

        foreach (RestorePlanTreeNode node in Nodes)
        {
            if (node.NodeInfo != null)
                node.SetStateRecursive(State);
        }
    }

    public virtual void UpdateParentState()
    {
        // Both flags start true, so a node with no selectable children counts as completely
        // selected.
        bool isCompleteSubtreeSelected = true;
        bool isWholeSubtreeUnselected = true;

        foreach (RestorePlanTreeNode node in Nodes)
        {
            if (node.NodeInfo != null) //if node can be selected
            {
                if (node.State == 0) //node is unselected
                    isCompleteSubtreeSelected = false;
                else if (node.State == 1) //node is selected
                    isWholeSubtreeUnselected = false;
                else if (node.State == 2) //node is mixed
                {
                    isCompleteSubtreeSelected &= false;
                    isWholeSubtreeUnselected &= false;
                    // A mixed child already forces state 2, so the remaining children need not be
                    // checked.
                    break;
                }
            }
        }

        // In a Manual restore a fully selected subtree still reports 2. Examples: children in
        // states 1 and 1 give 1, or 2 in Manual; children in 1 and 0 give 2; children in 0 and 0
        // give 0.
        int selectionMode = restoreTreeView.GetRestoreType() != RestoreType.Manual ? 1 : 2;

        State = isCompleteSubtreeSelected ? selectionMode : isWholeSubtreeUnselected ? 0 : 2;

        if (State == 2)
        {
            // A partial node makes every ancestor partial, so the ancestors are set directly
            // without re-examining their other children.
            if (Parent != null)
                ((RestorePlanTreeNode)Parent).MarkAncestorsPartial();
        }
        else
        {
            if (Parent != null)
                ((RestorePlanTreeNode)Parent).UpdateParentState();
        }
    }

    public virtual void MarkAncestorsPartial()
    {
        State = 2;
        if (Parent != null)
            ((RestorePlanTreeNode)Parent).MarkAncestorsPartial();
    }

    public virtual PlanItems GetSelectedPlanItems()
    {
        var returnItems = new PlanItems();
        if (NodeInfo == null)
            return returnItems;
        if (State == 0)
            return returnItems;
        if (State == 1)//if already in Item
        {
            // A fully selected node is reported as a single item for its own path instead of its
            // children's items.
            returnItems.Add(new PlanItem(NodeInfo.GetPath()));
            return returnItems;
        }
        // When the first child has no NodeInfo, the children are not walked. The items stored by
        // ApplyPlanItem are returned instead, as this node's own list object rather than a copy.
        if (Nodes.Count > 0 && ((RestorePlanTreeNode)Nodes[0]).NodeInfo == null)
            return planItems;
        foreach (RestorePlanTreeNode node in Nodes)
        {
            returnItems.AddRange(node.GetSelectedPlanItems());
        }
        return returnItems;
    }

    public virtual PlanVersions GetSelectedPlanVersions()
    {
        var returnItems = new PlanVersions();
        if (NodeInfo == null)
            return returnItems;
        if (State == 0)
            return returnItems;
        // This check comes before the State 1 test. A fully selected node with an unselectable
        // first child therefore returns its stored versions, while one with selectable children
        // returns none.
        if (Nodes.Count > 0 && ((RestorePlanTreeNode)Nodes[0]).NodeInfo == null)
            return planVersions;
        if (State == 1)//if already in Item
        {
            return returnItems;
        }

        foreach (RestorePlanTreeNode node in Nodes)
        {
            returnItems.AddRange(node.GetSelectedPlanVersions());
        }
        return returnItems;
    }

    public virtual List<RestoreDatabase> GetSelectedRestoreDatabases()
    {
        // The base node only gathers from its children, so the result stays empty unless an
        // override in a descendant adds entries.
        var returnItems = new List<RestoreDatabase>();

        foreach (RestorePlanTreeNode node in Nodes)
        {
            returnItems.AddRange(node.GetSelectedRestoreDatabases());
        }
        return returnItems;
    }

    public virtual List<RestoredVirtualMachine> GetSelectedRestoredVirtualMachines()
    {
        var returnItems = new List<RestoredVirtualMachine>();

        foreach (RestorePlanTreeNode node in Nodes)
        {
            returnItems.AddRange(node.GetSelectedRestoredVirtualMachines());
        }
        return returnItems;
    }

    /// <summary>
    /// Case is ignored. Examples: C:\Data\x is below C:\Data because the next character is a
    /// backslash, while C:\Database is not because the next character is 'b'. A node path that ends
    /// in a separator, or is empty, matches every path that starts with it.
    /// </summary>
    private static bool IsSameOrBelowPath(string path, string nodePath)
    {
        if (!path.StartsWith(nodePath, StringComparison.InvariantCultureIgnoreCase))
            return false;
        if (path.Length == nodePath.Length || nodePath.Length == 0)
            return true;
        if (nodePath.EndsWith("\\") || nodePath.EndsWith("/"))
            return true;
        char next = path[nodePath.Length];
        return next == '\\' || next == '/';
    }

    private void RaiseStateChanged()
    {
        // The delegate is copied to a local so the null check and the call use the same delegate.
        var handler = StateChanged;
        if (handler != null)
            handler(this, EventArgs.Empty);
    }

    // The restore nodes' names for State and NodeInfo.
    public int GetState() { return State; }
    public void SetState(int value) { State = value; }
    public virtual BackupEntity GetNodeInfo() { return NodeInfo; }
    // The names RestoreTreeView calls.
    public void SetRestoreTreeView(RestoreTreeView view) => RestoreTreeView = view;
    public void AddStateChanged(EventHandler handler) => StateChanged += handler;
    public DatabaseBase GetRestoreContext() => RestoreContext;
}
