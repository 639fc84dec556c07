/*
 * Models one backed-up file as a list row that owns one row per stored version. The file row and
 * its version rows share a check state, and at most one version is checked at a time. The FileItem
 * setter fills in the row's cells and builds the version rows. GetListItems then hands the file
 * row and its versions to the list view as one flat run. ToggleCheck is driven from the file row
 * and SelectVersion from a version row, and both keep the file row's check in step with the chosen
 * version.
 */
using TorbeRo.Backup.Console.Properties;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace TorbeRo.Backup.Console.Controls.FilesForRestore
{
  using BackupEntity = BackupItem;
  using BackupFile = BackupVersionList;
  using BackupVersion = StoredVersion;
  public class RestoreFileItem : ListViewItem
  {
    /// <summary>
    /// The file whose cells and version rows this item shows. It is set once through FileItem
    /// before GetListItems is called.
    /// </summary>
    private BackupFile m_fileItem;
    /// <summary>
    /// Version rows in the order the file's version collection enumerates them. They are built by
    /// the FileItem setter and are empty until then.
    /// </summary>
    private List<VersionListItem2> m_listItems;
    /// <summary>
    /// The version that a check on the file row applies to. It is null until the first ToggleCheck
    /// or SelectVersion, and it stays set after being unchecked.
    /// </summary>
    private VersionListItem2 m_checkedItem;

    public BackupFile FileItem
    {
      get
      {
        return m_fileItem;
      }
      // Each assignment appends three subitems and rebuilds the version rows.
      set
      {
        m_fileItem = value;
        Text = ((BackupEntity)m_fileItem).a();
        // State image 0 is the unchecked box and 1 is the checked box. The list view's
        // IsAnyChecked and CheckedPlanVersions read these same values.
        StateImageIndex = 0;
        SubItems.Add(Localization.ResourceKeys.CO());
        SubItems.Add(Localization.ResourceKeys.CO());
        SubItems.Add(((BackupEntity)m_fileItem).A());
        m_listItems = new List<VersionListItem2>(m_fileItem.ba().Count);
        // Versions are labelled from the count down. For example, three versions are labelled 3, 2
        // and 1 in enumeration order, so the first row carries the highest number.
        int num = m_fileItem.ba().Count;
        foreach (BackupVersion v in m_fileItem.ba())
          {
            VersionListItem2 vi = new VersionListItem2();
            vi.Text = string.Format(TorbeRo.Backup.Console.Properties.Resources.strVersion, num--);
            vi.Version = v;
            vi.Owner = this;
            m_listItems.Add(vi);
          }
      }
    }

    /// <summary>
    /// Flips the file row between unchecked (0) and checked (1) and copies the result to the chosen
    /// version.
    /// </summary>
    public void ToggleCheck()
    {
      if (StateImageIndex == 0)
        StateImageIndex = 1;
      else
        StateImageIndex = 0;
      // With no version chosen yet, the first row is used. If the file has no versions, indexing
      // m_listItems[0] throws.
      if (m_checkedItem == null)
        m_checkedItem = m_listItems[0];
      m_checkedItem.StateImageIndex = StateImageIndex;
    }

    /// <summary>
    /// Keeps at most one checked version per file, and the file row is checked exactly when a
    /// version is. Unchecking a version clears both but keeps it as the chosen one for the next
    /// ToggleCheck.
    /// </summary>
    /// <summary>The version row's names for FileItem and SelectVersion.</summary>
    public BackupVersionList A() { return FileItem; }
    public void A(VersionListItem2 b) { SelectVersion(b); }

    /// <summary>
    /// Three cases. An unchecked version on an unchecked file checks both. An unchecked version on
    /// a checked file moves the check from the old choice to this one. A checked version clears
    /// both the file and that version.
    /// </summary>
    public void SelectVersion(VersionListItem2 b)
    {
      if (b.StateImageIndex == 0)
        {
          if (StateImageIndex == 0)
            {
              m_checkedItem = b;
              StateImageIndex = 1;
              m_checkedItem.StateImageIndex = 1;
            }
          else
            {
              m_checkedItem.StateImageIndex = 0;
              m_checkedItem = b;
              m_checkedItem.StateImageIndex = 1;
            }
        }
      else
        {
          StateImageIndex = 0;
          // Only the chosen version can be checked, so b here is m_checkedItem and stays the
          // choice for the next ToggleCheck.
          b.StateImageIndex = 0;
        }
    }

    public List<ListViewItem> GetListItems()
    {
      // The file row comes first, so the list shows it directly above its versions.
      List<ListViewItem> lvis = new List<ListViewItem>(m_listItems.Count + 1);
      lvis.Add(this);
      foreach (VersionListItem2 lvi in m_listItems)
        lvis.Add(lvi);
      return lvis;
    }

  }
}
