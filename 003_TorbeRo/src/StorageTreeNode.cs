/*
 * Builds a lazily loaded, tri-state check tree over cloud folders and files for picking backup
 * items. Each node keeps its state in StateImageIndex: 0 unchecked, 1 checked, 2 partial while
 * itself unchecked, 3 partial while itself checked. Until its children load, a node holds the
 * selected and excluded plan paths that lie below it. Expanding a node replaces its loading
 * placeholder with children fetched on a BackgroundWorker, and each new child claims its share of
 * those paths. ToggleState pushes a state down through SetState and up through UpdateParentState,
 * and CollectItems walks the tree back into selected and excluded path lists.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Dialogs;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Console.Wizard.CloudBackup;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Client.IO;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using TorbeRo.Client;
using Bucket = TorbeRo.Client.CloudFolder;
using StorageFile = TorbeRo.Client.CloudFile2;
using StorageObject = TorbeRo.Client.CloudFile;

class StorageTreeNode : TreeNode
{
    /// <summary>
    /// Paths below this node that arrived before its children exist; AddFolder and AddFile hand
    /// them on to each new child, and CollectItems reports them unchanged while the node is still
    /// unloaded.
    /// </summary>
    protected PlanItems SelectedItems = new PlanItems();
    /// <summary>
    /// Same role as SelectedItems, for excluded paths.
    /// </summary>
    protected PlanItems ExcludedItems = new PlanItems();
    protected object DataItem;
    /// <summary>
    /// Set while a child load runs, so that a second expand does not start another worker;
    /// OnChildrenLoaded clears it.
    /// </summary>
    private bool isFilling;

    public virtual object GetDataItem()
    {
        return DataItem;
    }

    /// <summary>
    /// The value must be a Bucket; the placeholder child gives the node an expand marker so that
    /// AfterExpand can trigger loading.
    /// </summary>
    public virtual void SetDataItem(object value)
    {
        DataItem = value;

        Bucket item = (Bucket)DataItem;

        Text = item.Name;
        Tag = item;

        int indx = GetImageIndex(item);
        ImageIndex = indx;
        SelectedImageIndex = indx;
        StateImageIndex = (int)CheckState.Unchecked;

        Nodes.Add(CreateLoadingNode());
    }

    protected virtual string GetPath()
    {
        return ((StorageObject)GetDataItem()).Fullname;
    }

    /// <summary>
    /// Indexes point past the CountOfTreeImages images that CloudBackupSource puts first in the
    /// tree's image list, into the images appended after them. For example, with 10 leading images
    /// a Bucket or MappedBucket gets 11, and a type not listed gets just the offset, 10.
    /// </summary>
    protected static int GetImageIndex(StorageObject objectInfo)
    {
        int index = 0;
        switch (objectInfo.ObjectType)
        {
            case ObjectType.BucketDoesNotExists:
                index = 3;
                break;
            case ObjectType.BucketNotExistsInNtfs:
                index = 4;
                break;
            case ObjectType.Bucket:
            case ObjectType.MappedBucket:
                index = 1;
                break;
            case ObjectType.Blob:
                index = ((Bucket)objectInfo).IsModified ? 7 : 6;
                break;
        }
        return index + CloudBackupSource.CountOfTreeImages;
    }

    /// <summary>
    /// The placeholder has neither a data item nor a Tag, and FillNode, CollectItems, SetState,
    /// UpdateParentState and the click handler use that to tell it apart from real nodes. Its image
    /// index 3 has no offset, so it falls among the leading images.
    /// </summary>
    public static StorageTreeNode CreateLoadingNode()
    {
        return new StorageTreeNode
        {
            Text = Resources.strRetrievingData,
            ImageIndex = 3,
            SelectedImageIndex = 3
        };
    }

    /// <summary>
    /// Ordinal, case-sensitive test that fullPath is parentPath itself or lies below it: after the
    /// prefix there must be nothing, or a backslash or slash. With parent "a\\b", the path
    /// "a\\b\\c" matches and "a\\bc" does not.
    /// </summary>
    private bool HasPathParent(string parentPath, string fullPath)
    {
        if (!fullPath.StartsWith(parentPath, StringComparison.Ordinal))
            return false;

        string tail = fullPath.Substring(parentPath.Length);

        if (string.IsNullOrEmpty(tail))
            return true;

        if (tail[0] == '\\' || tail[0] == '/')
            return true;

        return false;
    }

    /// <summary>
    /// Moves each selected path at or under this node out of the caller's list and into this node's
    /// state through TrackSelectedItem, so that sibling nodes processed later cannot claim it too.
    /// </summary>
    public void ExtractItemsWithin(ref PlanItems currentSelected)
    {
        PlanItems itemsToRemove = new PlanItems();
        foreach (PlanItem selected in currentSelected)
        {
            if (HasPathParent(GetPath(), selected.Path))
            {
                TrackSelectedItem(selected);
                itemsToRemove.Add(selected);
            }
        }

        // Removal waits until the scan ends, so the list is not changed while it is being
        // enumerated.
        foreach (PlanItem item in itemsToRemove)
            currentSelected.Remove(item);
    }

    /// <summary>
    /// Matches on a case-insensitive prefix that ends at a separator, unlike ExtractItemsWithin, so
    /// "a\\bc" is not taken as under "a\\b".
    /// </summary>
    public void ExtractItemsByPrefix(ref PlanItems currentExcluded)
    {
        PlanItems itemsToRemove = new PlanItems();
        string path = GetPath();
        foreach (PlanItem excluded in currentExcluded)
        {
            // Besides ignoring case, a path ending in a separator accepts any longer path. The
            // index read at path.Length happens only after the equal-length case has
            // short-circuited, so it stays in range.
            if (excluded.Path.StartsWith(path, StringComparison.InvariantCultureIgnoreCase)
                && (excluded.Path.Length == path.Length || path.EndsWith("\\") || path.EndsWith("/")
                    || excluded.Path[path.Length] == '\\' || excluded.Path[path.Length] == '/'))
            {
                TrackExcludedItem(excluded);
                itemsToRemove.Add(excluded);
            }
        }

        foreach (PlanItem item in itemsToRemove)
            currentExcluded.Remove(item);
    }


    /// <summary>
    /// An unchecked node ignores exclusions. An exclusion equal to this node's path unchecks the
    /// node and drops any narrower exclusions it held. A deeper exclusion sets state 3 and is kept
    /// for the children: for node "a" and exclusion "a\\x", the state becomes 3 and "a\\x" is
    /// stored.
    /// </summary>
    protected void TrackExcludedItem(PlanItem parent)
    {
        if (StateImageIndex == 0)
            return;

        if (GetPath().Equals(parent.Path, StringComparison.Ordinal))
        {
            StateImageIndex = 0;
            ExcludedItems.Clear();
        }
        else
        {
            StateImageIndex = 3;
            ExcludedItems.Add(parent);
        }
    }

    /// <summary>
    /// Mirrors TrackExcludedItem. A checked node ignores selections, an exact match checks the node
    /// and drops narrower selections, and a deeper selection sets state 2 and is kept for the
    /// children.
    /// </summary>
    protected void TrackSelectedItem(PlanItem parent)
    {
        if (StateImageIndex == 1)
            return;

        if (((StorageObject)GetDataItem()).Fullname.Equals(parent.Path, StringComparison.Ordinal))
        {
            StateImageIndex = 1;
            SelectedItems.Clear();
        }
        else
        {
            StateImageIndex = 2;
            SelectedItems.Add(parent);
        }
    }

    /// <summary>
    /// Returns the selected paths and appends excluded ones to currentExcluded. addSelected and
    /// addExcluded say whether this node's own path may be reported. A checked node is reported
    /// only as selected and an unchecked one only as excluded. Children of a state-2 node report
    /// what they select, and children of a state-3 node report what they exclude.
    /// </summary>
    public PlanItems CollectItems(ref PlanItems currentExcluded, bool addSelected, bool addExcluded)
    {
        PlanItems currentSelected = new PlanItems();

        // The loading placeholder contributes nothing.
        if (GetDataItem() == null)
        {
            return currentSelected;
        }

        if (StateImageIndex == (int)CheckState.Unchecked)
        {
            if (addExcluded)
                currentExcluded.Add(GetPath());

            return currentSelected;
        }

        if (StateImageIndex == (int)CheckState.Checked)
        {
            if (addSelected)
                currentSelected.Add(GetPath());

            return currentSelected;
        }

        if (StateImageIndex == 2)
        {
            if (addExcluded)
                currentExcluded.Add(GetPath());

            // An unloaded node, whose first child is the placeholder, has no children to ask, so
            // the paths it was given are passed back as they are.
            if (Nodes.Count > 0 && ((StorageTreeNode)Nodes[0]).GetDataItem() == null)
            {
                foreach (PlanItem item in SelectedItems)
                {
                    currentSelected.Add(item);
                }
                foreach (PlanItem item in ExcludedItems)
                {
                    currentExcluded.Add(item);
                }
            }
            else
            {
                foreach (StorageTreeNode node in Nodes)
                {
                    currentSelected.AddRange(node.CollectItems(ref currentExcluded, true, false));
                }
            }

            return currentSelected;
        }

        //state partly checked
        if (StateImageIndex == 3)
        {
            if (Nodes.Count > 0 && ((StorageTreeNode)Nodes[0]).GetDataItem() == null)
            {
                foreach (PlanItem item in SelectedItems)
                {
                    currentSelected.Add(item);
                }
                foreach (PlanItem item in ExcludedItems)
                {
                    currentExcluded.Add(item);
                }
            }
            else
            {
                if (addSelected)
                    currentSelected.Add(GetPath());

                foreach (StorageTreeNode node in Nodes)
                {
                    currentSelected.AddRange(node.CollectItems(ref currentExcluded, false, true));
                }
            }
        }

        return currentSelected;
    }

    public virtual void ClearSelectedItems()
    {
        SelectedItems.Clear();
    }

    /// <summary>
    /// A checked node becomes unchecked and any other state becomes checked. Remembered paths are
    /// dropped because the explicit choice now covers the whole subtree, and the parent then
    /// recomputes its state from this node.
    /// </summary>
    public virtual void ToggleState()
    {
        if (GetDataItem() == null)
            return;

        ClearSelectedItems();
        ExcludedItems.Clear();

        SetState(StateImageIndex == 1 ? 0 : 1);

        if (Parent != null)
        {
            ((StorageTreeNode)Parent).UpdateParentState(StateImageIndex);
        }
    }

    /// <summary>
    /// Checked tells whether the node itself is included, which is true in states 1 and 3; the
    /// state is copied to every loaded child, skipping the placeholder.
    /// </summary>
    public virtual void SetState(int state)
    {
        StateImageIndex = state;
        Checked = state == 1 || state == 3;

        foreach (StorageTreeNode node in Nodes)
        {
            if(node.GetDataItem() != null)
                node.SetState(StateImageIndex);
        }
    }

    /// <summary>
    /// Recomputes this node from a child's state and recurses to the root. A partial child, or any
    /// loaded child whose state differs from parentState, makes this node partial: 3 if Checked,
    /// else 2. If all loaded children are checked, the node becomes 1 if Checked, else 2. If all
    /// are unchecked, it becomes 3 if Checked, else 0. So unchecking the only child of a checked
    /// node leaves the node at 3.
    /// </summary>
    public virtual void UpdateParentState(int parentState)
    {
        //force parent partly selected
        if (parentState == 2 || parentState == 3)
        {
            StateImageIndex = Checked ? 3 : 2;
            if (Parent != null)
            {
                ((StorageTreeNode)Parent).UpdateParentState(StateImageIndex);
            }
            return;
        }

        foreach (StorageTreeNode node in Nodes)
        {
            if (node.GetDataItem() != null && node.StateImageIndex != parentState)
            {
                StateImageIndex = Checked ? 3 : 2;
                if (Parent != null)
                {
                    ((StorageTreeNode)Parent).UpdateParentState(StateImageIndex);
                }

                return;
            }
        }

        if (parentState == (int)CheckState.Checked)
            StateImageIndex = Checked ? (int)CheckState.Checked : 2;

        if (parentState == (int)CheckState.Unchecked)
            StateImageIndex = Checked ? 3 : 0;

        if (Parent != null)
        {
            ((StorageTreeNode)Parent).UpdateParentState(StateImageIndex);
        }
    }

    /// <summary>
    /// Sets state 2 on this node and on every ancestor, leaving Checked and the children untouched.
    /// </summary>
    public virtual void MarkPartiallySelected()
    {
        StateImageIndex = 2;
        if (Parent != null)
        {
            ((StorageTreeNode) Parent).MarkPartiallySelected();
        }
    }

    public virtual void HandleAfterExpand(object sender, TreeViewEventArgs e)
    {
        FillNode();
    }

    /// <summary>
    /// Loads only when the single child is the Tag-less placeholder, so a node that has been filled
    /// is not fetched again on later expands.
    /// </summary>
    private void FillNode()
    {
        if (isFilling)
            return;

        if (Nodes.Count == 1 && Nodes[0].Tag == null)
            RefreshNode();
    }
    
    private void RefreshNode()
    {
        BackgroundWorker refreshNodeWorker = new BackgroundWorker();

        isFilling = true;

        refreshNodeWorker.DoWork += refreshNodeWorker_DoWork;
        refreshNodeWorker.RunWorkerCompleted += OnChildrenLoaded;

        refreshNodeWorker.RunWorkerAsync();
    }

    /// <summary>
    /// Runs on a worker thread. Any exception is stored as the result instead of being thrown, so
    /// OnChildrenLoaded can detect failure with an is-Exception test; on success, folders and then
    /// files come back as a two-element array.
    /// </summary>
    void refreshNodeWorker_DoWork(object sender, DoWorkEventArgs e)
    {
        try
        {
            StartupInitializer.Initialize();

            Bucket[] elements = ((Bucket)GetDataItem()).GetItems();
            StorageFile[] files = ((Bucket)GetDataItem()).GetFiles();
            e.Result = new object[] {elements, files};
        }
        catch (Exception ex)
        {
            e.Result = ex;
        }
    }

    /// <summary>
    /// Does nothing if the node is no longer in a tree. The placeholder is cleared on both
    /// outcomes, so after a failed load the node has no children, and FillNode's single-placeholder
    /// check no longer starts a load.
    /// </summary>
    protected virtual void OnChildrenLoaded(object sender, RunWorkerCompletedEventArgs e)
    {
        if (TreeView == null)
            return;

        // BeginUpdate and EndUpdate keep the tree from repainting once for each added node.
        TreeView.BeginUpdate();

        Nodes.Clear();

        if (!(e.Result is Exception))
        {
            var result = (object[])e.Result;

            var itemsList = (Bucket[])result[0];
            var filesList = (StorageFile[])result[1];

            if (itemsList != null)
            {
                AddFolders(itemsList);
            }

            if (filesList != null)
            {
                AddFiles(filesList);
            }
        }
        else
        {
            Log.ErrorWithException("Cannot fill tree node", e.Result as Exception);
        }

        TreeView.EndUpdate();
        isFilling = false;
    }

    protected virtual void AddFiles(StorageFile[] filesList)
    {
        foreach (var file in filesList)
        {
            AddFile(file);
        }
    }

    /// <summary>
    /// The order matters. The child first inherits checked when this node includes itself (state 1
    /// or 3), then claims its selected paths, then its excluded ones, so an exclusion can override
    /// the inherited check. Under a state-3 node that holds the exclusion "a\\f", the new "a\\f"
    /// node is set to 1 and then to 0.
    /// </summary>
    protected virtual void AddFile(StorageFile file)
    {
        FileTreeNode node = new FileTreeNode();
        node.SetDataItem(file);
        node.SetState(StateImageIndex == 1 || StateImageIndex == 3 ? 1 : 0);
        node.ExtractItemsWithin(ref SelectedItems);
        node.ExtractItemsByPrefix(ref ExcludedItems);

        Nodes.Add(node);
    }

    protected virtual void AddFolders(Bucket[] itemsList)
    {
        foreach (Bucket blob in itemsList)
        {
            AddFolder(blob);
        }
    }

    /// <summary>
    /// Follows the same order as AddFile, but the child is a plain StorageTreeNode that adds its
    /// own placeholder, so it can be expanded and loaded in turn.
    /// </summary>
    protected virtual void AddFolder(Bucket item)
    {
        StorageTreeNode node = new StorageTreeNode();
        node.SetDataItem(item);
        node.SetState(StateImageIndex == 1 || StateImageIndex == 3 ? 1 : 0);
        node.ExtractItemsWithin(ref SelectedItems);
        node.ExtractItemsByPrefix(ref ExcludedItems);

        Nodes.Add(node);
    }
}
