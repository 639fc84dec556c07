/*
 * A user control whose link opens an advanced-settings dialog for a cloud backup connection. Init
 * must be called before the link is clicked or IsValid is read, because both use the stored
 * connection. When the dialog returns OK, the backup path, the SSL flag and, for S3 connections,
 * the GovCloud flag are copied back into that connection. Changed is raised only when the
 * connection then differs from a clone taken before the dialog opened, and ConnectionChanged is
 * raised only when the GovCloud flag changes.
 */
using System;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Dialogs;
using TorbeRo.Backup.Engine.Cloud.Connection;

namespace TorbeRo.Backup.Console.Controls.Account
{
    public partial class SelectPath : UserControl
    {
        /// <summary>
        /// Set by Init and edited in place by the link handler, so the caller's connection object
        /// sees every change.
        /// </summary>
        BaseConnection m_backupConnection;
        readonly AccountAdvancedSettings m_advancedSettingsDialog = new AccountAdvancedSettings();

        bool m_isAllowEditBackupPath = false;

        #region events

        public event EventHandler Changed;

        public event EventHandler ConnectionChanged;

        #endregion

        #region properties

        /// <summary>
        /// if true, user allow to edit backup path UI control
        /// </summary>
        public bool AllowEditBackupPath
        {
            get { return m_isAllowEditBackupPath; }
            set { m_isAllowEditBackupPath = value; }
        }

        /// <summary>
        /// gets if true all data is entered correctly
        /// </summary>
        public bool IsValid
        {
            get
            {
                if (!linkAdvanced.Enabled)
                {
                    return false;
                }

                // A null or empty backup path makes the control invalid even while the link is
                // enabled.
                if (string.IsNullOrEmpty(m_backupConnection.BackupPath))
                {
                    return false;
                }

                return true;
            }
        }

        #endregion

        #region constructor

        public SelectPath()
        {
            InitializeComponent();
            linkAdvanced.Enabled = true;
        }

        #endregion

        public void ResfreshApplicationType()
        {
            m_advancedSettingsDialog.ResfreshApplicationType();
        }

        public void Init(BaseConnection backupConnection)
        {
            m_backupConnection = backupConnection;
            m_advancedSettingsDialog.Init(m_backupConnection);
        }

        #region private functions

        /// <summary>
        /// raises event if data was changed
        /// </summary>
        void RaiseDataChanged()
        {
            if (Changed != null) {
                Changed(this, EventArgs.Empty);
            }
        }

        #endregion

        #region event handlers

        void linkAdvanced_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            m_advancedSettingsDialog.CanEditBackupPath(m_isAllowEditBackupPath);

            BaseConnection oldConnection = m_backupConnection.Clone();

            if (m_advancedSettingsDialog.ShowDialog(FindForm()) != DialogResult.OK) {
                return;
            }

            m_isAllowEditBackupPath = m_advancedSettingsDialog.AllowEditBackupPath();

            m_backupConnection.BackupPath = m_advancedSettingsDialog.BackupPath;

            m_backupConnection.UseSSL = m_advancedSettingsDialog.UseSSL();

            var usGovSelection = m_backupConnection as S3Connection;

            // Non-S3 connections skip this block, and so does an S3 connection whose GovCloud flag
            // is unchanged.
            if (usGovSelection != null && usGovSelection.GovCloud != m_advancedSettingsDialog.UseGovCloud())
            {
                usGovSelection.GovCloud = m_advancedSettingsDialog.UseGovCloud();
                ResfreshApplicationType();

                if (ConnectionChanged != null)
                {
                    ConnectionChanged(this, EventArgs.Empty);
                }
            }

            // Pressing OK without altering anything leaves the connection equal to the snapshot,
            // so Changed is not raised.
            if (!m_backupConnection.IsEqual(oldConnection)) {
                RaiseDataChanged();
            }
        }

        #endregion
    }
}
