using System.ComponentModel;
using System.Windows.Forms;
using TorbeRo.Shared.Controls;

namespace TorbeRo.Backup.Console.Dialogs.ArchiveToGlacier
{
	partial class ArchiveToGlacierSettings
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ArchiveToGlacierSettings));
			this.selectStorageAccount = new TorbeRo.Backup.Console.Controls.Account.SelectStorageAccount();
			this.chkShowCustomPath = new System.Windows.Forms.CheckBox();
			this.treeView = new System.Windows.Forms.TreeView();
			this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.pictureBox = new System.Windows.Forms.PictureBox();
			this.linkLabel = new System.Windows.Forms.LinkLabel();
			this.noteControl1 = new TorbeRo.Shared.Controls.NoteControl();
			this.backgroundLoadConfiguration = new System.ComponentModel.BackgroundWorker();
			this.blockControl = new TorbeRo.Shared.Controls.BlockControl();
			this.backgroundSaveConfiguration = new System.ComponentModel.BackgroundWorker();
			this.accountPanel = new System.Windows.Forms.Panel();
			this.ButtonsPanel.SuspendLayout();
			this.tableLayoutPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
			this.accountPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			// 
			// btnOK
			// 
			resources.ApplyResources(this.btnOK, "btnOK");
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// bottomLine
			// 
			resources.ApplyResources(this.bottomLine, "bottomLine");
			// 
			// ButtonsPanel
			// 
			resources.ApplyResources(this.ButtonsPanel, "ButtonsPanel");
			// 
			// selectStorageAccount
			// 
			this.selectStorageAccount.IsShowLastUpdateDate = false;
			resources.ApplyResources(this.selectStorageAccount, "selectStorageAccount");
			this.selectStorageAccount.Name = "selectStorageAccount";
			this.selectStorageAccount.AccountChanged += new System.EventHandler(this.selectStorageAccount_AccountChanged);
			// 
			// chkShowCustomPath
			// 
			resources.ApplyResources(this.chkShowCustomPath, "chkShowCustomPath");
			this.chkShowCustomPath.Name = "chkShowCustomPath";
			this.chkShowCustomPath.UseVisualStyleBackColor = true;
			this.chkShowCustomPath.CheckedChanged += new System.EventHandler(this.chkShowCustomPath_CheckedChanged);
			// 
			// treeView
			// 
			resources.ApplyResources(this.treeView, "treeView");
			this.treeView.Name = "treeView";
			this.treeView.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterExpand);
			this.treeView.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeView_NodeMouseClick);
			// 
			// tableLayoutPanel
			// 
			resources.ApplyResources(this.tableLayoutPanel, "tableLayoutPanel");
			this.tableLayoutPanel.Controls.Add(this.pictureBox, 0, 0);
			this.tableLayoutPanel.Controls.Add(this.linkLabel, 1, 0);
			this.tableLayoutPanel.Controls.Add(this.noteControl1, 1, 1);
			this.tableLayoutPanel.Name = "tableLayoutPanel";
			// 
			// pictureBox
			// 
			this.pictureBox.Image = global::TorbeRo.Backup.Console.Properties.Resources.ice_32;
			resources.ApplyResources(this.pictureBox, "pictureBox");
			this.pictureBox.Name = "pictureBox";
			this.tableLayoutPanel.SetRowSpan(this.pictureBox, 2);
			this.pictureBox.TabStop = false;
			// 
			// linkLabel
			// 
			resources.ApplyResources(this.linkLabel, "linkLabel");
			this.linkLabel.Name = "linkLabel";
			this.linkLabel.TabStop = true;
			this.linkLabel.UseCompatibleTextRendering = true;
			this.linkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// noteControl1
			// 
			this.noteControl1.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.noteControl1, "noteControl1");
			this.noteControl1.Name = "noteControl1";
			this.noteControl1.TabStop = false;
			// 
			// backgroundLoadConfiguration
			// 
			this.backgroundLoadConfiguration.WorkerSupportsCancellation = true;
			this.backgroundLoadConfiguration.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundLoadConfiguration_DoWork);
			this.backgroundLoadConfiguration.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundLoadConfiguration_RunWorkerCompleted);
			// 
			// blockControl
			// 
			resources.ApplyResources(this.blockControl, "blockControl");
			this.blockControl.BackColor = System.Drawing.SystemColors.Control;
			this.blockControl.Cursor = System.Windows.Forms.Cursors.WaitCursor;
			this.blockControl.Name = "blockControl";
			this.blockControl.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// backgroundSaveConfiguration
			// 
			this.backgroundSaveConfiguration.WorkerSupportsCancellation = true;
			this.backgroundSaveConfiguration.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundSaveConfiguration_DoWork);
			this.backgroundSaveConfiguration.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundSaveConfiguration_RunWorkerCompleted);
			// 
			// accountPanel
			// 
			this.accountPanel.Controls.Add(this.selectStorageAccount);
			resources.ApplyResources(this.accountPanel, "accountPanel");
			this.accountPanel.Name = "accountPanel";
			// 
			// ArchiveToGlacierSettings
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.treeView);
			this.Controls.Add(this.accountPanel);
			this.Controls.Add(this.blockControl);
			this.Controls.Add(this.chkShowCustomPath);
			this.Controls.Add(this.tableLayoutPanel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
			this.Name = "ArchiveToGlacierSettings";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ArchiveToGlacierSettings_FormClosing);
			this.Load += new System.EventHandler(this.ArchiveToGlacierSettings_Load);
			this.Controls.SetChildIndex(this.tableLayoutPanel, 0);
			this.Controls.SetChildIndex(this.ButtonsPanel, 0);
			this.Controls.SetChildIndex(this.chkShowCustomPath, 0);
			this.Controls.SetChildIndex(this.blockControl, 0);
			this.Controls.SetChildIndex(this.accountPanel, 0);
			this.Controls.SetChildIndex(this.treeView, 0);
			this.ButtonsPanel.ResumeLayout(false);
			this.tableLayoutPanel.ResumeLayout(false);
			this.tableLayoutPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
			this.accountPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		private Controls.Account.SelectStorageAccount selectStorageAccount;
		private CheckBox chkShowCustomPath;
		private TreeView treeView;
		private TableLayoutPanel tableLayoutPanel;
		private PictureBox pictureBox;
		private LinkLabel linkLabel;
		private NoteControl noteControl1;
		private BackgroundWorker backgroundLoadConfiguration;
		protected BlockControl blockControl;
		private BackgroundWorker backgroundSaveConfiguration;
		private Panel accountPanel;
	}
}
