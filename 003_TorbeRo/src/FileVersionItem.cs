/*
 * A list item for one backed-up file that shows its name and latest version in columns and, when
 * asked, fills the owner FilesBackupControl with one row per stored version. GetValue shows cached
 * rows at once; otherwise it shows a single placeholder row and starts a BackgroundWorker. Its
 * LoadVersions builds the rows off the UI thread, and OnVersionsLoaded caches them in m_versions
 * and shows them if this item is still the only selection. m_loading keeps a second worker from
 * starting while one runs.
 */
using System.Collections.Generic;
using System.ComponentModel;
using TorbeRo.Backup.Console.Controls.VirtualList;
using BackupEntity = BackupItem;

/// <summary>
///     List item of a backed up file, loads and shows its versions
/// </summary>
public class FileVersionItem : VirtualListItem
{
    /// <summary>
    /// Null until the first load completes; after that GetValue reuses it instead of loading again.
    /// </summary>
    private List<FileVersionListItem> m_versions;
    private bool m_loading;

    /// <summary>
    ///     Backed up file of this item
    /// </summary>
    public new BackupVersionList GetParentNode()
    {
        return (BackupVersionList)base.GetValue();
    }

    public override int GetImageIndex()
    {
        return IconProvider.GetIconIndex(((BackupEntity)GetParentNode()).GetName());
    }

    public override string[] GetSubItems()
    {
        string date = string.Empty;
        string originalSize = string.Empty;
        string compressedSize = string.Empty;

        // A file with no last version still gets four columns, with empty date and size texts.
        if (GetParentNode().GetLastVersion() != null)
        {
            StoredVersion version = GetParentNode().GetLastVersion();
            date = version.GetDate().ToShortDateString()
                   + Localization.ResourceKeys.DateTimeSeparator()
                   + version.GetDate().ToShortTimeString();
            originalSize = SizeFormatter.Format(version.OriginalSize);
            compressedSize = SizeFormatter.Format(version.CompressedSize);
        }

        return new string[] { ((BackupEntity)GetParentNode()).GetName(), date, originalSize, compressedSize };
    }

    public FileVersionItem(BackupTreeNode parent, BackupVersionList file)
        : base(file)
    {
        // parentNode is kept so that GetValue and OnVersionsLoaded can reach the owner control.
        parentNode = parent;
    }

    /// <summary>
    ///     Shows versions of the file, loading them in background when needed
    /// </summary>
    public new void GetValue()
    {
        var control = (FilesBackupControl)parentNode.GetOwnerControl();
        if (m_versions != null)
        {
            control.SetVersions(m_versions);
            return;
        }

        // Until the load finishes, the control shows this single row carrying the retrieving-data
        // text.
        var placeholder = new FileVersionListItem();
        placeholder.Text = TorbeRo.Backup.Console.Properties.Resources.strRetrievingData;
        placeholder.ImageIndex = 3;
        placeholder.StateImageIndex = -1;
        var placeholders = new List<FileVersionListItem>(1);
        placeholders.Add(placeholder);
        control.SetVersions(placeholders);
        LoadVersionsAsync();
    }

    public override void ToggleState()
    {
        base.ToggleState();
        if (GetParentNode().IsDirectory())
            return;

        // Any state other than 0 becomes 0, and 0 becomes 1; a state of -1, for example, turns
        // into 0.
        SetStateImageIndex(GetStateImageIndex() != 0 ? 0 : 1);
    }

    private void LoadVersionsAsync()
    {
        if (m_loading)
            return;

        m_loading = true;
        var worker = new BackgroundWorker();
        worker.DoWork += LoadVersions;
        worker.RunWorkerCompleted += OnVersionsLoaded;
        worker.RunWorkerAsync();
    }

    private void OnVersionsLoaded(object sender, RunWorkerCompletedEventArgs e)
    {
        // This is reset before the error check, so after a failed load the next GetValue call
        // starts a new worker.
        m_loading = false;
        if (e.Error != null)
            throw new System.Reflection.TargetInvocationException(e.Error);
        m_versions = (List<FileVersionListItem>)e.Result;
        var control = (FilesBackupControl)parentNode.GetOwnerControl();
        // Another file may have been selected during the load; the rows are shown only when
        // exactly one item is selected and it is this one, but they are cached either way.
        if (control.virtualListView.InnerListView.SelectedIndices.Count == 1)
        {
            int index = control.virtualListView.InnerListView.SelectedIndices[0];
            if (control.virtualListView.GetItem(index) == this)
            {
                control.SetVersions(m_versions);
            }
        }
    }

    private void LoadVersions(object sender, DoWorkEventArgs e)
    {
        StartupInitializer.Initialize();
        // The list is built on the worker thread and passed as the result; OnVersionsLoaded
        // publishes it to m_versions and shows it.
        var versions = new List<FileVersionListItem>(GetParentNode().GetVersions().Count);
        foreach (StoredVersion version in GetParentNode().GetVersions())
        {
            var item = new FileVersionListItem();
            item.SetVersion(version);
            item.SetVersionInfo(this);
            versions.Add(item);
        }
        e.Result = versions;
    }

    public BackupVersionList VersionFile => GetParentNode();
    public void FillSubBlocksList() => GetValue();
    public BackupVersionList GetChosenItem() => GetParentNode();
}
