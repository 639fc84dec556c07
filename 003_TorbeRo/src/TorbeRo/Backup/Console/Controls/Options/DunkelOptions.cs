/*
 * Extends the S3 account panel with a service point text box whose value is stored in the
 * connection next to the access and secret keys. InitNewConnection fills the controls from the
 * connection, and OnCredentialsChanged writes them back, refreshing the bucket selector and
 * flagging unsaved changes. The connection is read through a private S3CommonConnection cast of
 * whatever Connection the most-derived class returns, so subclasses must supply a compatible type.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Controls.Account;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine.Cloud.Connection;
using ExternalLauncher = TorbeRo.Backup.Console.LinkOpener;

namespace TorbeRo.Backup.Console.Controls.Options
{
    public class DunkelOptions : S3Options
    {
        #region constructor
        public DunkelOptions()
        {
            InitializeComponent();

      // Runs after both the base and this class's InitializeComponent, which reapplies resources
      // to lnkImport, so the feature flag sets visibility last.
      lnkImport.Visible = FeatureFlags.IsMsp();

    }
        #endregion

        #region Properties

        protected Label lblServicePoint;
        protected TextBox textServicePoint;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public override BaseConnection Connection
        {
            get
            {
                if (m_connection == null)
                    m_connection = new DunkelConnection();
                return m_connection;
            }
            set { m_connection = value; }
        }

        /// <summary>
        /// The cast throws InvalidCastException if a subclass getter or a setter call supplies a
        /// connection that is not an S3CommonConnection.
        /// </summary>
        private S3CommonConnection DunkelConnection { get { return (S3CommonConnection)Connection; } }

        #endregion

        /// <summary>
        /// Initialize connection-specific controls
        /// </summary>
        protected override void InitNewConnection()
        {
            txtDisplayName.Text = DunkelConnection.DisplayName;
            accountS3Settings.AccessKey = DunkelConnection.Key;
            accountS3Settings.SecretKey = DunkelConnection.SecretKey;

            // Detached while the stored value is loaded. Otherwise the TextChanged event would run
            // OnCredentialsChanged, marking the freshly loaded connection as changed and
            // refreshing the bucket selector before Init below.
            textServicePoint.TextChanged -= OnCredentialsChanged;
            textServicePoint.Text = DunkelConnection.ServicePoint;
            textServicePoint.TextChanged += OnCredentialsChanged;

            selectBucketAndPath.Init(DunkelConnection);
        }

        #region Event handlers

        protected override void OnCredentialsChanged(object sender, EventArgs e)
        {
            DunkelConnection.Key = accountS3Settings.AccessKey;
            DunkelConnection.SecretKey = accountS3Settings.SecretKey;
            // The service point is copied alongside the keys before Refresh, so the bucket
            // selector queries with all three current values.
            DunkelConnection.ServicePoint = textServicePoint.Text;
            selectBucketAndPath.Refresh();
            m_changed = true;
        }

        /// <summary>
        /// Open description link
        /// </summary>
        protected override void OnHelpLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ExternalLauncher.Open(Resources.strDunkelAccountURL);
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
        /// Reapplies this class's resources over the inherited controls. Each SetChildIndex(…, 0)
        /// moves a control to the front of the z-order, so lblServicePoint, set last, ends
        /// frontmost.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(DunkelOptions));
            lblServicePoint = new Label();
            textServicePoint = new TextBox();
            ((ISupportInitialize)pictureBox).BeginInit();
            SuspendLayout();
            resources.ApplyResources(lnkImport, "lnkImport");
            resources.ApplyResources(lnkProxySetting, "lnkProxySetting");
            resources.ApplyResources(prompt, "prompt");
            resources.ApplyResources(lblAccount, "lblAccount");
            resources.ApplyResources(selectBucketAndPath, "selectBucketAndPath");
            resources.ApplyResources(warningVirtualDisk, "warningVirtualDisk");
            // pictureBox
            pictureBox.Image = Resources.dunkel32;
            // lblDescription
            resources.ApplyResources(lblDescription, "lblDescription");
            // lblServicePoint
            resources.ApplyResources(lblServicePoint, "lblServicePoint");
            lblServicePoint.Name = "lblServicePoint";
            // textServicePoint
            resources.ApplyResources(textServicePoint, "textServicePoint");
            textServicePoint.Name = "textServicePoint";
            textServicePoint.TextChanged += OnCredentialsChanged;
            // DunkelOptions
            resources.ApplyResources(this, "$this");
            Controls.Add(lblServicePoint);
            Controls.Add(textServicePoint);
            Name = "DunkelOptions";
            Controls.SetChildIndex(lnkProxySetting, 0);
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
            Controls.SetChildIndex(textServicePoint, 0);
            Controls.SetChildIndex(lblServicePoint, 0);
            ((ISupportInitialize)pictureBox).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

    }
}
