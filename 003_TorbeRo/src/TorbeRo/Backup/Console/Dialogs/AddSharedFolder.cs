/*
 * Dialog that collects a UNC path to a shared folder and accepts it only when it names an existing
 * directory. Each edit of the text box re-runs a shape test that enables OK. Clicking OK checks
 * the trimmed path with PathHelper, asks EngineSettings to find and connect the share, and then
 * tests that the directory exists; if anything fails, it shows an error and keeps the dialog open.
 * Browse fills the box from a path picker, the link opens the network credentials dialog, and
 * callers read SharedLocation after an OK result.
 */
#region Usings

using System;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine;

#endregion // Usings

namespace TorbeRo.Backup.Console.Dialogs
{
    /// <summary>
    /// Add shared folder dialog
    /// </summary>
    public class AddSharedFolder : BaseDialog
    {
        #region Controls

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// lblDescription
        /// </summary>
        protected System.Windows.Forms.Label lblDescription;

        /// <summary>
        /// lblNote
        /// </summary>
        protected System.Windows.Forms.Label lblNote;

        /// <summary>
        /// txtFolderName
        /// </summary>
        protected System.Windows.Forms.TextBox txtFolderName;

        /// <summary>
        /// lblBucketName
        /// </summary>
        protected System.Windows.Forms.Label lblBucketName;
		private System.Windows.Forms.Button btnBrowse;
		private System.Windows.Forms.LinkLabel lnkManageNetworkCredentials;

        #endregion Controls

        /// <summary>
        /// Constructor
        /// </summary>
		public AddSharedFolder()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            
            //
            // Init controls
            //
            EventArgs args = new EventArgs();
            // Runs the text-changed check once so that OK starts disabled for the empty box; the
            // Length > 3 test short-circuits before Text[2] could be read out of range.
            txtName_TextChanged(this, args);
        }

        #region Events

        /// <summary>
        /// OK button click event
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">Arguments</param>
        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                var folderName = txtFolderName.Text.Trim();

                if (!PathHelper.IsValid(folderName))
                    return;

				// The share lookup runs before the existence check; an exception from either lands
				// in the catch below, which shows its message and keeps the dialog open.
				EngineSettings.Instance.FindShareAndConnect(txtFolderName.Text.Trim());
				
                if (DirectoryHelper.Exists(txtFolderName.Text))
                {
                    DialogResult = DialogResult.OK;
                }
                else
                {
                    MessageBox.Show(this, 
                                        String.Format(Resources.messageDirectoryDoesNtExist, 
                                            txtFolderName.Text),
                                        Text,
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Error);

                    // None stops the modal dialog from closing on this click, so the user can
                    // correct the path.
                    DialogResult = DialogResult.None;
                }
            }
            catch (Exception Exc)
            {
                MessageBox.Show(this,
                                    Exc.Message,
                                    Text,
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);

                DialogResult = DialogResult.None;
            }
        }

        /// <summary>
        /// TextBox input handler
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">Arguments</param>
        private void txtName_TextChanged(object sender, EventArgs e)
        {
			// Enables OK for text shaped like \\server\share: more than three characters, a
			// leading double backslash, a third character that is not a backslash, and at least
			// one character after the first backslash found from index 3 on. IndexOf works on
			// Substring(3), so adding 3 maps the result back to the full text. For \\server\share
			// the index is 5, the separator sits at 8, and 14 > 9 enables OK; for \\server\ the
			// length is 9, which is not greater than 9, so OK stays disabled.
			btnOK.Enabled = txtFolderName.Text.Length > 3 && txtFolderName.Text.StartsWith(@"\\") && txtFolderName.Text[2] != '\\' && txtFolderName.Text.Substring(3).Contains(@"\") && txtFolderName.Text.Length > txtFolderName.Text.Substring(3).IndexOf('\\') + 3 + 1;
        }

        #endregion Events

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }

            base.Dispose(disposing);
        }

		/// <summary>
		/// Gets shared folder network location.
		/// </summary>
		public string SharedLocation => txtFolderName.Text;

		private void btnBrowse_Click(object sender, EventArgs e)
		{
			try
			{
				PathPickerDialog d = new PathPickerDialog();
				// Seeds the picker with the current text; the box changes only when the picker
				// returns OK, and that change re-runs the enable check through TextChanged.
				d.SelectedPath = txtFolderName.Text;
				if (d.ShowDialog() == DialogResult.OK)
					txtFolderName.Text = d.SelectedPath;
			}
			catch (Exception Exc)
			{
				// Picker failures are logged, not shown to the user.
				Log.ErrorWithException(Localization.ResourceKeys.BrowseFolderErrorMessage(), Exc);
			}
		}

		private void lnkManageNetworkCredentials_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// The using block disposes the credentials dialog once its modal run ends.
			using (Console.Dialogs.NetworkCredsDialog manageSecCreds = new Console.Dialogs.NetworkCredsDialog())
				manageSecCreds.ShowDialog(this);
		}

		#region Generated Code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddSharedFolder));
            this.lblDescription = new System.Windows.Forms.Label();
            this.lblNote = new System.Windows.Forms.Label();
            this.txtFolderName = new System.Windows.Forms.TextBox();
            this.lblBucketName = new System.Windows.Forms.Label();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.lnkManageNetworkCredentials = new System.Windows.Forms.LinkLabel();
            this.ButtonsPanel.SuspendLayout();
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
            // lblDescription
            // 
            resources.ApplyResources(this.lblDescription, "lblDescription");
            this.lblDescription.Name = "lblDescription";
            // 
            // lblNote
            // 
            resources.ApplyResources(this.lblNote, "lblNote");
            this.lblNote.Name = "lblNote";
            // 
            // txtFolderName
            // 
            resources.ApplyResources(this.txtFolderName, "txtFolderName");
            this.txtFolderName.Name = "txtFolderName";
            this.txtFolderName.TextChanged += new System.EventHandler(this.txtName_TextChanged);
            // 
            // lblBucketName
            // 
            resources.ApplyResources(this.lblBucketName, "lblBucketName");
            this.lblBucketName.Name = "lblBucketName";
            // 
            // btnBrowse
            // 
            resources.ApplyResources(this.btnBrowse, "btnBrowse");
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // lnkManageNetworkCredentials
            // 
            resources.ApplyResources(this.lnkManageNetworkCredentials, "lnkManageNetworkCredentials");
            this.lnkManageNetworkCredentials.Name = "lnkManageNetworkCredentials";
            this.lnkManageNetworkCredentials.TabStop = true;
            this.lnkManageNetworkCredentials.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkManageNetworkCredentials_LinkClicked);
            // 
            // AddSharedFolder
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lnkManageNetworkCredentials);
            this.Controls.Add(this.btnBrowse);
            this.Controls.Add(this.txtFolderName);
            this.Controls.Add(this.lblBucketName);
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.lblNote);
            this.Name = "AddSharedFolder";
            this.Controls.SetChildIndex(this.ButtonsPanel, 0);
            this.Controls.SetChildIndex(this.lblNote, 0);
            this.Controls.SetChildIndex(this.lblDescription, 0);
            this.Controls.SetChildIndex(this.lblBucketName, 0);
            this.Controls.SetChildIndex(this.txtFolderName, 0);
            this.Controls.SetChildIndex(this.btnBrowse, 0);
            this.Controls.SetChildIndex(this.lnkManageNetworkCredentials, 0);
            this.ButtonsPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

		#endregion // Generated Code

	}
}
