using System;
using System.Drawing;
using System.Windows.Forms;
using TorbeRo.Backup.Engine.Cloud.Connection;

namespace TorbeRo.Backup.Console.Dialogs
{
    /// <summary>
    /// Advanced settings of a storage account, opened from the account pages (SelectPath,
    /// SelectBucketAndPath, FTP, SFTP and file-system options): the backup prefix (folder inside
    /// the bucket), SSL and, for S3 accounts, GovCloud. Init reads them from the connection;
    /// ApplySettings writes them back. The caller reads BackupPath, UseSSL() and UseGovCloud()
    /// after OK.
    /// </summary>
    public class AccountAdvancedSettings : Form
    {
        private readonly Label lblBackupPath;
        private readonly TextBox txtBackupPath;
        private readonly CheckBox chkUseSSL;
        private readonly CheckBox chkGovCloud;
        private readonly Button btnOK;
        private readonly Button btnCancel;

        private BaseConnection m_connection;
        private bool m_allowEditBackupPath = true;
        private bool m_hideAdvancedOptions;

        /// <summary>Set by the SFTP page before it opens the dialog.</summary>
        public bool RetryCountChanged { get; set; }

        public AccountAdvancedSettings()
        {
            Name = "AccountAdvancedSettings";
            Text = "AccountAdvancedSettings";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(380, 150);

            lblBackupPath = new Label { Name = "lblBackupPath", Text = "lblBackupPath", Location = new Point(12, 15), Size = new Size(110, 20) };
            txtBackupPath = new TextBox { Name = "txtBackupPath", Location = new Point(128, 12), Size = new Size(240, 20) };
            chkUseSSL = new CheckBox { Name = "chkUseSSL", Text = "chkUseSSL", Location = new Point(12, 45), Size = new Size(356, 20) };
            chkGovCloud = new CheckBox { Name = "chkGovCloud", Text = "chkGovCloud", Location = new Point(12, 72), Size = new Size(356, 20) };
            btnOK = new Button { Name = "btnOK", Text = "btnOK", Location = new Point(212, 112), Size = new Size(75, 25), DialogResult = DialogResult.OK };
            btnCancel = new Button { Name = "btnCancel", Text = "btnCancel", Location = new Point(293, 112), Size = new Size(75, 25), DialogResult = DialogResult.Cancel };
            btnOK.Click += delegate { ApplySettings(); };

            Controls.AddRange(new Control[] { lblBackupPath, txtBackupPath, chkUseSSL, chkGovCloud, btnOK, btnCancel });
            AcceptButton = btnOK;
            CancelButton = btnCancel;
        }

        /// <summary>Fills the controls from the connection the dialog works on.</summary>
        public void Init(BaseConnection connection)
        {
            m_connection = connection;
            RefreshSettings();
        }

        /// <summary>Reads the connection again, e.g. after the page changed its bucket.</summary>
        public void RefreshSettings()
        {
            if (m_connection == null)
                return;
            txtBackupPath.Text = m_connection.BackupPath ?? string.Empty;
            chkUseSSL.Checked = m_connection.UseSSL;
            S3Connection s3 = m_connection as S3Connection;
            chkGovCloud.Visible = s3 != null && !m_hideAdvancedOptions;
            chkGovCloud.Checked = s3 != null && s3.GovCloud;
            ResfreshApplicationType();
        }

        /// <summary>Shows or hides the options that only apply to some storage kinds.</summary>
        public void ResfreshApplicationType()
        {
            txtBackupPath.ReadOnly = !m_allowEditBackupPath;
            chkUseSSL.Visible = !m_hideAdvancedOptions || m_connection is FTPConnection;
        }

        /// <summary>FTP accounts hide the options that don't apply to them.</summary>
        public void HideAdvancedOption(bool hide)
        {
            m_hideAdvancedOptions = hide;
        }

        public void CanEditBackupPath(bool allow)
        {
            m_allowEditBackupPath = allow;
            txtBackupPath.ReadOnly = !allow;
        }

        public bool AllowEditBackupPath()
        {
            return m_allowEditBackupPath;
        }

        public string BackupPath
        {
            get { return txtBackupPath.Text.Trim(); }
            set { txtBackupPath.Text = value ?? string.Empty; }
        }

        public bool UseSSL()
        {
            return chkUseSSL.Checked;
        }

        public bool UseGovCloud()
        {
            return chkGovCloud.Checked;
        }

        /// <summary>Writes the dialog's values into the connection.</summary>
        public void ApplySettings()
        {
            if (m_connection == null)
                return;
            m_connection.BackupPath = BackupPath;
            m_connection.UseSSL = UseSSL();
            S3Connection s3 = m_connection as S3Connection;
            if (s3 != null)
                s3.GovCloud = UseGovCloud();
        }

        // The names the callers use.
        public void Initialize(BaseConnection connection) => Init(connection);
        public void FillControls(BaseConnection connection) => Init(connection);
        public void CheckIsValid(bool allow) => CanEditBackupPath(allow);
        public void UpdateConnectionObject() => ApplySettings();
        public string DefaultBackupPath => BackupPath;
        public string m_backupPath { get => BackupPath; set => BackupPath = value; }
    }
}
