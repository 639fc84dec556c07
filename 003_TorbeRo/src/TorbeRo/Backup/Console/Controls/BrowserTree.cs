/*
 * A Windows Forms control that shows a lazily loaded tree for choosing backup items with tri-state
 * check boxes, and, once Fill has been called, a plain tree for picking one storage folder. In
 * check mode, plan paths passed through SelectedItems and ExcludedItems are held in pending lists;
 * SetRootFolder builds the top level through GetFolderChilds, and each later expansion loads
 * children on a BackgroundWorker that calls the same method. As nodes load, pending paths that
 * match them become node states and are consumed, and the SelectedItems getter walks the tree with
 * GetCheckedElements, adding pending paths that still sit under unloaded nodes. StateImageIndex
 * carries each node's state: 0 unchecked, 1 checked, 2 unchecked with selections below, 3 checked
 * with exclusions below. Pending items only reach nodes that are loaded after they are set.
 */
using TorbeRo.Client;
using System;
using System.Linq;
using System.IO;
using System.ComponentModel;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.PlanHistory;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TorbeRo.Client.IO;
using TorbeRo.Client.Options;
using Bucket = TorbeRo.Client.CloudFolder;
using StorageObject = TorbeRo.Client.CloudFile;
using StorageFile = TorbeRo.Client.CloudFile2;
using SettingsTreeSource = TorbeRo.Client.PhysicalFileClient;
using IFileMetadata = FileMetadataBase;

namespace TorbeRo.Backup.Console.Controls
{
    using LicenseManager = System.ComponentModel.LicenseManager;
    public partial class BrowserTree : UserControl
    {
        /// <summary>
        /// Folder whose children form the top level; a null path means the machine level, where
        /// GetFolderChilds lists drives and shares.
        /// </summary>
        Bucket m_rootFolder;
        /// <summary>
        /// The list reference passed to the SelectedItems setter; RemoveFromReserved removes
        /// entries from this same object.
        /// </summary>
        PlanItems m_originalSelectedPlanItems;
        /// <summary>
        /// Plan paths not yet matched to a loaded node. It is also the lock object for both pending
        /// lists, because GetFolderChilds reads and changes them on a worker thread while the UI
        /// thread toggles nodes.
        /// </summary>
        readonly PlanItems m_reserved = new PlanItems();
        /// <summary>
        /// Pending excluded paths, null until ExcludedItems is first set; after any set it holds a
        /// new list.
        /// </summary>
        PlanItems m_reservedExcluded;
        /// <summary>
        /// True while SetRootFolder changes chkShowDrives itself, so ShowDrivesCheckedChanged does
        /// not rebuild the tree again.
        /// </summary>
        bool supendcheckShowDrives;
        /// <summary>
        /// Rebuilt on every read of SelectedItems, so ExcludedItems reflects the tree only after
        /// SelectedItems has been read.
        /// </summary>
        PlanItems m_excludedItems;

        /// <summary>
        /// Fixed in the constructor from feature flags; when true, local shared folders are listed
        /// at the top level and the drives check box is shown.
        /// </summary>
        readonly bool m_showSharedFoldersInsteadOfDrives;
        /// <summary>
        /// Whether fixed, network and removable drives appear at the top level.
        /// </summary>
        bool m_showDrives;
        bool m_showUseVSSWarning;
        /// <summary>
        /// Top-level nodes by kind. GetFolderChilds clears the three lists whenever it rebuilds the
        /// top level; the add-share link also appends to NetworkShareAndMappedNodes.
        /// </summary>
        readonly List<TreeNode> ShareDriveNodes = new List<TreeNode>();
        readonly List<TreeNode> NetworkShareAndMappedNodes = new List<TreeNode>();
        readonly List<TreeNode> NodesNotSupportingVSS = new List<TreeNode>();

        /// <summary>
        /// Text of the placeholder child that marks a node whose children have not been loaded.
        /// </summary>
        readonly string m_retievingData = Properties.Resources.strRetrievingData;

        // Set by Fill: the tree then browses one storage folder to pick a single folder (BrowseFolder),
        // with no check boxes.
        bool m_singleFolderMode;
        /// <summary>
        /// State of single-folder mode, updated by NavigateTreeAfterSelect.
        /// </summary>
        CloudFolder m_selectedFolder;
        string m_selectedPath = String.Empty;

        public BrowserTree()
        {
            InitializeComponent();
            // Under this flag the warning has an empty link area, so no part of its text acts as a
            // link.
            if (FeatureFlags.O())
            {
                warningVSSIsUnavailable.WarningLinkArea = new LinkArea(0, 0);
            }

            // In the designer the control stops here, so no icon lists are loaded and no flags are
            // read.
            if (LicenseManager.CurrentContext.UsageMode == LicenseUsageMode.Designtime) return;

            navigateTree.ImageList = IconProvider.GetImageList();
            navigateTree.StateImageList = IconProvider.GetStateImages();

            m_showSharedFoldersInsteadOfDrives = FeatureFlags.o() || FeatureFlags.P();

            // Without shared-folder mode the top level always has drives, so the toggle is hidden.
            if (!m_showSharedFoldersInsteadOfDrives)
                chkShowDrives.Visible = false;
        }

        /// <summary>
        /// Gets a value indicating whether [empty] - no drives selected.
        /// </summary>
        /// <value><c>true</c> if [empty]; otherwise, <c>false</c>.</value>
        public Boolean Empty
        {
            // Only top-level nodes are checked; a selection deeper down still counts because
            // ParentNodeStateUpdate sets every ancestor to 2 or 3.
            get
            {
                foreach (TreeNode node in navigateTree.Nodes)
                    if (node.StateImageIndex != 0) return false;
                return true;
            }
        }

        public bool ShowUseVSSWarning
        {
            // Setting the value also re-evaluates the warning right away against the current
            // selection.
            get { return m_showUseVSSWarning; }
            set
            {
                m_showUseVSSWarning = value;
                UpdateVssWarningVisibility();
            }
        }


        /// <summary>
        /// Gets or sets the selected items.
        /// </summary>
        /// <value>The selected items.</value>
        public PlanItems SelectedItems
        {
            get
            {
                // A fresh list is built on every read; nothing is cached between calls.
                PlanItems foldersToBackup = new PlanItems();
                m_excludedItems = new PlanItems();
                // GetCheckedElements enumerates both pending lists, so the lock keeps the worker
                // thread from changing them mid-walk.
                lock (m_reserved)
                    GetCheckedElements(navigateTree.Nodes, ref foldersToBackup, true, false);
                return foldersToBackup;
            }
            set
            {
                // Stored even when null or empty; in those cases the pending list is simply left
                // empty.
                m_originalSelectedPlanItems = value;
                lock (m_reserved)
                    m_reserved.Clear();

                if (value == null) return;

                if (value.Count < 1) return;

                // Items are copied one by one into the existing pending list, which keeps its
                // identity as the lock object.
                lock (m_reserved)
                foreach (var planItem in value)
                {
                    m_reserved.Add(planItem);
                }
            }
        }

