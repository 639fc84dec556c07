/*
 * Edits a Google cloud storage account through the display name box, the access and secret key
 * fields in accountS3Settings and the bucket picker in selectBucketAndPath. InitNewConnection
 * copies the connection's name and keys into those controls and connects the bucket picker to it.
 * OnCredentialsChanged writes edited keys back and reloads the bucket list. IsValid checks the
 * name, then the bucket, then copies the bucket into the connection before asking the connection
 * itself. Importing replaces the whole connection and then calls PreInit.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using TorbeRo.Backup.Console.Dialogs;
using TorbeRo.Backup.Console.Dialogs.Import;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Product;
using Resources = TorbeRo.Backup.Console.Properties.Resources;
using ExternalLauncher = TorbeRo.Backup.Console.LinkOpener;

namespace TorbeRo.Backup.Console.Controls.Options
{
    public class GoogleOptions : DunkelOptions
    {
        private IContainer components;

        #region Properties

        /// <summary>
        /// Gets the connection.
        /// </summary>
        /// <value>
        /// The connection.
        /// </value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public override BaseConnection Connection
        {
            get
            {
                // Lazy creation means the first read always yields a GoogleConnection, so the
                // casts in InitNewConnection and OnCredentialsChanged don't need their own null
                // checks.
                if (m_connection == null)
                {
                    m_connection = new GoogleConnection();
                }
                return m_connection;
            }
            set
            {
                // The cast makes assigning any other connection type throw InvalidCastException.
                // Null passes the cast, and the next get then creates a fresh GoogleConnection.
                m_connection = (GoogleConnection) value;
            }
        }
        
        /// <summary>
        /// Gets a value indicating whether this instance is valid.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is valid; otherwise, <c>false</c>.
        /// </value>
        public override bool IsValid
        {
            get
            {
                // Trimming makes a name made only of spaces count as empty, so it fails with the
                // same message as a blank one.
                if (txtDisplayName.Text.Trim() == string.Empty)
                {
                    m_errorMessage = Resources.strDisplayNameIsNotSpecified;
                    m_actionIfInvalid = Constants.UIControlNamesNotTranslatable.txtDisplayName;
                    m_isValid = false;
                    return m_isValid;
                }

                // A saved account with this name is a conflict unless it has the same ID as the
                // connection being edited. For example, renaming an account to its own current
                // name passes this check.
                var savedAccount = EngineSettings.Instance.GetAccountByDisplayName(txtDisplayName.Text);
                if (savedAccount != null)
                {
                    // With no connection yet, any saved account of that name counts as a
                    // duplicate.
                    if (m_connection == null || m_connection.ID != savedAccount.ID)
                    {
                        m_errorMessage = Resources.strAccountIsAlreadyRegistered;
                        m_actionIfInvalid = Constants.UIControlNamesNotTranslatable.txtDisplayName;
                        m_isValid = false;
                        return m_isValid;
                    }
                }

                // The bucket is checked before anything is written to the connection, so an
                // invalid picker leaves Bucket untouched.
                if (!selectBucketAndPath.IsValid)
                {
                    m_errorMessage = Resources.strBucketNameIsNotSpecified;
                    m_actionIfInvalid = Constants.UIControlNamesNotTranslatable.selectBucketAndPath;                                         
                    m_isValid = false;
                    return m_isValid;
                }
                
                // Reading IsValid has a side effect: it stores the picked bucket on the
                // connection, so the connection's own IsValid sees the current selection.
                m_connection.Bucket = selectBucketAndPath.BucketName;
                m_isValid = Connection.IsValid();
                
                if (!m_isValid)
                {
                    // m_actionIfInvalid is not set on this path, so it keeps whatever value an
                    // earlier failed check left.
                    m_errorMessage = Resources.strAccountIsNotSpecified;
                }
                return m_isValid;
            }
        }
        #endregion
                #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="GoogleOptions"/> class.
        /// </summary>
        public GoogleOptions()
        {
            InitializeComponent();
            // The import link is shown only when the Google backup feature flag is on.
            lnkImport.Visible = FeatureFlags.BackupToGoogleEnabled();
        }
        #endregion
        #region Overriden Methods
        /// <summary>
        /// Initializes a new instance of the specified connection.
        /// </summary>
        protected override void InitNewConnection()
        {
            txtDisplayName.Text = Connection.DisplayName;

            accountS3Settings.AccessKey = ((GoogleConnection) Connection).AccessKey;
            accountS3Settings.SecretKey = ((GoogleConnection) Connection).SecretKey;
            selectBucketAndPath.Connect(Connection);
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
        /// Handles changes of the account credentials.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected override void OnCredentialsChanged(object sender, EventArgs e)
        {
            ((GoogleConnection) Connection).AccessKey = accountS3Settings.AccessKey;
            ((GoogleConnection) Connection).SecretKey = accountS3Settings.SecretKey;
            // New keys can change which buckets are reachable, so the bucket list is reloaded
            // after every credentials change.
            selectBucketAndPath.RefreshBuckets();
            m_changed = true;
        }
        /// <summary>
        /// Handles the LinkClicked event of the help link.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="LinkLabelLinkClickedEventArgs"/> instance containing the event data.</param>
        protected override void OnHelpLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ExternalLauncher.OpenUrl(Constants.Product.GoogleOptions_URL);
        }
        #endregion

        /// <summary>
        /// Handles the LinkClicked event of the lnkImport control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="LinkLabelLinkClickedEventArgs"/> instance containing the event data.</param>
        protected override void OnImportLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                var importDialog = new ImportGoogleSettings();
                importDialog.CustomInitialization();
                if (importDialog.ShowDialog(this) == DialogResult.OK)
                {
                    // The bucket picker is reset before the imported connection is checked. This
                    // happens on every OK result, even when the imported value is not a
                    // GoogleConnection.
                    selectBucketAndPath.Initialize();

                    // The type test rejects null and any other connection type. In that case the
                    // current connection stays in place.
                    if (importDialog.ImportedConnection is GoogleConnection)
                    {
                        Connection = importDialog.ImportedConnection as GoogleConnection;
                        // PreInit runs only after the new connection has been assigned, so it
                        // works from the imported settings.
                        PreInit();
                    }
                }
            }
            catch (Exception exception)
            {
                // Failures are only logged, and no message is shown to the user.
                Log.ErrorWithException(Resources.strOnLinkClicked, exception);
            }
        }

        #region Component Designer generated code

        /// <summary>
        /// Applies localized resources to controls the class does not declare itself, and swaps in
        /// the Google logo.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(GoogleOptions));
            ((ISupportInitialize)pictureBox).BeginInit();
            this.SuspendLayout();
            resources.ApplyResources(lblServicePoint, "lblServicePoint");
            resources.ApplyResources(textServicePoint, "textServicePoint");
            resources.ApplyResources(lnkProxySetting, "lnkProxySetting");
            resources.ApplyResources(prompt, "prompt");
            resources.ApplyResources(lblAccount, "lblAccount");
            resources.ApplyResources(selectBucketAndPath, "selectBucketAndPath");
            pictureBox.Image = Resources.google_32;
            resources.ApplyResources(lblDescription, "lblDescription");
            resources.ApplyResources(this, "$this");
            this.Name = "GoogleOptions";
            ((ISupportInitialize)pictureBox).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }

}
