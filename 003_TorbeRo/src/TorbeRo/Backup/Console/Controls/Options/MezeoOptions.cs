/*
 * Configures a Mezeo account page on top of DunkelOptions. Only three things change: the
 * connection type it creates, the help page it opens, and the logo and localized texts applied
 * when it is built.
 */
using System.ComponentModel;
using System.Windows.Forms;

using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Product;
using Resources = TorbeRo.Backup.Console.Properties.Resources;
using ExternalLauncher = TorbeRo.Backup.Console.LinkOpener;

namespace TorbeRo.Backup.Console.Controls.Options
{
    public class MezeoOptions : DunkelOptions
    {
        private IContainer components;

        #region Properties
        /// <summary>
        /// Gets or sets connection.
        /// </summary>
        /// <value>
        /// Connection.
        /// </value>
        [Browsable(false),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override BaseConnection Connection
        {
            // A MezeoConnection is put into the field before the base getter is called, so a first
            // read never starts from null.
            get
            {
                if (m_connection == null)
                {
                    m_connection = new MezeoConnection();
                }
                return base.Connection;
            }
            set { base.Connection = value; }
        }
        #endregion

        #region Constructors

        public MezeoOptions()
        {
            InitializeComponent();
        }
        #endregion

        #region Overriden Methods
        /// <summary>
        /// Opens the product's Mezeo help address.
        /// </summary>
        protected override void OnHelpLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ExternalLauncher.OpenUrl(Constants.Product.MezeoOptions_URL);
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

        #region Component Designer generated code

        /// <summary>
        /// Applies this page's texts and icon, and sets AutoScaleMode to Inherit, which takes
        /// scaling from the parent control.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MezeoOptions));
            ((ISupportInitialize)pictureBox).BeginInit();
            this.SuspendLayout();
            resources.ApplyResources(prompt, "prompt");
            resources.ApplyResources(lblAccount, "lblAccount");
            pictureBox.Image = Resources.meseo_32;
            resources.ApplyResources(lblDescription, "lblDescription");
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.Name = "MezeoOptions";
            ((ISupportInitialize)pictureBox).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }

}
