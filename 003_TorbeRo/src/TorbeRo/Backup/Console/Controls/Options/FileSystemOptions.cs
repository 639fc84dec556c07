using System;
using System.ComponentModel;
using System.Windows.Forms;

using TorbeRo.Backup.Console.Dialogs;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Product;
using Resources = TorbeRo.Backup.Console.Properties.Resources;

// ReSharper disable VirtualMemberCallInConstructor
namespace TorbeRo.Backup.Console.Controls.Options
{
    /// <summary>
    /// Settings panel for a local or network folder destination. The connection is created lazily
    /// as a FileSystemConnection, and the handlers cast m_connection to that type, so any
    /// connection assigned here must be one.
    /// </summary>
    public class FileSystemOptions : BaseOptionsWithVirtualDiskPrompt, IAccountFormHost
    {
        #region Fields

        private IContainer components;
        protected LinkLabel lnkProxySetting;
        private Label lblAzureAccount;
        private TextBox txtPath;
        private Label lbPath;
        private TextBox txtDisplayName;
        private Label lblName;
        private Button btnBrowse;
        private LinkLabel linkAdvanced;
        private LinkLabel lnkNetworkCredentials;

        private readonly AccountAdvancedSettings m_advancedSettingsDialog = new AccountAdvancedSettings();

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets connection.
        /// </summary>
        /// <value>
        /// Connection.
        /// </value>
        [Localizable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public override BaseConnection Connection
        {
            // Lazily creates the connection on first read. Code that reads m_connection directly,
            // such as ParsePath and the TextChanged handlers, relies on this getter having run
            // first.
            get { return m_connection ?? (m_connection = new FileSystemConnection()); }
            set { m_connection = value; }
        }
        /// <summary>
        /// Gets a value indicating whether this instance is valid.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is valid; otherwise, <c>false</c>.
        /// </value>
        [Localizable(false), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override bool IsValid
        {
            get
            {
                // Order matters: an empty name fails before the duplicate lookup, so the lookup
                // never runs on a blank name. The trimmed text is tested here, and the lookup
                // below uses the trimmed text as well.
                if (txtDisplayName.Text.Trim() == string.Empty)
                {
                    m_errorMessage = Resources.strDisplayNameIsNotSpecified;
                    m_actionIfInvalid = Constants.UIControlNamesNotTranslatable.txtDisplayName;
                    m_isValid = false;
                    return m_isValid;
                }

                // A saved account with the same display name is accepted only when it is this same
                // connection, so the panel can edit an existing account without clashing with
                // itself.
                BaseConnection savedAccount = EngineSettings.Instance.GetAccountByDisplayName(txtDisplayName.Text.Trim());
                if (savedAccount != null && Connection.ID != savedAccount.ID)
                {
                    m_errorMessage = Resources.strAccountIsAlreadyRegistered;
                    m_actionIfInvalid = Constants.UIControlNamesNotTranslatable.txtDisplayName;
                    m_isValid = false;
                    return m_isValid;
                }

                // The base checks run only after both name checks pass, and the result is cached
                // in m_isValid.
                m_isValid = base.IsValid;
                return m_isValid;
            }
        }
        #endregion

        #region Constructors

        public FileSystemOptions()
        {
            // With the MBS feature on, construction throws when no MBS connection is defined, so
            // the panel can never exist without one. ParsePath repeats this check on every call.
            InitializeComponent();

            // Validation if MBS
            if (FeatureFlags.AllowBackupToMBS())
            {
                var sgConn = EngineSettings.Instance.GetMBSConnection();
                if (sgConn == null)
                {
                    throw new Exception(String.Format(Resources.strAccountIsNotDefined, Product.Resources.mnuFileAccount));
                }
            }
        }

        #endregion

        #region Overriden Methods

        /// <summary>
        /// Validates the destination path.
        /// </summary>
        public override bool Validate()
        {
            // The path is normalized before the encrypted-path check, so that check sees the
            // cleaned-up text. ParsePath may show a message box and rewrite txtPath itself.
            ParsePath(txtPath.Text);

            // For an encrypted-folder path the user must accept a replacement path. Cancel aborts
            // validation with false and leaves the text unchanged.
            if (PathMigrationHelper.IsEncryptedPath(txtPath.Text))
            {
                string replacementpath = PathMigrationHelper.GetInvalidPathReplacement(txtPath.Text);

                DialogResult eMessage = MessageBox.Show(this,
                                    String.Format(Resources.FileSystemOptions_NotificationDestinationPathWillBeChanged, replacementpath),
                                    FindForm().Text,
                                    MessageBoxButtons.OKCancel, MessageBoxIcon.Information);

                if (eMessage == DialogResult.OK)
                {
                    txtPath.Text = replacementpath; //do immediately because BackupPath will be not registered yet
                }
                else
                {
                    return false;
                }
            }

            return base.Validate();
        }
        /// <summary>
        /// Sets the focus to wrong control.
        /// </summary>
        public override void SetFocusToInvalidControl()
        {
            // Only the display name has a focus target. Any other m_actionIfInvalid value leaves
            // the focus where it is.
            switch (m_actionIfInvalid)
            {
                case Constants.UIControlNamesNotTranslatable.txtDisplayName:
                    txtDisplayName.Focus();
                    txtDisplayName.SelectAll();
                    break;
            }
        }
        /// <summary>
        /// Set the focus to a specified control.
        /// </summary>
        /// <param name="name">Control to focus</param>
        public override void SetFocusTo(string name)
        {
            switch (name)
            {
                case Constants.UIControlNamesNotTranslatable.txtDisplayName:
                    txtDisplayName.Select();
                    break;
            }
        }
        /// <summary>
        /// Initializes a new instance of the specified connection.
        /// </summary>
        protected override void InitNewConnection()
        {
            txtDisplayName.Text = Connection.DisplayName;
            // The connection is cast as a FileSystemConnection. A connection of any other type
            // throws InvalidCastException here.
            txtPath.Text = ((FileSystemConnection)Connection).Path;
            // The advanced dialog is primed from the same connection, so its backup path starts in
            // step with the panel.
            m_advancedSettingsDialog.Initialize(Connection);
        }
        protected override void SubscribeEvents()
        {
            txtPath.TextChanged += txtPath_TextChanged;
            txtDisplayName.TextChanged += txtDisplayName_TextChanged;
        }
        protected override void UnsubscribeEvents()
        {
            txtPath.TextChanged -= txtPath_TextChanged;
            txtDisplayName.TextChanged -= txtDisplayName_TextChanged;
        }

        /// <summary>
        /// Parses the path.
        /// </summary>
        /// <param name="curPath">The cur path.</param>
        private void ParsePath(string curPath)
        {
            // Splits a pasted or browsed path into the folder part and the backup path that
            // follows a storage prefix. Example: with a prefix P, "D:\x" + P + "job\y" becomes
            // folder "D:\x" and backup path "job".
            string newBackupPath = string.Empty;
            int startPos = -1;
            int s3PrefixPos = -1;

            //extract app path and rewrite Path
            if (curPath.IndexOf(EngineSettings.S3EncryptedFolderPrefix, StringComparison.OrdinalIgnoreCase) > 0)
            {
                s3PrefixPos = curPath.IndexOf(EngineSettings.S3EncryptedFolderPrefix, StringComparison.OrdinalIgnoreCase);
                startPos = s3PrefixPos + EngineSettings.S3EncryptedFolderPrefix.Length;
            }
            else if (curPath.IndexOf(EngineSettings.S3FolderPrefix, StringComparison.OrdinalIgnoreCase) > 0)
            {
                s3PrefixPos = curPath.IndexOf(EngineSettings.S3FolderPrefix, StringComparison.OrdinalIgnoreCase);
                startPos = s3PrefixPos + EngineSettings.S3FolderPrefix.Length;
            }

            if (startPos > 0)
            {
                // The backup path stops at the next backslash, or at the end of the string when
                // there is none.
                int endPos = curPath.IndexOf('\\', startPos);
                if (endPos == -1)
                    endPos = curPath.Length;

                newBackupPath = curPath.Substring(startPos, endPos - startPos);
            }

            //remove additional data
            if (FeatureFlags.AllowBackupToMBS())
            {
                var sgConn = EngineSettings.Instance.GetMBSConnection();
                if (sgConn == null)
                {
                    throw new Exception(String.Format(Resources.strAccountIsNotDefined, Product.Resources.mnuFileAccount));
                }

                //remove MBS folder if exists
                int mbsPos = curPath.IndexOf(Constants.PathSeparator + sgConn.SGFolderPath,
                                                StringComparison.CurrentCultureIgnoreCase);
                if (mbsPos >= 0)
                    curPath = curPath.Substring(0, mbsPos);
            }
            else if (s3PrefixPos > 0) //remove s3 prefix
                curPath = curPath.Substring(0, s3PrefixPos);

            // Writes back only on a real change, ignoring case. This avoids raising TextChanged
            // and setting the changed flag for a no-op.
            if (string.Compare(txtPath.Text, curPath, StringComparison.OrdinalIgnoreCase) != 0)
            {
                txtPath.Text = curPath;

                ((FileSystemConnection)m_connection).Path = curPath; //do immediately because BackupPath will be not registered yet
                m_changed = true;
            }

            //apply app path
            if (!string.IsNullOrEmpty(newBackupPath))
            {
                // The dialog field and the connection are both updated, so the advanced dialog
                // shows the new backup path.
                m_advancedSettingsDialog.m_backupPath = newBackupPath; //do immediately because BackupPath will be not registered yet
                m_connection.BackupPath = newBackupPath;
                m_changed = true;

                MessageBox.Show(this,
                                String.Format(Resources.FileSystemOptions_NotificationDestinationPathAbdPrefixWillBeChanged, curPath, newBackupPath),
                                FindForm().Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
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
        #endregion

        #region event handlers
        /// <summary>
        /// Handles the TextChanged event of the txtPath control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void txtPath_TextChanged(object sender, EventArgs e)
        {
            ((FileSystemConnection)m_connection).Path = txtPath.Text;
            m_advancedSettingsDialog.RefreshSettings();
            m_changed = true;
        }
        /// <summary>
        /// Handles the TextChanged event of the txtDisplayName control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void txtDisplayName_TextChanged(object sender, EventArgs e)
        {
            // The display name is stored trimmed, and IsValid looks it up trimmed.
            m_connection.DisplayName = txtDisplayName.Text.Trim();
            m_changed = true;
        }
        /// <summary>
        /// Handles the LinkClicked event of the lnkProxySetting control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="LinkLabelLinkClickedEventArgs"/> instance containing the event data.</param>
        private void linkLabel2_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            var dlg = new Dialogs.Options();
            dlg.ShowOnlyTab(Dialogs.Options.TabKind.Proxy);
            dlg.ShowDialog(this);
        }
        /// <summary>
        /// Handles the Click event of the btnBrowse control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void btnBrowse_Click(object sender, EventArgs e)
        {
            try
            {
                PathPickerDialog dlg = new PathPickerDialog();
                dlg.SetSelectedPath(txtPath.Text);
                dlg.SetShowNewFolderButton(true);
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    string path = dlg.GetSelectedPath();
                    ParsePath(path);
                }
            }
            catch (Exception exception)
            {
                Log.ErrorWithException(Resources.strUnhandledException, exception);
                MessageBox.Show(this.FindForm(), exception.Message, this.FindForm().Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            
        }
        /// <summary>
        /// Handles the LinkClicked event of the linkAdvanced control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="LinkLabelLinkClickedEventArgs"/> instance containing the event data.</param>
        private void linkAdvanced_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The connection is snapshotted before the dialog opens, so that a confirmed dialog
            // which changed nothing does not mark the panel as changed.
            m_advancedSettingsDialog.CheckIsValid(true);

            // Changes detection
            BaseConnection clone = m_connection.Clone();
            m_advancedSettingsDialog.Initialize(m_connection);

            // Cancel keeps the connection as it was. Only the backup path is copied back on OK,
            // and other settings are assumed to be applied by the dialog to the shared connection.
            if (m_advancedSettingsDialog.ShowDialog(this.FindForm()) != DialogResult.OK)
                return;

            m_connection.BackupPath = m_advancedSettingsDialog.m_backupPath;

            if (!m_connection.IsEqual(clone))
            {
                m_changed = true;
            }
        }
        /// <summary>
        /// Handles the LinkClicked event of the lnkNetworkCredentials control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="LinkLabelLinkClickedEventArgs"/> instance containing the event data.</param>
        private void linkLabel3_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            NetworkCredsDialog dialog = new NetworkCredsDialog();
            dialog.ShowDialog(this);
        }
        #endregion

        #region Component Designer generated code

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FileSystemOptions));
            lnkProxySetting = new LinkLabel();
            lblAzureAccount = new Label();
            txtPath = new TextBox();
            lbPath = new Label();
            txtDisplayName = new TextBox();
            lblName = new Label();
            btnBrowse = new Button();
            linkAdvanced = new LinkLabel();
            lnkNetworkCredentials = new LinkLabel();
            ((ISupportInitialize)pictureBox).BeginInit();
            this.SuspendLayout();
            // 
            // warningVirtualDisk
            // 
            resources.ApplyResources(warningVirtualDisk, "warningVirtualDisk");
            // 
            // pictureBox
            // 
            pictureBox.Image = Resources.disk_net32;
            resources.ApplyResources(pictureBox, "pictureBox");
            // 
            // lblDescription
            // 
            resources.ApplyResources(lblDescription, "lblDescription");
            // 
            // lnkProxySetting
            // 
            resources.ApplyResources(lnkProxySetting, "lnkProxySetting");
            lnkProxySetting.Name = "lnkProxySetting";
            lnkProxySetting.TabStop = true;
            lnkProxySetting.UseCompatibleTextRendering = true;
            lnkProxySetting.LinkClicked += linkLabel2_LinkClicked;
            // 
            // lblAzureAccount
            // 
            resources.ApplyResources(lblAzureAccount, "lblAzureAccount");
            lblAzureAccount.Name = "lblAzureAccount";
            // 
            // txtPath
            // 
            resources.ApplyResources(txtPath, "txtPath");
            txtPath.Name = "txtPath";
            // 
            // lbPath
            // 
            resources.ApplyResources(lbPath, "lbPath");
            lbPath.Name = "lbPath";
            // 
            // txtDisplayName
            // 
            resources.ApplyResources(txtDisplayName, "txtDisplayName");
            txtDisplayName.Name = "txtDisplayName";
            // 
            // lblName
            // 
            resources.ApplyResources(lblName, "lblName");
            lblName.Name = "lblName";
            // 
            // btnBrowse
            // 
            resources.ApplyResources(btnBrowse, "btnBrowse");
            btnBrowse.Name = "btnBrowse";
            btnBrowse.UseVisualStyleBackColor = true;
            btnBrowse.Click += btnBrowse_Click;
            // 
            // linkAdvanced
            // 
            resources.ApplyResources(linkAdvanced, "linkAdvanced");
            linkAdvanced.Name = "linkAdvanced";
            linkAdvanced.TabStop = true;
            linkAdvanced.LinkClicked += linkAdvanced_LinkClicked;
            // 
            // lnkNetworkCredentials
            // 
            resources.ApplyResources(lnkNetworkCredentials, "lnkNetworkCredentials");
            lnkNetworkCredentials.Name = "lnkNetworkCredentials";
            lnkNetworkCredentials.TabStop = true;
            lnkNetworkCredentials.LinkClicked += linkLabel3_LinkClicked;
            // 
            // FileSystemOptions
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(lnkNetworkCredentials);
            this.Controls.Add(linkAdvanced);
            this.Controls.Add(lblAzureAccount);
            this.Controls.Add(txtPath);
            this.Controls.Add(btnBrowse);
            this.Controls.Add(lnkProxySetting);
            this.Controls.Add(lbPath);
            this.Controls.Add(txtDisplayName);
            this.Controls.Add(lblName);
            this.Name = "FileSystemOptions";
            this.Controls.SetChildIndex(warningVirtualDisk, 0);
            this.Controls.SetChildIndex(lblName, 0);
            this.Controls.SetChildIndex(txtDisplayName, 0);
            this.Controls.SetChildIndex(lbPath, 0);
            this.Controls.SetChildIndex(lnkProxySetting, 0);
            this.Controls.SetChildIndex(btnBrowse, 0);
            this.Controls.SetChildIndex(txtPath, 0);
            this.Controls.SetChildIndex(lblAzureAccount, 0);
            this.Controls.SetChildIndex(pictureBox, 0);
            this.Controls.SetChildIndex(line, 0);
            this.Controls.SetChildIndex(lblDescription, 0);
            this.Controls.SetChildIndex(linkAdvanced, 0);
            this.Controls.SetChildIndex(lnkNetworkCredentials, 0);
            ((ISupportInitialize)pictureBox).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
