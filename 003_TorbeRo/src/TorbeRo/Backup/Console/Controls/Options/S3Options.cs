/*
 * Account panel for an S3-style cloud connection: it collects a display name, access and secret
 * keys, and a bucket with backup path, and keeps them in the connection held in m_connection.
 * SubscribeEvents wires edits of the keys and display name to handlers that copy values straight
 * into the connection and set m_changed. InitNewConnection goes the other way, filling the
 * controls from the connection. IsValid checks the form and records an error message plus a key
 * naming the faulty field, which SetFocusToInvalidControl later uses to focus that field.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Controls.Account;
using TorbeRo.Backup.Console.Dialogs;
using TorbeRo.Backup.Console.Dialogs.Import;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Cloud.Connection;
using ExternalLauncher = TorbeRo.Backup.Console.LinkOpener;

namespace TorbeRo.Backup.Console.Controls.Options
{
    public class S3Options : BaseOptionsWithVirtualDiskPrompt, IAccountFormHost
    {
        #region constructor
        public S3Options()
        {
            InitializeComponent();
            // When the product is limited to S3 and Azure, S3-specific texts replace the defaults
            // and the prompt is hidden. The warning moves to 11 pixels above the prompt's position
            // to take its place.
            if (Product.Resources.OnlyS3AndAzure)
            {
                lblDescription.Text = Properties.Resources.strS3DescriptionText;
                lblAccount.Text = Properties.Resources.lblS3AccountText;
                warningVirtualDisk.Location = new System.Drawing.Point(prompt.Location.X, prompt.Location.Y - 11);
                prompt.Visible = false;
            }

      // Runs after InitializeComponent has applied resources to lnkImport, so the feature flag
      // decides visibility last.
      lnkImport.Visible = FeatureFlags.IsMsp();

    }
        #endregion

        #region Properties

        protected System.Windows.Forms.LinkLabel lnkImport;
        protected System.Windows.Forms.LinkLabel lnkProxySetting;
        protected Prompt prompt;
        protected System.Windows.Forms.Label lblAccount;
        protected AccountS3Settings accountS3Settings;
        protected SelectBucketAndPath selectBucketAndPath;
        protected System.Windows.Forms.TextBox txtDisplayName;
        protected System.Windows.Forms.Label lblDisplayName;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [Localizable(false)]
        /// <summary>
        /// Are there unsaved changes in the options
        /// </summary>
        public override bool IsChanged { get { return m_changed; } set { m_changed = value; } }

        [Localizable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        /// <summary>
        /// Are current user settings valid?
        /// </summary>
        public override bool IsValid
        {
            get
            {
                // Trim makes a name of only spaces, such as "   ", count as missing. Each failure
                // stores a message and the field key that SetFocusToInvalidControl reads.
                if (txtDisplayName.Text.Trim() == string.Empty)
                {
                    m_errorMessage = Properties.Resources.strDisplayNameIsNotSpecified;
                    m_actionIfInvalid = "DisplayName";
                    m_isValid = false;
                    return m_isValid;
                }
                var account = EngineSettings.Instance.GetAccountByDisplayName(txtDisplayName.Text);
                // A same-named account is a conflict only when its ID differs, so re-validating
                // the account currently being edited passes.
                if (account != null && Connection.ID != account.ID)
                {
                    m_errorMessage = Properties.Resources.strAccountIsAlreadyRegistered;
                    m_actionIfInvalid = "DisplayName";
                    m_isValid = false;
                    return m_isValid;
                }
                m_isValid = true;
                // Once the name checks pass, a valid bucket selection alone decides the result. As
                // a side effect, it copies the chosen bucket name into the connection.
                if (selectBucketAndPath.IsValid)
                {
                    m_connection.Bucket = selectBucketAndPath.BucketName;
                    return m_isValid;
                }
                m_isValid = false;

                // Only the first missing value is reported, in the order access key, secret key,
                // bucket. For example, an empty access key with a set secret key yields the
                // access-key message and the key "AccessKey".
                if (string.IsNullOrEmpty(accountS3Settings.AccessKey))
                {
                    m_errorMessage = Properties.Resources.strAccessKeyIsNotSpecified;
                    m_actionIfInvalid = "AccessKey";
                }
                else if (string.IsNullOrEmpty(accountS3Settings.SecretKey))
                {
                    m_errorMessage = Properties.Resources.strSecretKeyIsNotSpecified;
                    m_actionIfInvalid = "SecretKey";
                }
                else if (string.IsNullOrEmpty(selectBucketAndPath.BucketName))
                {
                    m_errorMessage = Properties.Resources.strBucketNameIsNotSpecified;
                    m_actionIfInvalid = "BucketName";
                }

                if (m_isValid)
                    m_isValid = base.IsValid;

                return m_isValid;
            }
        }

        [Localizable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public override BaseConnection Connection
        {
            get
            {
                // Lazily creates the default connection on first read; subclasses override this
                // getter to create their own type instead.
                if (m_connection == null)
                    m_connection = new S3Connection();
                return m_connection;
            }
            // The cast rejects any other connection type with InvalidCastException, which the
            // import handler catches. Null passes the cast, and the getter then creates a new
            // S3Connection.
            set { m_connection = (S3Connection)value; }
        }

        /// <summary>
        /// Used only by InitNewConnection and OnCredentialsChanged, which DunkelOptions overrides,
        /// so its subclasses with other connection types never go through this cast.
        /// </summary>
        private S3Connection S3Connection { get { return (S3Connection)Connection; } }

        #endregion

        /// <summary>
        /// Opens the application's options dialog modally, restricted to the proxy tab.
        /// </summary>
        void LnkProxySettingLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            var options = new Dialogs.Options();
            options.ShowOnlyTab(Dialogs.Options.TabKind.Proxy);
            options.ShowDialog(this);
        }

        /// <summary>
        /// Initialize connection-specific controls
        /// </summary>
        protected override void InitNewConnection()
        {
            txtDisplayName.Text = S3Connection.DisplayName;
            accountS3Settings.AccessKey = S3Connection.Key;
            accountS3Settings.SecretKey = S3Connection.SecretKey;
            // Init receives the connection after its keys are placed in the controls, so bucket
            // listing starts from the stored credentials.
            selectBucketAndPath.Init(S3Connection);
        }

        /// <summary>
        /// Unsubscribe from events
        /// </summary>
        protected override void UnsubscribeEvents()
        {
            // Mirrors SubscribeEvents exactly, so a matching pair of calls leaves no handler
            // attached twice.
            accountS3Settings.AccountSettingsChanged -= OnCredentialsChanged;
            txtDisplayName.TextChanged -= TxtDisplayNameTextChanged;
        }

        /// <summary>
        /// Subscribe to events
        /// </summary>
        protected override void SubscribeEvents()
        {
            accountS3Settings.AccountSettingsChanged += OnCredentialsChanged;
            txtDisplayName.TextChanged += TxtDisplayNameTextChanged;
        }

        /// <summary>
        /// Set focus to the invalid control
        /// </summary>
        public override void SetFocusToInvalidControl()
        {
            // The key comes from the most recent IsValid read, so read IsValid first. An empty or
            // unrecognized key leaves focus where it is.
            switch (m_actionIfInvalid)
            {
                case "DisplayName":
                    txtDisplayName.Focus();
                    txtDisplayName.SelectAll();
                    break;
                case "AccessKey":
                    accountS3Settings.FocusAccessKey();
                    break;
                case "SecretKey":
                    accountS3Settings.FocusSecretKey();
                    break;
                case "BucketName":
                    selectBucketAndPath.FocusBucketName();
                    break;
            }
        }

        /// <summary>
        /// Request to set focus to the specific control
        /// </summary>
        /// <param name="control">Control name</param>
        public override void SetFocusTo(string control)
        {
            // Only "DisplayName" is handled; any other control name is ignored.
            switch (control)
            {
                case "DisplayName":
                    txtDisplayName.Select();
                    break;
            }
        }

        public override void OnValueChanged(object sender, EventArgs e)
        {
            // do nothing
        }

        #region Event handlers

        protected virtual void OnCredentialsChanged(object sender, EventArgs e)
        {
            // Both keys reach the connection before Refresh, so the bucket selector works with the
            // new credentials; the options are then marked as changed.
            S3Connection.Key = accountS3Settings.AccessKey;
            S3Connection.SecretKey = accountS3Settings.SecretKey;
            selectBucketAndPath.Refresh();
            m_changed = true;
        }

        void S3BucketsControlChanged(object sender, EventArgs e)
        {
            // Bucket or path edits only flag unsaved changes here; the bucket name reaches the
            // connection when IsValid succeeds.
            m_changed = true;
        }

        protected virtual void OnImportLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // Failures while creating or showing the import dialog fall to the outer handler
                // and are logged with the local-database message.
                var importForm = new ImportSettings();
                importForm.InitExternalParameters();

                if (importForm.ShowDialog(this) == DialogResult.OK)
                {
                    // The old bucket list is cleared before the connection is swapped. An imported
                    // connection of the wrong type, or a failure in PreInit, is logged under the
                    // import message and the dialog result is otherwise dropped.
                    selectBucketAndPath.Clear();
                    try
                    {
                        Connection = importForm.ImportedConnection;
                        PreInit();
                    }
                    catch (Exception exception)
                    {
                        Log.ErrorWithException(Resources.strCannotImportSettings, exception);
                    }
                }
            }
            catch (Exception exception)
            {
                Log.ErrorWithException(Resources.strCannotOpenFileWithLocalDBMsg, exception);
            }
        }

        void TxtDisplayNameTextChanged(object sender, EventArgs e)
        {
            // Each keystroke copies the text into the connection's display name and flags unsaved
            // changes.
            Connection.DisplayName = txtDisplayName.Text;
            m_changed = true;
        }

        /// <summary>
        /// Open description link
        /// </summary>
        protected virtual void OnHelpLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Virtual so subclasses can open their own URL. The prompt's help link is wired to
            // this method in InitializeComponent.
            ExternalLauncher.Open(Resources.strAmazonAccountURL);
        }
        #endregion

        #region Component Designer generated code

        private IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. Each SetChildIndex(…, 0) call moves a control to the front of the
        /// z-order, so the order of calls is the final stacking, with lnkProxySetting, set last,
        /// frontmost.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(S3Options));
            lnkImport = new LinkLabel();
            lnkProxySetting = new LinkLabel();
            prompt = new Prompt();
            lblAccount = new Label();
            accountS3Settings = new AccountS3Settings();
            selectBucketAndPath = new SelectBucketAndPath();
            txtDisplayName = new TextBox();
            lblDisplayName = new Label();
            ((ISupportInitialize)pictureBox).BeginInit();
            SuspendLayout();
            // warningVirtualDisk
            resources.ApplyResources(warningVirtualDisk, "warningVirtualDisk");
            // pictureBox
            pictureBox.Image = Resources.amazon32;
            resources.ApplyResources(pictureBox, "pictureBox");
            // lblDescription
            resources.ApplyResources(lblDescription, "lblDescription");
            // line
            resources.ApplyResources(line, "line");
            // lnkImport
            resources.ApplyResources(lnkImport, "lnkImport");
            lnkImport.Name = "lnkImport";
            lnkImport.TabStop = true;
            lnkImport.UseCompatibleTextRendering = true;
            lnkImport.LinkClicked += OnImportLinkClicked;
            // lnkProxySetting
            resources.ApplyResources(lnkProxySetting, "lnkProxySetting");
            lnkProxySetting.Name = "lnkProxySetting";
            lnkProxySetting.TabStop = true;
            lnkProxySetting.LinkClicked += LnkProxySettingLinkClicked;
            // prompt
            resources.ApplyResources(prompt, "prompt");
            prompt.BackColor = System.Drawing.Color.FromArgb(234, 255, 204);
            prompt.BorderStyle = BorderStyle.FixedSingle;
            prompt.Name = "prompt";
            prompt.ShortInstructionHelpWordLinkLinkClicked += OnHelpLinkClicked;
            // lblAccount
            resources.ApplyResources(lblAccount, "lblAccount");
            lblAccount.Name = "lblAccount";
            // accountS3Settings
            accountS3Settings.AccessKey = "";
            resources.ApplyResources(accountS3Settings, "accountS3Settings");
            accountS3Settings.ForeColor = System.Drawing.SystemColors.ControlText;
            accountS3Settings.Name = "accountS3Settings";
            accountS3Settings.SecretKey = "";
            // selectBucketAndPath
            selectBucketAndPath.AllowCreateBucket = true;
            selectBucketAndPath.AllowEditBackupPath = true;
            resources.ApplyResources(selectBucketAndPath, "selectBucketAndPath");
            selectBucketAndPath.Name = "selectBucketAndPath";
            selectBucketAndPath.SettingsChanged += S3BucketsControlChanged;
            // txtDisplayName
            resources.ApplyResources(txtDisplayName, "txtDisplayName");
            txtDisplayName.Name = "txtDisplayName";
            // lblDisplayName
            resources.ApplyResources(lblDisplayName, "lblDisplayName");
            lblDisplayName.Name = "lblDisplayName";
            // S3Options
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(lnkProxySetting);
            Controls.Add(lblDisplayName);
            Controls.Add(txtDisplayName);
            Controls.Add(lnkImport);
            Controls.Add(prompt);
            Controls.Add(lblAccount);
            Controls.Add(accountS3Settings);
            Controls.Add(selectBucketAndPath);
            Name = "S3Options";
            Controls.SetChildIndex(warningVirtualDisk, 0);
            Controls.SetChildIndex(selectBucketAndPath, 0);
            Controls.SetChildIndex(accountS3Settings, 0);
            Controls.SetChildIndex(lblAccount, 0);
            Controls.SetChildIndex(prompt, 0);
            Controls.SetChildIndex(lnkImport, 0);
            Controls.SetChildIndex(pictureBox, 0);
            Controls.SetChildIndex(line, 0);
            Controls.SetChildIndex(lblDescription, 0);
            Controls.SetChildIndex(txtDisplayName, 0);
            Controls.SetChildIndex(lblDisplayName, 0);
            Controls.SetChildIndex(lnkProxySetting, 0);
            ((ISupportInitialize)pictureBox).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
