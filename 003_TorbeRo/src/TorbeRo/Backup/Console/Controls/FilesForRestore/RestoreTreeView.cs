/*
 * Builds a checkable tree of what can be restored from a backup source, shaped by the restore plan
 * type and by a feature flag. Callers set Source, the plan type and any earlier selections through
 * the Checked setters, and then call ReloadTree. A background worker builds the top-level nodes,
 * applying the stored selections as each node is made, and the completion handler puts them into
 * the tree. The Checked getters gather the current selection from every top-level node. Checking
 * inside one top-level node clears all the others, so at most one source holds a selection.
 * m_loading stops that clearing while the tree is being built.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.Plan.VM;


namespace TorbeRo.Backup.Console.Controls.FilesForRestore
{
  using BackupPlan = CloudHistoryDatabase;
  using BrowserContext = DatabaseBase;
  using BackupFolder2 = FolderNode;
  public class RestoreTreeView : UserControl, IPlanSelection, IPlanControl
  {
    /// <summary>
    /// Chooses which kind of top-level node OnDoWork builds.
    /// </summary>
    private RestorePlanType m_restorePlanType;
    /// <summary>
    /// Kept so that ReloadTree can refuse to start while a load is still running.
    /// </summary>
    private BackgroundWorker m_worker;
    /// <summary>
    /// True from the moment a load starts until OnWorkCompleted finishes. While it is true,
    /// OnNodeStateChanged ignores node changes.
    /// </summary>
    private bool m_loading;
    /// <summary>
    /// When this is non-empty, stored selections apply only to the top-level node whose backup path
    /// equals it.
    /// </summary>
    private string m_pathFilter;
    private EventHandler m_changed;
    private IContainer components;
    private TreeView treeView;
    private BackupPlan m_source;

    /// <summary>
    /// Adds a handler without a lock. The loop retries if another thread swapped m_changed between
    /// the read and CompareExchange.
    /// </summary>
    public void AddChangedHandler(EventHandler b)
    {
      EventHandler eventHandler = m_changed;
      EventHandler comparand;
      do
        {
          comparand = eventHandler;
          EventHandler value = (EventHandler) Delegate.Combine(comparand, b);
          eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.m_changed, value, comparand);
        }
      while (eventHandler != comparand);
    }

    /// <summary>
    /// The same retry loop, using Delegate.Remove.
    /// </summary>
    public void RemoveChangedHandler(EventHandler b)
    {
      EventHandler eventHandler = m_changed;
      EventHandler comparand;
      do
        {
          comparand = eventHandler;
          EventHandler value = (EventHandler) Delegate.Remove(comparand, b);
          eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.m_changed, value, comparand);
        }
      while (eventHandler != comparand);
    }

    /// <summary>
    /// Must be set before ReloadTree. A null source makes the tree show only the account-not-set
    /// node.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), Localizable(false)]
    public BackupPlan Source
    {
      get
      {
        return m_source;
      }
      set
      {
        m_source = value;
      }
    }

    /// <summary>The restore wizard's Source step hands the tree its browser as the Source.</summary>
    object IPlanControl.Browser
    {
      get { return m_source; }
      // A non-null value that is not a CloudHistoryDatabase makes this cast throw
      // InvalidCastException.
      set { m_source = (CloudHistoryDatabase)value; }
    }

    public void SetRestorePlanType(RestorePlanType bv)
    {
      m_restorePlanType = bv;
    }

    public RestoreType GetRestoreType()
    {
      return m_restoreType;
    }

    public void SetRestoreType(RestoreType bv)
    {
      // Stored here and returned by GetRestoreType. Its default is LatestVersion.
      m_restoreType = bv;
    }

    public BorderStyle GetBorderStyle()
    {
      return treeView.BorderStyle;
    }

    public void SetBorderStyle(BorderStyle bs)
    {
      treeView.BorderStyle = bs;
    }

    public bool IsAnyChecked
    {
      get
      {
        // True if any top-level node has a checked state. Because of OnNodeStateChanged, at most
        // one of them normally does.
        foreach (TreeNode tn in treeView.Nodes)
          {
            if (((RestorePlanTreeNode)tn).HasCheckedState)
              return true;
          }
        return false;
      }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), Localizable(false)]
    public PlanItems CheckedPlanItems
    {
      get
      {
        // Gathers the selection across all top-level nodes, in node order.
        PlanItems pi = new PlanItems();
        foreach (PlanTreeNode n in treeView.Nodes)
          pi.AddRange(n.GetSelectedPlanItems());

        return pi;
      }
      set
      {
        // The setter only stores a copy, which ApplySelection reads during the next ReloadTree. It
        // must therefore run before that load to have any effect. A null value leaves the stored
        // list empty.
        m_planItems = new PlanItems();
        if (value == null)
          return;
        foreach (PlanItem i in value)
          m_planItems.Add(i);
      }
    }

    [Localizable(false), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public PlanVersions CheckedPlanVersions
    {
      get
      {
        PlanVersions pvs = new PlanVersions();
        foreach (PlanTreeNode n in treeView.Nodes)
          pvs.AddRange(n.GetSelectedPlanVersions());

        return pvs;
      }
      set
      {
        // Stored for the next ReloadTree in the same way as CheckedPlanItems.
        m_planVersions = new PlanVersions();
        if (value == null)
          return;
        foreach (VersionInfo i in value)
          m_planVersions.Add(i);
      }
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Localizable(false)]
    public List<RestoreDatabase> CheckedDatabases
    {
      get
      {
        List<RestoreDatabase> pi = new List<RestoreDatabase>();
        foreach (PlanTreeNode n in treeView.Nodes)
          pi.AddRange(n.GetSelectedRestoreDatabases());

        return pi;
      }
      set
      {
        // Stored for the next load, where the database node fills the list by ref.
        m_databases = new List<RestoreDatabase>();
        if (value == null)
          return;
        foreach (RestoreDatabase i in value)
          m_databases.Add(i);
      }
    }

    [Localizable(false), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public List<RestoredVirtualMachine> CheckedVirtualMachines
    {
      get
      {
        List<RestoredVirtualMachine> pi = new List<RestoredVirtualMachine>();
        foreach (PlanTreeNode n in treeView.Nodes)
          pi.AddRange(n.GetSelectedRestoredVirtualMachines());

        return pi;
      }
      set
      {
        // Stored for the next load, where the instances node fills or filters the list by ref.
        m_virtualMachines = new List<RestoredVirtualMachine>();
        if (value == null)
          return;
        foreach (RestoredVirtualMachine i in value)
          m_virtualMachines.Add(i);
      }
    }

    public void SetPathFilter(string b)
    {
      m_pathFilter = b;
    }

    /// <summary>
    /// These start non-null, so the fill and filter calls during a load work even if no setter was
    /// ever called.
    /// </summary>
    private RestoreType m_restoreType = RestoreType.LatestVersion;
    private PlanItems m_planItems = new PlanItems();
    private PlanVersions m_planVersions = new PlanVersions();
    private List<RestoreDatabase> m_databases = new List<RestoreDatabase>();
    private List<RestoredVirtualMachine> m_virtualMachines = new List<RestoredVirtualMachine>();

    public RestoreTreeView()
    {
      InitializeComponent();
      treeView.ImageList = IconProvider.GetImageList();
      treeView.StateImageList = IconProvider.GetStateImages();
    }

    /// <summary>
    /// Returns the restore context of the first top-level node with a check, or null if nothing is
    /// checked.
    /// </summary>
    public BrowserContext GetCheckedSource()
    {
      foreach (TreeNode tn in treeView.Nodes)
        {
          if (((RestorePlanTreeNode)tn).HasCheckedState)
            return ((RestorePlanTreeNode)tn).GetRestoreContext();
        }

      return null;
    }

    public void ResetChecks()
    {
      foreach (TreeNode tn in treeView.Nodes)
        ((RestorePlanTreeNode)tn).ExpandSelectedBranches();
    }

    public void ReloadTree()
    {
      // A reload requested while the worker is busy is dropped, not queued.
      if (m_worker != null && m_worker.IsBusy)
        return;
      treeView.Nodes.Clear();
      // With no usable connection, the tree shows a single node with image 4 and no worker starts.
      if (m_source == null || ((BrowserContext)m_source).a() == null || !((BrowserContext)m_source).a().IsValid())
        {
          treeView.Nodes.Add(new RestorePlanTreeNode(TorbeRo.Backup.Console.Properties.Resources.strAccountNotSetted, 4, 4));
        }
      else
        {
          // The placeholder with image 3 stays until OnWorkCompleted clears the tree.
          treeView.Nodes.Add(new RestorePlanTreeNode(TorbeRo.Backup.Console.Properties.Resources.strRetrievingData, 3, 3));
          m_worker = new BackgroundWorker();
          m_worker.DoWork += this.OnDoWork;
          m_worker.RunWorkerCompleted += this.OnWorkCompleted;
          m_loading = true;
          m_worker.RunWorkerAsync();
          // Raised right away, so listeners can re-read IsAnyChecked, which is false while only
          // the placeholder is shown.
          RaiseChanged();
        }
    }

    private void RaiseChanged()
    {
      // Unlike the list view, this passes itself as the sender.
      if (m_changed != null)
        m_changed(this, EventArgs.Empty);
    }

    /// <summary>
    /// Applies the stored items and versions to a new top-level node. For example, a filter of "X"
    /// skips a node whose path is "Y", while an empty filter applies them to every node.
    /// </summary>
    private void ApplySelection(PlanTreeNode bn, string c)
    {
      if (!string.IsNullOrEmpty(m_pathFilter) && !m_pathFilter.Equals(c))
        return;
      bn.FilterPlanItems(ref m_planItems);
      bn.FilterPlanVersions(ref m_planVersions);
    }

    private void OnAfterCollapse(object b, TreeViewEventArgs tvea)
    {
      ((RestorePlanTreeNode)tvea.Node).OnAfterCollapse(b, tvea);
    }

    private void OnAfterExpand(object b, TreeViewEventArgs tvea)
    {
      ((RestorePlanTreeNode)tvea.Node).OnBeforeExpand(b, tvea);
    }

    private void OnAfterSelect(object b, TreeViewEventArgs tvea)
    {
      ((RestorePlanTreeNode)tvea.Node).OnNodeSelected(b, tvea);
    }

    private void OnNodeMouseClick(object b, TreeNodeMouseClickEventArgs tnea)
    {
      // A click that hit no node is ignored.
      if (tnea.Node == null)
        return;
      TreeViewHitTestInfo info = treeView.HitTest(tnea.Location);
      // Only a click on the check box toggles the node. Clicks elsewhere fall through to normal
      // selection.
      if (info.Location == TreeViewHitTestLocations.StateImage)
        {
          ((RestorePlanTreeNode)tnea.Node).ToggleSelection();
          RaiseChanged();
        }
    }

    private void OnKeyDown(object b, KeyEventArgs kea)
    {
      // Space toggles the currently selected node, just as a click on its box does.
      if (treeView.SelectedNode != null && kea.KeyCode == Keys.Space)
        {
          ((RestorePlanTreeNode)treeView.SelectedNode).ToggleSelection();
          RaiseChanged();
        }
    }

    /// <summary>
    /// Keeps a selection to a single top-level source. For example, when a node under source A
    /// becomes checked, sources B and C have their selections cleared and their states reset to 0.
    /// </summary>
    private void OnNodeStateChanged(object b, EventArgs ea)
    {
      // Skipped during a load, so applying stored selections to several sources does not clear one
      // another.
      if (m_loading)
        return;
      PlanTreeNode n = b as PlanTreeNode;
      if (n == null)
        return;
      // A change back to state 0 is an uncheck and needs no clearing.
      if (((RestorePlanTreeNode)n).GetState() == 0)
        return;
      foreach (RestorePlanTreeNode tn in treeView.Nodes)
        {
          // The casts to object make this a reference comparison.
          if ((object)tn != (object)n)
            {
              tn.ClearPlanSelection();
              tn.SetStateRecursive(0);
            }
        }
    }

    /// <summary>
    /// Runs on the worker thread. It returns an object[] whose first element is null and whose
    /// second is either the node array or the exception that stopped the build.
    /// </summary>
    private void OnDoWork(object b, DoWorkEventArgs dwea)
    {
      try
        {
          StartupInitializer.ApplyProxySettings();
          List<PlanTreeNode> ns = new List<PlanTreeNode>();
          // With the flag on, the main node's type follows the plan type, and other backup paths
          // in the same bucket are then added as extra sources.
          if (FeatureFlags.O())
            {
              if (m_restorePlanType == RestorePlanType.MsSqlLogBackup || m_restorePlanType == RestorePlanType.MsSqlDifferentialBackup)
                {
                  RestoreDatabaseNode databaseNode = new RestoreDatabaseNode();
                  databaseNode.Bind(m_source);
                  databaseNode.FillRestoreDatabases(ref m_databases);
                  databaseNode.Text = ((BrowserContext)m_source).a().BackupPath;
                  // Image 8 marks the source's own backup path. Other paths found below use image
                  // 9.
                  databaseNode.ImageIndex = 8;
                  databaseNode.SelectedImageIndex = 8;
                  databaseNode.Expand();
                  ns.Add(databaseNode);
                }
              else if (m_restorePlanType == RestorePlanType.ExchangeDatabase)
                {
                  SqlInstancesNode vmNode = new SqlInstancesNode();
                  vmNode.Bind(m_source);
                  vmNode.FillRestoredVirtualMachines(ref m_virtualMachines);
                  vmNode.Text = ((BrowserContext)m_source).a().BackupPath;
                  vmNode.ImageIndex = 8;
                  vmNode.SelectedImageIndex = 8;
                  vmNode.Expand();
                  ns.Add(vmNode);
                }
              else
                {
                  PlanSourceNode sourceNode = new PlanSourceNode(m_source);
                  ((PlanTreeNode)sourceNode).SetItem(m_source.RootFolder());
                  sourceNode.Text = ((BrowserContext)m_source).a().BackupPath;
                  sourceNode.ImageIndex = 8;
                  sourceNode.SelectedImageIndex = 8;
                  sourceNode.SetRestoreTreeView(this);
                  sourceNode.SetState(0);
                  sourceNode.AddStateChanged(new EventHandler(this.OnNodeStateChanged));
                  ApplySelection(sourceNode, ((BrowserContext)m_source).a().BackupPath);
                  // A placeholder child is added only when the source has folders, so the node
                  // gets an expand arrow. The extra path nodes always get one.
                  if (m_source.AllFolders().Count > 0)
                    sourceNode.Nodes.Add(PlanTreeNode.CreateEmptyNode());
                  ns.Add(sourceNode);
                }

              // A failure while listing other paths is logged, and the nodes built so far,
              // including the main node, are still returned.
              try
              {
                // SQL log and differential plans show only the current path.
                if (m_restorePlanType != RestorePlanType.MsSqlLogBackup &&
                    m_restorePlanType != RestorePlanType.MsSqlDifferentialBackup)
                {
                  string[] backupPaths = ((BrowserContext) m_source).a().GetAllBackupPaths(((BrowserContext) m_source).a().Bucket);
                  foreach (string path in backupPaths)
                  {
                    // The current path is skipped because it already has the main node. For
                    // example, paths P1, P2 and P3 with current path P2 add nodes for P1 and P3.
                    if (String.Compare(path, ((BrowserContext) m_source).a().BackupPath) != 0)
                    {
                      // Each extra path gets its own cloned connection and its own BackupPlan, so
                      // the main source's path is left unchanged.
                      BaseConnection conn = ((BrowserContext) m_source).a().Clone();
                      conn.BackupPath = path;
                      BackupPlan br = new BackupPlan(conn, false, false);
                      br.IsDatabaseFolderIncluded(FeatureFlags.n());
                      br.IsExchangeFolderIncluded(FeatureFlags.M());
                      br.IsVmFolderIncluded(FeatureFlags.s());
                      br.IsSystemImageFolderIncluded(FeatureFlags.R());
                      PlanSourceNode pathNode = new PlanSourceNode(br);
                      ((PlanTreeNode)pathNode).SetItem(br.RootFolder());
                      pathNode.Text = path;
                      pathNode.ImageIndex = 9;
                      pathNode.SelectedImageIndex = 9;
                      pathNode.SetRestoreTreeView(this);
                      pathNode.SetState(0);
                      pathNode.AddStateChanged(this.OnNodeStateChanged);
                      ApplySelection(pathNode, ((BrowserContext) br).a().BackupPath);
                      pathNode.Nodes.Add(PlanTreeNode.CreateEmptyNode());
                      ns.Add(pathNode);
                    }
                  }
                }
              } catch (Exception ex)
              {
                Log.ErrorWithException(Localization.ResourceKeys.DT(), ex);
              }
              }
              else {
                // With the flag off, a file backup gets one top-level node per folder, a SQL plan
                // gets a database node, and an Exchange plan gets an instances node. Any other
                // plan type yields no nodes.
                List<BackupFolder2> folders = m_source.AllFolders();
                if (m_restorePlanType == RestorePlanType.FileBackup) {
                  foreach(BackupFolder2 folder in folders) {
                    PlanTreeNode folderNode = new PlanTreeNode();
                    folderNode.SetRestoreTreeView(this);
                    folderNode.SetItem(folder);
                    folderNode.Text = folder.GetName();
                    folderNode.SetState(0);
                    folderNode.FilterPlanItems(ref m_planItems);
                    folderNode.FilterPlanVersions(ref m_planVersions);
                    folderNode.Nodes.Add(PlanTreeNode.CreateEmptyNode());
                    ns.Add(folderNode);
                  }
                }
                else if (m_restorePlanType == RestorePlanType.MsSqlLogBackup || m_restorePlanType == RestorePlanType.MsSqlDifferentialBackup)
                  {
                    RestoreDatabaseNode databaseNode = new RestoreDatabaseNode();
                    databaseNode.Bind(m_source);
                    databaseNode.FillRestoreDatabases(ref m_databases);
                    databaseNode.Expand();
                    ns.Add(databaseNode);
                  }
                  else if (m_restorePlanType == RestorePlanType.ExchangeDatabase) {
                  SqlInstancesNode vmNode = new SqlInstancesNode();
                  vmNode.Bind(m_source);
                  vmNode.FilterVms(ref m_virtualMachines);
                  vmNode.Expand();
                  ns.Add(vmNode);
                }
              }

              // The null first element tells OnWorkCompleted to replace the whole tree.
              dwea.Result = new object[] { null,
        ns.ToArray()};
        }
        catch (Exception exception)
        {
          // A build error becomes the second element, and the tree then shows its message in place
          // of nodes.
          dwea.Result = new object[] { null, exception };
        }
    }

    private void OnWorkCompleted(object b, RunWorkerCompletedEventArgs rwcea)
    {
      // A result that is not an object[] leaves the tree unchanged, but m_loading is still reset
      // below.
      if (rwcea.Result is object[])
        {
          object[] results = (object[])rwcea.Result;
          // Only a null first element leads to a rebuild. A non-null one leaves the existing nodes
          // in place.
          TreeNode node = results[0] as TreeNode;
          treeView.BeginUpdate();
          if (node == null)
            {
              treeView.Nodes.Clear();
              if (results[1] is Exception)
                {
                  // The error message is shown as a single node with image 4.
                  treeView.Nodes.Add(new PlanTreeNode(((Exception)results[1]).Message, 4, 4));
                }
              else
                {
                  PlanTreeNode[] nss = (PlanTreeNode[])results[1];
                  treeView.Nodes.AddRange(nss);
                }
              // Selecting the first node raises AfterSelect for it.
              if (treeView.Nodes.Count > 0)
                treeView.SelectedNode = treeView.Nodes[0];
            }
          treeView.EndUpdate();
          RaiseChanged();
        }
      // This is reset after RaiseChanged, so state changes raised while the nodes are being added
      // stay ignored.
      m_loading = false;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
        components.Dispose();
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      treeView = new TreeView();
      SuspendLayout();
      treeView.Dock = DockStyle.Fill;
      treeView.Font = new Font(Localization.ResourceKeys.DB(), 8.25f, FontStyle.Regular, GraphicsUnit.Point, 204);
      treeView.Location = new Point(0, 0);
      treeView.Name = Localization.ResourceKeys.IY();
      treeView.Size = new Size(401, 225);
      treeView.TabIndex = 1;
      treeView.AfterCollapse += new TreeViewEventHandler(this.OnAfterCollapse);
      treeView.AfterExpand += new TreeViewEventHandler(this.OnAfterExpand);
      treeView.AfterSelect += new TreeViewEventHandler(this.OnAfterSelect);
      treeView.NodeMouseClick += new TreeNodeMouseClickEventHandler(this.OnNodeMouseClick);
      treeView.KeyDown += new KeyEventHandler(this.OnKeyDown);
      AutoScaleDimensions = new SizeF(6f, 13f);
      AutoScaleMode = AutoScaleMode.Font;
      Controls.Add(treeView);
      Name = Localization.ResourceKeys.Iy();
      Size = new Size(401, 225);
      ResumeLayout(false);
    }

    // The names the restore wizard's source step calls.
    public void A(EventHandler handler) => AddChangedHandler(handler);
    public void A(RestorePlanType type) => SetRestorePlanType(type);
    public RestoreType A() => GetRestoreType();
    public void A(RestoreType type) => SetRestoreType(type);
    public void A(string filter) => SetPathFilter(filter);
    public void A(BorderStyle style) => SetBorderStyle(style);
    /// <summary>
    /// These pass straight through to the Checked properties, so their getters and setters behave
    /// the same way.
    /// </summary>
    public PlanVersions bnp { get { return CheckedPlanVersions; } set { CheckedPlanVersions = value; } }
    public List<RestoreDatabase> bnQ { get { return CheckedDatabases; } set { CheckedDatabases = value; } }
    public List<RestoredVirtualMachine> bnq { get { return CheckedVirtualMachines; } set { CheckedVirtualMachines = value; } }
    public BackupPlan C() => Source;
    public void D() => ReloadTree();
    public void c() => ResetChecks();
  }
}
