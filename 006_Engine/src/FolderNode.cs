/*
 * Defines the tree of history folders and the progress arguments passed while a folder tree is
 * loaded. FolderNode keeps its subfolders and files in case-insensitive sorted dictionaries keyed
 * by display name. Its getters call EnsureLoaded so that a subclass can fill the dictionaries on
 * demand through Load. Parent links, a populated flag and a node kind are plain state set by
 * whoever builds the tree. GetAllFiles walks the tree breadth-first through the same getters.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Handlers read the entry count and byte total and can call SetCancelled(true);
/// CloudFolderNode.RaiseProgress checks IsCancelled after each call and passes the request on to
/// the running operation.
/// </summary>
class ProgressEventArgs2 : EventArgs
{
    private int itemCount;
    private long totalSize;
    private bool cancelled;

    public ProgressEventArgs2(int entriesCount, long totalSize)
    {
        SetItemCount(entriesCount);
        SetTotalSize(totalSize);
        SetCancelled(false);
    }

    public int GetItemCount()
    {
        return itemCount;
    }

    private void SetItemCount(int value)
    {
        itemCount = value;
    }

    public long GetTotalSize()
    {
        return totalSize;
    }

    private void SetTotalSize(long value)
    {
        totalSize = value;
    }

    public bool IsCancelled
    {
        get
        {
            return this.cancelled;
        }
    }

    public void SetCancelled(bool value)
    {
        this.cancelled = value;
    }
}

public abstract class FolderNode : BackupItem
{
    private FolderNode m_parent;
    private bool m_isPopulated;
    private ProductType2 m_nodeKind;

    /// <summary>
    /// Subfolders of this folder
    /// </summary>
    public virtual FolderNode[] GetFolders()
    {
        EnsureLoaded();
        return folders.Values.ToArray();
    }

    /// <summary>
    /// Parent History entry folder
    /// </summary>
    public new FolderNode Id()
    {
        return this.m_parent;
    }

    public void SetParent(FolderNode value)
    {
        this.m_parent = value;
    }

    /// <summary>
    /// Files of this folder
    /// </summary>
    public virtual BackupVersionList[] GetFiles()
    {
        EnsureLoaded();
        return files.Values.ToArray();
    }

    /// <summary>
    /// Calls Load only when CanLoad is false; the base CanLoad is always true, so loading happens
    /// here only in subclasses that override it.
    /// </summary>
    protected virtual void EnsureLoaded()
    {
        if (!CanLoad)
        {
            Load();
        }
    }

    public virtual List<BackupItem> GetAllChildren()
    {
        // The capacity comes from the counts before the getters load, so it is only a hint.
        List<BackupItem> ret = new List<BackupItem>(files.Count + folders.Count);
        ret.AddRange(GetFolders());
        ret.AddRange(GetFiles());
        return ret;
    }

    public virtual bool CanLoad
    {
        get
        {
            return true;
        }
    }

    internal new virtual bool Label()
    {
        return m_isPopulated;
    }

    internal virtual void SetPopulated(bool value)
    {
        m_isPopulated = value;
    }

    /// <summary>
    /// SortedDictionary.Add throws when the name, ignoring case, is already present; callers that
    /// may repeat names must check first.
    /// </summary>
    internal void AddFile(BackupVersionList file)
    {
        files.Add(file.DisplayName, file);
    }

    /// <summary>
    /// Add Folder to list of folders
    /// </summary>
    /// <param name="folder">Folder to add</param>
    protected void AddFolder(FolderNode folder)
    {
        folders.Add(((BackupItem)folder).DisplayName, folder);
    }

    /// <summary>
    /// Add folder to list of folders if it doesn't exist
    /// </summary>
    /// <param name="dir">Folder to add</param>
    protected void AddFolderIfMissing(FolderNode dir)
    {
        // Keeps the first folder with a given name; a later one with the same name in any case is
        // dropped.
        if (!folders.ContainsKey(((BackupItem)dir).DisplayName))
        {
            folders.Add(((BackupItem)dir).DisplayName, dir);
        }
    }

    /// <summary>
    /// Get File version with specified name
    /// </summary>
    /// <param name="historyRelativePath">Name of the file</param>
    /// <returns>File or null</returns>
    public new BackupVersionList Id(string historyRelativePath)
    {
        EnsureLoaded();
        BackupVersionList ret;
        files.TryGetValue(historyRelativePath, out ret);
        return ret;
    }

    /// <summary>
    /// Get Subfolder with specified name
    /// </summary>
    /// <param name="historyRelativePath">Name of the subfolder</param>
    /// <returns>Subfolder or null</returns>
    public new FolderNode Label(string historyRelativePath)
    {
        EnsureLoaded();
        FolderNode ret;
        folders.TryGetValue(historyRelativePath, out ret);
        return ret;
    }

    protected readonly SortedDictionary<string, FolderNode> folders =
        new SortedDictionary<string, FolderNode>(StringComparer.OrdinalIgnoreCase);

    protected readonly SortedDictionary<string, BackupVersionList> files =
        new SortedDictionary<string, BackupVersionList>(StringComparer.OrdinalIgnoreCase);

    internal FolderNode(string path, string name, DatabaseBase history) : base(path, name, history)
    {
        // Strips leading and trailing backslashes. When a backslash remains after position 0, the
        // Label becomes the tail from the last backslash on, e.g. "\a\b\c" gives "\c". Otherwise
        // the Label is left as the base constructor set it.
        string trimmed = name.Trim('\\');
        if (trimmed.LastIndexOf('\\') > 0)
        {
            base.Label = trimmed.Substring(trimmed.LastIndexOf('\\'));
        }
        SetNodeKind(ProductType2.Free);
    }

    /// <summary>
    /// Passes a null path and uses the given path as the name.
    /// </summary>
    internal FolderNode(string path, CloudHistoryDatabase history) : base(null, path, history)
    {
        SetNodeKind(ProductType2.Free);
    }

    public virtual List<BackupVersionList> GetAllFiles()
    {
        List<BackupVersionList> ret = new List<BackupVersionList>();
        Queue<FolderNode> queue = new Queue<FolderNode>();
        queue.Enqueue(this);
        // Breadth-first: each folder's files are added before any of its subfolders' files, and
        // every getter may load its folder first.
        while (queue.Count > 0)
        {
            FolderNode folder = queue.Dequeue();
            ret.AddRange(folder.GetFiles());
            foreach (FolderNode subFolder in folder.GetFolders())
            {
                queue.Enqueue(subFolder);
            }
        }
        return ret;
    }

    /// <summary>
    /// Hides the base DisplayName and returns the node kind, which is Free unless SetNodeKind
    /// changed it.
    /// </summary>
    public new ProductType2 DisplayName()
    {
        return m_nodeKind;
    }

    public void SetNodeKind(ProductType2 value)
    {
        m_nodeKind = value;
    }

    public BackupVersionList[] RemoteFiles => GetFiles();
    public FolderNode[] FoldersInRemoteFolder => GetFolders();
}