        /// <summary>
        /// Gets or sets the excluded items.
        /// </summary>
        /// <value>The excluded items.</value>
        public PlanItems ExcludedItems
        {
            get
            {
                return m_excludedItems;
            }
            set
            {
                // The pending list is always replaced, even by a null or empty value, so earlier
                // exclusions never survive a set.
                lock (m_reserved)
                    m_reservedExcluded = new PlanItems();

                if (value == null) return;

                if (value.Count < 1) return;

                lock (m_reserved)
                foreach (var planItem in value)
                {
                    m_reservedExcluded.Add(planItem);
                }
            }
        }


        /// <summary>
        /// Gets a value indicating whether [sharename selected].
        /// </summary>
        /// <value><c>true</c> if [sharename selected]; otherwise, <c>false</c>.</value>
        public bool IsShareFolderSelected
        {
            // States 1, 2 and 3 all count, so a share with only some content selected is reported
            // as selected.
            get
            {
                foreach (var node in ShareDriveNodes)
                {
                    if (node.StateImageIndex != 0)
                        return true;
                }

                return false;
            }
        }


        /// <summary>
        /// Gets a value indicating whether network share or 
        /// mapped drive is selected.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is network share or 
        /// mapped drive selected; otherwise, <c>false</c>.
        /// </value>
        public bool IsNetworkShareOrMappedSelected
        {
            // Counts distinct shares, including the names already in UsedShares, not just nodes.
            get { return GetCountOfUsedServerShareNames() > 0; }
        }

        /// <summary>
        /// Gets the selected network shares and mapped drives .
        /// </summary>
        public List<string> SelectedNetworkSharesAndMappedDrives
        {
            get
            {
                // The set removes duplicate paths; full node paths are returned, not the share
                // paths derived from them.
                var networkShares = new HashSet<string>();
                Log.Info2(Localization.ResourceKeys.gh());

                foreach (var node in NetworkShareAndMappedNodes)
                {
                    // Nodes whose path yields no share are logged but left out of the result.
                    if (node.StateImageIndex == 0) //not selected
                        continue;

                    var share = PathHelper.GetNetworkSharePath(node.FullPath);
                    Log.Info2(string.Format(Localization.ResourceKeys.gI(), node.StateImageIndex, share, node.FullPath));

                    if (!string.IsNullOrEmpty(share))
                    {
                        networkShares.Add(node.FullPath);
                    }
                }

                return networkShares.ToList();
            }
        }


        /// <summary>
        /// Gets the count of used network shares and mapped drives.
        /// </summary>
        /// <param name="selectedNode">The selected node.</param>
        private int GetCountOfUsedServerShareNames(TreeNode selectedNode = null)
        {
            // UsedShares must be non-null here, because the HashSet constructor throws on a null
            // collection. Example: UsedShares holds one share, selected nodes lie on that share
            // and on a second one, and selectedNode lies on a third: the count is 3. Entries are
            // compared with the set's default case-sensitive comparer.
            var usedServers = new HashSet<string>(UsedShares);

            foreach (var node in NetworkShareAndMappedNodes)
            {
                if (node.StateImageIndex == 0) //not selected
                    continue;

                var share = PathHelper.GetNetworkSharePath(node.FullPath);

                if (!string.IsNullOrEmpty(share))
                {
                    usedServers.Add(share);
                }
            }

            // The optional node is counted as if it were already selected, to test a selection
            // before it is made.
            if (selectedNode != null)
            {
                var share = PathHelper.GetNetworkSharePath(selectedNode.FullPath);

                if (!string.IsNullOrEmpty(share))
                {
                    usedServers.Add(share);
                }
            }

            return usedServers.Count;
        }

        /// <summary>
        /// Gets or sets the used share name lists
        /// (no new networkShares!).
        /// </summary>
        /// <value>The used shares.</value>
        [Localizable(false)]
        public List<string> UsedShares { get; set; }

        /// <summary>
        /// Occurs when [selected items changed].
        /// </summary>
        [Localizable(false)]
        public event EventHandler SelectedItemsChanged;

