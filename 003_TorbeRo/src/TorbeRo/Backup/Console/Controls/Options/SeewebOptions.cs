/*
 * A provider-specific variant of the DunkelOptions connection page. Reading Connection while the
 * inherited m_connection field is null creates a SeewebConnection there before the base getter
 * runs, so callers get that connection type without setting one. The setter simply forwards to the
 * base. The help link launches an external browser on a resource-defined address. The designer
 * code sets the provider icon and applies localized resources to the prompt, account and
 * description controls that the base class owns.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Console.Dialogs;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Wizard;
using ExternalLauncher = TorbeRo.Backup.Console.LinkOpener;

namespace TorbeRo.Backup.Console.Controls.Options
{
    public class SeewebOptions : DunkelOptions 
    {
        /// <summary>
        /// Both attributes keep this runtime-only object out of the designer's property grid and
        /// generated code.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override BaseConnection Connection
        {
            get
            {
                // Lazy creation: a null field, whether at start or after a null is set, becomes a
                // fresh SeewebConnection on the next read.
                if (m_connection == null)
                {
                    m_connection = new SeewebConnection();
                }
                return base.Connection;
            }
            set
            {
                base.Connection = value;
            }
        }

        /// <summary>
        /// Only designer setup runs here; connection state is left to the lazy getter.
        /// </summary>
        public SeewebOptions()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Open url in external browser
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnHelpLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ExternalLauncher.Open(strings.WEBLINK_SEEWEB_FOR_MYACCOUNT);
        }

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SeewebOptions));
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // prompt
            // 
            resources.ApplyResources(this.prompt, "prompt");
            // 
            // lblAccount
            // 
            resources.ApplyResources(this.lblAccount, "lblAccount");
            // 
            // pictureBox
            // 
            this.pictureBox.Image = Resources.seeweb32;
            // 
            // lblDescription
            // 
            resources.ApplyResources(this.lblDescription, "lblDescription");
            // 
            // SeewebOptions
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Name = "SeewebOptions";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
