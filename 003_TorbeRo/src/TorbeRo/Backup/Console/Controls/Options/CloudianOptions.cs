/*
 * Account-settings panel that reuses the whole form and behaviour of DunkelOptions. It changes
 * only the connection created on first access, the URL behind the help link, and the image and
 * localized texts applied over the inherited controls.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine.Cloud.Connection;
using ExternalLauncher = TorbeRo.Backup.Console.LinkOpener;

namespace TorbeRo.Backup.Console.Controls.Options
{
    public class CloudianOptions : DunkelOptions
    {
        #region constructor
        public CloudianOptions()
        {
            InitializeComponent();
        }
        #endregion

        #region Properties

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public override BaseConnection Connection
        {
            get
            {
                // Lazily creates the connection on first read. Because this override is the most
                // derived, the S3CommonConnection cast in DunkelOptions applies to this object.
                if (m_connection == null)
                    m_connection = new CloudianConnection();
                return m_connection;
            }
            // Any BaseConnection is accepted without a cast. Assigning null makes the next read
            // create a fresh default connection.
            set { m_connection = value; }
        }
        #endregion
        #region Event handlers

        /// <summary>
        /// Open description link
        /// </summary>
        protected override void OnHelpLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ExternalLauncher.Open(Resources.strCloudianAccountURL);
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

        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(CloudianOptions));
            ((ISupportInitialize)pictureBox).BeginInit();
            SuspendLayout();
            resources.ApplyResources(lnkImport, "lnkImport");
            resources.ApplyResources(prompt, "prompt");
            resources.ApplyResources(lblAccount, "lblAccount");
            // pictureBox
            pictureBox.Image = Resources.cloudian32;
            // lblDescription
            resources.ApplyResources(lblDescription, "lblDescription");
            // CloudianOptions
            AutoScaleMode = AutoScaleMode.Inherit;
            Name = "CloudianOptions";
            ((ISupportInitialize)pictureBox).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
