/*
 * A settings panel for an SFTP backup account that keeps the form's controls and an SFTPConnection
 * object in step in both directions. InitNewConnection copies the connection's fields into the
 * controls, and after SubscribeEvents the change handlers write every control back into the
 * connection and set m_changed. IsValid checks the display name before the base class's checks,
 * and SetFocusToInvalidControl uses the m_actionIfInvalid value that IsValid records. Link
 * handlers open the proxy options, the advanced settings and the import dialogs. The advanced
 * settings dialog is held in a field for the control's whole life and is filled from the current
 * connection before each use.
 */
using TorbeRo.Backup.Engine.Cloud.Connection;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Dialogs;
using TorbeRo.Backup.Console.Dialogs.Import;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine;

namespace TorbeRo.Backup.Console.Controls.Options
{
    public class SFTPOptions : BaseOptionsWithVirtualDiskPrompt, IAccountFormHost
    {
        private readonly AccountAdvancedSettings advancedSettings = new AccountAdvancedSettings();
        private IContainer components;
        protected LinkLabel OptionsLinkLabel;
        private Label lPath;
        private TextBox tbPath;
        private Label lName;
        private TextBox tbBucket;
        private Label lEndpoint;
        private LinkLabel llOther;
        private Label lServer;
        private TextBox tbServer;
        private Label lUser;
        private TextBox tbUser;
        private TextBox tbSecret;
        private CheckBox chbKeepAlive;
        private Label lPort;
        private NumericUpDown nudPort;
        private RadioButton rbUsePassword;
        private RadioButton rbUsePublicKey;
        private Label lPrivateKeyPath;
        private Label lMinIO;
        private TextBox tbPrivateKeyPath;
        private Button btnBrowsePrivateKeyFile;

        protected LinkLabel ImportLinkLabel;

        /// <summary>
        /// Created on demand by the Connection getter. Other members read this field directly, so a
        /// getter call such as the one at the start of InitNewConnection must come first.
        /// </summary>
        private SFTPConnection m_connection;

        public SFTPOptions()
        {
            InitializeComponent();
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Localizable(false)]
        public override BaseConnection Connection
        {
            get { return m_connection ?? (m_connection = new SFTPConnection()); }
            // Throws InvalidCastException for any connection that is not an SFTPConnection.
            // Assigning null makes the next getter call create a fresh default connection.
            set { m_connection = (SFTPConnection)value; }
        }

