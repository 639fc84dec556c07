/*
 * Lets the user edit an S3 account's lifecycle rules as a tree and save them back. Choosing an
 * account, opening the form or toggling the checkbox all go through
 * selectStorageAccount_AccountChanged. It blocks the dialog and starts
 * backgroundLoadConfiguration, which stores the configuration and bucket in fields. The completion
 * handler turns those fields into a LifecycleRootNode in treeView. OK gathers the rules from the
 * tree's root nodes and hands them to backgroundSaveConfiguration, which writes them through the
 * same connection. The dialog closes only after that save succeeds. The worker threads write the
 * three m_current fields, and the UI thread reads them only in completion handlers.
 */
using TorbeRo.Client;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Controls.Account;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine.Utils;
using TorbeRo.Base.Collections;
using TorbeRo.Shared.Controls;
using TorbeRo.S3Client.Data;
using TorbeRo.Backup.Console.Properties;
using System.Reflection;
using Bucket = TorbeRo.Client.CloudFolder;

namespace TorbeRo.Backup.Console.Dialogs.ArchiveToGlacier
{
	/// <summary>
	/// Archive to glacier settings dialogue class.
	/// </summary>
	[Obfuscation(Exclude = true, Feature = "renaming")]
	public partial class ArchiveToGlacierSettings : BaseDialog
	{
		private S3Connection m_currentConnection = null;
		private LifecycleConfiguration m_currentConfiguration;
		private Bucket m_currentBucket;

		private bool m_closeDialog = false;
		private bool m_needSave = false;

		/// <summary>
		/// Holds how many images BrowserTree.GetTreeImages supplied before the IconProvider images
		/// were appended, so those appended images start at this index; for example, 5 tree images
		/// put the first IconProvider image at index 5.
		/// </summary>
		public static int CountOfBrowserTreeImages;

		/// <summary>
		/// Initializes a new instance of the <see cref="ArchiveToGlacierSettings"/> class.
		/// </summary>
		public ArchiveToGlacierSettings()
		{
			InitializeComponent();

			// Only S3 accounts are offered, which lets the account-change handler cast
			// SelectedAccount to S3Connection.
			selectStorageAccount.CloudTypes = new List<string> { "S3" };
			selectStorageAccount.Initialize();

			var imageList = BrowserTree.GetTreeImages();
			CountOfBrowserTreeImages = imageList.Images.Count;

			foreach (Image img in IconProvider.Images.Images)
			{
				imageList.Images.Add(img);
			}
			treeView.ImageList = imageList;

			treeView.StateImageList = IconProvider.ImageListInState;

			// Puts the overlay above every other control, so that when EnableDialog shows it, it
			// covers them; OK stays disabled until a load completes.
			blockControl.BringToFront();

			btnOK.Enabled = false;
		}

		/// <summary>
		/// Disabling shows the blocking overlay, removes the controls from tab order and disables
		/// OK; enabling reverses all of it.
		/// </summary>
		private void EnableDialog(bool enable)
		{
			blockControl.Visible = ! enable;

			selectStorageAccount.TabStop = enable;
			treeView.TabStop = enable;
			chkShowCustomPath.TabStop = enable;
			btnOK.Enabled = enable;
		}

		//*****************************************************************************************************************
		// Account Control
		//*****************************************************************************************************************
		private void selectStorageAccount_AccountChanged(object sender, EventArgs e)
		{
			// RunWorkerAsync throws on a busy worker, so an account change made during a load is
			// not acted on.
			if (backgroundLoadConfiguration.IsBusy)
				return;

			m_currentConnection = selectStorageAccount.SelectedAccount as S3Connection;
			// The tree is cleared before the null check, so an unset or non-S3 account leaves an
			// empty tree and starts no load.
			treeView.Nodes.Clear();
			if (m_currentConnection == null)
			{
				return;
			}

			EnableDialog(false);
			backgroundLoadConfiguration.RunWorkerAsync();
		}

		private void treeView_AfterExpand(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			((LifecycleTreeNode)e.Node).OnAfterExpand(sender, e);
		}

		private void treeView_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			if (e.Node == null)
				return;

			// Only a click on the state image toggles a node; clicks elsewhere on the node, or on
			// nodes without a Tag, do nothing.
			TreeViewHitTestInfo hit = treeView.HitTest(e.Location);
			if (hit.Location == TreeViewHitTestLocations.StateImage)
			{
				if (e.Node.Tag == null)
					return;
				
				((LifecycleTreeNode)e.Node).ToggleState();
			}
		}

