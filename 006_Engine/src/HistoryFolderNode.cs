/*
 * Builds one folder level of the storage tree lazily. The first child accessor calls EnsureLoaded,
 * which fills the files and folders collections from the database. Files come from GetFolderFiles
 * for this node's drive ID, and some disabled or wholly broken copies are filtered out depending
 * on database settings. Subfolders come from GetSubFolders and become new HistoryFolderNode
 * children. Each child's kind, label and HistoryPath depend on this node's own kind and on the
 * shape of the subfolder path. A static list shared by all instances caps loaded nodes at ten and
 * unloads the least recently loaded one. Each node's syncRoot guards its own load, and the shared
 * list is locked separately.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorbeRo.Backup.Engine.Properties;
using Obfuscated.Strings;
using PlanHistory = TorbeRo.Backup.Engine.PlanHistory;

/// <summary>
///   Represents storage tree node for files and folders on backup storage
/// </summary>
public class HistoryFolderNode : FolderNode
{
    /// <summary>
    /// Shared by all instances and ordered from least to most recently loaded. Once a node is
    /// evicted from it, that node drops its children.
    /// </summary>
    private static List<HistoryFolderNode> loadedNodes = new List<HistoryFolderNode>(checked(10));
    private readonly DatabaseUtil database;
    private readonly int driveDbId;
    private readonly int deleteOption;
    private bool isModified;

    /// <summary>
    /// True once the children have been filled without error. Load() clears it so the next access
    /// rebuilds them.
    /// </summary>
    private bool isLoaded;

    private CloudHistoryDatabase HistoryDatabase()
    {
        return (CloudHistoryDatabase) Database;
    }

    /// <summary>
    ///   Synchronization object used while loading child nodes
    /// </summary>
    private object syncRoot = new object();

    /// <summary>
    /// plan supplies files and subfolders, and driveDbID selects whose entries are read.
    /// deleteOption is passed on to every child except custom-path and per-computer nodes, which
    /// get 0.
    /// </summary>
    internal HistoryFolderNode(DatabaseUtil plan, string text, CloudHistoryDatabase progress, int driveDbID, int deleteOption)
        : base(text, progress)
    {
        database = plan;
        driveDbId = driveDbID;
        this.deleteOption = deleteOption;
    }

    /// <summary>
    ///   Gets the drive database ID.
    /// </summary>
    /// <value>The drive database ID.</value>
    public int Label()
    {
        return driveDbId;
    }

    /// <summary>
    ///   Loads the child nodes from the history database
    /// </summary>
    protected override void EnsureLoaded()
    {
        // The node evicted from the shared list is remembered here and unloaded only after this
        // node's lock is released, so no thread holds two nodes' syncRoot at once.
        HistoryFolderNode evictedNode = null;
        lock (syncRoot)
        {
            if (isLoaded)
            {
                return; // Already loaded
            }

            lock (loadedNodes)
            {
                // A node already in the list, such as one reset by Load(), just moves to the end
                // as most recent. Nothing is evicted in that case, because the count does not
                // grow.
                if (loadedNodes.Contains(this))
                {
                    loadedNodes.Remove(this);
                    loadedNodes.Add(this);
                }
                else
                {
                    loadedNodes.Add(this);

                    // Example: when an eleventh distinct node loads, the entry at index 0, the
                    // least recently loaded one, is removed here and unloaded further below.
                    if (loadedNodes.Count > 10)
                    {
                        evictedNode = loadedNodes[0];
                        loadedNodes.RemoveAt(0);
                    }
                }
            }


            // Clearing first means a reload replaces the children left from an earlier load rather
            // than adding to them.
            folders.Clear();
            files.Clear();
            isModified = false;

            // Both queries run before the try block, so an error here propagates without the
            // diagnostic listing in the catch.
            PlanHistory.File[] allHistories = database.GetFolderFiles(driveDbId);
            FileRange[] driveHistories = database.GetSubFolders(driveDbId);

            try
            {
                foreach (var fileHistory in allHistories)
                {
                    // Ignore disabled copies
                    if (!HistoryDatabase().GetConnection() && fileHistory.IsContainDisabledVersions())
                    {
                        continue;
                    }

                    // If the current copy is an orphaned version   
                    // And must not be shown, just skip it 
                    // (Copies in which no version is remaining are never made orphaned) 
                    if (!HistoryDatabase().GetEnabled() && fileHistory.IsBroken())
                    {
                        // A copy is skipped only if every one of its versions is broken, and one
                        // intact version keeps it. An empty Versions list would also leave the
                        // flag true.
                        bool bOrphanedVersion = true;
                        foreach (var fileVersion in fileHistory.Versions)
                        {
                            if (!fileVersion.IsBroken)
                            {
                                bOrphanedVersion = false;
                            }
                        }
                        if (bOrphanedVersion)
                        {
                            continue;
                        }
                    }

                    // Add storage tree node for file
                    if (HistoryDatabase().IsAllowedDataFolder(fileHistory.FileName))
                    {
                        // The node text joins this node's Id and the file name with the
                        // StringTable.n() format, the same format the default subfolder branch
                        // uses.
                        FileNode newNode = new FileNode(database, fileHistory, HistoryDatabase().GetEnabled(),
                                            string.Format(StringTable.n(), ((BackupItem) this).Id,
                                                          fileHistory.FileName), HistoryDatabase());
                        // When two histories share a display name, only the first is kept and the
                        // second is logged as a warning.
                        if (files.ContainsKey(newNode.DisplayName))
                        {
                            Log2.WarnFormat5(StringTable.O(), fileHistory.HistoryPath);
                        }
                        else
                        {
                            AddFile(newNode);
                        }
                    }
                }

                // Select all Drive nodes and save the default one to generalDriveHistory
                // The general node can be null if and only if no copies created on different computers
                HistoryFolderNode generalDriveHistory = null;
                // Each entry is handled by one branch. The first branch applies when
                // FolderNode.Label() is true for this node. Otherwise the branch is chosen by this
                // node's DisplayName() and the entry's path, falling back to the default
                // local-path branch.
                foreach (var driveHistory in driveHistories)
                {
                    if (((FolderNode) this).Label())
                    {
                        // Add Custom node
                        if (HistoryDatabase().IsAllowedHistoryFolder(driveHistory.Label()))
                        {
                            if (PlanHistory.HistoryPathHelper.IsCustomPath(driveHistory.Label()))
                            {
                                // All custom-path entries share one child, created for the first
                                // of them with that entry's Offset() as its drive ID; later custom
                                // entries add nothing.
                                if (generalDriveHistory == null)
                                {
                                    generalDriveHistory = new HistoryFolderNode(database, string.Empty, HistoryDatabase(), driveHistory.Offset(), 0);
                                    generalDriveHistory.SetNodeKind(ProductType2.Trial);
                                    ((BackupItem) generalDriveHistory).Label = Resources.BackupStorage_CustomPathNode;
                                    generalDriveHistory.HistoryPath = StringTable.cu();
                                    ((BackupItem) generalDriveHistory).Id = StringTable.cu();
                                    generalDriveHistory.isLoaded = false;
                                    AddFolder(generalDriveHistory);
                                }
                            }
                            else if (PlanHistory.HistoryPathHelper.IsRemoteSharePath(driveHistory.Label()))
                            {
                                var computerName =
                                    PlanHistory.HistoryPathHelper.GetComputerNameFromHistoryPath(driveHistory.Label());
                                // An entry whose computer name cannot be read is logged and
                                // skipped rather than turned into a node.
                                if (String.IsNullOrEmpty(computerName))
                                {
                                    Log2.ErrorFormat5(StringTable.cV(), driveHistory.Label());
                                }
                                else
                                {
                                    var driveFilePrefix = string.Concat(computerName.ToLower(), StringTable.o());
                                    // Only one child is created per computer name, with drive ID
                                    // 0. Other shares of that computer add nothing here, and are
                                    // matched later by the Enterprise branch, which compares
                                    // computer names with the node's Label.
                                    if (!folders.ContainsKey(computerName))
                                    {
                                        HistoryFolderNode retNode = new HistoryFolderNode(database,
                                                            string.Format(StringTable.p(), computerName),
                                                            HistoryDatabase(),
                                                            0, 0);
                                        retNode.isLoaded = false;
                                        retNode.SetNodeKind(ProductType2.Enterprise);
                                        ((BackupItem) retNode).Label = computerName;
                                        retNode.HistoryPath = driveFilePrefix;
                                        AddFolder(retNode);
                                    }
                                }
                            }
                            else if (PlanHistory.HistoryPathHelper.IsLocalDisk(driveHistory.Label()))
                            {
                                // A local-disk entry becomes a Free-kind child whose Label is the
                                // entry and whose HistoryPath is the lowercased entry.
                                var letter = driveHistory.Label();
                                var pNode = new HistoryFolderNode(database, letter.ToString(), HistoryDatabase(), driveHistory.Offset(),
                                                   deleteOption);
                                pNode.SetNodeKind(ProductType2.Free);
                                ((BackupItem) pNode).Label = driveHistory.Label();
                                pNode.HistoryPath = driveHistory.Label().ToLower();
                                AddFolder(pNode);
                            }
                            else
                            {
                                // Local share e.g. "/machine"
                                var name = string.Format(StringTable.Q(), Environment.MachineName,
                                                         driveHistory.Label());

                                // The child is shown under this machine's name, while its Label
                                // and HistoryPath still come from the entry.
                                var pNode = new HistoryFolderNode(database, name, HistoryDatabase(), driveHistory.Offset(),
                                                   deleteOption);
                                pNode.SetNodeKind(ProductType2.Standard);
                                ((BackupItem) pNode).Label = driveHistory.Label();
                                pNode.HistoryPath = driveHistory.Label().ToLower();
                                AddFolder(pNode);
                            }

                        }
                    }
                    else if (base.DisplayName() == ProductType2.Trial && PlanHistory.HistoryPathHelper.IsRemoteSharePath(driveHistory.Label()))
                    {
                        // Custom history path (local or remote)
                        var remoteMachineName =
                            PlanHistory.HistoryPathHelper.GetComputerNameFromHistoryPath(driveHistory.Label());
                        // Under a Trial-kind node, remote entries are grouped by computer name as
                        // in the first branch, but each new child reuses this node's driveDbId
                        // instead of 0.
                        if (String.IsNullOrEmpty(remoteMachineName))
                        {
                            Log2.ErrorFormat5(StringTable.cV(), driveHistory.Label());
                        }
                        else if (!folders.ContainsKey(remoteMachineName))
                        {
                            var driveFilePrefix = string.Format(StringTable.cv(), remoteMachineName.ToLower());
                            var retNode = new HistoryFolderNode(database, string.Empty, HistoryDatabase(), driveDbId, deleteOption);
                            retNode.isLoaded = false;
                            retNode.SetNodeKind(ProductType2.Enterprise);
                            ((BackupItem) retNode).Label = remoteMachineName;
                            retNode.HistoryPath = driveFilePrefix;
                            AddFolder(retNode);
                        }
                    }
                    else if (base.DisplayName() == ProductType2.Enterprise)
                    {
                        // Handle remote share which is KNOWN to be remote. If IT'S REMOTE!
                        if (HistoryDatabase().IsAllowedHistoryFolder(driveHistory.Label()))
                        {
                            var remoteMachineName =
                                PlanHistory.HistoryPathHelper.GetComputerNameFromHistoryPath(driveHistory.Label());

                            // Only shares of the computer this node stands for are added. Names
                            // are compared ignoring case, so a Label of "pc1" matches a path
                            // naming "PC1".
                            if (String.Compare(remoteMachineName, ((BackupItem) this).Label, StringComparison.OrdinalIgnoreCase) ==
                                0)
                            {
                                var remoteShareName =
                                    PlanHistory.HistoryPathHelper.GetShareNameFromHistoryPath(driveHistory.Label());

                                string driveFilePrefix;
                                string fullDisplayName;

                                // Under a custom path, the child gets empty text and a prefix
                                // formatted around the lowercased entry. Otherwise the prefix is
                                // the lowercased entry itself and the text combines the computer
                                // and share names.
                                if (PlanHistory.HistoryPathHelper.IsCustomPath(HistoryPath))
                                {
                                    fullDisplayName = string.Empty;
                                    driveFilePrefix = string.Format(StringTable.cW(), driveHistory.Label().ToLower());
                                }
                                else
                                {
                                    driveFilePrefix = driveHistory.Label().ToLower();
                                    var remoteComputerName =
                                        PlanHistory.HistoryPathHelper.GetComputerNameFromHistoryPath(driveHistory.Label());
                                    fullDisplayName = string.Format(StringTable.Q(), remoteComputerName,
                                                                    remoteShareName);
                                }

                                var remoteNode = new HistoryFolderNode(database, fullDisplayName, HistoryDatabase(),
                                                        driveHistory.Offset(), deleteOption);

                                ((BackupItem) remoteNode).Label = remoteShareName;
                                remoteNode.HistoryPath = driveFilePrefix;
                                remoteNode.SetNodeKind(ProductType2.Professional);
                                AddFolder(remoteNode);
                            }
                        }
                    }
                    else
                    {
                        // Default local path 
                        var driveFilePrefix = string.Format(StringTable.n(), HistoryPath,
                                                            driveHistory.Label().ToLower());

                        // In the default case the child's HistoryPath extends this node's
                        // HistoryPath with the lowercased entry. Its text joins this node's Id
                        // with the entry as given.
                        var driveFileContainer = string.Format(StringTable.n(), ((BackupItem) this).Id,
                                                               driveHistory.Label());

                        var pNode = new HistoryFolderNode(database, driveFileContainer, HistoryDatabase(),
                                           driveHistory.Offset(), deleteOption);
                        pNode.SetNodeKind(ProductType2.Free);
                        ((BackupItem) pNode).Label = driveHistory.Label();
                        pNode.HistoryPath = driveFilePrefix;

                        AddFolder(pNode);
                    }
                }
                OnChildrenLoaded();
            }
            catch
            {
                // On failure, both loaded lists are logged before the exception propagates.
                // isLoaded stays false, so the next access retries the whole load.
                if (allHistories != null)
                {
                    Log2.ErrorFormat5(StringTable.cw(), HistoryPath);
                    foreach (var fileHistory in allHistories)
                    {
                        Log2.Error3(fileHistory.FileDisplayName);
                    }

                    Log2.ErrorFormat5(StringTable.cX(), HistoryPath);
                    foreach (var driveHistory in driveHistories)
                    {
                        Log2.Error3(driveHistory.Label());
                    }
                }
                throw;
            }
            isLoaded = true;
        }

        // Only the evicted node's own lock is taken. The node is reset to unloaded and rebuilds
        // its children when next accessed.
        if (evictedNode != null)
        {
            lock (evictedNode.syncRoot)
            {
                evictedNode.folders.Clear();
                evictedNode.files.Clear();
                evictedNode.isLoaded = false;
            }
        }
    }

    /// <summary>
    /// Loads on demand and returns a new array, so a later reload does not change an array already
    /// returned.
    /// </summary>
    public override BackupVersionList[] GetFiles()
    {
        EnsureLoaded();
        return files.Values.ToArray();
    }

    public override List<BackupItem> GetAllChildren()
    {
        EnsureLoaded();
        // Folders precede files in the returned list, and the checked sum throws on overflow
        // rather than giving a negative capacity.
        var list = new List<BackupItem>(checked(files.Count + folders.Count));
        list.AddRange(folders.Values);
        list.AddRange(files.Values);
        return list;
    }

    private void OnChildrenLoaded()
    {

    }

    /// <summary>
    /// Sort order for child folders: nodes whose Label contains the StringTable.o() marker come
    /// first, Trial-kind nodes come last, and the rest sort by Label ignoring case. For example,
    /// when neither Label has the marker, a Trial node as nodeA returns 1 and is placed after
    /// nodeB.
    /// </summary>
    public static int CompareNodes(FolderNode nodeA, FolderNode nodeB)
    {
        if (((BackupItem) nodeA).Label.Contains(StringTable.o()) && !((BackupItem) nodeB).Label.Contains(StringTable.o()))
        {
            return -1;
        }

        if (!((BackupItem) nodeA).Label.Contains(StringTable.o()) && ((BackupItem) nodeB).Label.Contains(StringTable.o()))
        {
            return 1;
        }

        if (nodeA.DisplayName() == ProductType2.Trial)
        {
            return 1;
        }

        if (nodeB.DisplayName() == ProductType2.Trial)
        {
            return -1;
        }

        return String.Compare(((BackupItem) nodeA).Label, ((BackupItem) nodeB).Label, true);
    }

    public override FolderNode[] GetFolders()
    {
        EnsureLoaded();
        // Sorting with CompareNodes happens only when FolderNode.Label() is true. Otherwise
        // folders come back in the order folders.Values yields them.
        if (((FolderNode) this).Label())
        {
            var list = new List<FolderNode>(folders.Values);
            list.Sort(CompareNodes);
            return list.ToArray();
        }
        return folders.Values.ToArray();
    }

    /// <summary>
    /// Marks the node for reloading without clearing its children; the next EnsureLoaded clears and
    /// refills them.
    /// </summary>
    public override void Load()
    {
        isLoaded = false;
    }

    public override bool CanLoad
    {
        get { return isLoaded; }
    }
}
