/*
 * Account-settings panel that reuses the whole form and behaviour of DunkelOptions. It changes
 * only the connection object created on first access, the URL opened from the help link, and the
 * image and localized texts applied over the inherited controls.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine.Cloud.Connection;
using ExternalLauncher = TorbeRo.Backup.Console.LinkOpener;

namespace TorbeRo.Backup.Console.Controls.Options
{
    public class CloudItOptions : DunkelOptions
    {
        #region constructor
        public CloudItOptions()
        {
            InitializeComponent();
        }
        #endregion
        #region Properties

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public override BaseConnection Connection {
            get {
                // Lazily creates the connection on first read. This override wins over those in
                // DunkelOptions and S3Options, so their casts of Connection operate on this
                // object.
                if (m_connection == null)
                    m_connection = new ArubaCloudConnection();

                return m_connection;
            }
            // The cast throws InvalidCastException for any other connection type. Null passes the
            // cast and makes the next read create a fresh one.
            set { m_connection = (ArubaCloudConnection)value; }
        }
        #endregion

        #region Event handlers

        /// <summary>
        /// Open description link
        /// </summary>
        protected override void OnHelpLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ExternalLauncher.Open(Resources.strArubaCloudAccountURL);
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
            var resources = new ComponentResourceManager(typeof(CloudItOptions));
            ((ISupportInitialize)pictureBox).BeginInit();
            SuspendLayout();
            resources.ApplyResources(lnkImport, "lnkImport");
            resources.ApplyResources(prompt, "prompt");
            resources.ApplyResources(lblAccount, "lblAccount");
            // pictureBox
            pictureBox.Image = Resources.aruba32;
            // lblDescription
            resources.ApplyResources(lblDescription, "lblDescription");
            // CloudItOptions
            AutoScaleMode = AutoScaleMode.Inherit;
            Name = "CloudItOptions";
            ((ISupportInitialize)pictureBox).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

    }
}
