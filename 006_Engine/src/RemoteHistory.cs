/*
 * Maps cloud storage folders onto the history tree. CloudFolderNode scans a cloud folder once and
 * turns each subfolder into either a child folder node or a FolderVersionEntry, and each plain
 * file into a SingleFileEntry. Which case applies depends on the node's populated flag and on
 * where the connection's folder splitter character appears in the subfolder name.
 * FolderVersionEntry reads a file's versions from a folder whose subfolders hold a full package
 * plus nested folders of differential parts. GatedFolderNode and SafeGatedFolderNode return empty
 * contents when the source folder does not exist, and the latter also does so when the existence
 * check fails with FtpLightWebException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine.PlanHistory;
using TorbeRo.Client.FtpClient;
using Obfuscated.Strings;
using TorbeRo.Client;

internal class FolderVersionEntry : BackupVersionList
{
    private readonly CloudFile _folder;
    private readonly BaseConnection _connection;

    /// <summary>
    /// The history path comes from the connection, for the version folder itself.
    /// </summary>
    internal FolderVersionEntry(BaseConnection connection, CloudFile folder, string name, CloudHistoryDatabase history)
        : base(connection.GetHistoryPath(folder), name, history)
    {
        _connection = connection;
        _folder = folder;
    }

    /// <summary>
    /// Two paths lead to versions. If the folder tree is already listed but no versions were built,
    /// they are built from the cached listing; if any level is unlisted, Load lists the subtree and
    /// builds them. A listed entry with no version subfolders returns an empty list.
    /// </summary>
    public override List<StoredVersion> GetVersions()
    {
        if (IsLoaded && versions.Count == 0 && ((CloudFolder)_folder).Folders.Length > 0) LoadVersions_OneAtTime();
        if (!IsLoaded)
            Load();

        return versions;
    }

    /// <summary>
    /// Counts as loaded when the version folder and each of its immediate subfolders have been
    /// listed; deeper levels are not checked. A source that is not a CloudFolder throws
    /// NotSupportedException.
    /// </summary>
    public override bool IsLoaded {
        get {
            if (_folder is CloudFolder)
            {
                if (((CloudFolder)_folder).IsLoaded() == false)
                {
                    return false;
                }
                CloudFolder[] subFolders = ((CloudFolder)_folder).Folders;
                foreach (CloudFolder folder in subFolders)
                {
                    if (folder.IsLoaded() == false)
                        return false;
                }
            }
            else
            {
                throw new NotSupportedException();
            }
            return true;
        }
    }

    /// <summary>
    /// Each immediate subfolder is one full version, dated by parsing its own listed name as a UTC
    /// date; its nested subfolders are differential versions built on top of it.
    /// </summary>
    private void LoadVersions_OneAtTime()
    {
        versions.Clear();
        //load folder file version
        foreach (CloudFolder version in ((CloudFolder)_folder).Folders)
        {
            // Each version folder is handled inside its own try: an exception drops the rest of
            // that folder and moves on to the next, and versions already added stay in the list.
            try
            {
                CloudFile2[] packageFiles = version.GetFiles();
                FileEntryVersion versionHistory = null;
                foreach (CloudFile2 info in packageFiles)
                {
                    // Exact, case-sensitive match against this entry's Label; the first match
                    // becomes the full version and later files are ignored.
                    if (info.GetListedName().Equals(((BackupItem)this).Label))
                    {
                        long compressedSize = info.GetDataLength();
                        versionHistory = new FileEntryVersion(this, _connection.GetHistoryPath(info),
                            BackupConvert.ParseUtcDate(info.ParentFolder.GetListedName()), info,
                            compressedSize, (CloudHistoryDatabase)Database);
                        versionHistory.CompressedSize = compressedSize;
                        versionHistory.IsBroken = info.IsIncomplete();
                        versions.Add(versionHistory);
                        break;
                    }
                }

                //load subfolders
                CloudFolder[] subversions = version.Folders;
                foreach (CloudFolder subversion in subversions)
                {
                    // Sizes are summed with checked arithmetic, so an overflow throws and ends
                    // this version folder through the surrounding catch. For example, files of 100
                    // and 50 bytes give 150.
                    long originalSize = 0;
                    CloudFile2 lastFile = null;
                    DateTime lastModified = DateTime.MinValue;
                    bool isVersionBroken = false;
                    foreach (CloudFile2 subfolderFile in subversion.GetFiles())
                    {
                        // A file with no data from the connection is logged and left out of the
                        // size, date and flags.
                        BackupVersion2 fileData = _connection.GetFileData(subfolderFile);
                        if (fileData == null)
                        {
                            Log2.WarnFormat5(StringTable.N(), subfolderFile.GetDataId());
                            continue;
                        }
                        originalSize = checked(originalSize + fileData.Size);
                        // Each file overwrites the date, so the last listed file that has data
                        // sets the version's time.
                        lastModified = fileData.StartTime;
                        if (fileData.IsDeleted) lastFile = subfolderFile;
                        isVersionBroken = isVersionBroken || fileData.IsComplete;
                    }
                    // A differential is added only when some file set lastFile and a date was
                    // read.
                    if (lastFile != null && lastModified != DateTime.MinValue)
                    {
                        FileEntryVersion subfolderVersionHistory = new FileEntryVersion(this,
                            _connection.GetHistoryPath(subversion), lastModified,
                            lastFile, originalSize, (CloudHistoryDatabase)Database);
                        // The summed size serves both as the constructor's size argument and as
                        // CompressedSize.
                        subfolderVersionHistory.CompressedSize = originalSize;
                        subfolderVersionHistory.IsDifferential = true;
                        // Marked broken when no full package was found in the same version folder,
                        // in which case its parent is null.
                        subfolderVersionHistory.IsBroken = isVersionBroken || versionHistory == null;
                        subfolderVersionHistory.SetDifferentialParent(versionHistory);
                        versions.Add(subfolderVersionHistory);
                    }
                }
            } catch (Exception)
            {
            }
        }
        // Sorted with StoredVersion.CompareTo after all version folders are read.
        versions.Sort();//order by date
    }

    /// <summary>
    /// Lists the whole subtree in one call before building, so the per-folder reads in
    /// LoadVersions_OneAtTime work on folders that are already listed.
    /// </summary>
    public override void Load()
    {
        bool lockTaken = false;
        try
        {
            Monitor.Enter(this, ref lockTaken);
            if (_folder is CloudFolder)
            {
                ((CloudFolder)_folder).LoadSubtree(null, null);
                LoadVersions_OneAtTime();
            }else
            {
                throw new NotSupportedException();
            }
        }
        finally
        {
            if (lockTaken)
                Monitor.Exit(this);
        }
    }

    public override CloudFile GetRootNode()
    {
        return _folder;
    }
}

internal class CloudFolderNode : FolderNode
{
    /// <summary>
    /// isScanned records that Id() has filled folders and files. It is also set directly on
    /// synthesized root nodes, so their children, which the parent adds, are never replaced by a
    /// scan of their own.
    /// </summary>
    protected readonly CloudFolder sourceItem;
    protected readonly BaseConnection connection;
    protected bool isScanned;
    private EventHandler<ProgressEventArgs2> progressChanged;

    public override FolderNode[] GetFolders()
    {
        EnsureLoaded();
        return folders.Values.ToArray();
    }

    public override BackupVersionList[] GetFiles()
    {
        EnsureLoaded();
        return files.Values.ToArray();
    }

    /// <summary>
    /// Scans when the node is loadable but empty while its source lists subfolders, and also when
    /// CanLoad is false. An FtpParseException from either scan is swallowed, leaving the node's
    /// contents as they are.
    /// </summary>
    protected override void EnsureLoaded()
    {
        try
        {
            if (CanLoad && folders.Count == 0 && files.Count == 0 && sourceItem.Folders.Length > 0)
            {
                Id();
            }
            if (!CanLoad)
            {
                Id();
            }
        }
        catch (FtpParseException)
        {
        }
    }

    /// <summary>
    /// True once the node has been scanned or its source folder has been listed.
    /// </summary>
    public override bool CanLoad
    {
        get
        {
            if (isScanned)
            {
                return true;
            }
            return sourceItem.IsLoaded();
        }
    }

    internal CloudFolderNode(BaseConnection connection, CloudFolder folder, string name, DatabaseBase database)
        : base(connection.GetHistoryPath(folder), name, database)
    {
        // The Label is taken from the folder's listed name, replacing any label the base
        // constructor derived from the name.
        this.connection = connection;
        ((BackupItem)this).Label = folder.GetListedName();
        sourceItem = folder;
    }

    public override CloudFile GetRootNode()
    {
        return sourceItem;
    }

    /// <summary>
    /// Returns at once when isScanned is set. Otherwise clears both dictionaries and rebuilds them
    /// from the source folder's subfolders and files. isScanned is set only at the end, so a scan
    /// that throws is redone from scratch on the next call.
    /// </summary>
    protected new virtual void Id()
    {
        if (isScanned)
        {
            return;
        }
        files.Clear();
        folders.Clear();
        foreach (CloudFolder folder in sourceItem.Folders)
        {
            // Subfolders that the history does not allow are skipped entirely.
            if (((CloudHistoryDatabase)Database).IsAllowedHistoryFolder(folder.GetListedName()))
            {
                // When the node is not populated and the splitter appears after the first
                // character, the subfolder holds the versions of one file, named by the part
                // before the splitter. An entry whose display name already exists is logged and
                // skipped.
                if (folder.GetListedName().IndexOf(connection.FolderSplitter) > 0 && !Label())
                {
                    string name = folder.GetListedName().Substring(0, folder.GetListedName().IndexOf(connection.FolderSplitter));
                    BackupVersionList entry = new FolderVersionEntry(connection, folder,
                        string.Format(StringTable.n(), ((BackupItem)this).Id, name), (CloudHistoryDatabase)Database);
                    entry.HistoryPath = string.Format(StringTable.n(), HistoryPath, name);
                    if (files.ContainsKey(entry.DisplayName))
                    {
                        Log2.WarnFormat5(StringTable.O(), entry.HistoryPath);
                    }
                    else
                    {
                        AddFile(entry);
                    }
                }
                else if (Label())
                {
                    // In a populated node, a name that ends with the splitter or lacks it becomes
                    // a direct child folder. Its history path swaps each splitter for the
                    // StringTable.o() text unless the splitter is ':'.
                    if (folder.GetListedName().EndsWith(connection.FolderSplitterString) || !folder.GetListedName().Contains(connection.FolderSplitterString))
                    {
                        string historyPath = folder.GetListedName();
                        if (connection.FolderSplitter != ':')
                        {
                            historyPath = historyPath.Replace(connection.FolderSplitterString, StringTable.o());
                        }
                        FolderNode child = new CloudFolderNode(connection, folder,
                            HistoryPathHelper.GetLocalPathFromHistory(folder.GetListedName()), Database);
                        child.HistoryPath = historyPath;
                        child.SetParent(this);
                        AddFolderIfMissing(child);
                    }
                    else
                    {
                        // Otherwise the name is split into a root part and a child part. The name
                        // contains the splitter, so there are at least two parts; a count other
                        // than two is logged, and only the first two parts are used.
                        string[] parts = folder.GetListedName().Split(connection.FolderSplitter);
                        if (parts.Length != 2)
                        {
                            Log2.ErrorFormat5(StringTable.P(), folder.GetListedName());
                        }
                        string rootPath = parts[0] + StringTable.o();
                        // The root is looked up among existing children by history path, ignoring
                        // case, so every name sharing a first part lands under one root node.
                        FolderNode root = null;
                        foreach (FolderNode existing in folders.Values)
                        {
                            if (string.Compare(existing.HistoryPath, rootPath, StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                root = existing;
                                break;
                            }
                        }
                        if (root == null)
                        {
                            // A new root is marked scanned and Professional, and is built over the
                            // same cloud folder as its first child.
                            root = new CloudFolderNode(connection, folder, string.Format(StringTable.p(), parts[0]), Database);
                            ((CloudFolderNode)root).isScanned = true;
                            root.SetNodeKind(ProductType2.Professional);
                            ((BackupItem)root).Label = parts[0];
                            root.HistoryPath = rootPath;
                            root.SetParent(this);
                            AddFolderIfMissing(root);
                        }
                        string childName = parts[1];
                        string childPath = string.Format(StringTable.Q(), parts[0], parts[1]);
                        // The child keeps the full listed name as its history path and hangs under
                        // the root, not under this node.
                        CloudFolderNode child = new CloudFolderNode(connection, folder, childPath, Database);
                        ((BackupItem)child).Label = childName;
                        child.HistoryPath = folder.GetListedName();
                        child.SetParent(root);
                        child.SetNodeKind(ProductType2.Professional);
                        ((CloudFolderNode)root).AddFolderIfMissing(child);
                    }
                }
                else
                {
                    // Any other subfolder becomes an ordinary child whose name and history path
                    // extend this node's own.
                    FolderNode child = new CloudFolderNode(connection, folder,
                        string.Format(StringTable.n(), ((BackupItem)this).Id, folder.GetListedName()), Database);
                    child.HistoryPath = string.Format(StringTable.n(), HistoryPath, folder.GetListedName());
                    child.SetParent(this);
                    AddFolderIfMissing(child);
                }
            }
        }
        // Each plain file becomes a single-version entry; AddFile throws if the name is already
        // taken, for instance by a version-folder entry with the same name.
        foreach (CloudFile2 file in sourceItem.GetFiles())
        {
            BackupVersionList entry = new SingleFileEntry(connection, file,
                string.Format(StringTable.n(), ((BackupItem)this).Id, file.GetListedName()), (CloudHistoryDatabase)Database);
            entry.HistoryPath = string.Format(StringTable.n(), HistoryPath, file.GetListedName());
            AddFile(entry);
        }
        isScanned = true;
    }

    public void AddProgressHandler(EventHandler<ProgressEventArgs2> handler)
    {
        progressChanged += handler;
    }

    public void RemoveProgressHandler(EventHandler<ProgressEventArgs2> handler)
    {
        progressChanged -= handler;
    }

    /// <summary>
    /// Loads the whole source subtree in one call, forwarding its progress to this node's handlers
    /// when there are any, then scans each node breadth-first. The casts hold because every child a
    /// scan creates here is a CloudFolderNode.
    /// </summary>
    public override List<BackupVersionList> GetAllFiles()
    {
        CloudFolder folder = sourceItem;
        List<BackupVersionList> ret = new List<BackupVersionList>();
        if (progressChanged != null)
        {
            folder.AddProgressHandler(new ProgressCallback(RaiseProgress));
        }
        try
        {
            folder.LoadSubtree(null, null);
        }
        finally
        {
            // Removal sits in finally, so the handler is detached even when loading throws.
            if (progressChanged != null)
            {
                folder.RemoveProgressHandler(new ProgressCallback(RaiseProgress));
            }
        }
        Queue<CloudFolderNode> queue = new Queue<CloudFolderNode>();
        queue.Enqueue(this);
        while (queue.Count > 0)
        {
            CloudFolderNode node = queue.Dequeue();
            node.Id();
            ret.AddRange(node.GetFiles());
            foreach (FolderNode child in node.GetFolders())
            {
                queue.Enqueue((CloudFolderNode)child);
            }
        }
        return ret;
    }

    protected void RaiseProgress(object sender, OperationProgress progress)
    {
        if (progressChanged != null)
        {
            // Repackages the loader's entry and byte counts for subscribers; a subscriber setting
            // IsCancelled marks the running operation cancelled.
            ProgressEventArgs2 args = new ProgressEventArgs2(progress.GetEntryCount(), progress.GetByteCount());
            progressChanged(this, args);
            if (args.IsCancelled)
            {
                progress.SetCancelled(true);
            }
        }
    }

    /// <summary>
    /// Holds this node's lock while the source listing is refreshed and the node is scanned.
    /// </summary>
    public override void Load()
    {
        bool lockTaken = false;
        try
        {
            Monitor.Enter(this, ref lockTaken);
            sourceItem.RefreshItems();
            Id();
        }
        finally
        {
            if (lockTaken)
                Monitor.Exit(this);
        }
    }
}

internal class GatedFolderNode : CloudFolderNode
{
    internal GatedFolderNode(BaseConnection connection, CloudFolder folder, string name, CloudHistoryDatabase history)
        : base(connection, folder, name, history)
    {
    }

    /// <summary>
    /// When the source folder does not exist, returns an empty array without loading anything.
    /// </summary>
    public override FolderNode[] GetFolders()
    {
        if (!sourceItem.DataExists())
        {
            return new FolderNode[0];
        }
        return base.GetFolders();
    }

    public override BackupVersionList[] GetFiles()
    {
        if (!sourceItem.DataExists())
        {
            return new BackupVersionList[0];
        }
        return base.GetFiles();
    }

    /// <summary>
    /// Skips loading entirely while the source folder is missing.
    /// </summary>
    protected override void EnsureLoaded()
    {
        if (sourceItem.DataExists())
        {
            base.EnsureLoaded();
        }
    }
}

internal class SafeGatedFolderNode : GatedFolderNode
{
    internal SafeGatedFolderNode(BaseConnection connection, CloudFolder folder, string name, CloudHistoryDatabase history)
        : base(connection, folder, name, history)
    {
    }

    /// <summary>
    /// Only the existence check is guarded: an FtpLightWebException there is logged and treated as
    /// an empty folder, while exceptions from the base getter still propagate.
    /// </summary>
    public override FolderNode[] GetFolders()
    {
        try
        {
            if (!sourceItem.DataExists())
            {
                return new FolderNode[0];
            }
        }
        catch (FtpLightWebException)
        {
            Log2.ErrorFormat5(StringTable.T(), sourceItem.GetDataName());
            return new FolderNode[0];
        }
        return base.GetFolders();
    }

    /// <summary>
    /// Applies the same guard as GetFolders, this time to the file list.
    /// </summary>
    public override BackupVersionList[] GetFiles()
    {
        try
        {
            if (!sourceItem.DataExists())
            {
                return new BackupVersionList[0];
            }
        }
        catch (FtpLightWebException)
        {
            Log2.ErrorFormat5(StringTable.T(), sourceItem.GetDataName());
            return new BackupVersionList[0];
        }
        return base.GetFiles();
    }
}