		/// <summary>
		/// The checkbox only affects how the root node is built, so the whole configuration is
		/// reloaded to rebuild the tree.
		/// </summary>
		private void chkShowCustomPath_CheckedChanged(object sender, EventArgs e)
		{
			selectStorageAccount_AccountChanged(this, EventArgs.Empty);
		}

		private void linkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			LinkOpener.OpenUrl("http://aws.amazon.com/glacier/");
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			// The flag is set first so the save completion handler knows to close; DialogResult is
			// reset to None so this click does not close the form before the save finishes.
			m_closeDialog = true;
			EnableDialog(false);

			List<LifecycleRule> rules = new List<LifecycleRule>();

			foreach (LifecycleTreeNode node in treeView.Nodes)
			{
				rules.AddRange(node.GetExportedLifecycleConfigurations());
			}

			
			backgroundSaveConfiguration.RunWorkerAsync(rules);
			DialogResult = DialogResult.None;
		}

		private void backgroundLoadConfiguration_DoWork(object sender, DoWorkEventArgs e)
		{
			// Runs on the worker thread; the configuration is deep-cloned before being stored, and
			// the save worker later replaces Rules on this stored copy.
			m_currentConfiguration = m_currentConnection.GetLifecycleConfiguration(null).DeepClone();
			m_currentBucket = m_currentConnection.GetBucket(m_currentConnection.Bucket);

			// Cancellation is checked only after both calls return, so a cancel cannot cut the
			// calls short; it only marks the result as cancelled.
			if (backgroundLoadConfiguration.CancellationPending)
				e.Cancel = true;
		}

		private void backgroundLoadConfiguration_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// A closed form is no longer visible, so a worker that finishes after closing leaves
			// the UI alone.
			if (!Visible) //Form was closed
				return;

			// The dialog is re-enabled before the cancel and error checks, so the overlay never
			// stays up.
			EnableDialog(true);

			if (e.Cancelled)
			{
				return;
			}
			if (e.Error != null)
			{
				Log.ErrorWithException("Load lifecycle configuration error", e.Error);
				ErrorForm.Show(this, e.Error.Message, e.Error);
				return;
			}

			LifecycleRootNode backupPlan = new LifecycleRootNode();
			backupPlan.Fill(m_currentBucket);
			// The flag is set before FillFromLifecycleConfig runs, so the rule loading sees it.
			backupPlan.ConcatDeleteMarkersRules = chkShowCustomPath.Checked;
			backupPlan.FillFromLifecycleConfig(m_currentConfiguration.Rules);

			treeView.Nodes.Clear();
			treeView.Nodes.Add(backupPlan);
		}

		private void ArchiveToGlacierSettings_Load(object sender, EventArgs e)
		{
			selectStorageAccount_AccountChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// The prompt appears only when the close is not the one requested after a save. Running
		/// workers are only asked to cancel, and their completion handlers return early once the
		/// form is hidden.
		/// </summary>
		private void ArchiveToGlacierSettings_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (!m_closeDialog && m_needSave)
			{
				if (DialogResult.Yes != MessageBox.Show(this, Resources.strDoYouReallyWantToCloseDialog, Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2))
				{
					e.Cancel = true;
					return;
				}
			}
			if (backgroundLoadConfiguration.IsBusy)
				backgroundLoadConfiguration.CancelAsync();

			if (backgroundSaveConfiguration.IsBusy)
				backgroundSaveConfiguration.CancelAsync();
		}

		private void backgroundSaveConfiguration_DoWork(object sender, DoWorkEventArgs e)
		{
			// The argument is the rule list built in btnOK_Click, and it replaces the stored rules
			// wholesale.
			m_currentConfiguration.Rules = e.Argument as List<LifecycleRule>;
			m_currentConnection.ApplyLifecycleConfiguration(m_currentConfiguration, null);
		}

		private void backgroundSaveConfiguration_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if (!Visible) //Form was closed
				return;

			EnableDialog(true);

			// On cancel or error m_closeDialog is cleared, so a later close by the user is again
			// subject to the prompt; Close() on success skips it because the flag is still set.
			if (e.Cancelled)
			{
				m_closeDialog = false;
				return;
			}
			if (e.Error != null)
			{
				Log.ErrorWithException("SaveLifecycleConfiguration", e.Error);
				ErrorForm.Show(this, e.Error.Message, e.Error);
				m_closeDialog = false;
				return;
			}

			if (m_closeDialog)
				Close();
		}
	}
}
