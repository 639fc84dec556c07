/*
 * Shows a navigation tree of backup accounts and storage on the left and, on the right, exactly
 * one of several content views, chosen by the tree node that is selected. The constructor builds
 * the controls, registers the right-hand views, runs a first refresh and starts the status timer.
 * A full refresh builds the root nodes on a BackgroundWorker. The completion handler then puts
 * those nodes into the tree and can re-select a remembered storage path. Context-menu handlers
 * collect the selection from the tree or from the visible view and pass it to restore, delete,
 * update, compare or configuration actions. A timer keeps rewriting the status label with the time
 * since the last full refresh.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

using TorbeRo.Backup.Console.Controls;
using TorbeRo.Backup.Console.Controls.SQLServer;
using TorbeRo.Backup.Console.Controls.SystemState;
using TorbeRo.Backup.Console.Controls.VirtualList;
using TorbeRo.Backup.Console.Controls.VMware.VersionControl;
using TorbeRo.Backup.Console.Dialogs;

namespace TorbeRo.Backup.Console.Controls.Pages
{
	using LicenseManager = System.ComponentModel.LicenseManager;
	using BackupEntity = BackupItem;
	using BackupFile = BackupVersionList;
	using BackupFolder2 = FolderNode;
	using BackupVersion = StoredVersion;
	using BackupPlan = CloudHistoryDatabase;
	/// <summary>
	/// Version Control
	/// </summary>
	public class VersionControl : UserControl, IRunnable
	{
		/// <summary>
		/// Worker for the current full tree build. InitFileBackupTreeNode checks it to avoid
		/// starting a second build, and timer_Tick stays quiet while it is busy.
		/// </summary>
		private BackgroundWorker m_bworker = null;

		/// <summary>
		/// The page counts as selected only while it is attached to a parent control.
		/// </summary>
		public Boolean IsSelected
		{
			get
			{
				return Parent != null;
			}
		}

		public VersionControl()
		{
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();

			// At design time the constructor stops here, so no tree build or timer runs inside the
			// designer.
			if (LicenseManager.CurrentContext.UsageMode == LicenseUsageMode.Designtime)
				return;

			// InitControls must run before Run, because selecting the first node after the build
			// calls ShowRightView, which walks m_rightViews.
			InitControls();
			Run();
			// RefreshAll has just set the interval to one second, so the first ticks can show a
			// seconds count.
			timer.Start();
		}

		/// <summary>
		/// Storage path strings that AsyncFillTreeCompleted pops one level at a time. The top entry
		/// is matched against the root nodes, the next against the children of that match, and so
		/// on. Null means "select the first root".
		/// </summary>
		Stack<String> pathToSelectAfterRefreshAll = null;
		/// <summary>
		/// Set only by RefreshAll; timer_Tick measures the elapsed time from this moment.
		/// </summary>
		DateTime m_lastRefresh;

		public void RefreshAll(Stack<String> pathStack)
		{
			try
			{
				// The path is stored before the build starts, so even a build already in progress
				// will use the latest path when it completes.
				pathToSelectAfterRefreshAll = pathStack;
				((IVirtualListViewManager)filesBackupControl.VirtualListViewManager).OpenFolder((BackupFolder2)null);
				lblStatus.Text = TorbeRo.Backup.Console.Properties.Resources.strRefreshing;
				m_lastRefresh = DateTime.Now;
				// A one-second interval lets the label count seconds until timer_Tick finds a
				// minute or larger part and switches back to 60 seconds.
				timer.Interval = 1000;
				InitFileBackupTreeNode();
			}
			catch (Exception exp)
			{
				// If the refresh throws, the tree is replaced by a single node showing the
				// message, using image index 4.
				navigateTree.Nodes.Clear();
				navigateTree.Nodes.Add(new BackupTreeNode(exp.Message, 4, 4));
			}
			Refresh();
		}

		public void FocusSearch()
		{
			ShowRightView(searchControl);
			searchControl.Focus();
		}

		/// <summary>
		/// With filterNodes false and a BackupFolderNode selected, the result is empty. If the tree
		/// has focus, the result is only the folder of the selected node. Otherwise it is every
		/// item checked in the visible right view.
		/// </summary>
		public List<BackupEntity> GetSelectedItems(bool filterNodes = false)
		{
			List<BackupEntity> arrSelectedContent = new List<BackupEntity>();

			//if we need to filter selected items we should not rely on checked nodes
			if (!filterNodes && navigateTree.SelectedNode is BackupFolderNode)
				return arrSelectedContent;
			
			//first filter by scope - files and folders
			if(navigateTree.Focused)
			{
				if (navigateTree.SelectedNode == null)
					return arrSelectedContent;

				// Nodes that carry no folder return null here, which gives an empty list.
				BackupFolder2 curContent = ((BackupTreeNode)navigateTree.SelectedNode).GetFolder();
				if (curContent == null)
					return arrSelectedContent;

				arrSelectedContent.Add(curContent);
			}
			else
			{
				// Reads the checked items of whichever right view is currently visible.
				arrSelectedContent.AddRange((IEnumerable<BackupEntity>)CurViewItemsManager.GetCheckedItems());
			}

			return arrSelectedContent;
		}

		/// <summary>
		/// A selected non-root node is refreshed in place. A root node, or no selection, leads to a
		/// full RefreshAll through RefreshOneLevel.
		/// </summary>
		public void Run()
		{
			BackupTreeNode tempNode = null;
			if (navigateTree.SelectedNode != null && navigateTree.SelectedNode.Parent != null)
				tempNode = (BackupTreeNode)navigateTree.SelectedNode;
			
			RefreshOneLevel(tempNode);
		}

		public void RefreshSelectedFolder()
		{
			BackupTreeNode tempNode = (BackupTreeNode)navigateTree.SelectedNode;
			// When the tree has focus and the selected node has a BackupTreeNode parent, the
			// parent is refreshed so the selected node's siblings update too.
			if (navigateTree.Focused && navigateTree.SelectedNode != null && navigateTree.SelectedNode.Parent != null && navigateTree.SelectedNode.Parent is BackupTreeNode)
				tempNode = (BackupTreeNode)navigateTree.SelectedNode.Parent;
			
			// A null selection reaches RefreshOneLevel as null and causes a full refresh.
			RefreshOneLevel(tempNode);
		}

		private void InitControls()
		{
			// Keeps the right-hand panel at least 320 pixels wide.
			splitContainerV.Panel2MinSize = 320;
			navigateTree.ImageList = IconProvider.GetImageList();

			// The list order matters, because CurViewItemsManager returns the first visible entry.
			// The initial capacity is only a hint; the list grows to hold all seven views.
			m_rightViews = new List<Control>(2);
			m_rightViews.Add(filesBackupControl);
			m_rightViews.Add(databaseBackupFiles);
			m_rightViews.Add(exchangeBackupControl);
			m_rightViews.Add(systemImageRightPanelControl);
			m_rightViews.Add(computersBackupControl);
			m_rightViews.Add(searchControl);
			m_rightViews.Add(vmwareBackupControl);
		}

		/// <summary>
		/// Shows only one right side view
		/// </summary>
		/// <param name="control"></param>
		private void ShowRightView(Control control)
		{			
			// The Enter handler is detached while visibility changes, so a focus shift into the
			// tree cannot run navigateTree_Enter and call back into this method. It is reattached
			// at the end.
			navigateTree.Enter -= this.navigateTree_Enter;
			// The target view is shown before the others are hidden. If the control is null or not
			// in the list, nothing is shown and every view is hidden.
			foreach (Control ctrl in m_rightViews)
				if (ctrl == control)
				{
					ctrl.Visible = true;
					break;
				}

			foreach (Control ctrl in m_rightViews)
				if (ctrl != control)
					ctrl.Visible = false;
			// The status panel is hidden only while the search view is showing.
			topPanel.Visible = (!(control == searchControl));
			navigateTree.Enter += this.navigateTree_Enter;
		}

		/// <summary>
		/// Search visible controllers in m_rightView
		/// </summary>
		private IRestoreListView<Object> CurViewItemsManager
		{
			get
			{
				// Returns the first visible view in list order, cast to IRestoreListView<Object>,
				// or null when none is visible.
				foreach (Control ctrl in m_rightViews)
				{
					if (ctrl.Visible)
						return (IRestoreListView<Object>)ctrl;
				}
				return null;
			}
		}

		/// <summary>
		/// Refresh navigate tree
		/// </summary>
		private void RefreshOneLevel(BackupTreeNode selectedNode)
		{
			// The versions pane is cleared on every refresh, including a single-node refresh.
			filesBackupControl.ClearVersions();

			if (selectedNode != null)
			{
				selectedNode.Refresh();
				return;
			}

			RefreshAll(null);
		}

		/// <summary>
		/// Create tree top node and launch asynch fill navigate tree
		/// </summary>
		private void InitFileBackupTreeNode()
		{
			// While a build is running, no second one starts. The placeholder text is reset, and
			// the running build's completion will fill the tree.
			if (m_bworker != null && m_bworker.IsBusy)
			{
				if (rootNode != null)
				{
					rootNode.Text = Properties.Resources.strRetrievingData;
				}
				return;
			}

			// The tree and both file panes are emptied. A placeholder root (image 3) stays until
			// AsyncFillTreeCompleted replaces it.
			navigateTree.Nodes.Clear();
			filesBackupControl.ClearListView();
			filesBackupControl.ClearVersions();
			
			rootNode = new BackupTreeNode(Properties.Resources.strRetrievingData, 3, 3);
			navigateTree.Nodes.Add(rootNode);	    

			// A new worker is created for each build. DoWork runs AsyncFillTree off the UI thread.
			// RunWorkerCompleted runs AsyncFillTreeCompleted on the thread that started the
			// worker.
			m_bworker = new BackgroundWorker();
			m_bworker.DoWork += new DoWorkEventHandler(AsyncFillTree);
			m_bworker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(AsyncFillTreeCompleted);

			m_bworker.RunWorkerAsync();
		}

		/// <summary>
		/// Placeholder root of the latest build. OnProgress writes the sync status text and usage
		/// tooltip into it.
		/// </summary>
		BackupTreeNode rootNode;
		TorbeRo.Backup.Console.Dialogs.FileDifferences m_fileDifferencesDialog = null;
		List<Control> m_rightViews;
		/// <summary>
		/// Progress form of the current update run. ProcessProgressWork and ReportProgress read it
		/// from the work thread.
		/// </summary>
		ProgressForm m_progressForm = null;

		/// <summary>
		/// Shows the context menu of a node
		/// </summary>
		/// <param name="screenPoint"></param>
		/// <param name="eNode"></param>
		private void ShowNodeContextMenu(Point screenPoint, TreeNodeMouseClickEventArgs eNode)
		{
			// The node is selected first so the menu handlers act on it. All items are then
			// hidden, and the node's UpdateRefreshMenu decides which items to show and whether the
			// menu opens at all.
			if (eNode.Node == null) return;
			navigateTree.SelectedNode = eNode.Node;
			
			foreach (ToolStripItem item in contextMenu.Items) item.Visible = false;
			if (((BackupTreeNode)eNode.Node).UpdateRefreshMenu())
                this.contextMenu.Show(navigateTree, screenPoint);
		}

		/// <summary>
		/// After node expand
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void navigateTree_AfterExpand(object sender, TreeViewEventArgs e)
		{
			((BackupTreeNode)e.Node).NavigateTree_AfterExpand(sender, e);
		}

		/// <summary>
		/// After node selection
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void navigateTree_AfterSelect(object sender, TreeViewEventArgs e)
		{
			// deny any user activitie if not setted account
			if (e.Node.Text.Equals(Properties.Resources.strAccountNotSetted))
			{
				// Only a mouse selection of the "account not set" node opens the storage account
				// dialog. The cloud type passed depends on the consumer-edition flag.
				if (e.Action.Equals(TreeViewAction.ByMouse))
					ConsoleActions.ShowStorageAccount(
						FeatureFlags.IsConsumerEdition() ? 
							TorbeRo.Base.CloudType.BackupDirector : 
							TorbeRo.Base.CloudType.TorbeRoBackup);

				// Clears the selection. The handling below still runs with e.Node.
				navigateTree.SelectedNode = null;
			}

			((BackupTreeNode)e.Node).HandleSelect(sender, e);

			// The content view receives the node as its FolderNode before it is shown, so it lists
			// that node's contents.
			if (((BackupTreeNode)e.Node).GetContentView() != null)
				((IRestoreListView<Object>)((BackupTreeNode)e.Node).GetContentView()).FolderNode = (BackupTreeNode)e.Node;

			ShowRightView(((BackupTreeNode)e.Node).GetContentView());
		}

		/// <summary>
		/// Handle context menu show by shortcut key
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void folderTreeView_KeyDown(object sender, KeyEventArgs e)
		{
			//Looks like Shift + F10 - open context menu
			if (navigateTree.SelectedNode == null) return;
			// The Apps key, or Shift+F10, opens the menu at the bottom-left corner of the node's
			// bounds, in tree client coordinates.
			if (e.KeyCode == Keys.Apps || (e.Shift && e.KeyCode == Keys.F10))
			{
				TreeNodeMouseClickEventArgs eNode = new TreeNodeMouseClickEventArgs(
					navigateTree.SelectedNode, MouseButtons.Right, 1,
					navigateTree.SelectedNode.Bounds.Left, navigateTree.SelectedNode.Bounds.Bottom);
				ShowNodeContextMenu(eNode.Location, eNode);
			}
		}

		private void navigateTree_MouseUp(object sender, MouseEventArgs e)
		{
			//This version use alternative way of getting right-clicked node.
			if (e.Button != MouseButtons.Right) return;

			// Uses the cursor position at the time of the handler, converted to tree client
			// coordinates, rather than e.Location.
			Point mouseLocation = Cursor.Position;
			Point clientLocation = navigateTree.PointToClient(mouseLocation);
			TreeNode node = navigateTree.GetNodeAt(clientLocation);
			if (node == null) return;

			// If the selection does not stick, no menu is shown. For example, AfterSelect sets it
			// back to null for the "account not set" node.
			navigateTree.SelectedNode = node;
			//looks like select in click event method not works
			if (navigateTree.SelectedNode != node) return;
			
			TreeNodeMouseClickEventArgs eNode = new TreeNodeMouseClickEventArgs(
					navigateTree.SelectedNode, MouseButtons.Right, 1, clientLocation.X, clientLocation.Y);
			ShowNodeContextMenu(eNode.Location, eNode);
		}

		/// <summary>
		/// Show selected node content when tree gets focus while search is shown
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void navigateTree_Enter(object sender, EventArgs e)
		{
			// Acts only while search is visible. Entering the tree replays the select handling and
			// brings back the selected node's own view.
			if (!searchControl.Visible) return;
			BackupTreeNode node = (BackupTreeNode)navigateTree.SelectedNode;
			if (node == null) return;

			node.HandleSelect(sender, new TreeViewEventArgs(node));
			if (node.GetContentView() != null)
				((IRestoreListView<Object>)node.GetContentView()).FolderNode = node;
			
			ShowRightView(node.GetContentView());
		}

		private void GoToItemFromVersion()
		{
			if (computersBackupControl.SelectedItem == null)
				return;

			// Setting SelectedNode below raises AfterSelect, which switches the right view to the
			// jumped-to node.
			BackupTreeNode node = computersBackupControl.SelectedItem.StorageNode;
			if (node == null)
				return;

			navigateTree.SelectedNode = node;
		}

		private void computersBackupControl_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			GoToItemFromVersion();
		}

		private void computersBackupControl_KeyDown(object sender, KeyEventArgs e)
		{
			// The Return key works like a double-click and jumps to the item's storage node.
			if (e.KeyCode == Keys.Return)
				GoToItemFromVersion();
		}

		private void searchControl_CloseClick(object sender, EventArgs e)
		{
			var selectedNode = (BackupTreeNode)navigateTree.SelectedNode;
			if (selectedNode == null)
			{
				// With no selected node, search is simply hidden. ShowRightView is not called, so
				// the status panel's visibility stays as it was.
				searchControl.Visible = false;
				return;
			}

			ShowRightView(selectedNode.GetContentView());
		}

		/// <summary>
		/// Show(focus) selected item in open files view
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void searchControl_GoToItemClick(object sender, GoToItemEventArgs e)
		{
			if (e.ContentHolder == null) return;

			Cursor = Cursors.WaitCursor;
			BackupTreeNode foundNode = null;

			// With one account, every root is searched with FindNode(..., true) and the first hit
			// wins. With several accounts, only the BackupRootNode whose ConnectionId equals the
			// item's account Id is searched, with false.
			if (TorbeRo.Backup.Engine.EngineSettings.Instance.Accounts.Count == 1)
			{
				BackupTreeNode subfoundNode;
				foreach (BackupTreeNode node in navigateTree.Nodes)
				{
					subfoundNode = node.FindNode(e.ContentHolder, true);
					if (subfoundNode != null)
					{
						foundNode = subfoundNode;
						break;
					}
				}
			}
			else
			{
				foreach (BackupRootNode node in navigateTree.Nodes)
				{
					if (node.ConnectionId.Equals(e.ContentHolder.Account.Id))
					{
						foundNode = node.FindNode(e.ContentHolder, false);
						break;
					}
				}
			}

			// The cursor is reset before the not-found return, so a failed search does not leave
			// the wait cursor on.
			Cursor = Cursors.Default;
			if (foundNode == null)
				return;

			// second selection allow to select item which already selected
			// AfterSelect event should trigger at first time
			if (navigateTree.SelectedNode == foundNode)
				navigateTree.SelectedNode = null;

			navigateTree.SelectedNode = foundNode;

			// For a folder, selecting its node is enough. Files and versions are also selected
			// inside the node's content view.
			if (e.ContentHolder is BackupFolder2)
				return;

			foundNode.SelectBackupContent(e.ContentHolder);
		}

		private void mnuRefresh_Click(object sender, EventArgs e)
		{
			Run();
		}

		/// <summary>
		/// Update version data of the selected items from the cloud
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void mnuUpdateFileData_Click(object sender, EventArgs e)
		{
			List<BackupVersion> arrVersions = new List<BackupVersion>();
			// Works as a FIFO queue, which gives a breadth-first walk. Files add all their
			// versions, versions add themselves, and folders enqueue their files and subfolders.
			// Example: a folder with two files holding 3 and 1 versions plus an empty subfolder
			// yields 4 versions. Nothing removes duplicates, so checking a file and one of its
			// versions updates that version twice.
			Queue<BackupEntity> qWorkFolderStack = new Queue<BackupEntity>();
			foreach (BackupEntity curContentHolder in GetSelectedItems(true))
				qWorkFolderStack.Enqueue(curContentHolder);

			while (qWorkFolderStack.Count > 0)
			{
				BackupEntity curContentHolder = qWorkFolderStack.Dequeue();

				if (curContentHolder is BackupFile)
				{
					arrVersions.AddRange(((BackupFile)curContentHolder).GetVersions());
				}
				else if (curContentHolder is BackupVersion)
				{
					arrVersions.Add((BackupVersion)curContentHolder);
				}
				else if (curContentHolder is BackupFolder2)
				{
					foreach (BackupFile curSubContentHolder in ((BackupFolder2)curContentHolder).GetFiles())
						qWorkFolderStack.Enqueue(curSubContentHolder);
					foreach (BackupFolder2 curSubContentHolder in ((BackupFolder2)curContentHolder).GetFolders())
						qWorkFolderStack.Enqueue(curSubContentHolder);
				}
			}
			// With no versions, no progress form opens and no refresh happens.
			if (arrVersions.Count > 0)
			{
				m_progressForm = new ProgressForm();
				m_progressForm.Text = ConsoleActions.ProductTitle();
				m_progressForm.Argument = arrVersions;
				// The form runs ProcessProgressWork with the version list as e.Argument. Run then
				// refreshes the selected node.
				m_progressForm.DoWork = ProcessProgressWork;
				m_progressForm.UpdateProgress(0, Properties.Resources.strInitializing);
				m_progressForm.ShowProgress(this);

				Run();
			}
		}

		/// <summary>
		/// Remove backup item or his version
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void mnuDelete_Click(object sender, EventArgs e)
		{
			// filterNodes is true, so a selected BackupFolderNode does not short-circuit the
			// selection to empty.
			ConsoleActions.DeleteSelectedVersions(GetSelectedItems(true));
		}

		private void mnuRestore_Click(object sender, EventArgs e)
		{
			// For a BackupFolderNode, the version comes from the first selected row of the focused
			// versions list. Otherwise it comes from the chosen item of the first selected file
			// row, and the RestoreBackupPlan dialog restores it with the node's connection.
			if (navigateTree.SelectedNode is BackupFolderNode)
			{ 
				if (!filesBackupControl.IsAnyItemSelected)
					return;

				BackupVersion backupVersion = null;

				if (filesBackupControl.versionsListView.Focused && (filesBackupControl.versionsListView.SelectedItems.Count > 0))
				{
					backupVersion = ((FileVersionListItem)filesBackupControl.versionsListView.SelectedItems[0]).GetVersion();
				}
				else
				{
					FileVersionItem fileVersion = (FileVersionItem)filesBackupControl.virtualListView.GetItemByIndex(filesBackupControl.virtualListView.InnerListView.SelectedIndices[0]);
					backupVersion = fileVersion.GetChosenItem().GetVersion();
				}

				RestoreBackupPlan restoreDialog = new RestoreBackupPlan();
				restoreDialog.BackupPlan = backupVersion;
				restoreDialog.Connection = ((BackupFolderNode)navigateTree.SelectedNode).GetConnection();
				restoreDialog.ShowDialog(this);
				
				return;
			}

			// Other nodes take the restore plan from the tree node when the tree has focus, and
			// otherwise from the visible right view.
			Backup.Engine.Plan.BaseRestorePlan backupRestorePlan = navigateTree.Focused
				? ((BackupTreeNode)navigateTree.SelectedNode).GetRestorePlan()
				: CurViewItemsManager.GetRestorePlan();

			ConsoleActions.RunRestorePlan(backupRestorePlan);
		}

		private void mnuViewDifferences_Click(object sender, EventArgs e)
		{
			List<BackupEntity> selectedContent = GetSelectedItems(false);
			// Only the first selected item is used, and only when it is a FileVersionItem2.
			if (selectedContent == null || selectedContent.Count < 1) return;
			if (!(selectedContent[0] is FileVersionItem2)) return;
			FileVersionItem2 curContentHolder = (FileVersionItem2)selectedContent[0];
			try
			{
				m_fileDifferencesDialog = new FileDifferences(curContentHolder);
				m_fileDifferencesDialog.ShowDialog(this);
			}
			catch (Exception ex)
			{
				// A failure to open the dialog is logged and shown to the user, not rethrown.
				Log.ErrorWithException(Localization.ResourceKeys.ErrorFileDifferencesDialog(), ex);
				ConsoleActions.ShowError(ex);
			}
		}

		private void mnuViewConfiguration_Click(object sender, EventArgs e)
		{
			try
			{
				String strConfiguration;
				// A configuration flagged as encrypted needs a password. Cancelling the prompt
				// ends the handler without a message.
				if (vmwareBackupControl.SelectedItem.IsEncrypted != null && vmwareBackupControl.SelectedItem.IsEncrypted.Value)
				{
					Log.Info2(Localization.ResourceKeys.DecryptConfiguration());
					TorbeRo.Backup.Console.Dialogs.FileEncryption.EnterPassword enterPasswordForm = new TorbeRo.Backup.Console.Dialogs.FileEncryption.EnterPassword();
					enterPasswordForm.Text = mnuViewConfiguration.Text;
					if (enterPasswordForm.ShowDialog(this) != DialogResult.OK)
						return;
					strConfiguration = vmwareBackupControl.SelectedItem.GetEncryptedConfiguration(enterPasswordForm.GetPassword());
				}
				else
				{
					strConfiguration = vmwareBackupControl.SelectedItem.Configuration;

				}
				XmlDocument xmldoc = new XmlDocument();
				// With a null resolver, LoadXml does not fetch external DTDs or entities
				// referenced by the configuration text.
				xmldoc.XmlResolver = null;
				xmldoc.LoadXml(strConfiguration);

				VMwareConfiguration conf = new VMwareConfiguration();
				conf.FillTreeView(xmldoc);
				conf.ShowDialog(this);
			}
			catch (Exception ex)
			{
				// Any failure, such as a wrong password or malformed XML, is logged and shown as a
				// message box text.
				Log.ErrorWithException(Localization.ResourceKeys.ErrorViewConfiguration(), ex);
				ConsoleActions.ShowErrorMessage(ex.Message);
			}
		}

		private void OnProgress(object sender, SyncStatus e)
		{
			// Only status reports with no percentage update the root node. Reports that carry a
			// percentage are ignored.
			if (!(e.ProgressInPercent() == null))
				return;
			// Progress can arrive on another thread, so the call is replayed on the UI thread
			// through Invoke before touching the tree.
			if (this.InvokeRequired)
			{
				this.Invoke(new EventHandler<SyncStatus>(OnProgress), new object[] { sender, e });
				return;
			}
			rootNode.Text = String.Format(Properties.Resources.strSynchronizingCompleted, e.ServiceInfo);
			rootNode.ToolTipText = e.GetUsageQuote();
			toolTip.ToolTipTitle = TorbeRo.Backup.Console.Properties.Resources.strSpaceUsedToolTipUpgradeTitle;
			toolTip.Active = true;
		}

		/// <summary>
		/// Fill tree view in separate thread
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void AsyncFillTree(object sender, DoWorkEventArgs e)
		{
			try
			{
				// Runs on the worker thread and builds nodes without adding them to the tree. The
				// result is { null, TreeNode[] }, or { null, exception } on failure.
				StartupInitializer.Initialize();
				// OnProgress is subscribed on each build and removed only in the catch block
				// below.
				SyncEventHub.AddProgressChanged(new EventHandler<SyncStatus>(OnProgress));
				List<TreeNode> nodes = new List<TreeNode>();
				// One account gets its full node set from BuildBackupNodes. Several accounts get
				// one root per connection, each wired to this page and the file list manager.
				if (TorbeRo.Backup.Engine.EngineSettings.Instance.Accounts.Count == 1)
				{
					BackupPlan backupPlan = new BackupPlan(TorbeRo.Backup.Engine.EngineSettings.Instance.Accounts[0], true, true);
					nodes = BackupRootNode.BuildBackupNodes(backupPlan, this, (IVirtualListViewManager)filesBackupControl.VirtualListViewManager);
				}
				else
				{
					BackupRootNode node;
					foreach (Backup.Engine.Cloud.Connection.BaseConnection connection in TorbeRo.Backup.Engine.EngineSettings.Instance.Accounts)
					{
						node = new BackupRootNode(connection);
						node.SetVersionControlPage(this);
						node.InitCacheManager((IVirtualListViewManager)filesBackupControl.VirtualListViewManager);
						node.Text = connection.DisplayName;
						node.ImageIndex = node.SelectedImageIndex = IconProvider.GetAccountIcon(connection);
						// Giving each root a child makes the tree show it as expandable before its
						// real children are loaded.
						node.Nodes.Add(BackupTreeNode.CreateDumyNode());
						nodes.Add(node);
					}
				}
				e.Result = new Object[] { null, nodes.ToArray() };
			}
			catch (Exception ex)
			{
				SyncEventHub.RemoveProgressChanged(new EventHandler<SyncStatus>(OnProgress));
				e.Result = new Object[] { null, ex };
			}
		}

		private void AsyncFillTreeCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// Any result that is not an object array is ignored, and the tree is left as it is.
			if (!(e.Result is Object[])) return;
			Object[] resArr = (Object[])e.Result;

			TreeNode result = resArr[0] as TreeNode;
			navigateTree.BeginUpdate();
			// AsyncFillTree always puts null in the first slot, so the tree is always cleared and
			// refilled here.
			if (result == null)
			{
				// fill navigate tree
				navigateTree.Nodes.Clear();
				if (resArr[1] is System.Exception)
				{
					navigateTree.Nodes.Add(new BackupTreeNode(((Exception)resArr[1]).Message, 4, 4));
				}
				else
				{
					TreeNode[] tnArr = (TreeNode[])resArr[1];
					navigateTree.Nodes.AddRange(tnArr);
				}
			}

			// Each popped string is compared case-insensitively with StoragePathString at the
			// current level. A match is refreshed, expanded and selected, and the search descends
			// into it. Example: stack A (top) then B selects root A, then A's child B. The walk
			// stops at the first miss and leaves the remaining entries in the stack.
			if (pathToSelectAfterRefreshAll != null)
			{
				TreeNodeCollection nodes = navigateTree.Nodes;
				while (pathToSelectAfterRefreshAll.Count > 0)
				{
					bool foundNode = false;
					String nodeName = pathToSelectAfterRefreshAll.Pop();
					foreach (TreeNode tnode in nodes)
					{
						BackupTreeNode curNode;
						if (tnode is BackupTreeNode &&
							String.Compare((curNode = (BackupTreeNode)tnode).StoragePathString, nodeName, StringComparison.OrdinalIgnoreCase) == 0)
						{
							curNode.RefreshContentState(curNode.GetTreeNodes(false));
							tnode.Expand();
							nodes = tnode.Nodes;
							foundNode = true;
							navigateTree.SelectedNode = tnode;
							break;
						}
					}
					if (!foundNode)
						break;
				}
			}
			else
			{
				//Check for first selection
				if (navigateTree.Nodes.Count > 0)
					navigateTree.SelectedNode = navigateTree.Nodes[0];
				else
					lblStatus.Text = TorbeRo.Backup.Console.Properties.Resources.strNoFilesWereBackup;
			}
			// BeginUpdate and EndUpdate suppress redraws while the nodes are replaced.
			navigateTree.EndUpdate();
			navigateTree.Refresh();
		}

		/// <summary>
		/// Refresh last refresh timer label
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void timer_Tick(object sender, EventArgs e)
		{
			// Nothing updates while no node is selected or a build is running.
			if (navigateTree.SelectedNode == null)
			{
				return;
			}

			if (m_bworker != null && m_bworker.IsBusy)
				return;

			TimeSpan delta = DateTime.Now - m_lastRefresh;

			string res;

			// Years count as 365 days, months as 30 and weeks as 7, and at most the two largest
			// units are shown. Example: 400 days gives 1 year with 35 days left, then 1 month. The
			// thresholds are strict, so exactly 365 days gives 12 months with 5 days left, no
			// weeks, shown as "12 months".
			if (delta.Days > 365)
			{
				int days;
				int years = Math.DivRem(delta.Days, 365, out days);
				res = years + Localization.ResourceKeys.Separator() + (years > 1 ? TorbeRo.Backup.Console.Properties.Resources.strYears : TorbeRo.Backup.Console.Properties.Resources.strYear);
				int month = Math.DivRem(days, 30, out days);
				if (month > 0)
					res += Localization.ResourceKeys.Separator() + month + Localization.ResourceKeys.Separator() + (month > 1 ? TorbeRo.Backup.Console.Properties.Resources.strMonths : TorbeRo.Backup.Console.Properties.Resources.strMonth);
			} else
			if (delta.Days > 30)
			{
				int days;
				int month = Math.DivRem(delta.Days, 30, out days);
				res = month + Localization.ResourceKeys.Separator() + (month > 1 ? TorbeRo.Backup.Console.Properties.Resources.strMonths : TorbeRo.Backup.Console.Properties.Resources.strMonth);
				int week = Math.DivRem(days, 7, out days);
				if (week > 0)
					res += Localization.ResourceKeys.Separator() + week + Localization.ResourceKeys.Separator() + (week > 1 ? TorbeRo.Backup.Console.Properties.Resources.strWeeks : TorbeRo.Backup.Console.Properties.Resources.strWeek);
			}
			else if (delta.Days > 7)
			{
				// Example: 10 days gives 1 week and 3 days.
				int days;
				int week = Math.DivRem(delta.Days, 7, out days);
				res = week + Localization.ResourceKeys.Separator() + (week > 1 ? TorbeRo.Backup.Console.Properties.Resources.strWeeks : TorbeRo.Backup.Console.Properties.Resources.strWeek);
				if(days > 0)
					res += Localization.ResourceKeys.Separator() + days + Localization.ResourceKeys.Separator() + (days > 1 ? TorbeRo.Backup.Console.Properties.Resources.strDays : TorbeRo.Backup.Console.Properties.Resources.strDay);
			}
			else if (delta.Days > 0)
			{
				res = delta.Days + Localization.ResourceKeys.Separator() + (delta.Days > 1 ? TorbeRo.Backup.Console.Properties.Resources.strDays : TorbeRo.Backup.Console.Properties.Resources.strDay);
				if(delta.Hours > 0)
					res += Localization.ResourceKeys.Separator() + delta.Hours + Localization.ResourceKeys.Separator() + (delta.Hours > 1 ? TorbeRo.Backup.Console.Properties.Resources.strHours : TorbeRo.Backup.Console.Properties.Resources.strHour);
			}
			else
			{
				// Under one day, hours and minutes are joined with the separator. Example: 90
				// seconds gives "1 minute", and 0 hours and 0 minutes gives an empty string.
				String hours = delta.Hours == 0 ? String.Empty : delta.Hours.ToString();
				if(!String.IsNullOrEmpty(hours))
				{
					hours += Localization.ResourceKeys.Separator() + (delta.Hours > 1 ? TorbeRo.Backup.Console.Properties.Resources.strHours : TorbeRo.Backup.Console.Properties.Resources.strHour);
				}
				String minuts = delta.Minutes == 0 ? String.Empty : delta.Minutes + Localization.ResourceKeys.Separator() + (delta.Minutes > 1 ? TorbeRo.Backup.Console.Properties.Resources.strMinutes : TorbeRo.Backup.Console.Properties.Resources.strMinute);
				if (hours.Length > 0 && minuts.Length > 0)
					minuts = Localization.ResourceKeys.Separator() + minuts;
				res = hours + minuts;
			}
			// An empty result shows seconds and leaves the fast interval in place. A non-empty
			// result switches the timer back to one tick per minute.
			if (String.IsNullOrEmpty(res))
				res = delta.Seconds + Localization.ResourceKeys.Separator() + TorbeRo.Backup.Console.Properties.Resources.strSecond;
			else
				timer.Interval = 60000;

			lblStatus.Text = String.Format(TorbeRo.Backup.Console.Properties.Resources.strLastRefreshedAgo, res);
		}

		/// <summary>
		/// Checks Cancelled before each version, updates its data, then reports i of the total. Any
		/// exception stops the remaining versions and is only logged.
		/// </summary>
		public void ProcessProgressWork(object sender, DoWorkEventArgs e)
		{
			try
			{
				int i = 0;
				List<BackupVersion> backupVersions = (List<BackupVersion>)e.Argument;
				foreach (BackupVersion version in backupVersions)
				{
					if (m_progressForm.Cancelled)
					{
						Log.Info2(Localization.ResourceKeys.UserAbortedOperation());
						break;
					}
					version.UpdateData();
					ReportProgress(++i, backupVersions.Count);
				}
			}
			catch (Exception ex)
			{
				Log.WarnWithException(Localization.ResourceKeys.ErrorUpdatingFileData(), ex);
			}
		}

		/// <summary>
		/// Signature used to marshal ReportProgress onto the progress form's thread.
		/// </summary>
		public delegate void ProgressHandler(int position, int maxPosition);

		public void ReportProgress(int position, int maxPosition)
		{
			try
			{
				// Returns early when there is no form or it is being disposed.
				if (m_progressForm == null || m_progressForm.Disposing)
					return;

				if (m_progressForm.InvokeRequired)
				{
					m_progressForm.Invoke(new ProgressHandler(ReportProgress), position, maxPosition);
				}
				else
				{
					// Integer percentage clamped to 0–100, and 0 when maxPosition is zero.
					// Example: 1 of 3 gives 33, and 3 of 3 gives 100.
					int percent = maxPosition == 0 ? 0 : (position * 100) / maxPosition;
					if (percent < 0) percent = 0;
					if (percent > 100) percent = 100;
					m_progressForm.UpdateProgress(percent, String.Format(TorbeRo.Backup.Console.Properties.Resources.strUpdatingFileVersionsDataFromCloud, position, maxPosition));
				}
			}
			catch (Exception ex)
			{
				Log.WarnWithException(Localization.ResourceKeys.ErrorUpdatingFileData(), ex);
			}
		}

		/// <summary>
		/// Owns the context menu, timer and tooltip, which are disposed together in Dispose.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		internal ContextMenuStrip contextMenu;
		internal ToolStripMenuItem mnuRefresh;
		private SplitContainer splitContainerV;
		internal NavigateTree navigateTree;
		private Panel topPanel;
		private Label lblStatus;
		private System.Windows.Forms.Timer timer;
		private Label lblLine2;
		internal ToolStripSeparator toolStripBeforeDelete;
		internal ToolStripMenuItem mnuRestore;
		internal ToolStripMenuItem mnuDelete;
		private ToolTip toolTip;
		internal ToolStripMenuItem mnuUpdateFileData;
		internal ToolStripMenuItem mnuViewDifferences;
		internal ToolStripSeparator toolStripSeparator1;
		internal DatabaseBackupFilesControl databaseBackupFiles;
		internal RestorePointPanel exchangeBackupControl;
		internal SystemStateBackupControl systemImageRightPanelControl;
		internal ComputersBackupControl computersBackupControl;
		internal SearchControl searchControl;
		internal FilesBackupControl filesBackupControl;
		internal VMwareBackupControl vmwareBackupControl;
		internal ToolStripMenuItem mnuViewConfiguration;

		/// <summary>
		/// Only the components container is disposed here; the base class handles the child
		/// controls.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the split layout with all seven right views stacked in Panel2 and wires the tree,
		/// search, computers and menu handlers. Names and resource keys come from
		/// Localization.ResourceKeys. The timer starts with a 60-second interval. Layout is
		/// suspended while the controls are configured and resumed at the end.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(VersionControl));
			splitContainerV = new SplitContainer();
			navigateTree = new NavigateTree();
			searchControl = new SearchControl();
			vmwareBackupControl = new VMwareBackupControl();
			exchangeBackupControl = new RestorePointPanel();
			systemImageRightPanelControl = new SystemStateBackupControl();
			computersBackupControl = new ComputersBackupControl();
			databaseBackupFiles = new DatabaseBackupFilesControl();
			filesBackupControl = new FilesBackupControl();
			topPanel = new Panel();
			lblStatus = new Label();
			lblLine2 = new Label();
			contextMenu = new ContextMenuStrip(components);
			mnuRestore = new ToolStripMenuItem();
			toolStripSeparator1 = new ToolStripSeparator();
			mnuUpdateFileData = new ToolStripMenuItem();
			mnuViewDifferences = new ToolStripMenuItem();
			mnuViewConfiguration = new ToolStripMenuItem();
			mnuRefresh = new ToolStripMenuItem();
			toolStripBeforeDelete = new ToolStripSeparator();
			mnuDelete = new ToolStripMenuItem();
			timer = new System.Windows.Forms.Timer(components);
			toolTip = new ToolTip(components);
			((ISupportInitialize)splitContainerV).BeginInit();
			splitContainerV.Panel1.SuspendLayout();
			splitContainerV.Panel2.SuspendLayout();
			splitContainerV.SuspendLayout();
			topPanel.SuspendLayout();
			contextMenu.SuspendLayout();
			this.SuspendLayout();
			// 
			// splitContainerV
			// 
			splitContainerV.BackColor = Color.White;
			resources.ApplyResources(splitContainerV, Localization.ResourceKeys.SplitContainerV());
			splitContainerV.Name = Localization.ResourceKeys.SplitContainerV();
			// 
			// splitContainerV.Panel1
			// 
			splitContainerV.Panel1.BackColor = Color.FromArgb(171, 171, 171);
			splitContainerV.Panel1.Controls.Add(navigateTree);
			resources.ApplyResources(splitContainerV.Panel1, Localization.ResourceKeys.SplitContainerVPanel1());
			// 
			// splitContainerV.Panel2
			// 
			splitContainerV.Panel2.BackColor = Color.FromArgb(171, 171, 171);
			splitContainerV.Panel2.Controls.Add(searchControl);
			splitContainerV.Panel2.Controls.Add(vmwareBackupControl);
			splitContainerV.Panel2.Controls.Add(exchangeBackupControl);
			splitContainerV.Panel2.Controls.Add(systemImageRightPanelControl);
			splitContainerV.Panel2.Controls.Add(computersBackupControl);
			splitContainerV.Panel2.Controls.Add(databaseBackupFiles);
			splitContainerV.Panel2.Controls.Add(filesBackupControl);
			splitContainerV.Panel2.Controls.Add(topPanel);
			resources.ApplyResources(splitContainerV.Panel2, Localization.ResourceKeys.SplitContainerVPanel2());
			// 
			// navigateTree
			// 
			navigateTree.BorderStyle = BorderStyle.None;
			resources.ApplyResources(navigateTree, Localization.ResourceKeys.NavigateTree());
			navigateTree.HideSelection = false;
			navigateTree.Name = Localization.ResourceKeys.NavigateTree();
			navigateTree.AfterExpand += new TreeViewEventHandler(navigateTree_AfterExpand);
			navigateTree.AfterSelect += new TreeViewEventHandler(navigateTree_AfterSelect);
			navigateTree.Enter += new EventHandler(navigateTree_Enter);
			navigateTree.KeyDown += new KeyEventHandler(folderTreeView_KeyDown);
			navigateTree.MouseUp += new MouseEventHandler(navigateTree_MouseUp);
			// 
			// searchControl
			// 
			resources.ApplyResources(searchControl, Localization.ResourceKeys.SearchControl());
			searchControl.Name = Localization.ResourceKeys.SearchControl();
			searchControl.GoToItemClick += new EventHandler<GoToItemEventArgs>(searchControl_GoToItemClick);
			searchControl.CloseClick += new EventHandler(searchControl_CloseClick);
			// 
			// vmwareBackupControl
			// 
			vmwareBackupControl.AllowContextMenu = true;
			resources.ApplyResources(vmwareBackupControl, Localization.ResourceKeys.VmwareBackupControl());
			vmwareBackupControl.Name = Localization.ResourceKeys.VmwareBackupControl();
			// 
			// exchangeBackupControl
			// 
			exchangeBackupControl.AllowContextMenu = true;
			resources.ApplyResources(exchangeBackupControl, Localization.ResourceKeys.ExchangeBackupControl());
			exchangeBackupControl.Name = Localization.ResourceKeys.ExchangeBackupControl();
			// 
			// systemImageRightPanelControl
			// 
			systemImageRightPanelControl.AllowContextMenu = true;
			resources.ApplyResources(systemImageRightPanelControl, Localization.ResourceKeys.SystemImageRightPanelControl());
			systemImageRightPanelControl.Name = Localization.ResourceKeys.SystemImageRightPanelControl();
			// 
			// computersBackupControl
			// 
			computersBackupControl.AllowContextMenu = true;
			resources.ApplyResources(computersBackupControl, Localization.ResourceKeys.ComputersBackupControl());
			computersBackupControl.Name = Localization.ResourceKeys.ComputersBackupControl();
			computersBackupControl.KeyDown += new KeyEventHandler(computersBackupControl_KeyDown);
			computersBackupControl.MouseDoubleClick += new MouseEventHandler(computersBackupControl_MouseDoubleClick);
			// 
			// databaseBackupFiles
			// 
			databaseBackupFiles.AllowContextMenu = true;
			resources.ApplyResources(databaseBackupFiles, Localization.ResourceKeys.DatabaseBackupFiles());
			databaseBackupFiles.Name = Localization.ResourceKeys.DatabaseBackupFiles();
			// 
			// filesBackupControl
			// 
			resources.ApplyResources(filesBackupControl, Localization.ResourceKeys.FilesBackupControl());
			filesBackupControl.Name = Localization.ResourceKeys.FilesBackupControl();
			// 
			// topPanel
			// 
			topPanel.BackColor = Color.Gainsboro;
			resources.ApplyResources(topPanel, Localization.ResourceKeys.TopPanel());
			topPanel.Controls.Add(lblStatus);
			topPanel.Controls.Add(lblLine2);
			topPanel.Name = Localization.ResourceKeys.TopPanel();
			// 
			// lblStatus
			// 
			lblStatus.BackColor = Color.Transparent;
			resources.ApplyResources(lblStatus, Localization.ResourceKeys.LblStatus());
			lblStatus.Name = Localization.ResourceKeys.LblStatus();
			// 
			// lblLine2
			// 
			lblLine2.BackColor = Color.FromArgb(171, 171, 171);
			resources.ApplyResources(lblLine2, Localization.ResourceKeys.LblLine2());
			lblLine2.Name = Localization.ResourceKeys.LblLine2();
			// 
			// contextMenu
			// 
			contextMenu.Items.AddRange(new ToolStripItem[] {
				mnuRestore,
				toolStripSeparator1,
				mnuUpdateFileData,
				mnuViewDifferences,
				mnuViewConfiguration,
				mnuRefresh,
				toolStripBeforeDelete,
				mnuDelete});
			contextMenu.Name = Localization.ResourceKeys.ContextMenuName();
			resources.ApplyResources(contextMenu, Localization.ResourceKeys.ContextMenuKey());
			// 
			// mnuRestore
			// 
			mnuRestore.Image = Properties.Resources.restore;
			mnuRestore.Name = Localization.ResourceKeys.MnuRestore();
			resources.ApplyResources(mnuRestore, Localization.ResourceKeys.MnuRestore());
			mnuRestore.Click += new EventHandler(mnuRestore_Click);
			// 
			// toolStripSeparator1
			// 
			toolStripSeparator1.Name = Localization.ResourceKeys.ToolStripSeparator1();
			resources.ApplyResources(toolStripSeparator1, Localization.ResourceKeys.ToolStripSeparator1());
			// 
			// mnuUpdateFileData
			// 
			mnuUpdateFileData.Name = Localization.ResourceKeys.MnuUpdateFileData();
			resources.ApplyResources(mnuUpdateFileData, Localization.ResourceKeys.MnuUpdateFileData());
			mnuUpdateFileData.Click += new EventHandler(mnuUpdateFileData_Click);
			// 
			// mnuViewDifferences
			// 
			mnuViewDifferences.Name = Localization.ResourceKeys.MnuViewDifferences();
			resources.ApplyResources(mnuViewDifferences, Localization.ResourceKeys.MnuViewDifferences());
			mnuViewDifferences.Click += new EventHandler(mnuViewDifferences_Click);
			// 
			// mnuViewConfiguration
			// 
			mnuViewConfiguration.Name = Localization.ResourceKeys.MnuViewConfiguration();
			resources.ApplyResources(mnuViewConfiguration, Localization.ResourceKeys.MnuViewConfiguration());
			mnuViewConfiguration.Click += new EventHandler(mnuViewConfiguration_Click);
			// 
			// mnuRefresh
			// 
			mnuRefresh.Image = Properties.Resources.refresh;
			mnuRefresh.Name = Localization.ResourceKeys.MnuRefresh();
			resources.ApplyResources(mnuRefresh, Localization.ResourceKeys.MnuRefresh());
			mnuRefresh.Click += new EventHandler(mnuRefresh_Click);
			// 
			// toolStripBeforeDelete
			// 
			toolStripBeforeDelete.Name = Localization.ResourceKeys.ToolStripBeforeDelete();
			resources.ApplyResources(toolStripBeforeDelete, Localization.ResourceKeys.ToolStripBeforeDelete());
			// 
			// mnuDelete
			// 
			mnuDelete.Image = Properties.Resources.delete;
			mnuDelete.Name = Localization.ResourceKeys.MnuDelete();
			resources.ApplyResources(mnuDelete, Localization.ResourceKeys.MnuDelete());
			mnuDelete.Click += new EventHandler(mnuDelete_Click);
			// 
			// timer
			// 
			timer.Interval = 60000;
			timer.Tick += new EventHandler(timer_Tick);
			// 
			// VersionControl
			// 
			resources.ApplyResources(this, Localization.ResourceKeys.ThisResources());
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(splitContainerV);
			this.Name = Localization.ResourceKeys.VersionControlName();
			splitContainerV.Panel1.ResumeLayout(false);
			splitContainerV.Panel2.ResumeLayout(false);
			((ISupportInitialize)splitContainerV).EndInit();
			splitContainerV.ResumeLayout(false);
			topPanel.ResumeLayout(false);
			contextMenu.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}

}