        protected override void InitNewConnection()
        {
            tbBucket.Text = Connection.DisplayName;

            tbPath.Text = m_connection.Path;
            tbServer.Text = m_connection.Server;
            tbUser.Text = m_connection.UserName;
            tbSecret.Text = m_connection.Password;
            chbKeepAlive.Checked = m_connection.KeepAlive;
            // NumericUpDown rejects values outside its 1..65535 range with
            // ArgumentOutOfRangeException, so a stored port of 0 fails here.
            nudPort.Value = m_connection.Port;

            if (m_connection.UsePublicKeyAuthentication)
            {
                rbUsePublicKey.Checked = true;
            }
            else
            {
                rbUsePassword.Checked = true;
            }

            tbPrivateKeyPath.Text = m_connection.PrivateKeyFilePath;

            advancedSettings.FillControls(m_connection);

            // Setting Checked raises CheckedChanged only when the state really changes. The
            // explicit call makes the enabled state of the key and password controls match the
            // radio buttons even when nothing changed.
            OnKeyTypeChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Every field handler rebuilds the whole connection from all controls, so it does not
        /// matter which control raised the event. rbUsePassword is not subscribed because the two
        /// radio buttons share a container: switching to either one also changes
        /// rbUsePublicKey.CheckedChanged.
        /// </summary>
        protected override void SubscribeEvents()
        {
            tbPath.TextChanged += OnInfoTextBoxTextChanged;

            tbServer.TextChanged += OnInfoTextBoxTextChanged;
            tbUser.TextChanged += OnInfoTextBoxTextChanged;
            tbSecret.TextChanged += OnInfoTextBoxTextChanged;
            chbKeepAlive.CheckedChanged += OnInfoTextBoxTextChanged;
            nudPort.ValueChanged += OnInfoTextBoxTextChanged;
            rbUsePublicKey.CheckedChanged += OnInfoTextBoxTextChanged;
            tbPrivateKeyPath.TextChanged += OnInfoTextBoxTextChanged;

            tbBucket.TextChanged += OnNameTextBoxTextChanged;
        }

        /// <summary>
        /// Must remove exactly what SubscribeEvents added. Otherwise a later subscribe would attach
        /// the handlers twice.
        /// </summary>
        protected override void UnsubscribeEvents()
        {
            tbPath.TextChanged -= OnInfoTextBoxTextChanged;

            tbServer.TextChanged -= OnInfoTextBoxTextChanged;
            tbUser.TextChanged -= OnInfoTextBoxTextChanged;
            tbSecret.TextChanged -= OnInfoTextBoxTextChanged;
            chbKeepAlive.CheckedChanged -= OnInfoTextBoxTextChanged;
            nudPort.ValueChanged -= OnInfoTextBoxTextChanged;
            rbUsePublicKey.CheckedChanged -= OnInfoTextBoxTextChanged;
            tbPrivateKeyPath.TextChanged -= OnInfoTextBoxTextChanged;

            tbBucket.TextChanged -= OnNameTextBoxTextChanged;
        }

        private void OnInfoTextBoxTextChanged(object sender, EventArgs e)
        {
            m_connection.Path = tbPath.Text;

            m_connection.KeepAlive = chbKeepAlive.Checked;
            m_connection.UserName = tbUser.Text;
            m_connection.Password = tbSecret.Text;
            m_connection.Server = tbServer.Text;
            m_connection.Port = (int)nudPort.Value;

            m_connection.UsePublicKeyAuthentication = rbUsePublicKey.Checked;
            m_connection.PrivateKeyFilePath = tbPrivateKeyPath.Text;

            advancedSettings.UpdateConnectionObject();

            m_changed = true;
            RecalculateWarningPromptVirtualDisk(tbPath.Text);
        }

        private void OnNameTextBoxTextChanged(object sender, EventArgs e)
        {
            // Trimmed the same way IsValid trims, so "  Home " is stored and checked as "Home".
            m_connection.DisplayName = tbBucket.Text.Trim();
            m_changed = true;
        }

        private void OnOtherOptionsClick(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Dialogs.Options opt = new Dialogs.Options();
            // OptionsLinkLabel is wired to this handler. llOther opens the advanced settings
            // instead.
            opt.ShowOnlyTab(Dialogs.Options.TabKind.Proxy);
            opt.ShowDialog(this);
        }

        private void RecalculateWarningPromptVirtualDisk(string path)
        {
            if (String.Compare(tbPath.Text, path, StringComparison.OrdinalIgnoreCase) != 0)
                tbPath.Text = path;
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Localizable(false)]
        public override bool IsValid
        {
            get
            {
                // The order matters: an empty name is reported before the duplicate lookup and
                // before the base checks run.
                if (tbBucket.Text.Trim() == String.Empty)
                {
                    m_errorMessage = Resources.strDisplayNameIsNotSpecified;
                    m_actionIfInvalid = UiText.ResourceNames.Ch();
                    return m_isValid = false;
                }

                BaseConnection accountWithSameDisplayName = EngineSettings.Instance.GetAccountByDisplayName(tbBucket.Text.Trim());

                // The ID comparison lets an account keep its own name while it is being edited. A
                // different account named "Home" fails, but the same account named "Home" passes.
                if (accountWithSameDisplayName != null && Connection.ID != accountWithSameDisplayName.ID)
                {
                    m_errorMessage = Resources.strAccountIsAlreadyRegistered;
                    m_actionIfInvalid = UiText.ResourceNames.Ch();
                    return m_isValid = false;
                }

                return m_isValid = base.IsValid;
            }
        }

        public override void SetFocusTo(string action)
        {
            if (action != null && action == UiText.ResourceNames.Cj())
            {
                tbBucket.Select();
            }
        }

        public override void SetFocusToInvalidControl()
        {
            if (m_actionIfInvalid != null && m_actionIfInvalid == UiText.ResourceNames.Ch())
            {
                tbBucket.Focus();
                tbBucket.SelectAll();
            }
        }

        private void llAdvancedSettings_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            advancedSettings.RetryCountChanged = true;

            // The snapshot taken before the dialog opens lets the code mark changes only when OK
            // actually altered something.
            BaseConnection prevativeConnection = m_connection.Clone();

            advancedSettings.FillControls(m_connection);

            // Cancelling returns before BackupPath is copied, so m_changed stays as it was.
            if (advancedSettings.ShowDialog(FindForm()) != DialogResult.OK)
            {
                return;
            }

            m_connection.BackupPath = advancedSettings.DefaultBackupPath;

            // For example, confirming the dialog with no edits leaves the connection equal to the
            // clone and does not set m_changed.
            if (!m_connection.IsEqual(prevativeConnection))
            {
                m_changed = true;
            }
        }