        /// <summary>
        /// Toggles one node in check mode, enforcing the share limit, updating pending lists,
        /// descendants and ancestors, and then raising change events.
        /// </summary>
        private void SelectItem(TreeNode node)
        {
            if (node == null)
                return;

            // The limit is judged by the node's top-level ancestor, since that is the node
            // registered as a share.
            var origNode = node;
            while (origNode.Parent != null)
                origNode = origNode.Parent;

            // Int32.MaxValue means no limit. The check applies only when a node is being checked
            // under a top-level share or mapped node that is itself still unchecked and that would
            // raise the distinct count above the limit. Example: limit 2, two shares already used,
            // and a click under a third share gives a count of 3, so the message is shown and
            // nothing is toggled.
            if (FeatureFlags.K() != Int32.MaxValue)
            {
                if (!node.Checked && origNode.StateImageIndex == 0    
                    && NetworkShareAndMappedNodes.Contains(origNode)    
                    && GetCountOfUsedServerShareNames(origNode) > FeatureFlags.K())
                {
                    string text = String.Format(
                        Properties.Resources.strMessageServerLimit,
                        EngineSettings.ProductName, FeatureFlags.K());

                    var top = FindForm();
                    MessageBox.Show(this, text, top == null ? ConsoleActions.ProductTitle() : top.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }

            // Checked and the state image are kept in step here; the flag alone does not show
            // partial states.
            navigateTree.BeginUpdate();
            node.Checked = !node.Checked;            
            node.StateImageIndex = node.Checked ? 1 : 0;

            // The lock covers both branches. Unchecking drops pending plan paths at or below the
            // node, so an unloaded subtree cannot later add them back through GetCheckedElements;
            // checking drops pending exclusions under it in the same way.
            lock (m_reserved)
            if (!node.Checked)
            {
                if (m_reserved != null)
                {
                    // Walks backwards so RemoveAt does not shift entries that have not been
                    // visited yet.
                    for (int i = m_reserved.Count - 1; i >= 0; i--)
                    {
                        if (IsNodePathOrBelow(node, m_reserved[i].Path))
                        {
                            m_reserved.RemoveAt(i);
                        }
                    }
                }
            }
            else
            {
                if (m_reservedExcluded != null)
                {
                    for (int i = m_reservedExcluded.Count - 1; i >= 0; i--)
                    {
                        if (IsNodePathOrBelow(node, m_reservedExcluded[i].Path))
                        {
                            m_reservedExcluded.RemoveAt(i);
                        }
                    }
                }
            }    

            // Descendants first, then ancestors, because ParentNodeStateUpdate compares siblings'
            // final states.
            CheckSubNodes(node, node.Checked);
            ParentNodeStateUpdate(node.Parent, node.StateImageIndex);
            navigateTree.EndUpdate();

            OnSelectedItemsChanged();
            UpdateVssWarningVisibility();


        }

        /// <summary>
        /// Matches the node's own path and paths below it; the separator keeps siblings whose names
        /// share the prefix (for example, "Data2" for "Data") from matching.
        /// </summary>
        private static bool IsNodePathOrBelow(TreeNode node, string path)
        {
            // Both paths lose a trailing backslash before the comparison, so a stored path matches
            // whether or not it ends with one.
            var nodePath = ((StorageObject)node.Tag).GetDataId().TrimEnd('\\');
            return path.TrimEnd('\\').Equals(nodePath, StringComparison.InvariantCultureIgnoreCase)
                || path.StartsWith(nodePath + Localization.ResourceKeys.DS(), StringComparison.InvariantCultureIgnoreCase);
        }


        /// <summary>
        /// Updates the VSS warning visibility.
        /// </summary>
        private void UpdateVssWarningVisibility()
        {
            //check if we need warning text area
            bool showWarning = false;

            // Only top-level nodes are tested; any selected one registered as lacking VSS support
            // shows the warning.
            if (ShowUseVSSWarning)
            {
                foreach (TreeNode node in navigateTree.Nodes)
                {
                    if (node.StateImageIndex == 0) continue;

                    if (NodesNotSupportingVSS.Contains(node))
                    {
                        showWarning = true;
                        break;
                    }
                }
            }

            // Nothing changes when the visibility is already right, which avoids relayout on every
            // click.
            if (warningVSSIsUnavailable.Visible == showWarning) return;

            if (showWarning)
            {
                warningVSSIsUnavailable.Visible = true;
                warningVSSIsUnavailable.Dock = DockStyle.Bottom;
                // The tree is undocked and sized to end 5 pixels above the docked warning, then
                // anchored on all sides so it follows later resizes.
                navigateTree.Dock = DockStyle.None;
                navigateTree.Size = new Size(Width, warningVSSIsUnavailable.Top - 5);
                navigateTree.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left |
                                      AnchorStyles.Right;
            }
            else
            {
                warningVSSIsUnavailable.Visible = false;
                navigateTree.Dock = DockStyle.Fill;
            }
        }

        /// <summary>
        /// Recomputes an ancestor from one child's new state and recurses up to the top level.
        /// </summary>
        private static void ParentNodeStateUpdate(TreeNode node, int childState)
        {
            if (node == null)
                return;

            // A partial child always makes the parent partial: 3 when the parent is checked, 2
            // when it is not.
            if (childState == 2
                || childState == 3)
            {
                if (node.Checked)
                {
                    node.StateImageIndex = 3;
                    ParentNodeStateUpdate(node.Parent, 3);
                }
                else
                {
                    node.StateImageIndex = 2;
                    ParentNodeStateUpdate(node.Parent, 2);
                }

                return;
            }

            //check that all nodes under selected has the same ImgState
            foreach (TreeNode child in node.Nodes)
            {
                if (child.StateImageIndex != childState)
                {
                    if (node.Checked)
                    {
                        node.StateImageIndex = 3;

                        ParentNodeStateUpdate(node.Parent, 3);
                    }
                    else
                    {
                        node.StateImageIndex = 2;

                        ParentNodeStateUpdate(node.Parent, 2);
                    }
                    return;
                }
            }

            // All children agree. All checked gives 1, or 2 when the parent itself is unchecked;
            // all unchecked gives 0, or 3 when the parent is checked.
            if (childState == 1)
            {
                node.StateImageIndex = node.Checked ? 1 : 2;
            }
            if (childState == 0)
            {
                node.StateImageIndex = node.Checked ? 3 : 0;
            }

            ParentNodeStateUpdate(node.Parent, node.StateImageIndex);
        }

        /// <summary>
        /// Pushes one check value to every loaded descendant.
        /// </summary>
        private static void CheckSubNodes(TreeNode node, bool newState)
        {
            //if there are no subnodes
            if (node.Nodes.Count == 1 && node.Nodes[0].Tag == null) return;

            foreach (TreeNode child in node.Nodes)
            {
                child.Checked = newState;
                child.StateImageIndex = newState ? 1 : 0;
                CheckSubNodes(child, newState);
            }
        }

        /// <summary>
        /// A new instance with default settings on every call; it is used for path conversion and
        /// for creating folder objects.
        /// </summary>
        private SettingsTreeSource CreateMyFtpServer()
        {
            return new SettingsTreeSource(new PhysicalFileSettings());
        }

        /// <summary>
        /// Builds the child nodes of folder: at the machine level drives, shared folders and shares
        /// from pending UNC paths, and below that sorted subfolders. Files follow, and pending
        /// items under mask are then turned into node states. Pending plan paths under mask that
        /// match no new child are returned in preserved. This runs on the UI thread from
        /// SetRootFolder and on a worker thread for expansions.
        /// </summary>
        private TreeNode[] GetFolderChilds(Bucket folder, bool isChecked, string mask, out PlanItems preserved)
        {
            var childNodes = new List<TreeNode>();

            // The share is connected before its subfolders are listed.
            EngineSettings.Instance.FindShareAndConnect(folder.GetPathOrNull());
            Bucket[] childFolders = folder.GetSubFolders(folder.GetPathOrNull());

            var treeNodeProperties = new Dictionary<Bucket, TreeNodeTypeAndVssProps>();


            // Rebuilding the top level replaces all registered nodes, so the classification lists
            // start empty.
            if (folder.GetPathOrNull() == null)
            {
                ShareDriveNodes.Clear();
                NetworkShareAndMappedNodes.Clear();
                NodesNotSupportingVSS.Clear();
                //boot folders
                DriveInfo[] drives = DriveInfo.GetDrives();
                // Only fixed, network and removable drives are kept; skipDrive being true here
                // means the drive is kept.
                foreach (DriveInfo drive in drives)
                {
                    NodeKind nodeKind = NodeKind.Fixed;
                    bool skipDrive = false;

                    if (drive.DriveType == DriveType.Fixed)
                    {
                        skipDrive = true;
                        nodeKind = NodeKind.Fixed;
                    }
                    if (drive.DriveType == DriveType.Network)
                    {
                        skipDrive = true;
                        nodeKind = NodeKind.Network;
                    }
                    if (drive.DriveType == DriveType.Removable)
                    {
                        skipDrive = true;
                        nodeKind = NodeKind.Removable;
                    }

                    if (!skipDrive) continue;

                    foreach (Bucket childFolder in childFolders)
                    {
                        // A drive is matched to a child folder by normalized path, ignoring case;
                        // the second value passed to the properties struct becomes the node's
                        // SupportsVss entry.
                        if (String.Compare(childFolder.GetPathOrNull(), CreateMyFtpServer().NormalizePath(drive.Name), true) == 0)
                        {
                            treeNodeProperties.Add(childFolder, new TreeNodeTypeAndVssProps(nodeKind, VssSnapshotManager.A(drive)));
                            break;
                        }
                    }
                }
                
                // Drive paths are taken in upper case before drives may be hidden, so shared
                // folders can still be filtered by their drive below.
                var lstOfServers = treeNodeProperties.Keys.Select(folder1 => folder1.GetPathOrNull().ToUpper()).ToList();
                
                //new lets check what we add - if m_showDrives == false then we do not want to see local drives
                //so remove the'm
                if (!m_showDrives)
                {
                    treeNodeProperties.Clear();
                }

                // A shared folder is listed only when its drive root is among the drives found; a
                // failure is logged and the rest of the top level is still built.
                if (m_showSharedFoldersInsteadOfDrives)
                {
                    try
                    {
                        var sharedFolders = LocalShare.GetAll();
                        foreach (var sharedFolder in sharedFolders)
                        {
                            if (lstOfServers.Contains(sharedFolder.GetDriveRoot()))
                            {
                                treeNodeProperties.Add(CreateMyFtpServer().GetCloudFolder(HistoryPathHelper.GetLocalPathFromHistory(sharedFolder.GetName())), new TreeNodeTypeAndVssProps(NodeKind.SharedFolder, false));
                            }

                        }
                    }
                    catch (Exception ex)
                    {
                        Log.ErrorWithException("Failed to get shared folders: ", ex);
                    }
                }

                //now let's search for server share names for net computer
                //or local ones for local computer
                var hostRemoteShares = new List<string>();
                var localFolders = new List<string>();
                // Pending UNC paths are reduced to their shares so the top level offers a node to
                // hold them. Shares on this machine are named only; shares on other hosts become
                // host-and-share UNC strings, each added once.
                lock (m_reserved)
                foreach (PlanItem path in m_reserved)
                {
                    if (PathHelper.IsUncPath(path.Path))
                    {
                        string hostName = PathHelper.GetUncComputer(path.Path);
                        string shareName = PathHelper.GetFileName(PathHelper.GetNetworkSharePath(path.Path));
                        if (!string.IsNullOrEmpty(shareName)) 
                        {
                            // Everything from the first separator on is cut off, keeping only the
                            // share name itself.
                            if (shareName.Contains(Localization.ResourceKeys.DS()))
                            {
                                int firstseporator = shareName.IndexOf(Localization.ResourceKeys.DS());
                                shareName = shareName.Substring(0, firstseporator);
                            }

                            // The host is compared with the machine name ignoring case.
                            if (string.Compare(hostName, Environment.MachineName, StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                if (!localFolders.Contains(shareName))
                                {
                                    localFolders.Add(shareName);
                                }                                
                            }
                            else
                            {
                                string f = string.Format(@"\\{0}\{1}", hostName, shareName);
                                if (!hostRemoteShares.Contains(f))
                                {
                                    hostRemoteShares.Add(f);
                                }    
                            }
                        }
                    }
                }

                // In shared-folder mode local shares are already listed above, so they are added
                // only otherwise.
                if (!m_showSharedFoldersInsteadOfDrives)
                {
                    //add local shared folders
                    foreach (string localFolder in localFolders)
                    {
                        treeNodeProperties.Add(CreateMyFtpServer().GetCloudFolder(HistoryPathHelper.GetLocalPathFromHistory(localFolder)), new TreeNodeTypeAndVssProps(NodeKind.SharedFolder, false));
                    }    
                }

                // Remote shares become mapped-drive entries at the top level.
                foreach (var hostRemoteShare in hostRemoteShares)
                {
                    Bucket mappedDrive = CreateMyFtpServer().GetCloudFolder(Localization.ResourceKeys.gJ() + hostRemoteShare);
                    treeNodeProperties.Add(mappedDrive, new TreeNodeTypeAndVssProps(NodeKind.MappedDrive, false));
                }

                //prepare for next stuff
                childFolders = new Bucket[treeNodeProperties.Keys.Count];
                treeNodeProperties.Keys.CopyTo(childFolders, 0);
                
            }
            else if (childFolders != null)
            {
                var childFoldersSorted = new List<Bucket>(childFolders);
                childFoldersSorted.Sort((x, y) => x.GetListedName().CompareTo(y.GetListedName()));
                childFolders = childFoldersSorted.ToArray();
            }


            if (childFolders != null)
                for (int i = 0; i < childFolders.Length; i++)
                {
                    try
                    {
                        // Below the machine level, reparse points that are not mount points are
                        // skipped, so links are not followed.
                        if (folder.GetPathOrNull() != null)
                        {
                            IFileMetadata info = new DatabaseFile(CreateMyFtpServer().ToSystemPath(childFolders[i].GetPathOrNull()));
                            if ((info.Attributes & FileAttributes.ReparsePoint) == FileAttributes.ReparsePoint && !info.IsMountPoint)
                                continue;
                        }

                        // A folder that throws is logged and left out, so the rest still load.
                        var tn = new TreeNode(childFolders[i].GetListedName());
                        tn.Tag = childFolders[i];
                        tn.Checked = isChecked;

                        // Only top-level entries have properties; they get icons by kind and join
                        // the matching lists. Other nodes keep the default image index of -1 until
                        // SetIcon.
                        if (treeNodeProperties.ContainsKey(childFolders[i]))
                        {
                            switch (treeNodeProperties[childFolders[i]].Kind)
                            {
                                case NodeKind.Fixed:
                                    tn.ImageIndex = 2;
                                    tn.SelectedImageIndex = 2;
                                    break;
                                case NodeKind.Network:
                                    tn.ImageIndex = 6;
                                    tn.SelectedImageIndex = 6;
                                    NetworkShareAndMappedNodes.Add(tn);
                                    break;
                                case NodeKind.Removable:
                                    tn.ImageIndex = 7;
                                    tn.SelectedImageIndex = 7;
                                    break;
                                case NodeKind.SharedFolder:
                                    tn.ImageIndex = 5;
                                    tn.SelectedImageIndex = 5;
                                    ShareDriveNodes.Add(tn);
                                    break;
                                case NodeKind.MappedDrive:
                                    tn.ImageIndex = 5;
                                    tn.SelectedImageIndex = 5;
                                    tn.Text = childFolders[i].GetDataId();
                                    NetworkShareAndMappedNodes.Add(tn);
                                    break;
                            }

                            // Such nodes make UpdateVssWarningVisibility show the warning when
                            // they are selected.
                            if (!treeNodeProperties[childFolders[i]].SupportsVss)
                            {
                                NodesNotSupportingVSS.Add(tn);
                            }
                        }
                       
                        tn.StateImageIndex = isChecked ? 1 : 0;
                        // The null-Tag placeholder marks the node as not loaded and gives it an
                        // expand button.
                        tn.Nodes.Add(new TreeNode(m_retievingData, 3, 3));
                        childNodes.Add(tn);
                    }
                    catch (Exception ed)
                    {
                        Log.ErrorWithException("Failed to scan folder " + childFolders[i].GetPathOrNull(), ed);
                    }
                }


            // Files come after all folders and get no placeholder, so they never expand.
            StorageFile[] childFilesUn = folder.GetFiles();
            if (childFilesUn != null)
            {
                var childFiles = new List<StorageFile>(childFilesUn);
                childFiles.Sort((x, y) => x.GetListedName().CompareTo(y.GetListedName()));
            
                foreach (var f in childFiles)
                {
                    var tn = new TreeNode(f.GetListedName())
                    {
                        Tag = f,
                        Checked = isChecked,
                        StateImageIndex = isChecked ? 1 : 0
                    };

                    childNodes.Add(tn);
                }
            }
            
            // When the parent is unchecked, each pending path under mask is set against the new
            // children. An exact match checks the child and is consumed; the child gets 3 if a
            // pending exclusion lies below it, else 1. A deeper path only marks the child 2 and
            // stays pending for that child's own load. A path that matches no child moves to
            // preserved.
            preserved = new PlanItems();

            //set state at reconstructing ft
            lock (m_reserved)
            if (isChecked == false)
            {
                if (m_reserved != null)
                {
                    // Walks backwards because entries are removed during the loop.
                    for (int i = m_reserved.Count - 1; i >= 0; i--)
                    {
                        string path = m_reserved[i].Path.TrimEnd('\\');
                        bool notFoundInSubs = true;
                        // At the top level mask is empty, so every pending path is tested.
                        if (path.StartsWith(mask, StringComparison.InvariantCultureIgnoreCase))
                        {
                            foreach (TreeNode subNode in childNodes)
                            {
                                string nodePath = ((StorageObject)subNode.Tag).GetDataId();
                                // Appending the separator keeps a sibling whose name only begins
                                // with the child's name from matching the prefix test below.
                                if (!nodePath.EndsWith(Localization.ResourceKeys.DS())) nodePath += Localization.ResourceKeys.DS();

                                if (path.Equals(nodePath.TrimEnd('\\'), StringComparison.InvariantCultureIgnoreCase))
                                {
                                    subNode.Checked = true;
                                    notFoundInSubs = false;

                                    m_reserved.RemoveAt(i);

                                    int state = 1;
                                    if (m_reservedExcluded != null)
                                    {
                                        foreach (var itemExc in m_reservedExcluded)
                                        {
                                            if (itemExc.Path.StartsWith(nodePath, StringComparison.InvariantCultureIgnoreCase))
                                            {
                                                state = 3;
                                                break;
                                            }
                                        }
                                    }

                                    subNode.StateImageIndex = state;
                                    break;
                                }

                                if (path.StartsWith(nodePath, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    notFoundInSubs = false;

                                    subNode.Checked = false;
                                    
                                    subNode.StateImageIndex = 2;
                                    break;                                    
                                }
                            }
                            //if we have not found it in
                            if (notFoundInSubs)
                            {
                                preserved.Add(m_reserved[i]);

                                m_reserved.RemoveAt(i);

                                Log.WarnFormat5("Remove from planned items: ", path);
                            }
                        }
                    }
                }

            }
            else if (m_reservedExcluded != null)
            {
                for (int i = m_reservedExcluded.Count - 1; i >= 0; i--)
                {
                    string path = m_reservedExcluded[i].Path;
                    if (path.StartsWith(mask, StringComparison.InvariantCultureIgnoreCase))
                        foreach (TreeNode subNode in childNodes)
                        {
                            string nodePath = ((StorageObject)subNode.Tag).GetDataId();

                            if (path.Equals(nodePath, StringComparison.InvariantCultureIgnoreCase))
                            {
                                subNode.Checked = false;

                                m_reservedExcluded.RemoveAt(i);

                                if (!nodePath.EndsWith(Localization.ResourceKeys.DS())) nodePath += Localization.ResourceKeys.DS();

                                int state = 0 //Unchecked
                                 ;
                                if (m_reserved != null)
                                {
                                    foreach (var itemExc in m_reserved)
                                    {
                                        if (itemExc.Path.StartsWith(nodePath))
                                        {
                                            state = 2;
                                            break;
                                        }
                                    }
                                }
                                subNode.StateImageIndex = state;
                                break;
                            }

                            if (!nodePath.EndsWith(Localization.ResourceKeys.DS())) nodePath += Localization.ResourceKeys.DS();
                            if (path.StartsWith(nodePath, StringComparison.InvariantCultureIgnoreCase))
                            {
                                subNode.Checked = true;
                                subNode.StateImageIndex = 3;
                                break;   
                            }
                    }
                }
            }  


            TreeNode[] childs = new TreeNode[childNodes.Count];
            childNodes.CopyTo(childs);
            return childs;
        }

        /// <summary>
        /// Gets the node type from filesystem item.
        /// </summary>
        /// <param name="container">The container.</param>
        private static int GetNodeTypeFromFilesystemItem(StorageObject container)
        {
            // Used only for nodes without an icon; a drive's icon is looked up by its listed name.
            int imageIndex;
            switch (container.GetFileSystemObjectType())
            {
               case ObjectType.Drive:
                    imageIndex = IconProvider.GetFileIconIndex(container.GetListedName());
                    break;
               case ObjectType.Share:
                    imageIndex = 2;
                    break;
               case ObjectType.ShareGroup:
                    imageIndex = 1;
                    break;
                default:
                    imageIndex = 0;
                    break;
            }

            return imageIndex;
        }

        /// <summary>
        /// Fills in icons only for nodes still at -1 whose Tag is a storage object, so kind icons
        /// set at the top level stay. The same array is returned for chaining.
        /// </summary>
        private static TreeNode[] SetIcon(TreeNode[] nodes)
        {
            //set icon
            foreach (TreeNode folderNode in nodes)
            {
                if (folderNode.ImageIndex == -1 && folderNode.Tag is StorageObject)
                {
                    int imageIndex = GetNodeTypeFromFilesystemItem((StorageObject)folderNode.Tag);

                    folderNode.ImageIndex = imageIndex;
                    folderNode.SelectedImageIndex = imageIndex;
                }
            }

            return nodes;
        }

        /// <summary>
        /// Kind of a top-level entry; it decides the icon and which list the node joins.
        /// </summary>
        enum NodeKind
        {
            Fixed,
            Network,
            Removable,
            SharedFolder,
            MappedDrive
        }

        /// <summary>
        /// Per-folder data gathered while building the top level and read when its nodes are
        /// created.
        /// </summary>
        struct TreeNodeTypeAndVssProps
        {
            public readonly NodeKind Kind;
            public readonly bool SupportsVss;

            public TreeNodeTypeAndVssProps(NodeKind kind, bool supportsVss)
            {
                Kind = kind;
                SupportsVss = supportsVss;
            }
        }

        /// <summary>
        /// Collects the plan from node states. addChildIfChecked is set where the items sit under
        /// no checked ancestor; addParentIfChecked is set directly under a checked node with
        /// exclusions, where unchecked children are exclusions. A checked node in state 1 is taken
        /// whole, without visiting its children, and inside a checked ancestor it adds nothing
        /// because the ancestor covers it. The caller must hold the lock on m_reserved.
        /// </summary>
        private void GetCheckedElements(TreeNodeCollection nodes, ref PlanItems foldersToBackup, bool addChildIfChecked, bool addParentIfChecked)
        {
            foreach (TreeNode node in nodes)
            {
                if (node.StateImageIndex == 0 && addParentIfChecked)
                {
                    var mDrive = node.Tag as StorageObject;
                    if (mDrive != null)
                    {
                        m_excludedItems.A(mDrive.GetDataId());
                    }
                }
                else if (node.StateImageIndex == 1
                         && addChildIfChecked)
                {
                    var mDrive = node.Tag as StorageObject;
                    if (mDrive != null) foldersToBackup.A(mDrive.GetDataId());
                }
                else if (node.StateImageIndex == 2)
                {
                    if (addParentIfChecked)
                    {
                        var mDrive = node.Tag as StorageObject;
                        if (mDrive != null)
                        {
                            m_excludedItems.A(mDrive.GetDataId());
                        }
                    }
                    // An unloaded node has no children to walk, so pending plan paths and
                    // exclusions under its path are handed on as they stand.
                    if (node.Nodes.Count == 1 && node.Nodes[0].Tag == null)
                    {
                        var path = ((Bucket)node.Tag).GetDataId();

                        foreach (var plannedPath in m_reserved)
                        {
                            if (plannedPath.Path.StartsWith(path, StringComparison.InvariantCultureIgnoreCase))
                            {
                                foldersToBackup.A(plannedPath.Path);
                            }
                        }

                        foreach (var excludedPath in m_reservedExcluded)
                        {
                            if (excludedPath.Path.StartsWith(path, StringComparison.InvariantCultureIgnoreCase))
                            {
                                m_excludedItems.A(excludedPath.Path);
                            }
                        }
                        continue;//this child was not loaded
                    }
                    else
                        GetCheckedElements(node.Nodes, ref foldersToBackup, true, false);
                }
                else if (node.StateImageIndex == 3)
                {
                    // An unloaded node with exclusions also hands over its pending items, plus the
                    // node itself.
                    if (node.Nodes.Count == 1 && node.Nodes[0].Tag == null)
                    {
                        var path = ((Bucket)node.Tag).GetDataId();

                        foreach (var plannedPath in m_reserved)
                        {
                            if (plannedPath.Path.StartsWith(path, StringComparison.InvariantCultureIgnoreCase))
                            {
                                foldersToBackup.A(plannedPath.Path);
                            }
                        }

                        foreach (var excludedPath in m_reservedExcluded)
                        {
                            if (excludedPath.Path.StartsWith(path, StringComparison.InvariantCultureIgnoreCase))
                            {
                                m_excludedItems.A(excludedPath.Path);
                            }
                        }

                        var mDrive = node.Tag as StorageObject;
                        if (mDrive != null) foldersToBackup.A(mDrive.GetDataId());
                    }
                    else
                    {
                        if (addChildIfChecked)
                        {
                            var mDrive = node.Tag as StorageObject;
                            if (mDrive != null) foldersToBackup.A(mDrive.GetDataId()); 
                        }
                        // The node is checked, so only its unchecked children, as exclusions, are
                        // collected below it.
                        GetCheckedElements(node.Nodes, ref foldersToBackup, false, true);
                    }
                }
            }
        }

        /// <summary>
        /// Drops from the caller's original plan list each path that loading could not match,
        /// comparing paths case-insensitively.
        /// </summary>
        private void RemoveFromReserved(PlanItems items)
        {
            if (ReferenceEquals(items, null)) return;
            if (items.Count <= 0) return;
            if (m_originalSelectedPlanItems == null) return;

            foreach (var item in items)
            {
                foreach (var planItem in m_originalSelectedPlanItems)
                {
                    string sp = planItem.Path;
                    if (item.Path.Equals(sp, StringComparison.InvariantCultureIgnoreCase))
                    {
                        Log.WarnFormat5("Remove from preserved: ", sp);
                        m_originalSelectedPlanItems.Remove(planItem);
                        // Breaking right after Remove keeps the foreach from going on over the
                        // list it just changed.
                        break;
                    }
                }
            }
        }

        private void NodeAfterExpand(object sender, TreeViewEventArgs e)
        {
            // In single-folder mode children are loaded at once on the UI thread.
            if (m_singleFolderMode)
            {
                LoadSubFolders(e.Node);
                return;
            }
            if (e.Node.Nodes.Count > 0 && e.Node.Nodes[0].Tag == null)
            {
                // Giving the placeholder a Tag marks the load as started, so expanding again does
                // not start a second worker.
                e.Node.Nodes[0].Tag = new object();

                var bw = new BackgroundWorker();
                bw.DoWork += new DoWorkEventHandler(GetFolderChild_DoWork);
                bw.RunWorkerCompleted += GetFolderChild_RunWorkerCompleted;
                // The worker is created on the UI thread, so its completion handler runs there and
                // may change the tree.
                bw.RunWorkerAsync(e.Node);
            }
        }

        private void NavigateTreeNodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // Check boxes are off in single-folder mode, so clicks and the space bar do nothing.
            if (m_singleFolderMode) return;
            TreeViewHitTestInfo ht = navigateTree.HitTest(e.Location);

            // Only a click on the state image toggles; clicks on text or icon only select the
            // node.
            if (ht.Location == TreeViewHitTestLocations.StateImage && e.Node.Tag != null)
                SelectItem(e.Node);
        }

        private void NavigateTreeKeyDown(object sender, KeyEventArgs e)
        {
            if (m_singleFolderMode) return;
            if (navigateTree.SelectedNode != null && e.KeyCode == Keys.Space)
            {
                SelectItem(navigateTree.SelectedNode);
            }
        }

        private void GetFolderChild_DoWork(object sender, DoWorkEventArgs e)
        {
            // Proxy settings are applied on this worker thread before any storage is read.
            StartupInitializer.ApplyProxySettings();

            var expandedNode = (TreeNode)e.Argument;


            var folder = expandedNode.Tag as Bucket;
            // A node without a folder Tag ends with no result, and the completion handler leaves
            // it as it is.
            if (folder == null) return;

            try
            {
                // The mask makes pending paths below this folder match, but not paths of siblings
                // sharing a name prefix.
                string parentDirectoryName = folder.GetDataId().TrimEnd('\\') + Localization.ResourceKeys.DS();

                PlanItems preserved;
                TreeNode[] childs = GetFolderChilds(folder, expandedNode.Checked, parentDirectoryName, out preserved);

                e.Result = new object []{expandedNode, childs, preserved};
            }
            catch (Exception ex)
            {
                // The exception is returned as data so the completion handler can report it on the
                // UI thread.
                e.Result = new object[] {expandedNode, ex};
            }
        }

        private void GetFolderChild_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (!(e.Result is object[]))
                return;

            object[] result = (object[])e.Result;
            var expandedNode = (TreeNode)result[0];

            navigateTree.BeginUpdate();

            // The placeholder is removed in both cases; after an error the node keeps no children
            // and cannot load again.
            expandedNode.Nodes.Clear();

            if (result[1] is Exception)
            {
                MessageBox.Show(this, ((Exception)result[1]).Message, EngineSettings.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                // On error the node is shown unchecked; its ancestors' states are not recomputed
                // here.
                expandedNode.Checked = false;
                expandedNode.StateImageIndex = 0;
            }
            else
            {
                var childs = (TreeNode[])result[1];
                expandedNode.Nodes.AddRange(SetIcon(childs));
                // Paths that could not be found under this folder leave the caller's original
                // list.
                RemoveFromReserved((PlanItems)result[2]);
            }

            navigateTree.EndUpdate();
        }

        private void ShowDrivesCheckedChanged(object sender, EventArgs e)
        {
            // Each round trip stores the tree's current choices into the pending lists so the
            // rebuild can restore them; SelectedItems is read first because that read rebuilds the
            // list ExcludedItems returns.
            if (!supendcheckShowDrives)
            {
                //-- save current state if any
                SelectedItems = SelectedItems;
                ExcludedItems = ExcludedItems;

                SetRootFolder(chkShowDrives.Checked, false);
            }
        }

        public void SetRootFolder(Bucket folder)
        {
            // Setting the same folder again does nothing, so no rebuild happens.
            if (folder != m_rootFolder)
            {
                m_rootFolder = folder;
                
                m_showDrives = false;
                // Drives are shown unless shared-folder mode is on and every pending path begins
                // with the separator.
                if (!m_showSharedFoldersInsteadOfDrives || AreNonDriveItems(m_reserved))
                    m_showDrives = true;

                SetRootFolder(m_showDrives, true);
            }
        }

        private bool AreNonDriveItems()
        {
            // Reading SelectedItems also rebuilds m_excludedItems.
            return AreNonDriveItems(SelectedItems);
        }

        private static bool AreNonDriveItems(IEnumerable<PlanItem> items)
        {
            foreach (var item in items)
            {
                if (!item.Path.StartsWith(Localization.ResourceKeys.DS()))
                    return true;
            }
            return false;
        }

        private void SetRootFolder(bool showDrives, bool dontInformUserAboutSelectOtherThingsOnDrive)
        {
            try
            {
                // Set first so that setting chkShowDrives below does not re-enter
                // ShowDrivesCheckedChanged.
                supendcheckShowDrives = true;

                //elvaluate user selected items - do they have non-drives items?
                if (showDrives == false && dontInformUserAboutSelectOtherThingsOnDrive == false)
                    if (AreNonDriveItems())
                    {
                        // Hiding drives at the user's request while items from drives are selected
                        // asks first; No restores the check box and leaves the tree as it was.
                        if (MessageBox.Show(Properties.Resources.strYouHaveFilesFromHardDisk, EngineSettings.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                        {
                            chkShowDrives.Checked = true;
                            return;
                        }
                    }
                
                m_showDrives = showDrives;

                // The top level is built synchronously with an unchecked parent, so pending plan
                // paths are matched against it right away.
                navigateTree.Nodes.Clear();
                PlanItems preservedDummy;
                navigateTree.Nodes.AddRange(SetIcon(GetFolderChilds(m_rootFolder, false, String.Empty, out preservedDummy)));

                RemoveFromReserved(preservedDummy);

                OnSelectedItemsChanged();
                chkShowDrives.Checked = showDrives;
            }
            finally
            {
                // Reset even on exceptions or the early return, so later toggles of the check box
                // work again.
                supendcheckShowDrives = false;
            }            
        }

        public void AddSelectedItemsChanged(EventHandler handler)
        {
            SelectedItemsChanged += handler;
        }

        /// <summary>
        /// A new list holding the tree's node images, so callers can append their own images after
        /// them without changing the tree's list.
        /// </summary>
        public static ImageList GetTreeImages()
        {
            ImageList source = IconProvider.GetImageList();
            var list = new ImageList { ColorDepth = source.ColorDepth, ImageSize = source.ImageSize };
            foreach (Image image in source.Images)
                list.Images.Add(image);
            return list;
        }

        /// <summary>Text of the placeholder node shown while a folder is read in Fill's mode.</summary>
        public string StrRetrievingData { get; set; }

        /// <summary>Caption of the error boxes.</summary>
        public string StrProductName { get; set; }

        /// <summary>Occurs when another folder is selected in Fill's single-folder mode.</summary>
        public event EventHandler SelectedPathChanged;

        /// <summary>The folder selected after Fill; null while none is.</summary>
        public CloudFolder SelectedFolder
        {
            get { return m_selectedFolder; }
            set { m_selectedFolder = value; }
        }

        /// <summary>Full storage path of the selected folder (the bucket first).</summary>
        public string SelectedPath
        {
            get { return m_selectedPath; }
            set { m_selectedPath = value ?? String.Empty; }
        }

        /// <summary>True while a folder is selected.</summary>
        public bool Valid
        {
            get { return m_selectedFolder != null; }
        }

        /// <summary>
        /// Shows root and the folders below it, opens the folders of path (relative to root,
        /// either separator) and selects the deepest one found.
        /// </summary>
        public void Fill(CloudFolder root, string path)
        {
            // The switch into single-folder mode happens once and has no way back, so the
            // AfterSelect handler is attached only once.
            if (!m_singleFolderMode)
            {
                m_singleFolderMode = true;
                navigateTree.AfterSelect += NavigateTreeAfterSelect;
            }
            // Removing the state images hides the check boxes; the check-mode links are hidden
            // too.
            navigateTree.StateImageList = null;
            chkShowDrives.Visible = false;
            lnkAddNetworkShare.Visible = false;
            lnkShowLegend.Visible = false;
            m_rootFolder = root;

            navigateTree.BeginUpdate();
            navigateTree.Nodes.Clear();
            var rootNode = new TreeNode(root.GetListedName(), 6, 6) { Tag = root };
            rootNode.Nodes.Add(new TreeNode(StrRetrievingData ?? m_retievingData, 3, 3));
            navigateTree.Nodes.Add(rootNode);
            navigateTree.EndUpdate();

            // Each Expand raises AfterExpand, which loads the children synchronously in this mode,
            // so they can be matched at once. Names are compared ignoring case and trailing
            // separators; the walk stops at the first missing name. Example: for "a/b/c" with no
            // "b" under "a", "a" is selected.
            TreeNode current = rootNode;
            foreach (string name in path.Split(new[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                current.Expand();
                TreeNode next = null;
                foreach (TreeNode child in current.Nodes)
                {
                    if (child.Tag is CloudFolder && String.Equals(((CloudFolder)child.Tag).GetListedName().TrimEnd('\\', '/'), name, StringComparison.OrdinalIgnoreCase))
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null) break;
                current = next;
            }
            // Setting the selection raises AfterSelect, which updates SelectedFolder and
            // SelectedPath and raises SelectedPathChanged.
            navigateTree.SelectedNode = current;
        }

        /// <summary>Replaces a folder node's placeholder by its subfolders (Fill's mode).</summary>
        private void LoadSubFolders(TreeNode node)
        {
            // Works only while the node holds just its untouched placeholder, so a loaded node is
            // not read twice.
            if (node.Nodes.Count != 1 || node.Nodes[0].Tag != null) return;
            try
            {
                var subFolders = new List<CloudFolder>(((CloudFolder)node.Tag).Folders);
                subFolders.Sort((x, y) => x.GetListedName().CompareTo(y.GetListedName()));
                navigateTree.BeginUpdate();
                node.Nodes.Clear();
                foreach (CloudFolder sub in subFolders)
                {
                    var tn = new TreeNode(sub.GetListedName(), 0, 0) { Tag = sub };
                    tn.Nodes.Add(new TreeNode(StrRetrievingData ?? m_retievingData, 3, 3));
                    node.Nodes.Add(tn);
                }
                navigateTree.EndUpdate();
            }
            catch (Exception ex)
            {
                navigateTree.EndUpdate();
                // On failure the node is left with no children and cannot be reloaded; the error
                // is logged and shown.
                node.Nodes.Clear();
                Log.ErrorWithException("Failed to read folder " + ((CloudFolder)node.Tag).GetPathOrNull(), ex);
                MessageBox.Show(this, ex.Message, StrProductName ?? EngineSettings.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void NavigateTreeAfterSelect(object sender, TreeViewEventArgs e)
        {
            // A node whose Tag is no folder clears the selection and sets the path to empty.
            m_selectedFolder = e.Node == null ? null : e.Node.Tag as CloudFolder;
            m_selectedPath = m_selectedFolder == null ? String.Empty : m_selectedFolder.GetPathOrNull();
            if (SelectedPathChanged != null)
                SelectedPathChanged(this, EventArgs.Empty);
        }

        private void OnSelectedItemsChanged()
        {
            if (SelectedItemsChanged == null) return;
            SelectedItemsChanged(this, EventArgs.Empty);
        }


        /// <summary>
        /// Adds a share chosen in the dialog as an unchecked top-level node with a placeholder,
        /// registered so it counts towards the share limit and the selected shares. A later rebuild
        /// of the top level drops it.
        /// </summary>
        private void lnkAddNetworkShare_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                var addFolderDlg = new Dialogs.AddSharedFolder();
                if (addFolderDlg.ShowDialog(this) != DialogResult.OK) return;

                Bucket share = CreateMyFtpServer().GetCloudFolder(addFolderDlg.SharedLocation);

                var tronNode = new TreeNode(share.GetDataId());
                tronNode.Tag = share;
                tronNode.Checked = false;
                tronNode.ImageIndex = 5;
                tronNode.SelectedImageIndex = 5;

                tronNode.StateImageIndex = 0;
                tronNode.Nodes.Add(new TreeNode(m_retievingData, 3, 3));

                NetworkShareAndMappedNodes.Add(tronNode);

                navigateTree.Nodes.AddRange(SetIcon(new[] { tronNode }));
            }
            catch (Exception ex)
            {
                Log.ErrorWithException(Localization.ResourceKeys.gL(), ex);
            }
        }

        private void lnkShowLegend_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            var dlg = new Dialogs.LegendDialog();
            dlg.ShowDialog(this);
        }

        /// <summary>
        /// In shared-folder mode the link refreshes the view; otherwise it opens a help topic.
        /// Errors are only logged.
        /// </summary>
        private void warningVSSIsUnavailable_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                if (FeatureFlags.o()
                    || FeatureFlags.P())
                {
                    ConsoleActions.RefreshView();
                    return;
                }

                Help.ShowHelp(this, Localization.ResourceKeys.P(), HelpNavigator.Topic, Localization.ResourceKeys.gl());
            }
            catch (Exception ex)
            {
                Log.ErrorWithException(Localization.ResourceKeys.gM(), ex);
            }
        }
    }
}
