/*
 * A BackupMode wizard page that keeps the base page's logic and controls. It applies its own
 * localized resources to the inherited labels and the differential checkbox. It collapses
 * splitContainer's second panel and splitContainerAdvanced's first panel, so those parts of the
 * base layout stay hidden.
 */
using System;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Properties;

namespace TorbeRo.Backup.Console.Wizard.CreateBackupPlan
{
    /// <summary>
    /// Backup Mode form
    /// </summary>
    public class BackupModeAzure : BackupMode
    {
        #region private Field

        private System.ComponentModel.IContainer components = null;

		#endregion

		#region	Ctor/Destructor

		public BackupModeAzure() : base()
		{
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
			// Only the container owned here is disposed; the base class cleans up the inherited
			// controls.
			if (disposing && components != null)
            {
				components.Dispose();
			}

            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
		private void InitializeComponent()
        {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BackupModeAzure));
			this.splitContainer.Panel1.SuspendLayout();
			this.splitContainer.Panel2.SuspendLayout();
			this.splitContainer.SuspendLayout();
			this.splitContainerAdvanced.Panel1.SuspendLayout();
			this.splitContainerAdvanced.Panel2.SuspendLayout();
			this.splitContainerAdvanced.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblSimpleMode1
			// 
			resources.ApplyResources(this.lblSimpleMode1, "lblSimpleMode1");
			// 
			// lblAdvancedMode5
			// 
			resources.ApplyResources(this.lblAdvancedMode5, "lblAdvancedMode5");
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			// 
			// lblUseDifferential
			// 
			resources.ApplyResources(this.lblUseDifferential, "lblUseDifferential");
			// 
			// chkUseDifferential
			// 
			resources.ApplyResources(this.chkUseDifferential, "chkUseDifferential");
			// 
			// BackupModeAzure
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Name = "BackupModeAzure";
			this.splitContainerAdvanced.Panel1Collapsed = true;
			this.splitContainer.Panel2Collapsed = true;
			this.splitContainer.Panel1.ResumeLayout(false);
			this.splitContainer.Panel1.PerformLayout();
			this.splitContainer.Panel2.ResumeLayout(false);
			this.splitContainer.Panel2.PerformLayout();
			this.splitContainer.ResumeLayout(false);
			this.splitContainerAdvanced.Panel1.ResumeLayout(false);
			this.splitContainerAdvanced.Panel1.PerformLayout();
			this.splitContainerAdvanced.Panel2.ResumeLayout(false);
			this.splitContainerAdvanced.Panel2.PerformLayout();
			this.splitContainerAdvanced.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

        }
        #endregion
    }
}
