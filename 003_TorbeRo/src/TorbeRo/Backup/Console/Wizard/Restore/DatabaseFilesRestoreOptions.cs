/*
 * Lets the user choose the destination folder, the per-database subfolder option and the file name
 * template for restoring database files, and exposes them as properties the wizard reads and
 * writes. Edits to either text box call OnChanged so the wizard can react. SummaryText turns the
 * current values into indented summary lines.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Reflection;
using TorbeRo.Backup.Console.Wizard.Base;
using TorbeRo.Wizard;
using TorbeRo.Backup.Console.Properties;
using System.Drawing;

namespace TorbeRo.Backup.Console.Wizard.Restore
{
    [Obfuscation]
    public class DatabaseFilesRestoreOptions : WizardStep
    {
        private IContainer components;
        private Label lblBackupsFolder;
        private Button btnBrowseBackupsFolder;
        private TextBox txtBackupsFolder;
        private FolderBrowserDialog folderBrowserDialog;
        private CheckBox chkCreateFolder;
        private Label lblBackupFilesTemplate;
        private TextBox txtBackupFileTemplate;

        public string BackupFolder
        {
            // Getters return trimmed text while setters store the value as given, so leading or
            // trailing spaces never reach the caller.
            get { return txtBackupsFolder.Text.Trim(); }
            set { txtBackupsFolder.Text = value; }
        }

        public bool CreateFolderForDatabase
        {
            get { return chkCreateFolder.Checked; }
            set { chkCreateFolder.Checked = value; }
        }

        public string BackupFileTemplate
        {
            get { return txtBackupFileTemplate.Text.Trim(); }
            set { txtBackupFileTemplate.Text = value; }
        }

        public DatabaseFilesRestoreOptions()
        {
            InitializeComponent();
        }

        #region Events handlers

        /// <summary>
        /// The dialog opens at the current text, and cancelling leaves the box untouched. An
        /// accepted folder is written to the box, which raises TextChanged and so calls OnChanged.
        /// </summary>
        private void btnBrowseBackupsFolder_Click(object sender, EventArgs e)
        {
            folderBrowserDialog.Description = Resources.strSelectBackupFolderDescription;
            folderBrowserDialog.SelectedPath = txtBackupsFolder.Text;

            if (folderBrowserDialog.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }

            txtBackupsFolder.Text = folderBrowserDialog.SelectedPath;
        }

        /// <summary>
        /// Shared by both text boxes; the checkbox has no handler, so toggling it does not call
        /// OnChanged.
        /// </summary>
        private void txt_TextChanged(object sender, EventArgs e)
        {
            OnChanged();
        }

        #endregion

        public override string SummaryText
        {
            get
            {
                string summaryText = "Restore database files options:" + Environment.NewLine;
                summaryText += "\t" + string.Format("Destination folder: {0}", txtBackupsFolder.Text) + Environment.NewLine;
                if (chkCreateFolder.Checked)
                {
                    // Ampersands are stripped from control captions, where they mark access keys,
                    // before reuse as summary text; this line appears only when the box is
                    // checked.
                    summaryText += "\t" + chkCreateFolder.Text.Replace("&", string.Empty) + Environment.NewLine;
                }
                summaryText += "\t" + string.Format("{0} {1}", lblBackupFilesTemplate.Text.Replace("&", string.Empty),
                    txtBackupFileTemplate.Text) + Environment.NewLine;

                return summaryText;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DatabaseFilesRestoreOptions));
            lblBackupsFolder = new Label();
            btnBrowseBackupsFolder = new Button();
            txtBackupsFolder = new TextBox();
            folderBrowserDialog = new FolderBrowserDialog();
            chkCreateFolder = new CheckBox();
            lblBackupFilesTemplate = new Label();
            txtBackupFileTemplate = new TextBox();
            SuspendLayout();
            // 
            // lblBackupsFolder
            // 
            resources.ApplyResources(lblBackupsFolder, "lblBackupsFolder");
            lblBackupsFolder.Name = "lblBackupsFolder";
            // 
            // btnBrowseBackupsFolder
            // 
            resources.ApplyResources(btnBrowseBackupsFolder, "btnBrowseBackupsFolder");
            btnBrowseBackupsFolder.Name = "btnBrowseBackupsFolder";
            btnBrowseBackupsFolder.UseVisualStyleBackColor = true;
            btnBrowseBackupsFolder.Click += new EventHandler(btnBrowseBackupsFolder_Click);
            // 
            // txtBackupsFolder
            // 
            resources.ApplyResources(txtBackupsFolder, "txtBackupsFolder");
            txtBackupsFolder.Name = "txtBackupsFolder";
            txtBackupsFolder.TextChanged += new EventHandler(txt_TextChanged);
            // 
            // chkCreateFolder
            // 
            resources.ApplyResources(chkCreateFolder, "chkCreateFolder");
            chkCreateFolder.Name = "chkCreateFolder";
            chkCreateFolder.UseVisualStyleBackColor = true;
            // 
            // lblBackupFilesTemplate
            // 
            resources.ApplyResources(lblBackupFilesTemplate, "lblBackupFilesTemplate");
            lblBackupFilesTemplate.Name = "lblBackupFilesTemplate";
            // 
            // txtBackupFileTemplate
            // 
            resources.ApplyResources(txtBackupFileTemplate, "txtBackupFileTemplate");
            txtBackupFileTemplate.Name = "txtBackupFileTemplate";
            txtBackupFileTemplate.TextChanged += new EventHandler(txt_TextChanged);
            // 
            // DatabaseFilesRestoreOptions
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(txtBackupFileTemplate);
            Controls.Add(lblBackupFilesTemplate);
            Controls.Add(chkCreateFolder);
            Controls.Add(btnBrowseBackupsFolder);
            Controls.Add(txtBackupsFolder);
            Controls.Add(lblBackupsFolder);
            Name = "DatabaseFilesRestoreOptions";
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
