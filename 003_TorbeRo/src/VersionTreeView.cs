/*
 * Represents one backed-up file in the restore tree, with its versions as child nodes, so the user
 * can check the file or pick a single version. SetSource binds the file. Expanding or selecting
 * the node calls LoadVersions, which only acts when the restore type is SpecificVersions: it
 * rebuilds the children from cached versions, or fetches them on a BackgroundWorker. Check state
 * is 0 or 1, and SelectVersion keeps the file's state and one remembered version in step. The two
 * GetSelected methods turn that state into either the whole file's path or a single version's path
 * and date.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using TorbeRo.Backup.Engine.Plan;

public class VersionTreeView : RestorePlanTreeNode
{
    private BackupFile file;
    private VersionTreeNode selectedVersion;
    private readonly object syncRoot = new object();

    public VersionTreeView()
    {
    }

    /// <summary>
    /// Falls back to the first child when none is remembered and that child has node info. For
    /// example, with three loaded versions and none picked, the first one is used.
    /// </summary>
    private VersionTreeNode SelectedVersion
    {
        get
        {
            if (selectedVersion == null && Nodes.Count > 0 && ((RestorePlanTreeNode)Nodes[0]).GetNodeInfo() != null)
            {
                selectedVersion = (VersionTreeNode)Nodes[0];
            }
            return selectedVersion;
        }
        set { selectedVersion = value; }
    }

    public BackupFile GetSource()
    {
        return file;
    }

    public void SetSource(BackupFile source)
    {
        file = source;
        Text = file.GetName();
        ImageIndex = IconProvider.GetFileIconIndex(file.GetName());
        SelectedImageIndex = ImageIndex;
        restoreContext = source.GetContext();
    }

    public override BackupEntity GetNodeInfo()
    {
        return GetSource();
    }

    public override void OnBeforeExpand(object sender, TreeViewEventArgs e)
    {
        base.OnBeforeExpand(sender, e);
        LoadVersions();
    }

    public override void OnNodeSelected(object sender, TreeViewEventArgs e)
    {
        if (file == null)
            return;

        if (file.AreVersionsLoaded())
            return;

        LoadVersions();
    }

    public override void SetStateRecursive(int state)
    {
        SetState(state);
        if (SelectedVersion != null)
        {
            SelectedVersion.SetState(GetState());
        }
    }

    public void SelectVersion(VersionTreeNode node)
    {
        // If the clicked version is unchecked and the file is unchecked, both become checked and
        // the parent recomputes its state. If the file is already checked, the check moves from
        // the old version to the new one.
        if (node.GetState() == 0)
        {
            if (GetState() == 0)
            {
                SelectedVersion = node;
                SetState(1);
                SelectedVersion.SetState(1);
                if (Parent != null)
                {
                    ((RestorePlanTreeNode)Parent).UpdateParentState();
                }
            }
            else
            {
                SelectedVersion.SetState(0);
                SelectedVersion = node;
                SelectedVersion.SetState(1);
            }
        }
        else
        {
            // If the clicked version is checked, both it and the file are unchecked; the
            // remembered version is kept.
            SetState(0);
            node.SetState(0);
            if (Parent != null)
            {
                ((RestorePlanTreeNode)Parent).UpdateParentState();
            }
        }
    }

    public override PlanItems GetSelectedPlanItems()
    {
        PlanItems items = new PlanItems();
        if (GetNodeInfo() == null)
            return items;

        // An unchecked file contributes nothing, whatever its versions' states are.
        if (GetState() == 0)
            return items;

        // The whole file is requested only when it is checked, no version is picked and there are
        // no plan versions.
        if (SelectedVersion == null && planVersions.Count == 0)
        {
            items.Add(new PlanItem(GetNodeInfo().GetPath()));
        }
        return items;
    }

    public override PlanVersions GetSelectedPlanVersions()
    {
        PlanVersions versions = new PlanVersions();
        if (GetNodeInfo() == null)
            return versions;

        if (GetState() == 0)
            return versions;

        // With no picked version, the node's own planVersions collection is returned, not the new
        // empty one.
        if (SelectedVersion == null)
            return planVersions;

        VersionInfo versionInfo = new VersionInfo();
        versionInfo.Path = SelectedVersion.GetVersion().GetPath();
        versionInfo.ModifyDate = SelectedVersion.GetVersion().ModifyDateUTC;
        versions.Add(versionInfo);
        return versions;
    }

    private void LoadVersions()
    {
        if (restoreTreeView.GetRestoreType() != RestoreType.SpecificVersions)
            return;

        lock (syncRoot)
        {
            if (file.AreVersionsLoaded())
            {
                // Cached versions are rebuilt when their count differs from the child count or
                // when the only child has ImageIndex 3. For example, four cached versions shown as
                // four children are left as they are.
                if (file.GetVersions().Count != Nodes.Count || Nodes.Count == 1 && Nodes[0].ImageIndex == 3)
                {
                    PopulateVersions(file.GetVersions());
                }
            }
            else if (Nodes.Count == 1 && Nodes[0].ImageIndex == 3)
            {
                // The lock covers only this check; the fetch itself runs later on the worker
                // thread.
                LoadVersionsAsync();
            }
        }
    }

    private void LoadVersionsAsync()
    {
        BackgroundWorker worker = new BackgroundWorker();
        worker.DoWork += new DoWorkEventHandler(OnLoadVersionsWork);
        worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnLoadVersionsCompleted);
        worker.RunWorkerAsync();
    }

    private void OnLoadVersionsWork(object sender, DoWorkEventArgs e)
    {
        try
        {
            // An exception is stored as the result, so the completion handler skips it and the
            // children stay as they were.
            StartupInitializer.EnsureInitialized();
            List<BackupVersion> versions = file.GetVersions();
            e.Result = versions;
        }
        catch (Exception ex)
        {
            e.Result = ex;
        }
    }

    private void OnLoadVersionsCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
        if (e.Result is Exception)
            return;

        PopulateVersions((List<BackupVersion>)e.Result);
    }

    private void PopulateVersions(List<BackupVersion> versions)
    {
        // A node that is not in a tree has nothing to redraw, so nothing is rebuilt.
        if (TreeView == null)
            return;

        // BeginUpdate and EndUpdate stop the tree from repainting while it is cleared and
        // refilled.
        TreeView.BeginUpdate();
        Nodes.Clear();
        if (versions != null)
        {
            foreach (BackupVersion version in versions)
            {
                VersionTreeNode node = new VersionTreeNode();
                node.SetVersion(version);
                node.SetState(0);
                // Each version starts unchecked, and FilterPlanVersions may check it and change
                // planVersions. The last checked one becomes the remembered version.
                node.FilterPlanVersions(ref planVersions);
                Nodes.Add(node);
                if (node.GetState() == 1)
                {
                    selectedVersion = node;
                }
            }
            // Pushes the file's own state onto the remembered version, so a checked file also
            // checks its chosen version.
            SetStateRecursive(GetState());
        }
        TreeView.EndUpdate();
    }
}
