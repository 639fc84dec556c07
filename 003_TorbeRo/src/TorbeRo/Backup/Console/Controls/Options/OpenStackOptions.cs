using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Controls.Account;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Client.Options;

namespace TorbeRo.Backup.Console.Controls.Options
{
    /// <summary>
    /// Options page for an OpenStack account: display name, user name, API key, authentication
    /// endpoint, Keystone authentication with its tenant, the internal-URL switch, and the
    /// container and path. Provider pages (SoftLayer) derive from it.
    /// </summary>
    public class OpenStackOptions : BaseOptionsWithVirtualDiskPrompt, IAccountFormHost
    {
        protected Label lblName;
        protected TextBox txtDisplayName;
        protected Label lblUserName;
        protected TextBox txtUserName;
        protected Label lblApiKey;
        protected TextBox txtApiKey;
        protected Label lblAuthService;
        protected TextBox txtAuthService;
        protected CheckBox chkKeystoneAuthorization;
        protected TextBox txtTenant;
        protected CheckBox checkUseInternalUrl;
        protected Label lblAccount;
        protected SelectBucketAndPath selectBucketAndPath;
        protected LinkLabel lnkImport;
        protected LinkLabel lnkProxySetting;

        public OpenStackOptions()
        {
            InitializeComponent();
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override BaseConnection Connection
        {
            // Created on first access, so a new page edits a fresh OpenStackConnection until one
            // is assigned.
            get { return m_connection ?? (m_connection = new OpenStackConnection()); }
            set { m_connection = value; }
        }

        private OpenStackConnection OpenStackConnection
        {
            // Throws InvalidCastException if Connection was set to anything other than an
            // OpenStackConnection.
            get { return (OpenStackConnection)Connection; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override bool IsChanged
        {
            get { return m_changed; }
            set { m_changed = value; }
        }

        /// <summary>The first missing or clashing value is reported, and focused by SetFocusToInvalidControl.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override bool IsValid
        {
            // Reading this property has side effects. It sets m_errorMessage and
            // m_actionIfInvalid, and on success it writes the chosen container into the
            // connection.
            get
            {
                m_isValid = false;
                if (txtDisplayName.Text.Trim() == string.Empty)
                {
                    m_errorMessage = Resources.strDisplayNameIsNotSpecified;
                    m_actionIfInvalid = "DisplayName";
                    return m_isValid;
                }
                // A clashing name is accepted only when it belongs to the connection being edited
                // (same ID). The lookup uses the untrimmed text.
                BaseConnection account = EngineSettings.Instance.GetAccountByDisplayName(txtDisplayName.Text);
                if (account != null && Connection.ID != account.ID)
                {
                    m_errorMessage = Resources.strAccountIsAlreadyRegistered;
                    m_actionIfInvalid = "DisplayName";
                    return m_isValid;
                }
                if (txtUserName.Text.Trim() == string.Empty)
                {
                    m_errorMessage = Resources.strUserNameIsNotSpecified;
                    m_actionIfInvalid = "UserName";
                    return m_isValid;
                }
                // Unlike the other fields, the API key is not trimmed, so a key of spaces passes.
                if (txtApiKey.Text == string.Empty)
                {
                    m_errorMessage = Resources.strApiKeyIsNotSpecified;
                    m_actionIfInvalid = "ApiKey";
                    return m_isValid;
                }
                // A tenant is required only with Keystone authentication.
                if (chkKeystoneAuthorization.Checked && txtTenant.Text.Trim() == string.Empty)
                {
                    m_errorMessage = Resources.messageOpenStackOptionsTenantNameOrIDshouldBeSpecified;
                    m_actionIfInvalid = "Tenant";
                    return m_isValid;
                }
                if (!selectBucketAndPath.IsValid)
                {
                    m_errorMessage = Resources.strBucketNameIsNotSpecified;
                    m_actionIfInvalid = "BucketName";
                    return m_isValid;
                }
                // The container reaches the connection only after every check has passed.
                OpenStackConnection.Bucket = selectBucketAndPath.BucketName;
                m_isValid = true;
                return m_isValid;
            }
        }

        public override void PreInit()
        {
            // Handlers are detached while the controls are filled. Otherwise each assignment would
            // write back into the connection and refresh the container list. Detaching first also
            // keeps a repeated PreInit from subscribing twice.
            UnsubscribeEvents();
            InitNewConnection();
            SubscribeEvents();
        }

        /// <summary>Fills the controls from the connection.</summary>
        protected override void InitNewConnection()
        {
            txtDisplayName.Text = OpenStackConnection.DisplayName;
            txtUserName.Text = OpenStackConnection.UserName;
            txtApiKey.Text = OpenStackConnection.ApiKey;
            txtAuthService.Text = OpenStackConnection.AuthEndpoint;
            chkKeystoneAuthorization.Checked = OpenStackConnection.IsKeyStone;
            txtTenant.Text = OpenStackConnection.Tenant;
            // Set here because OnCredentialsChanged, which normally keeps it in step, is detached
            // during loading.
            txtTenant.Enabled = chkKeystoneAuthorization.Checked;
            checkUseInternalUrl.Checked = OpenStackConnection.UseInternalUrl;
            selectBucketAndPath.SetConnection(OpenStackConnection);
        }

        protected override void SubscribeEvents()
        {
            txtDisplayName.TextChanged += txtAccount_TextChanged;
            txtUserName.TextChanged += OnCredentialsChanged;
            txtApiKey.TextChanged += OnCredentialsChanged;
            txtAuthService.TextChanged += OnCredentialsChanged;
            txtTenant.TextChanged += OnCredentialsChanged;
            chkKeystoneAuthorization.CheckedChanged += OnCredentialsChanged;
            checkUseInternalUrl.CheckedChanged += OnCredentialsChanged;
            selectBucketAndPath.AddChanged(OnValueChanged);
        }

        protected override void UnsubscribeEvents()
        {
            txtDisplayName.TextChanged -= txtAccount_TextChanged;
            txtUserName.TextChanged -= OnCredentialsChanged;
            txtApiKey.TextChanged -= OnCredentialsChanged;
            txtAuthService.TextChanged -= OnCredentialsChanged;
            txtTenant.TextChanged -= OnCredentialsChanged;
            chkKeystoneAuthorization.CheckedChanged -= OnCredentialsChanged;
            checkUseInternalUrl.CheckedChanged -= OnCredentialsChanged;
            selectBucketAndPath.RemoveChanged(OnValueChanged);
        }

        protected override void txtAccount_TextChanged(object sender, EventArgs e)
        {
            Connection.DisplayName = txtDisplayName.Text;
            base.txtAccount_TextChanged(sender, e);
        }

        /// <summary>Copies the credentials into the connection and lists its containers again.</summary>
        protected override void OnCredentialsChanged(object sender, EventArgs e)
        {
            OpenStackConnection.UserName = txtUserName.Text;
            OpenStackConnection.ApiKey = txtApiKey.Text;
            OpenStackConnection.AuthEndpoint = txtAuthService.Text;
            // The check box chooses between Keystone with tenant name and Swauth.
            // InitNewConnection reads the same setting back through IsKeyStone.
            OpenStackConnection.AuthType = chkKeystoneAuthorization.Checked ? OpenStackAuthType.KeyStoneTenantName : OpenStackAuthType.Swauth;
            OpenStackConnection.Tenant = txtTenant.Text;
            OpenStackConnection.UseInternalUrl = checkUseInternalUrl.Checked;
            txtTenant.Enabled = chkKeystoneAuthorization.Checked;
            // This runs on every keystroke in any credential field.
            selectBucketAndPath.RefreshBuckets();
            base.OnCredentialsChanged(sender, e);
        }

        /// <summary>
        /// The keys match the m_actionIfInvalid values set in IsValid. An unknown key does nothing.
        /// </summary>
        public override void SetFocusTo(string control)
        {
            switch (control)
            {
                case "DisplayName":
                    txtDisplayName.Focus();
                    // The duplicate or empty name is selected so it can be retyped at once.
                    txtDisplayName.SelectAll();
                    break;
                case "UserName":
                    txtUserName.Focus();
                    break;
                case "ApiKey":
                    txtApiKey.Focus();
                    break;
                case "Tenant":
                    txtTenant.Focus();
                    break;
                case "BucketName":
                    selectBucketAndPath.FocusBucketList();
                    break;
            }
        }

        private void lnkProxySetting_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            var options = new Dialogs.Options();
            // Only the proxy tab is shown.
            options.ShowOnlyTab(Dialogs.Options.TabKind.Proxy);
            options.ShowDialog(this);
        }

        private void InitializeComponent()
        {
            lblName = new Label();
            txtDisplayName = new TextBox();
            lblUserName = new Label();
            txtUserName = new TextBox();
            lblApiKey = new Label();
            txtApiKey = new TextBox();
            lblAuthService = new Label();
            txtAuthService = new TextBox();
            chkKeystoneAuthorization = new CheckBox();
            txtTenant = new TextBox();
            checkUseInternalUrl = new CheckBox();
            lblAccount = new Label();
            selectBucketAndPath = new SelectBucketAndPath();
            lnkImport = new LinkLabel();
            lnkProxySetting = new LinkLabel();
            ((ISupportInitialize)pictureBox).BeginInit();
            SuspendLayout();

            pictureBox.Image = Resources.rack32;
            lblDescription.Text = Resources.strOpenStackStorageAccount;
            AddRow(lblName, "lblName", txtDisplayName, "txtDisplayName", 72);
            AddRow(lblUserName, "lblUserName", txtUserName, "txtUserName", 100);
            AddRow(lblApiKey, "lblApiKey", txtApiKey, "txtApiKey", 128);
            txtApiKey.UseSystemPasswordChar = true;
            AddRow(lblAuthService, "lblAuthService", txtAuthService, "txtAuthService", 156);

            chkKeystoneAuthorization.Name = chkKeystoneAuthorization.Text = "chkKeystoneAuthorization";
            chkKeystoneAuthorization.Location = new Point(8, 186);
            chkKeystoneAuthorization.Size = new Size(150, 20);
            txtTenant.Name = "txtTenant";
            txtTenant.Location = new Point(164, 184);
            txtTenant.Size = new Size(300, 20);
            checkUseInternalUrl.Name = checkUseInternalUrl.Text = "checkUseInternalUrl";
            checkUseInternalUrl.Location = new Point(8, 212);
            checkUseInternalUrl.Size = new Size(456, 20);

            lblAccount.Name = lblAccount.Text = "lblAccount";
            lblAccount.Location = new Point(8, 240);
            lblAccount.Size = new Size(456, 16);
            selectBucketAndPath.Name = "selectBucketAndPath";
            selectBucketAndPath.Location = new Point(8, 260);
            selectBucketAndPath.Size = new Size(456, 60);
            warningVirtualDisk.Location = new Point(8, 324);
            warningVirtualDisk.Size = new Size(456, 40);

            lnkImport.Name = lnkImport.Text = "lnkImport";
            lnkImport.Location = new Point(8, 370);
            lnkImport.Size = new Size(150, 16);
            lnkImport.Visible = false;
            lnkProxySetting.Name = lnkProxySetting.Text = "lnkProxySetting";
            lnkProxySetting.Location = new Point(164, 370);
            lnkProxySetting.Size = new Size(150, 16);
            lnkProxySetting.LinkClicked += lnkProxySetting_LinkClicked;

            Controls.Add(chkKeystoneAuthorization);
            Controls.Add(txtTenant);
            Controls.Add(checkUseInternalUrl);
            Controls.Add(lblAccount);
            Controls.Add(selectBucketAndPath);
            Controls.Add(lnkImport);
            Controls.Add(lnkProxySetting);
            Name = "OpenStackOptions";
            Size = new Size(472, 392);
            ((ISupportInitialize)pictureBox).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// The label sits 3 px below the text box top so that their texts line up. The rows are 28
        /// px apart: 72, 100, 128, 156.
        /// </summary>
        private void AddRow(Label label, string labelName, TextBox textBox, string textBoxName, int top)
        {
            label.Name = label.Text = labelName;
            label.Location = new Point(8, top + 3);
            label.Size = new Size(150, 16);
            textBox.Name = textBoxName;
            textBox.Location = new Point(164, top);
            textBox.Size = new Size(300, 20);
            Controls.Add(label);
            Controls.Add(textBox);
        }
    }
}
