/*
 * Wraps a BrowserTree so the user can pick a folder path under a cloud root. The caller calls
 * SetCloudInstance to fill the tree, shows the dialog, then reads SelectedPath. OK is enabled only
 * while the tree reports a valid selection.
 */
using TorbeRo.Client;
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine.Utils;
using TorbeRo.Backup.Console.Properties;
using System.Reflection;
using TorbeRo.Backup.Console.Controls.Account;
using Bucket = TorbeRo.Client.CloudFolder;
using CloudInstance = TorbeRo.Client.CloudClient;
namespace TorbeRo.Backup.Console.Dialogs
{
	/// <summary>
	/// Summary description for BrowseFolder.
	/// </summary>
	[Obfuscation(Exclude = true, Feature = "renaming")]
	public class BrowseFolder : BaseDialog
	{
		private System.ComponentModel.IContainer components;
		protected System.Windows.Forms.Label lblDescription;
		protected System.Windows.Forms.Label line;
		protected System.Windows.Forms.PictureBox pictureBox;
		private Shared.Controls.BrowserTree browserTree;

		public BrowseFolder()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			browserTree.StrRetrievingData = Resources.strRetrievingData;
			browserTree.StrProductName = EngineSettings.ProductName;
			// Wired here so that OK tracks every selection change in the tree.
			browserTree.SelectedPathChanged += new EventHandler(browserTree_SelectedPathChanged);
		}

		private void browserTree_SelectedPathChanged(object sender, EventArgs e)
		{
			// OK follows BrowserTree.Valid after each path change.
			btnOK.Enabled = browserTree.Valid;
		}

		public void SetCloudInstance(CloudInstance instance, Bucket root, String path)
		{
			// A null path becomes an empty string before filling the tree.
			if (path == null)
				path = String.Empty;
			browserTree.Fill(root, path);
		}

		public string SelectedPath
		{
			get
			{
				// Returns the tree's current path, whatever the dialog's result.
				return browserTree.SelectedPath;
			}
		}

		//******************************************************
		#region Windows Form Designer generated code
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region private void InitializeComponent()

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BrowseFolder));
			this.lblDescription = new System.Windows.Forms.Label();
			this.line = new System.Windows.Forms.Label();
			this.pictureBox = new System.Windows.Forms.PictureBox();
			this.browserTree = new TorbeRo.Shared.Controls.BrowserTree();
			this.ButtonsPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			// 
			// btnOK
			// 
			resources.ApplyResources(this.btnOK, "btnOK");
			// 
			// bottomLine
			// 
			resources.ApplyResources(this.bottomLine, "bottomLine");
			// 
			// ButtonsPanel
			// 
			resources.ApplyResources(this.ButtonsPanel, "ButtonsPanel");
			// 
			// lblDescription
			// 
			resources.ApplyResources(this.lblDescription, "lblDescription");
			this.lblDescription.Name = "lblDescription";
			// 
			// line
			// 
			resources.ApplyResources(this.line, "line");
			this.line.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.line.Name = "line";
			// 
			// pictureBox
			// 
			this.pictureBox.Image = global::TorbeRo.Backup.Console.Properties.Resources.options32;
			resources.ApplyResources(this.pictureBox, "pictureBox");
			this.pictureBox.Name = "pictureBox";
			this.pictureBox.TabStop = false;
			// 
			// browserTree
			// 
			resources.ApplyResources(this.browserTree, "browserTree");
			this.browserTree.Name = "browserTree";
			this.browserTree.SelectedFolder = null;
			this.browserTree.SelectedPath = "";
			// 
			// BrowseFolder
			// 
			resources.ApplyResources(this, "$this");
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.browserTree);
			this.Controls.Add(this.lblDescription);
			this.Controls.Add(this.line);
			this.Controls.Add(this.pictureBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
			this.MaximizeBox = true;
			this.Name = "BrowseFolder";
			this.Controls.SetChildIndex(this.ButtonsPanel, 0);
			this.Controls.SetChildIndex(this.pictureBox, 0);
			this.Controls.SetChildIndex(this.line, 0);
			this.Controls.SetChildIndex(this.lblDescription, 0);
			this.Controls.SetChildIndex(this.browserTree, 0);
			this.ButtonsPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
		#endregion
	}
}
