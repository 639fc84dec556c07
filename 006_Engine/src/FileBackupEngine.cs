/*
 * Scans the local paths chosen for backup and compares what is on disk with the folders and files
 * recorded by earlier runs in the history database. It queues files for upload and deletes the
 * database records of items that have disappeared. AddFileEntry resolves a plan path, first as
 * given and then through a mapped share path. It passes folders to the recursive
 * LoadItemForFullScan and files to AddFileWithTime. TryBackupFile enters the same recursion after
 * deriving an add, Edit or Remove state from the plan's CollectedItems and NestedItems, and that
 * state decides which children each level visits. CanBackupFile keeps the engine's own files out,
 * and CreateDifferentialFile hashes a file in chunks against earlier versions, while the counters,
 * HistoryQueue and database come from the BackupJob base.
 */
using TorbeRo.Backup.Engine.Plan;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.PlanHistory;
using TorbeRo.Backup.Engine.Status;
using TorbeRo.Backup.Engine.Utils;
using TorbeRo.Backup.Engine.Utils.Report;
using TorbeRo.Base.StreamImpl;
using TorbeRo.Backup.Engine.Properties;
using Obfuscated.Strings;
using File = TorbeRo.Backup.Engine.PlanHistory.File;
using TorbeRo.Client.Command;

/// <summary>
/// File-system flavour of BackupJob: it supplies the directory walk, the filter for engine-owned
/// files and the chunk hashing used for differential uploads.
/// </summary>
public class FileBackupEngine : BackupJob
{
    public FileBackupEngine(TorbeRo.Backup.Engine.Plan.IBackupFileSettings backupFileSettings, CloudHistoryDatabase backuper, TorbeRo.Base.StreamImpl.ICancelable cancelState, Mutex statusMutex = null, TorbeRo.Backup.Engine.Status.PlanStatus status = null)
        : base(backupFileSettings, backuper, cancelState, statusMutex, status)
    {
    }

