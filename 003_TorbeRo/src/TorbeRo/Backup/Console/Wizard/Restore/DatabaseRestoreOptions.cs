/*
 * Collects the data file folder, log file folder, file name template and close-connections option
 * for restoring a SQL Server database as a wizard step. Assigning a server connection through
 * SQLInstance fills any empty folder box with that instance's default data or log folder, so
 * values set earlier are kept. IsValid accepts the step only when all three text values are
 * non-blank. SummaryText lists the current choices with captions taken from the labels.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Wizard.Base;
using TorbeRo.Wizard;
using TorbeRo.Backup.Console.Properties;
using System.Drawing;
using TorbeRo.Backup.Engine.Plan;

namespace TorbeRo.Backup.Console.Wizard.Restore
{
    [Obfuscation]
    public class DatabaseRestoreOptions : WizardStep
    {
        /// <summary>
        /// Connection last assigned through SQLInstance; only SetDataFolders reads it.
        /// </summary>
        private ServerConnection m_sqlInstanceWrapper;
        private IContainer components;
        private Label lblDataFileFolder;
        private Label lblLogFileFolder;
        private Label lblFileNameTemplate;
        private TextBox txtDataFileFolder;
        private TextBox txtLogFileFolder;
        private TextBox txtFileNameTemplate;
        private Label lblFileExtensions;
        private Button btnBrowseFileFolder;
        private Button btnBrowseLogFolder;
        private CheckBox chkCloseConnection;
        private FolderBrowserDialog folderBrowserDialog;

        /// <summary>
        /// Write-only, as it has no getter; the attributes keep it out of the designer's property
        /// grid and serialized code.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Localizable(false)]
        public ServerConnection SQLInstance
        {
            set
            {
                m_sqlInstanceWrapper = value;
                SetDataFolders();
            }
        }

        [Browsable(false)]
        [Localizable(false)]
        public string DataFilePath
        {
            // Trimmed on read and stored as given on write; LogFilePath and FileNameTemplate
            // behave the same way.
            get { return txtDataFileFolder.Text.Trim(); }
            set { txtDataFileFolder.Text = value; }
        }

        [Browsable(false)]
        [Localizable(false)]
        public string LogFilePath
        {
            get { return txtLogFileFolder.Text.Trim(); }
            set { txtLogFileFolder.Text = value; }
        }

        [Browsable(false)]
        [Localizable(false)]
        public string FileNameTemplate
        {
            get { return txtFileNameTemplate.Text.Trim(); }
            set { txtFileNameTemplate.Text = value; }
        }

        public bool CloseExistingConnections
        {
          get { return chkCloseConnection.Checked; }
          set { chkCloseConnection.Checked = value; }
        }

        public override bool IsValid
        {
            get
            {
                // Each check trims first, so whitespace-only text fails. A log folder of three
                // spaces makes the step invalid, even though SetDataFolders treats that text as
                // filled and leaves it. CloseExistingConnections plays no part.
                if (string.IsNullOrEmpty(txtDataFileFolder.Text.Trim()))
                {
                    return false;
                }
                if (string.IsNullOrEmpty(txtLogFileFolder.Text.Trim()))
                {
                    return false;
                }
                if (string.IsNullOrEmpty(txtFileNameTemplate.Text.Trim()))
                {
                    return false;
                }

                return true;
            }
        }

        public override string SummaryText
        {
            get
            {
                string summaryText = Resources.strDatabaseRestoreOptionsSummary + Environment.NewLine;
                summaryText += "\t" + string.Format("{0} {1}", lblDataFileFolder.Text.Replace("&", string.Empty),
                    txtDataFileFolder.Text) + Environment.NewLine;
                summaryText += "\t" + string.Format("{0} {1}", lblLogFileFolder.Text.Replace("&", string.Empty),
                    txtLogFileFolder.Text) + Environment.NewLine;
                // The text of lblFileExtensions is appended straight after the template text with
                // no separator.
                summaryText += "\t" + string.Format("{0} {1}", lblFileNameTemplate.Text.Replace("&", string.Empty), txtFileNameTemplate.Text) + lblFileExtensions.Text + Environment.NewLine;
              if (chkCloseConnection.Checked)
              {
                summaryText += "\t" + chkCloseConnection.Text.Replace("&", string.Empty) + Environment.NewLine;
              }
                return summaryText;
            }
        }

        public DatabaseRestoreOptions()
        {
            InitializeComponent();
        }

        private void SetDataFolders()
        {
            // A default is applied only to an empty box, so a path loaded from a saved plan or
            // typed by the user is not replaced here; whenever a box is empty, the connection must
            // be non-null.
            if (string.IsNullOrEmpty(txtDataFileFolder.Text))
            {
              txtDataFileFolder.Text = m_sqlInstanceWrapper.GetCredentials().GetDefaultDataFolder( null );
            }
            if (string.IsNullOrEmpty(txtLogFileFolder.Text))
            {
              txtLogFileFolder.Text = m_sqlInstanceWrapper.GetCredentials().GetDefaultLogFolder( null );
            }
        }

        #region Events handlers

        /// <summary>
        /// The dialog starts at the current path and cancel keeps it. Accepting sets the text box,
        /// which raises TextChanged; the log folder button works the same way.
        /// </summary>
        private void btnBrowseFileFolder_Click(object sender, EventArgs e)
        {
            folderBrowserDialog.Description = Resources.strSelectDataFileDescription;
            folderBrowserDialog.SelectedPath = txtDataFileFolder.Text;

            if (folderBrowserDialog.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }

            txtDataFileFolder.Text = folderBrowserDialog.SelectedPath;
        }

        private void btnBrowseLogFolder_Click(object sender, EventArgs e)
        {
            folderBrowserDialog.Description = Resources.strSelectLogFileDescription;
            folderBrowserDialog.SelectedPath = txtLogFileFolder.Text;

            if (folderBrowserDialog.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }

            txtLogFileFolder.Text = folderBrowserDialog.SelectedPath;
        }

        /// <summary>
        /// Wired to all three text boxes; the close-connections checkbox has no handler, so
        /// toggling it does not call OnChanged.
        /// </summary>
        private void txt_TextChanged(object sender, EventArgs e)
        {
            OnChanged();
        }

        #endregion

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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DatabaseRestoreOptions));
            lblDataFileFolder = new Label();
            lblLogFileFolder = new Label();
            lblFileNameTemplate = new Label();
            txtDataFileFolder = new TextBox();
            txtLogFileFolder = new TextBox();
            txtFileNameTemplate = new TextBox();
            lblFileExtensions = new Label();
            btnBrowseFileFolder = new Button();
            btnBrowseLogFolder = new Button();
            chkCloseConnection = new CheckBox();
            folderBrowserDialog = new FolderBrowserDialog();
            SuspendLayout();
            // 
            // lblDataFileFolder
            // 
            resources.ApplyResources(lblDataFileFolder, "lblDataFileFolder");
            lblDataFileFolder.Name = "lblDataFileFolder";
            // 
            // lblLogFileFolder
            // 
            resources.ApplyResources(lblLogFileFolder, "lblLogFileFolder");
            lblLogFileFolder.Name = "lblLogFileFolder";
            // 
            // lblFileNameTemplate
            // 
            resources.ApplyResources(lblFileNameTemplate, "lblFileNameTemplate");
            lblFileNameTemplate.Name = "lblFileNameTemplate";
            // 
            // txtDataFileFolder
            // 
            resources.ApplyResources(txtDataFileFolder, "txtDataFileFolder");
            txtDataFileFolder.Name = "txtDataFileFolder";
            txtDataFileFolder.TextChanged += new EventHandler(txt_TextChanged);
            // 
            // txtLogFileFolder
            // 
            resources.ApplyResources(txtLogFileFolder, "txtLogFileFolder");
            txtLogFileFolder.Name = "txtLogFileFolder";
            txtLogFileFolder.TextChanged += new EventHandler(txt_TextChanged);
            // 
            // txtFileNameTemplate
            // 
            resources.ApplyResources(txtFileNameTemplate, "txtFileNameTemplate");
            txtFileNameTemplate.Name = "txtFileNameTemplate";
            txtFileNameTemplate.TextChanged += new EventHandler(txt_TextChanged);
            // 
            // lblFileExtensions
            // 
            resources.ApplyResources(lblFileExtensions, "lblFileExtensions");
            lblFileExtensions.Name = "lblFileExtensions";
            // 
            // btnBrowseFileFolder
            // 
            resources.ApplyResources(btnBrowseFileFolder, "btnBrowseFileFolder");
            btnBrowseFileFolder.Name = "btnBrowseFileFolder";
            btnBrowseFileFolder.UseVisualStyleBackColor = true;
            btnBrowseFileFolder.Click += new EventHandler(btnBrowseFileFolder_Click);
            // 
            // btnBrowseLogFolder
            // 
            resources.ApplyResources(btnBrowseLogFolder, "btnBrowseLogFolder");
            btnBrowseLogFolder.Name = "btnBrowseLogFolder";
            btnBrowseLogFolder.UseVisualStyleBackColor = true;
            btnBrowseLogFolder.Click += new EventHandler(btnBrowseLogFolder_Click);
            // 
            // chkCloseConnection
            // 
            resources.ApplyResources(chkCloseConnection, "chkCloseConnection");
            chkCloseConnection.Name = "chkCloseConnection";
            chkCloseConnection.UseVisualStyleBackColor = true;
            // 
            // DatabaseRestoreOptions
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(chkCloseConnection);
            Controls.Add(btnBrowseLogFolder);
            Controls.Add(btnBrowseFileFolder);
            Controls.Add(lblFileExtensions);
            Controls.Add(txtFileNameTemplate);
            Controls.Add(txtLogFileFolder);
            Controls.Add(txtDataFileFolder);
            Controls.Add(lblFileNameTemplate);
            Controls.Add(lblLogFileFolder);
            Controls.Add(lblDataFileFolder);
            Name = "DatabaseRestoreOptions";
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
