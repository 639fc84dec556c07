/*
 * Shows the files picked for restore as a flat list, each file row followed by its version rows. A
 * caller sets CheckedBackupItems and then calls LoadItems. A background worker walks those items,
 * expanding folders recursively into file and version rows, and the completion handler adds the
 * rows on the UI thread with their icons. Clicking a row's state image, or pressing Space on it,
 * toggles the file or version and raises Changed. CheckedPlanVersions and IsAnyChecked read the
 * checked version rows back out of the list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine.Plan;


namespace TorbeRo.Backup.Console.Controls.FilesForRestore
{
  using BackupEntity = BackupItem;
  using BackupFile = BackupVersionList;
  using BackupFolder2 = FolderNode;
  using BackupPlan = CloudHistoryDatabase;
  public class RestoreListView : UserControl, IPlanSelection
  {
    /// <summary>
    /// Handlers for Changed. They are added and removed through the lock-free loops below and
    /// invoked with a null sender and null args.
    /// </summary>
    private EventHandler Changed;
    /// <summary>
    /// The items OnDoWork expands. A null list makes the worker's foreach throw, which lands in the
    /// outer catch and ends as a message box.
    /// </summary>
    private List<BackupEntity> m_checkedBackupItems;
    private IContainer components;
    private ListView listView;
    private ColumnHeader columnFileName;
    private ColumnHeader columnFolder;
    private ColumnHeader columnDateModified;
    private ColumnHeader columnSize;

    /// <summary>
    /// CompareExchange stores the combined delegate only if the field still holds comparand. It
    /// returns what it found, so the loop retries whenever another thread changed the field in
    /// between.
    /// </summary>
    public void AddChangedHandler(EventHandler b)
    {
      EventHandler eventHandler = Changed;
      EventHandler comparand;
      do
        {
          comparand = eventHandler;
          EventHandler value = (EventHandler) Delegate.Combine(comparand, b);
          eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.Changed, value, comparand);
        }
      while (eventHandler != comparand);
    }

    /// <summary>
    /// The same retry loop as AddChangedHandler, but with Delegate.Remove. Removing a handler that
    /// was never added leaves the field as it was.
    /// </summary>
    public void RemoveChangedHandler(EventHandler b)
    {
      EventHandler eventHandler = Changed;
      EventHandler comparand;
      do
        {
          comparand = eventHandler;
          EventHandler value = (EventHandler) Delegate.Remove(comparand, b);
          eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.Changed, value, comparand);
        }
      while (eventHandler != comparand);
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Localizable(false), Browsable(false)]
    public BackupPlan Browser { get; set; }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), Localizable(false)]
    public List<BackupEntity> CheckedBackupItems
    {
      set
      {
        m_checkedBackupItems = value;
      }
    }

    [Browsable(false), Localizable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public PlanItems CheckedPlanItems
    {
      get
      {
        return null;
      }
      set
      {
      }
    }

    [Browsable(false), Localizable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool IsAnyChecked
    {
      get
      {
        // Only version rows count. A checked file row always has its chosen version checked too.
        foreach (ListViewItem viewItem in listView.Items)
          {
            if (viewItem is VersionListItem2 && viewItem.StateImageIndex == 1)
              return true;
          }
        return false;
      }
    }

    [Browsable(false), Localizable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public PlanVersions CheckedPlanVersions
    {
      get
      {
        PlanVersions pvs = new PlanVersions();
        // The versions come out in list order, which is folder walk order and then version order
        // within each file.
        foreach (ListViewItem viewItem in listView.Items)
          {
            if (viewItem is VersionListItem2 && viewItem.StateImageIndex == 1)
              pvs.Add(((VersionListItem2)viewItem).CreateVersionInfo());
          }
        return pvs;
      }
    }

    public RestoreListView()
    {
      InitializeComponent();
      // The state images supply the box glyphs, where index 0 is unchecked and 1 is checked, as
      // used by RestoreFileItem.
      listView.SmallImageList = IconProvider.GetImageList();
      listView.StateImageList = IconProvider.GetStateImages();
    }

    public void LoadItems()
    {
      listView.Items.Clear();
      // A placeholder row with image 3 shows until OnWorkCompleted clears the list.
      listView.Items.Add(TorbeRo.Backup.Console.Properties.Resources.strRetrievingData, 3);
      // A new worker is created on each call, and this control does not keep a reference to it.
      BackgroundWorker backgroundWorker = new BackgroundWorker();
      backgroundWorker.DoWork += this.OnDoWork;
      backgroundWorker.RunWorkerCompleted += this.OnWorkCompleted;
      backgroundWorker.RunWorkerAsync();
    }

    /// <summary>
    /// Walks depth-first, adding a folder's own files before recursing into its subfolders. For
    /// example, folder F with file f and subfolder S holding g yields f, f's versions, g, g's
    /// versions.
    /// </summary>
    private static List<ListViewItem> CollectItems(BackupFolder2 b)
    {
      List<ListViewItem> lvis = new List<ListViewItem>();
      if (b.GetFiles().Length > 0)
        {
          foreach (BackupFile v in b.GetFiles())
            {
              RestoreFileItem vi = new RestoreFileItem();
              vi.FileItem = v;
              lvis.AddRange(vi.GetListItems());
            }
        }
      if (b.GetFolders().Length > 0)
        {
          foreach (BackupFolder2 dir in b.GetFolders())
            lvis.AddRange(CollectItems(dir));
        }
      return lvis;
    }

    private void OnDoWork(object b, DoWorkEventArgs dwea)
    {
      // Proxy settings are applied on the worker thread before any item is read.
      StartupInitializer.ApplyProxySettings();
      List<ListViewItem> lvis = new List<ListViewItem>();
      try {
        foreach(BackupEntity i in m_checkedBackupItems) {
          // Each item has its own try block, so one failing item is logged with its HistoryPath
          // and message while the rest still load. Rows for the failing item are not added,
          // because the throw happens before AddRange.
          try {
            if(i is BackupFolder2) {
              lvis.AddRange(CollectItems((BackupFolder2) i));
            } else if(i is BackupFile) {
              RestoreFileItem lvi = new RestoreFileItem();
              lvi.FileItem = (BackupFile) i;
              lvis.AddRange(lvi.GetListItems());
            } else {
              // An item that is neither a folder nor a file is logged and skipped.
              Log.WarnFormat5(Localization.ResourceKeys.IZ(), i.HistoryPath);
            }
          } catch(Exception ex) {
            Log.WarnFormat5(Localization.ResourceKeys.Iz(), i.HistoryPath);
            Log.WarnFormat2(ex.Message, new object[0]);
          }
        }
        // Result is either the row list or an Exception, and OnWorkCompleted tells the two apart
        // by type.
        dwea.Result = lvis;
      }
      catch (Exception ex)
      {
        dwea.Result = ex;
      }
    }

    /// <summary>
    /// Runs on the UI thread and replaces the placeholder with either an error box or the loaded
    /// rows.
    /// </summary>
    private void OnWorkCompleted(object b, RunWorkerCompletedEventArgs rwcea)
    {
      listView.Items.Clear();
      if (rwcea.Result is Exception)
        {
          MessageBox.Show(FindForm(), ((Exception) rwcea.Result).Message, FindForm().Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }
      else
        {
          List<ListViewItem> lvis = (List<ListViewItem>)rwcea.Result;
          // Redrawing is suspended while the rows are added one by one, then resumed at EndUpdate.
          listView.BeginUpdate();
          foreach (ListViewItem lvi in lvis)
            {
              // File rows get an icon chosen from the file's name. Version rows all use image 0.
              if (lvi is RestoreFileItem)
                lvi.ImageIndex = IconProvider.GetFileIconIndex(((BackupEntity)((RestoreFileItem)lvi).FileItem).a());
              else if (lvi is VersionListItem2)
                lvi.ImageIndex = 0;
              listView.Items.Add(lvi);
            }
          listView.EndUpdate();
        }
    }

    private void OnMouseClick(object b, MouseEventArgs mea)
    {
      ListViewHitTestInfo info = listView.HitTest(mea.Location);
      // Only a hit on the check box acts. A click elsewhere on the row just selects it.
      if (info.Location == ListViewHitTestLocations.StateImage)
        {
          if (info.Item is RestoreFileItem)
            ((RestoreFileItem)info.Item).ToggleCheck();
          else if (info.Item is VersionListItem2)
            ((VersionListItem2)info.Item).AddToOwner();
          // Changed fires after any toggle, with no sender or args.
          if (Changed != null)
            Changed(null, null);
        }
    }

    private void OnKeyDown(object b, KeyEventArgs kea)
    {
      // MultiSelect is off, so the first selected index is the only one.
      if (kea.KeyCode == Keys.Space && listView.SelectedIndices.Count > 0)
        {
          ListViewItem item = listView.Items[listView.SelectedIndices[0]];
          if (item is RestoreFileItem)
            ((RestoreFileItem)item).ToggleCheck();
          else if (item is VersionListItem2)
            ((VersionListItem2)item).AddToOwner();
          if (Changed != null)
            Changed(null, null);
        }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
        components.Dispose();
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      ComponentResourceManager resources = new ComponentResourceManager(typeof(RestoreListView));
      listView = new ListView();
      columnFileName = new ColumnHeader();
      columnDateModified = new ColumnHeader();
      columnSize = new ColumnHeader();
      columnFolder = new ColumnHeader();
      SuspendLayout();
      listView.Columns.AddRange(new ColumnHeader[] { columnFileName, columnDateModified, columnSize, columnFolder });
      resources.ApplyResources(listView, Localization.ResourceKeys.iA());
      listView.FullRowSelect = true;
      listView.MultiSelect = false;
      listView.Name = Localization.ResourceKeys.iA();
      listView.UseCompatibleStateImageBehavior = false;
      listView.View = View.Details;
      listView.MouseClick += new MouseEventHandler(this.OnMouseClick);
      listView.KeyDown += new KeyEventHandler(this.OnKeyDown);
      resources.ApplyResources(columnFileName, Localization.ResourceKeys.ia());
      resources.ApplyResources(columnDateModified, Localization.ResourceKeys.iB());
      resources.ApplyResources(columnSize, Localization.ResourceKeys.ib());
      resources.ApplyResources(columnFolder, Localization.ResourceKeys.iC());
      resources.ApplyResources(this, Localization.ResourceKeys.bY());
      AutoScaleMode = AutoScaleMode.Font;
      Controls.Add(listView);
      Name = Localization.ResourceKeys.ic();
      ResumeLayout(false);
    }

    /// <summary>
    /// An alternate name that forwards to AddChangedHandler.
    /// </summary>
    public void A(EventHandler handler) => AddChangedHandler(handler);
  }
}