        private void OnKeyTypeChanged(object sender, EventArgs e)
        {
            tbSecret.Enabled = rbUsePassword.Checked;

            lMinIO.Enabled = rbUsePublicKey.Checked;
            lPrivateKeyPath.Enabled = rbUsePublicKey.Checked;
            tbPrivateKeyPath.Enabled = rbUsePublicKey.Checked;
            btnBrowsePrivateKeyFile.Enabled = rbUsePublicKey.Checked;
        }

        private void OnImportClick(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                var importDlg = new ImportSFTP();

                importDlg.FillSettings();

                if (importDlg.ShowDialog(this) == DialogResult.OK)
                {
                    // Failures while applying the imported connection are logged separately from
                    // failures while creating or showing the dialog. Neither is rethrown. If
                    // PreInit throws, Connection has already been replaced by the imported one.
                    try
                    {
                        Connection = importDlg.ImportedConnection;
                        PreInit();
                    }
                    catch (Exception ex)
                    {
                        Log.ErrorWithException(UiText.ResourceNames.CK(), ex);
                    }
                }
            }
            catch (Exception exc)
            {
                Log.ErrorWithException(UiText.ResourceNames.Ck(), exc);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// nudPort is limited to 1..65535 and starts at 1. tbSecret shows masked characters.
        /// warningVirtualDisk, pictureBox, line and lblDescription are set up here but not created
        /// here. Each SetChildIndex(…, 0) call moves a control to the front, so the last one,
        /// ImportLinkLabel, ends at index 0, top of the z-order.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SFTPOptions));
            this.OptionsLinkLabel = new System.Windows.Forms.LinkLabel();
            this.lPath = new System.Windows.Forms.Label();
            this.tbPath = new System.Windows.Forms.TextBox();
            this.lName = new System.Windows.Forms.Label();
            this.tbBucket = new System.Windows.Forms.TextBox();
            this.lEndpoint = new System.Windows.Forms.Label();
            this.llOther = new System.Windows.Forms.LinkLabel();
            this.lServer = new System.Windows.Forms.Label();
            this.tbServer = new System.Windows.Forms.TextBox();
            this.lUser = new System.Windows.Forms.Label();
            this.tbUser = new System.Windows.Forms.TextBox();
            this.tbSecret = new System.Windows.Forms.TextBox();
            this.chbKeepAlive = new System.Windows.Forms.CheckBox();
            this.lPort = new System.Windows.Forms.Label();
            this.nudPort = new System.Windows.Forms.NumericUpDown();
            this.rbUsePassword = new System.Windows.Forms.RadioButton();
            this.rbUsePublicKey = new System.Windows.Forms.RadioButton();
            this.lPrivateKeyPath = new System.Windows.Forms.Label();
            this.lMinIO = new System.Windows.Forms.Label();
            this.tbPrivateKeyPath = new System.Windows.Forms.TextBox();
            this.btnBrowsePrivateKeyFile = new System.Windows.Forms.Button();
            this.ImportLinkLabel = new System.Windows.Forms.LinkLabel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudPort)).BeginInit();
            this.SuspendLayout();
            // 
            // warningVirtualDisk
            // 
            resources.ApplyResources(this.warningVirtualDisk, "warningVirtualDisk");
            // 
            // pictureBox
            // 
            this.pictureBox.Image = global::TorbeRo.Backup.Console.Properties.Resources.sftp32;
            resources.ApplyResources(this.pictureBox, "picture");
            // 
            // lblDescription
            // 
            resources.ApplyResources(this.lblDescription, "lblDescription");
            // 
            // OptionsLinkLabel
            // 
            resources.ApplyResources(this.OptionsLinkLabel, "llContactHostingProvider");
            this.OptionsLinkLabel.Name = "llContactHostingProvider";
            this.OptionsLinkLabel.TabStop = true;
            this.OptionsLinkLabel.UseCompatibleTextRendering = true;
            this.OptionsLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnOtherOptionsClick);
            // 
            // lPath
            // 
            resources.ApplyResources(this.lPath, "lPath");
            this.lPath.Name = "lPath";
            // 
            // tbPath
            // 
            resources.ApplyResources(this.tbPath, "tbPath");
            this.tbPath.Name = "tbPath";
            // 
            // lName
            // 
            resources.ApplyResources(this.lName, "lName");
            this.lName.Name = "lName";
            // 
            // tbBucket
            // 
            resources.ApplyResources(this.tbBucket, "tbBucket");
            this.tbBucket.Name = "tbBucket";
            // 
            // lEndpoint
            // 
            resources.ApplyResources(this.lEndpoint, "lEndpoint");
            this.lEndpoint.Name = "lEndpoint";
            // 
            // llOther
            // 
            resources.ApplyResources(this.llOther, "llOther");
            this.llOther.Name = "llOther";
            this.llOther.TabStop = true;
            this.llOther.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llAdvancedSettings_LinkClicked);
            // 
            // lServer
            // 
            resources.ApplyResources(this.lServer, "lServer");
            this.lServer.Name = "lServer";
            // 
            // tbServer
            // 
            resources.ApplyResources(this.tbServer, "tbServer");
            this.tbServer.Name = "tbServer";
            // 
            // lUser
            // 
            resources.ApplyResources(this.lUser, "lUser");
            this.lUser.Name = "lUser";
            // 
            // tbUser
            // 
            resources.ApplyResources(this.tbUser, "tbUser");
            this.tbUser.Name = "tbUser";
            // 
            // tbSecret
            // 
            resources.ApplyResources(this.tbSecret, "tbSecret");
            this.tbSecret.Name = "tbSecret";
            this.tbSecret.UseSystemPasswordChar = true;
            // 
            // chbKeepAlive
            // 
            resources.ApplyResources(this.chbKeepAlive, "chbKeepAlive");
            this.chbKeepAlive.Name = "chbKeepAlive";
            this.chbKeepAlive.UseVisualStyleBackColor = true;
            // 
            // lPort
            // 
            resources.ApplyResources(this.lPort, "lPort");
            this.lPort.Name = "lPort";
            // 
            // nudPort
            // 
            resources.ApplyResources(this.nudPort, "nudPort");
            this.nudPort.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.nudPort.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudPort.Name = "nudPort";
            this.nudPort.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // rbUsePassword
            // 
            resources.ApplyResources(this.rbUsePassword, "rbUsePassword");
            this.rbUsePassword.Name = "rbUsePassword";
            this.rbUsePassword.TabStop = true;
            this.rbUsePassword.UseVisualStyleBackColor = true;
            this.rbUsePassword.CheckedChanged += new System.EventHandler(this.OnKeyTypeChanged);
            // 
            // rbUsePublicKey
            // 
            resources.ApplyResources(this.rbUsePublicKey, "rbUsePublicKey");
            this.rbUsePublicKey.Name = "rbUsePublicKey";
            this.rbUsePublicKey.TabStop = true;
            this.rbUsePublicKey.UseVisualStyleBackColor = true;
            this.rbUsePublicKey.CheckedChanged += new System.EventHandler(this.OnKeyTypeChanged);
            // 
            // lPrivateKeyPath
            // 
            resources.ApplyResources(this.lPrivateKeyPath, "lPrivateKeyPath");
            this.lPrivateKeyPath.Name = "lPrivateKeyPath";
            // 
            // lMinIO
            // 
            resources.ApplyResources(this.lMinIO, "lMinIO");
            this.lMinIO.Name = "lMinIO";
            // 
            // tbPrivateKeyPath
            // 
            resources.ApplyResources(this.tbPrivateKeyPath, "tbPrivateKeyPath");
            this.tbPrivateKeyPath.Name = "tbPrivateKeyPath";
            // 
            // btnBrowsePrivateKeyFile
            // 
            resources.ApplyResources(this.btnBrowsePrivateKeyFile, "btnBrowsePrivateKeyFile");
            this.btnBrowsePrivateKeyFile.Name = "btnBrowsePrivateKeyFile";
            this.btnBrowsePrivateKeyFile.UseVisualStyleBackColor = true;
            // 
            // ImportLinkLabel
            // 
            resources.ApplyResources(this.ImportLinkLabel, "llImport");
            this.ImportLinkLabel.Name = "llImport";
            this.ImportLinkLabel.TabStop = true;
            this.ImportLinkLabel.UseCompatibleTextRendering = true;
            this.ImportLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnImportClick);
            // 
            // SFTPOptions
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ImportLinkLabel);
            this.Controls.Add(this.nudPort);
            this.Controls.Add(this.lPath);
            this.Controls.Add(this.tbServer);
            this.Controls.Add(this.lServer);
            this.Controls.Add(this.btnBrowsePrivateKeyFile);
            this.Controls.Add(this.tbBucket);
            this.Controls.Add(this.lEndpoint);
            this.Controls.Add(this.llOther);
            this.Controls.Add(this.tbPath);
            this.Controls.Add(this.rbUsePassword);
            this.Controls.Add(this.lName);
            this.Controls.Add(this.lPort);
            this.Controls.Add(this.tbUser);
            this.Controls.Add(this.chbKeepAlive);
            this.Controls.Add(this.OptionsLinkLabel);
            this.Controls.Add(this.tbSecret);
            this.Controls.Add(this.lUser);
            this.Controls.Add(this.rbUsePublicKey);
            this.Controls.Add(this.lPrivateKeyPath);
            this.Controls.Add(this.tbPrivateKeyPath);
            this.Controls.Add(this.lMinIO);
            this.Name = "SFTPOptions";
            this.Controls.SetChildIndex(this.lMinIO, 0);
            this.Controls.SetChildIndex(this.tbPrivateKeyPath, 0);
            this.Controls.SetChildIndex(this.lPrivateKeyPath, 0);
            this.Controls.SetChildIndex(this.rbUsePublicKey, 0);
            this.Controls.SetChildIndex(this.lUser, 0);
            this.Controls.SetChildIndex(this.tbSecret, 0);
            this.Controls.SetChildIndex(this.OptionsLinkLabel, 0);
            this.Controls.SetChildIndex(this.chbKeepAlive, 0);
            this.Controls.SetChildIndex(this.tbUser, 0);
            this.Controls.SetChildIndex(this.lPort, 0);
            this.Controls.SetChildIndex(this.lName, 0);
            this.Controls.SetChildIndex(this.rbUsePassword, 0);
            this.Controls.SetChildIndex(this.tbPath, 0);
            this.Controls.SetChildIndex(this.llOther, 0);
            this.Controls.SetChildIndex(this.lEndpoint, 0);
            this.Controls.SetChildIndex(this.tbBucket, 0);
            this.Controls.SetChildIndex(this.btnBrowsePrivateKeyFile, 0);
            this.Controls.SetChildIndex(this.lServer, 0);
            this.Controls.SetChildIndex(this.tbServer, 0);
            this.Controls.SetChildIndex(this.lPath, 0);
            this.Controls.SetChildIndex(this.nudPort, 0);
            this.Controls.SetChildIndex(this.warningVirtualDisk, 0);
            this.Controls.SetChildIndex(this.pictureBox, 0);
            this.Controls.SetChildIndex(this.line, 0);
            this.Controls.SetChildIndex(this.lblDescription, 0);
            this.Controls.SetChildIndex(this.ImportLinkLabel, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudPort)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