    /// <summary>
    /// Tries uploadPath as a folder, then as a file, then tries the share path mapped from
    /// localPath as a folder or file. Only when all of these fail does it record the entry as
    /// access denied or missing. snapshotTime and isExactMatch are used only when a file is found.
    /// </summary>
    public override void AddFileEntry(string uploadPath, string localPath, DateTime snapshotTime, bool isExactMatch = true)
    {
        // Computed before any existence check because the folder branch, the file branch and the
        // stale-record cleanup at the end all look records up by this history path.
        string historyPath = HistoryPathHelper.GetHistoryPathFromLocal(localPath, BackupFileSettings.CustomPath, uploadPath);
        EngineSettings.Instance.FindShareAndConnect(uploadPath);

        if (FileSystemHelper2.DirectoryExists(uploadPath))
        {
            // A folder starts as add and becomes Edit when some collected plan item's path begins
            // with this folder's path, so the scan below treats children that are collected items
            // specially.
            Operation state = Operation.add;
            if (IsCoveredByInclusion(new PlanItem(localPath)))
            {
                state = Operation.Edit;
            }
            // isRoot is true, so the hidden/system test is skipped for the entry folder itself;
            // the matching history folder is null on a first backup.
            LoadItemForFullScan(uploadPath, uploadPath, localPath, true, state, GetContext().FindFolderByPath(historyPath), true);
            return;
        }

        if (FileHelper.FileExists(uploadPath))
        {
            AddFileWithTime(uploadPath, uploadPath, localPath, GetContext().FindFileByPath(historyPath), snapshotTime, TransferDirection.Upload, isExactMatch);
            return;
        }

        // Fallback for a path that is not reachable as given; an empty result means there is no
        // mapping and the whole block is skipped.
        string dirPath = DrivePathResolver.MapSharePath(localPath);

        // Stays true only when neither the direct path nor the mapped path exists, which selects
        // the missing-path handling below.
        bool isContinueChecks = true;

        if (!string.IsNullOrEmpty(dirPath))
        {
            EngineSettings.Instance.FindShareAndConnect(dirPath);
            dirPath = LongPathResolver.ResolveLongPath(dirPath);

            if (FileSystemHelper2.DirectoryExists(dirPath))
            {
                Operation state = Operation.add;
                if (IsCoveredByInclusion(new PlanItem(localPath)))
                {
                    state = Operation.Edit;
                }
                // The mapped dirPath is the directory actually listed, while localPath stays the
                // name children are derived from for plan matching.
                LoadItemForFullScan(uploadPath, dirPath, localPath, true, state, GetContext().FindFolderByPath(historyPath), true);
                isContinueChecks = false;
            }
            else if (FileHelper.FileExists(dirPath))
            {
                AddFileWithTime(uploadPath, dirPath, localPath,
                                GetContext().FindFileByPath(historyPath), snapshotTime, TransferDirection.Upload, isExactMatch);
                isContinueChecks = false;
            }

            if (isContinueChecks)
            {
                // Logged only when the mapping existed but the mapped path was also not found.
                Log2.WarnFormat5(StringTable.am(), dirPath);
            }
        }

        if (isContinueChecks)
        {
            // Probes uploadPath once more. An UnauthorizedAccessException marks the entry as
            // access denied and returns before the missing-path handling, while any other
            // exception is only logged and falls through to it.
            try
            {
                new DatabaseFile(uploadPath).Refresh();
            }
            catch (UnauthorizedAccessException)
            {
                HistoryQueue.AddRecord(
                    new BackupHistoryEntry(Connection, Resources.strMessageFileAccessDenied, OperationTypes.Backup, localPath, 0,
                                           GetOperationId(), DateTime.Now, 0));
                Log2.Warn3(string.Format(StringTable.af(), uploadPath));
                // The denied entry is counted both as access denied and as a file, so it shows in
                // the file total as well.
                SetAccessDeniedCount(GetAccessDeniedCount() + 1);
                SetFileCount(GetFileCount() + 1);
                return;
            }
            catch (System.IO.FileNotFoundException exFileNotFound)
            {
                Log2.Error2(StringTable.aN(), exFileNotFound);
            }
            catch (System.Exception ex)
            {
                Log2.Error2(StringTable.an(), ex);
            }

            Log2.WarnFormat5(StringTable.aO(), localPath);
            // Reached for any path that was neither found nor denied, including after a
            // FileNotFoundException or another exception from the probe.
            SetMissingFileCount(GetMissingFileCount() + 1);
            HistoryQueue.AddRecord
                (
                    new BackupHistoryEntry(Connection, Resources.strMessagePathNotFound, OperationTypes.Backup, localPath, 0,
                                           GetOperationId(), DateTime.Now, 0)
                );

            // Stale records are cleared only for local, non-UNC paths with no share mapping.
            // Records for UNC or mapped paths are left as they are when the path cannot be found.
            if (!DrivePathParser.IsUncPath(uploadPath) && string.IsNullOrEmpty(dirPath))
            {
                // A monitored root is removed through its file record; any other folder has its
                // queue items removed through the folder tree below.
                if (((DatabaseBase)GetContext()).GetDatabase().IsMonitoredFolder(historyPath))
                {
                    File syncedRoot = ((DatabaseBase)GetContext()).GetDatabase().GetFile(historyPath);
                    if (syncedRoot != null)
                    {
                        ((DatabaseBase)GetContext()).GetDatabase().RemoveRootInfo(syncedRoot, true);
                    }
                }
                else
                {
                    FolderNode queueItem = GetContext().FindFolderByPath(historyPath);
                    if (queueItem != null)
                    {
                        // Breadth-first walk: the missing folder and every folder beneath it have
                        // their queue items removed. Files are not visited one by one here.
                        Queue<FolderNode> removing = new Queue<FolderNode>();
                        removing.Enqueue(queueItem);
                        while (removing.Count > 0)
                        {
                            FolderNode item = removing.Dequeue();
                            foreach (FolderNode child in item.GetFolders())
                            {
                                removing.Enqueue(child);
                            }
                            ((DatabaseBase)GetContext()).GetDatabase().RemoveQueueItem(((HistoryFolderNode)item).Label());
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Uploads a local folder (which lies in baseFolder) whole under a history folder: each file
    /// below it at historyPath followed by its path inside the folder.
    /// </summary>
    public void AddDirectory(string baseFolder, string folder, string historyPath, bool checkFilter)
    {
        string root = folder.TrimEnd('\\', '/');
        foreach (string file in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
        {
            // The path inside the folder is cut from the full file name. For example, folder
            // "C:\Data\" trims to "C:\Data", so "C:\Data\a\b.txt" gives "a\b.txt" and the history
            // path becomes historyPath + "\a\b.txt".
            AddFile(baseFolder, file, historyPath + "\\" + file.Substring(root.Length + 1).ReplaceSlashToBackSlash(), checkFilter);
        }
    }

    /// <summary>
    /// Uploads a local file (which lies in baseFolder) under the given history path, dated with the
    /// file's own time.
    /// </summary>
    public void AddFile(string baseFolder, string file, string historyPath, bool checkFilter)
    {
        // The local file serves as both upload and local path, and the existing record is looked
        // up by historyPath.
        AddFileWithTime(file, file, historyPath, GetContext().FindFileByPath(historyPath), DateTime.MinValue, TransferDirection.Both, checkFilter);
    }

    /// <summary>
    /// Works out the starting state for a scan. With includeFilter false it uses add without
    /// consulting the plan. A path inside the plan gets add, or Edit when a collected item lies at
    /// or below it. A path outside the plan gets Remove when an exclusion lies at or below it, and
    /// otherwise the method returns without scanning.
    /// </summary>
    public void TryBackupFile(string uploadPath, string localPath, string localFullPath, bool includeFilter = true)
    {
        Operation fileState = Operation.add;
        if (includeFilter)
        {
            bool fullScanPathIsBelongsToPlan = Plan.IsPathBelongsToPlan(localFullPath, Items, ExtraItems, BackupFileSettings.BackupFilter, BackupFileSettings.ExcludeFodlerList, false, false);
            PlanItem candidate = new PlanItem(localFullPath);
            if (fullScanPathIsBelongsToPlan)
            {
                if (IsCoveredByInclusion(candidate))
                {
                    fileState = Operation.Edit;
                }
            }
            else
            {
                if (IsCoveredByExclusion(candidate))
                {
                    fileState = Operation.Remove;
                }
                else
                {
                    return;
                }
            }
        }

        string historyPath = HistoryPathHelper.GetHistoryPathFromLocal(localFullPath, BackupFileSettings.CustomPath, uploadPath);
        // localPath is the directory listed on disk, while localFullPath is the plan-level name
        // that children's plan paths are built from.
        LoadItemForFullScan(uploadPath, localPath, localFullPath,
                            true, fileState, GetContext().FindFolderByPath(historyPath),
                            includeFilter);
    }

    /// <summary>
    /// Recursive scan of one directory. It lists the subdirectories by lowercase name and indexes
    /// the children recorded under parentOnFS. It recurses into each subdirectory with a state
    /// derived from fileState, deletes records of folders that are gone and queues the filtered
    /// files. It then drops records of files no longer present and finally records an empty folder
    /// if needed.
    /// </summary>
    private void LoadItemForFullScan(string uploadPath, string localPath, string localFullPath, bool isRoot, Operation fileState, FolderNode parentOnFS, bool includeFilter = true)
    {
        // Waiting and releasing right away works as a gate: the scan pauses while another holder
        // owns the plan mutex but does not keep it during the scan.
        if (PlanMutex != null)
        {
            FileLockHelper.Wait(PlanMutex);
            FileLockHelper.Release(PlanMutex);
        }

        // Checked on entry to every level, so a cancel stops the walk from descending further.
        if (Cancelled)
            return;

        // Keys are lowercase leaf names so they can be matched against the lowercase labels of
        // earlier records.
        Dictionary<string, string> newChilds = new Dictionary<string, string>(); // Only used for directories

        Log2.DebugFormat5(StringTable.ao(), localPath);

        // Get the list of child directories in the current directory
        try
        {
            // Only folders below the entry folder can be skipped as hidden or system, and only
            // when the filter does not include such items.
            if (!isRoot
                && !BackupFileSettings.BackupFilter.IncludeSystemAndHidden)
            {
                bool ignore = false;
                try
                {
                    // If the attribute check throws, ignore stays false and the folder is scanned
                    // anyway.
                    ignore = FilesFilter.IsHiddenOrSystem(localPath);
                }
                catch (Exception ex)
                {
                    Log2.WarnFormat4(StringTable.aP(), localPath, ex.Message);
                }

                if (ignore)
                {
                    Log2.InfoFormat4(StringTable.ap(), localPath);
                    return;
                }
            }

            foreach (string fullPath in Directory.GetDirectories(localPath))
            {
                // Despite its name, this holds the lowercase leaf name, e.g. "C:\Data\Photos"
                // gives "photos".
                var historyPath = PathHelper.GetFileName(fullPath).ToLower();
                if (string.IsNullOrWhiteSpace(historyPath))
                {
                    Log2.ErrorFormat5(StringTable.aQ(), localPath);
                    continue;
                }

                // Two folders whose names differ only by case map to one key; the later one is
                // logged and skipped.
                if (newChilds.ContainsKey(historyPath))
                {
                    Log2.ErrorFormat5(StringTable.aq(), historyPath);
                    continue;
                }

                try
                {
                    newChilds.Add(historyPath, fullPath);
                }
                catch
                {
                    Log2.ErrorFormat4(StringTable.aR(), historyPath, fullPath);
                    // The rethrow is caught by the handler below, which records it and abandons
                    // this directory.
                    throw;
                }

            }
        }
        catch (System.Exception ex)
        {
            // Any failure while listing this directory is recorded and counted as access denied,
            // even when it is not an access error. Returning here skips the deletion steps, so
            // records under an unreadable folder are kept.
            string msg;
            if (ex is UnauthorizedAccessException)
            {
                msg = Resources.strMessageFolderAccessDenied;
                Log2.Warn3(string.Format(StringTable.ar(), localPath));
            }
            else
            {
                msg = ex.Message;
                Log2.ErrorFormat4(StringTable.aS(), localPath, ex.Message);
                // A path-too-long failure logs only the short message, without the full exception.
                if (!(ex is PathTooLongException))
                    Log2.Error3(ex);
            }

            HistoryQueue.AddRecord(
                new BackupHistoryEntry(Connection, msg, OperationTypes.Backup,
                                       localPath, 0, GetOperationId(), DateTime.Now, 0));

            SetAccessDeniedCount(GetAccessDeniedCount() + 1);
            return;
        }

        // Children recorded by earlier runs, keyed by lowercase label so they match the keys of
        // newChilds and newNames.
        Dictionary<string, FolderNode> oldFolders = new Dictionary<string, FolderNode>();
        Dictionary<string, BackupVersionList> oldFiles = new Dictionary<string, BackupVersionList>();
        // Get the list of existing child items from previous backups
        if (parentOnFS != null)
        {
            foreach (FolderNode item in parentOnFS.GetFolders())
            {
                string comparablePath = ((BackupItem)item).Label.ToLower();
                try
                {
                    oldFolders.Add(comparablePath, item);
                }
                catch
                {
                    Log2.ErrorFormat5(StringTable.@as(), ((BackupItem)item).Label);
                    if (oldFolders.ContainsKey(comparablePath))
                        Log2.ErrorFormat5(StringTable.aT(), ((BackupItem)oldFolders[comparablePath]).Label);
                    // Duplicate labels in the database are rethrown out of this method. In a
                    // recursive call, the caller's per-child handler records the failure and moves
                    // on.
                    throw;
                }
            }

            foreach (BackupVersionList item in parentOnFS.GetFiles())
            {
                string comparablePath = ((BackupItem)item).Label.ToLower();
                try
                {
                    oldFiles.Add(comparablePath, item);
                }
                catch
                {
                    Log2.ErrorFormat5(StringTable.at(), item.Label);
                    if (oldFiles.ContainsKey(comparablePath))
                        Log2.ErrorFormat5(StringTable.aU(), oldFiles[comparablePath].Label);
                    throw;
                }
            }
        }

        // Process items from the existing data
        foreach (KeyValuePair<string, string> cdr in newChilds)
        {
            string fullPath = cdr.Value; // Get the dir path

            try
            {
                LocalFile fileInfo = new LocalFile(fullPath);

                try
                {
                    // Reparse points are skipped unless they are mount points. If reading the
                    // attributes fails, the folder is still processed.
                    if ((fileInfo.Attributes & FileAttributes.ReparsePoint) == FileAttributes.ReparsePoint && !fileInfo.IsMountPoint)
                    {
                        Log2.DebugFormat5(StringTable.au(), fullPath);
                        continue;
                    }
                }
                catch (Exception ex)
                {
                    Log2.WarnFormat4(StringTable.aV(), fullPath, ex.Message);
                }

                Operation planItemState = Operation.add;
                // Plan-level path of the child: it is matched against plan items and becomes the
                // next level's localFullPath.
                string childlocalUploadPath = DrivePathResolver.ReplacePathPrefix(fullPath, localPath, localFullPath);

                #region childs processing and excluding

                // With includeFilter false, the exclude list and the state table are bypassed and
                // every child is scanned as add.
                if (includeFilter)
                {
                    bool isExcluded = false;
                    // The first matching exclusion mask skips the child and everything beneath it.
                    foreach (string excludedFolder in BackupFileSettings.ExcludeFodlerList)
                    {
                        if (FilesFilter.MatchesMask(fileInfo.FullName, excludedFolder))
                        {
                            isExcluded = true;
                            break;
                        }
                    }

                    if (isExcluded)
                    {
                        Log2.InfoFormat4(StringTable.av(), fullPath);
                        continue;
                    }

                    // State table for subfolders. Under add, every child is added. Under Edit, a
                    // child that is itself a collected item is skipped, or gets Remove when an
                    // exclusion lies beneath it. Under Edit, a child holding a collected item gets
                    // Edit, and any other child gets add. Under Remove, a child that is itself a
                    // nested item gets Edit or add, a child holding an exclusion stays Remove, and
                    // any other child is skipped.
                    switch (fileState)
                    {
                        case Operation.add:
                            break;
                        case Operation.Edit:
                            var pitem = new PlanItem(childlocalUploadPath);
                            if (CollectedItems.Contains(pitem))
                            {
                                if (IsCoveredByExclusion(pitem))
                                {
                                    Log2.InfoFormat4(StringTable.aW(), childlocalUploadPath);
                                    planItemState = Operation.Remove;
                                }
                                else
                                {
                                    Log2.InfoFormat4(StringTable.aw(), childlocalUploadPath);
                                    continue;
                                }
                            }
                            else if (IsCoveredByInclusion(pitem))
                            {
                                planItemState = Operation.Edit;
                            }
                            else
                            {
                                planItemState = Operation.add;
                            }
                            break;
                        case Operation.Remove:
                            PlanItem excluded = new PlanItem(childlocalUploadPath);
                            if (NestedItems.Contains(excluded))
                            {
                                if (IsCoveredByInclusion(excluded))
                                {
                                    planItemState = Operation.Edit;
                                }
                                else
                                {
                                    planItemState = Operation.add;
                                }
                            }
                            else if (IsCoveredByExclusion(excluded))
                            {
                                planItemState = Operation.Remove;
                            }
                            else
                            {
                                continue;
                            }
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                }


                // Null when no earlier record has the same lowercase name, so the child's own
                // children have nothing to be compared with.
                FolderNode correspondingSavedItem = null;
                if (parentOnFS != null)
                {
                    if (oldFolders.ContainsKey(cdr.Key))
                    {
                        correspondingSavedItem = oldFolders[cdr.Key];
                    }
                }

                // fullPath becomes the next directory to list, and isRoot false enables the
                // hidden/system test for it.
                LoadItemForFullScan(uploadPath, fullPath, childlocalUploadPath, false, planItemState, correspondingSavedItem, includeFilter);
                #endregion
            }
            catch (System.Exception ex)
            {
                // A failure in one child, including a rethrow from deeper levels, is recorded and
                // counted, and the loop goes on with the next sibling.
                string msg;
                if (ex is UnauthorizedAccessException)
                {
                    msg = Resources.strMessageFolderAccessDenied;
                    Log2.Warn3(string.Format(StringTable.aX(), fullPath));
                }
                else
                {
                    msg = ex.Message;
                    Log2.ErrorFormat4(StringTable.ax(), fullPath, ex.Message);
                    if (!(ex is PathTooLongException))
                        Log2.Error3(ex);
                }

                HistoryQueue.AddRecord(
                    new BackupHistoryEntry(Connection, msg, OperationTypes.Backup,
                                           fullPath, 0, GetOperationId(), DateTime.Now, 0));

                SetAccessDeniedCount(GetAccessDeniedCount() + 1);
            }
        }

        // Processing deleted items
        Queue<FolderNode> deleted = new Queue<FolderNode>();
        // newChilds holds every listed subdirectory, including those skipped, excluded or failed
        // above, so only folders really absent from disk are deleted.
        foreach (KeyValuePair<string, FolderNode> oldChild in oldFolders)
        {
            if (!newChilds.ContainsKey(oldChild.Key))
            {
                FolderNode toDelete = oldChild.Value;
                deleted.Enqueue(toDelete);
            }
        }

        // Same breadth-first removal as in AddFileEntry: the vanished folder and all folders
        // beneath it.
        while (deleted.Count > 0)
        {
            FolderNode item = deleted.Dequeue();
            foreach (FolderNode child in item.GetFolders())
            {
                deleted.Enqueue(child);
            }
            ((DatabaseBase)GetContext()).GetDatabase().RemoveQueueItem(((HistoryFolderNode)item).Label());
        }

        // Get the list of files from the current directory and add them to the backup plan
        try
        {
            // Only files that pass the plan's filter are considered for upload.
            string[] files = BackupFileSettings.BackupFilter.GetFilteredFiles(localPath);
            Log2.DebugFormat5(StringTable.aY(), files.Length);

            HashSet<string> newNames = new HashSet<string>();
            foreach (string fullPath in files)
            {
                var historyName = PathHelper.GetFileName(fullPath).ToLower();
                // Files whose names differ only by case: the first one listed is kept and the rest
                // are logged and skipped.
                if (newNames.Contains(historyName))
                {
                    Log2.WarnFormat5(StringTable.ay(), fullPath);
                    continue;
                }
                else
                {
                    newNames.Add(historyName);
                }

                string childlocalUploadPath = DrivePathResolver.ReplacePathPrefix(fullPath, localPath, localFullPath);

                // File rules per state: under add, every file is queued. Under Edit, files that
                // are themselves collected items are skipped. Under Remove, only files listed as
                // nested items are queued.
                if (includeFilter)
                {
                    // Check current state of file => check if this need to be send to queue 
                    switch (fileState)
                    {
                        case Operation.add:
                            break;
                        case Operation.Edit:
                            if (CollectedItems.Contains(new PlanItem(childlocalUploadPath)))
                            {
                                Log2.InfoFormat4(StringTable.aZ(), childlocalUploadPath);
                                continue;
                            }
                            break;
                        case Operation.Remove:
                            if (!NestedItems.Contains(new PlanItem(childlocalUploadPath)))
                            {
                                continue;
                            }
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                }

                BackupVersionList correspondingSavedItem = null;
                if (oldFiles.ContainsKey(historyName))
                {
                    correspondingSavedItem = oldFiles[historyName];
                }
                AddFileWithMode(uploadPath, fullPath, childlocalUploadPath, correspondingSavedItem, TransferDirection.Upload, includeFilter);
            }

            // Built from the unfiltered listing, so a file that still exists but is now filtered
            // out is not treated as deleted below.
            Dictionary<string, string> currentFiles = new Dictionary<string, string>();
            foreach (string fullPath in Directory.GetFiles(localPath))
            {
                try
                {
                    var fileName = PathHelper.GetFileName(fullPath);
                    if (currentFiles.ContainsKey(fileName.ToLower()))
                    {
                        Log2.WarnFormat4(StringTable.az(), fileName, currentFiles[fileName.ToLower()]);
                    }
                    else
                    {
                        currentFiles.Add(fileName.ToLower(), fullPath);
                    }
                }
                catch
                {
                    Log2.ErrorFormat4(StringTable.BA(), PathHelper.GetFileName(fullPath), fullPath);
                    throw;
                }
            }

            // A record whose file is gone gets RemoveRootInfo with true. A record whose file is
            // present but whose ExpirationTime is not DateTime.MaxValue gets RemoveRootInfo with
            // false.
            foreach (KeyValuePair<string, BackupVersionList> pair in oldFiles)
            {
                if (!currentFiles.ContainsKey(pair.Key))
                {
                    ((DatabaseBase)GetContext()).GetDatabase().RemoveRootInfo(((FileNode)pair.Value).Id, true);
                }
                else if (pair.Value.ExpirationTime != DateTime.MaxValue)
                {
                    ((DatabaseBase)GetContext()).GetDatabase().RemoveRootInfo(((FileNode)pair.Value).Id, false);
                }
            }

            // include empty folders
            if (parentOnFS == null && files.Length == 0 && newChilds.Count == 0 && BackupFileSettings.BackupEmptyFolders && Connection.IsSupportBackupEmptyFolders)
            {
                // Reached only when no earlier history folder exists, no files passed the filter,
                // there are no subdirectories, and both the plan and the connection allow empty
                // folders.
                Log2.InfoFormat4(StringTable.Ba(), localFullPath);
                string historyPath = HistoryPathHelper.GetHistoryPathFromLocal(localFullPath, BackupFileSettings.CustomPath, uploadPath);
                BackupFolder2 folderItem = CreateCloudFolder(historyPath, localFullPath);
                RaiseTaskFinished(folderItem);
            }
        }
        catch (System.Exception ex)
        {
            // Unlike a directory-listing failure, a failure here is recorded in history without
            // touching the counters.
            Log2.Error2(string.Format(StringTable.BB(), localFullPath), ex);

            HistoryQueue.AddRecord(
                new BackupHistoryEntry(Connection, ex.Message, OperationTypes.Backup,
                                       localFullPath, 0, GetOperationId(), DateTime.Now, 0));
        }
    }

    /// <summary>
    /// True when any nested item's ComparablePath begins with the candidate's, i.e. the candidate
    /// is an excluded item or an ancestor of one. For example, candidate "c:\data" and nested item
    /// "c:\data\tmp" give true. An empty NestedItems gives false.
    /// </summary>
    protected bool IsCoveredByExclusion(TorbeRo.Backup.Engine.Plan.PlanItem candidate)
    {
        foreach (var pitem in NestedItems)
        {
            if (pitem.ComparablePath.StartsWith(candidate.ComparablePath))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Same prefix test against CollectedItems: true when the candidate is a collected item or
    /// contains one.
    /// </summary>
    protected bool IsCoveredByInclusion(TorbeRo.Backup.Engine.Plan.PlanItem candidate)
    {
        foreach (var pitem in CollectedItems)
        {
            if (pitem.ComparablePath.StartsWith(candidate.ComparablePath))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Entries that are not FileEntry are allowed without checks. A file is refused when it fails
    /// the StringTable test, begins with the engine's current database file path, or sits directly
    /// in one of two named folders under the default settings folder.
    /// </summary>
    protected override bool CanBackupFile(PathEntry info)
    {
        if (!(info is FileEntry))
        {
            return true;
        }

        string fileName = ((FileEntry)info).Path;

        if (!fileName.StartsWith(StringTable.Bb()) && fileName.Contains(StringTable.BC()))
        {
            Log2.WarnFormat5(StringTable.Bc(), fileName);
            return false;
        }

        // A prefix match, so any path beginning with the database file path is refused too, such
        // as one with a suffix appended. A history entry is also recorded.
        if (fileName.StartsWith(EngineSettings.CurrentDatabaseFilePath, StringComparison.OrdinalIgnoreCase))
        {
            Log2.ErrorFormat5(StringTable.BD(), EngineSettings.CurrentDatabaseFilePath);
            HistoryQueue.AddRecord(
                new BackupHistoryEntry(Connection, Resources.strMessageIgnoringDatabaseFile,
                                       OperationTypes.Backup, fileName, 0, GetOperationId(), DateTime.Now, 0));
            return false;
        }

        string parentFodlerFullPath = PathHelper.GetDirectoryPath(fileName);
        if (parentFodlerFullPath.StartsWith(EngineSettings.DefaultSettingsFolder.TrimEnd('\\'), StringComparison.CurrentCultureIgnoreCase))
        {
            // For example, settings folder "C:\Settings\" trims to "C:\Settings", and parent
            // "C:\Settings\X" gives subpath "\X" and trimmed "X". Only a direct child folder can
            // match, since "X\Y" compares unequal.
            string subpath = parentFodlerFullPath.Substring(EngineSettings.DefaultSettingsFolder.TrimEnd('\\').Length);
            string trimmed = subpath.Trim('\\');
            if (string.Compare(trimmed, StringTable.Bd(), StringComparison.OrdinalIgnoreCase) == 0)
            {
                Log2.WarnFormat5(StringTable.BE(), fileName);
                return false;
            }

            if (string.Compare(trimmed, StringTable.Be(), StringComparison.OrdinalIgnoreCase) == 0)
            {
                Log2.WarnFormat5(StringTable.BF(), fileName);
                return false;
            }
        }

        return true;

    }

    /// <summary>
    /// Progress handler shared by both hashing paths: it reports the path and byte count and sets
    /// Cancel on the event so the hasher stops when the job is cancelled.
    /// </summary>
    private void UpdateMd5Status(object sender, ProgressEventArgs status)
    {
        UpdateStatus(ExecutionStatus.CalculatingMD5,
            String.Format(Resources.BaseCopyQueueCreator_MD5_Progress, status.Path, BackupConvert.FormatByteSize(status.TotalBytes)));

        // if cancel requested stop hashing
        if (Cancelled)
        {
            status.Cancel = true;
        }
    }

    /// <summary>
    /// Hashes filePath in chunks and stores the checksums against itemFile.LastVersion, together
    /// with its chunk size, as the base for later differential comparisons. Any exception is logged
    /// and swallowed.
    /// </summary>
    protected override void RestoreDifferentialBase(string filePath, string rootPath, File itemFile)
    {
        // calculate md5 for file at first 
        try
        {
            uint differentialFileSize;
            using (LocalFileHasher fileBaseCalculator = new LocalFileHasher(filePath, rootPath, 0))
            {
                fileBaseCalculator.SetCancelToken(GetCancelable());
                fileBaseCalculator.AddProgressHandler(new EventHandler<ProgressEventArgs>(UpdateMd5Status));

                // Read before the chunks are consumed; it is the count passed to AddHashes
                // afterwards.
                differentialFileSize = fileBaseCalculator.ChunkCount;

                List<FileFingerprint> md5Items;
                // Each batch is saved as soon as it is read, until ReadChunks returns an empty
                // list.
                while ((md5Items = fileBaseCalculator.ReadChunks()).Count > 0)
                {
                    ((DatabaseBase)GetContext()).GetDatabase().SaveDifferentialMd5(GetOperationId(), itemFile.LastVersion, md5Items);
                }

                itemFile.LastVersion.DifferentialPageSize = fileBaseCalculator.ChunkSize;
                // save last page info 
                ((DatabaseBase)GetContext()).GetDatabase().AddOrUpdate(itemFile, itemFile.LastVersion);
            }

            // After a cancel, the batches already saved stay in the database, but AddHashes and
            // the status update are skipped.
            if (!Cancelled)
            {
                ((DatabaseBase)GetContext()).GetDatabase().AddHashes(GetOperationId(), itemFile.LastVersion, differentialFileSize);
                UpdateStatus(ExecutionStatus.UpdatedFileSearch, string.Empty);
            }
        }
        catch (System.Exception ex)
        {
            Log2.Error2(string.Format(StringTable.Bf(), filePath), ex);
        }
    }

    /// <summary>
    /// Builds a chunked upload item and hashes its source. It returns null when a snapshot cannot
    /// be opened, the run was cancelled or no checksums were collected. It returns a failed item
    /// when opening the file throws. Exceptions from hashing itself propagate after the hasher is
    /// disposed.
    /// </summary>
    protected override BackupFile2 CreateDifferentialFile(bool isIncremental,
        File file, string historyPath, string uploadPath, PathEntry info, TransferDirection direction,
        DateTime snapshotFileTime, long length)
    {
        // Starting chunk size from the length; it may be replaced below by the chunk size of
        // earlier versions.
        int pageSize = FileChunkHasher.ChooseChunkSize(length);

        ChunkedBackupFile item;

        FileChunkHasher options;

        if (info is FileEntry)
        {
            string fileToLoad = ((FileEntry)info).Path;
            item = new ChunkedBackupFile(GetOperationId(), historyPath, uploadPath, fileToLoad, snapshotFileTime, length, Connection, BackupFileSettings, file);

            // A snapshot is used only when UseVssSnapshot agrees and the plan enables snapshots
            // for differential uploads.
            bool useVss = UseVssSnapshot(direction, fileToLoad);
            try
            {
                if (useVss && BackupFileSettings.UseVSSForDifferentialUpload)
                {
                    // Failing to open the snapshot yields null, so no item is produced for this
                    // file.
                    if (!((BackupFile2)item).TryOpenSnapshot(Cancelable))
                    {
                        return null;
                    }
                }
                else if (BackupFileSettings.UseShareReadWriteModeOnError == false)
                {
                    item.OpenReadHandle();
                }
            }
            catch (System.Exception ex)
            {
                // Access failed: record this attempt as a faulted operation
                HistoryQueue.AddRecord(new BackupHistoryEntry(item, ex.Message));
                ((BackupItem2)item).Status = FileSystemEvent.Deleted;
                ((BackupItem2)item).Error = ex;
                // The item is returned rather than null, marked Deleted and carrying the
                // exception, so the failure is reported through the item.
                return item;
            }

            // Hashes the item's RemotePath rather than fileToLoad.
            options = new LocalFileHasher(((BackupItem2)item).RemotePath, uploadPath, pageSize);
        }
        else if (info is StreamEntry)
        {
            StreamEntry dataFile = (StreamEntry)info;
            item = new ChunkedBackupFile(GetOperationId(), historyPath, uploadPath, dataFile.Path, snapshotFileTime, length, Connection, BackupFileSettings, file);
            options = new StreamHasher(dataFile.Path, uploadPath, pageSize);
        }
        else
        {
            throw new NotImplementedException();
        }

        item.SetPageSize(pageSize);

        // Full when the run is not incremental or a full backup is forced; the version record is
        // written with the inverse flag.
        bool isFullBackupRuntime = !isIncremental || BackupFileSettings.RuntimeForceFullBackup;
        item.UpdateVersionRecord(((DatabaseBase)GetContext()).GetDatabase(), true, !isFullBackupRuntime);

        File.GetDifferentialFileInfoData differentialFileInfo = null;

        try
        {
            options.SetCancelToken(GetCancelable());
            options.AddProgressHandler(new EventHandler<ProgressEventArgs>(UpdateMd5Status));
            // Chunk index at the start of each batch, used to fetch the matching range of earlier
            // checksums.
            uint differentialCalculatorVersionId = options.CurrentChunkIndex;

            bool isRebuildChunks = false;

            var fileInfo = ((DatabaseBase)GetContext()).GetDatabase().GetFile(historyPath);
            if (fileInfo != null)
            {
                // Iterates an array copy, so versions can be deleted while looping.
                foreach (FileVersion ver in fileInfo.Versions.ToArray())
                {
                    // Broken versions whose MD5 was already calculated are deleted before the
                    // differential base is chosen.
                    if (ver.IsBroken && ver.IsMd5Calculated)
                    {
                        Log2.InfoFormat3(StringTable.BG(), historyPath, ver.ModifyDateUTC);
                        ((DatabaseBase)GetContext()).GetDatabase().DeleteFileVersion(fileInfo, ver);
                    }
                }

                // Earlier versions are consulted unless a full backup is forced without the size
                // condition.
                if (!BackupFileSettings.RuntimeForceFullBackup || BackupFileSettings.ForceFullApplyDiffSizeCondition)
                {
                    differentialFileInfo = fileInfo.GetDifferentialFileInfo();
                    // In a simple plan, chunks are compared only when the last version is simple
                    // and has the same history path; no differential index is set.
                    if (BackupFileSettings.IsSimple)
                    {
                        if (fileInfo.LastVersion != null
                            && string.CompareOrdinal(fileInfo.LastVersion.HistoryPath, historyPath) == 0
                            && fileInfo.LastVersion.isSimple)
                        {
                            isRebuildChunks = true;
                        }
                    }
                    else if (fileInfo.LastVersion.isSimple)
                    {
                        // A non-simple plan whose last version is simple falls back to a full
                        // upload.
                        Log2.WarnFormat5(StringTable.Bg(), historyPath);
                    }
                    else if (BackupFileSettings.RuntimeForceFullBackup
                        && BackupFileSettings.ForceFullApplyDiffSizeCondition
                        && differentialFileInfo.Totaldiffsize * 100 > differentialFileInfo.FullVersionSize * BackupFileSettings.ForceFullDiffSizeCondition)
                    {
                        // Forced full when the differentials grow too large relative to the full
                        // version. For example, a limit of 50 with a 100 MB full version and 60 MB
                        // of differentials gives 6000 > 5000, so a full upload is made.
                        Log2.InfoFormat2(StringTable.BH(), historyPath, BackupConvert.FormatByteSize(differentialFileInfo.Totaldiffsize), BackupConvert.FormatByteSize(differentialFileInfo.FullVersionSize));
                    }
                    else
                    {
                        // Otherwise the item becomes the next differential of the recorded parent
                        // version.
                        isRebuildChunks = true;
                        item.SetDifferentialIndex(differentialFileInfo.NextDifferentialIndex);
                        item.SetDifferentialParentVersionId(differentialFileInfo.DifferentialParent);
                    }
                }
            }

            // Earlier checksums can only be compared chunk for chunk at the same size, so the
            // recorded size replaces the chosen one and the version record is rewritten.
            if (isRebuildChunks
                && differentialFileInfo.PageSize > 0
                && differentialFileInfo.PageSize != options.ChunkSize)
            {
                Log2.InfoFormat4(StringTable.Bh(), differentialFileInfo.PageSize);
                options.SetChunkSize(differentialFileInfo.PageSize);
                item.SetPageSize(options.ChunkSize);
                item.UpdateVersionRecord(((DatabaseBase)GetContext()).GetDatabase(), true, true);
            }

            List<FileFingerprint> resultChunks;
            while ((resultChunks = options.ReadChunks()).Count > 0)
            {
                if (isRebuildChunks)
                {
                    // Fetches the earlier checksums for this batch's index range and replaces the
                    // batch with the result of DiffChunks against them.
                    var oldDifferentialFileInfos = new List<FileFingerprint>(((DatabaseBase)GetContext()).GetDatabase().GetDifferentialVersionMd5s(differentialFileInfo.DifferentialVersions, options.ChunkCount, differentialCalculatorVersionId, FileChunkHasher.ChunksPerPass).Values);
                    resultChunks = FileChunkHasher.DiffChunks(oldDifferentialFileInfos, resultChunks);
                }

                for (int i = 0; i < resultChunks.Count; i++)
                {
                    item.HashList.Add(resultChunks[i].Checksum);
                }

                if (resultChunks.Count > 0)
                {
                    ((DatabaseBase)GetContext()).GetDatabase().SaveDifferentialMd5(GetOperationId(), ((BackupFile2)item).HistoryPath, resultChunks);
                }

                // Advances to the next batch's starting index.
                differentialCalculatorVersionId = options.CurrentChunkIndex;
            }

            item.SetChunkCount(options.ChunkCount);
        }
        finally
        {
            // Runs even when hashing throws, so the hasher is released on every path out of the
            // try.
            options.Dispose();
        }

        // On cancel, batches saved so far stay in the database, but no item is returned.
        if (Cancelled)
        {
            return null;
        }

        // No checksums collected: the backup mode is recalculated for the history path and nothing
        // is uploaded.
        if (item.HashList.Count == 0)
        {
            Log2.InfoFormat4(StringTable.BI(), historyPath);
            ((DatabaseBase)GetContext()).GetDatabase().CalculateBackupMode(((BackupFile2)item).HistoryPath);
            return null;
        }

        UpdateStatus(ExecutionStatus.UpdatedFileSearch, string.Empty);

        // An incremental run whose last version is broken flags the item and reuses that version's
        // FileNameIV.
        if (isIncremental && file.LastVersionBroken)
        {
            item.BreakFileVersionFlag = true;
            item.FileNameIV = file.LastVersion.FileNameIV;
        }

        if (item.IsFull)
        {
            Log2.InfoFormat2(StringTable.Bi(), historyPath, item.HashList.Count, item.HistoryPath);
        }
        else
        {
            Log2.InfoFormat2(StringTable.BJ(), historyPath, item.HashList.Count, (differentialFileInfo == null ? StringTable.Bj() : differentialFileInfo.NextDifferentialIndex.ToString(System.Globalization.CultureInfo.InvariantCulture)));
        }

        return item;
    }

    /// <summary>
    /// CreateDifferentialFile also requires UseVSSForDifferentialUpload before it opens a snapshot.
    /// </summary>
    protected override bool UseVssSnapshot(TransferDirection direction, string path)
    {
        return direction == default(TransferDirection) && VssSnapshotManager.IsVolumeSupported(path);
    }
}
