/*
 * A variant of the purge wizard step that inherits its controls and behavior from Purge. Its
 * InitializeComponent only reapplies this class's resources to the purging label and to itself,
 * and relabels the two purge-option captions in terms of full backups.
 */
using System;
using TorbeRo.Backup.Console.Wizard.CreateBackupPlan;
using TorbeRo.Backup.Console.Wizard.Base;
using TorbeRo.Backup.Console.Controls.Schedule;
using System.Reflection;


namespace TorbeRo.Backup.Console.Wizard.BackupDatabase
{
    [Obfuscation(ApplyToMembers = false, Feature = "renaming", Exclude = true)]
    public class PurgeOptionsStep : Purge
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The Purge base constructor runs first and creates purgeOptionsPanel, lblPurging and
        /// purgeOptions, which this InitializeComponent then adjusts, overwriting the captions set
        /// there.
        /// </summary>
        public PurgeOptionsStep()
        {
            InitializeComponent();
        }


        #region Dispose

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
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

        #endregion

        #region Windows Form Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PurgeOptionsStep));
            this.purgeOptionsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblPurging
            // 
            resources.ApplyResources(this.lblPurging, "lblPurging");
            // 
            // purgeOptions
            // 
            this.purgeOptions.FileVersionAgeLabelText = "Full backup version &age:";
            this.purgeOptions.NumberOfVersionsCheckBoxText = "&Keep number of full backups";
            // 
            // PurgeOptionsStep
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "PurgeOptionsStep";
            this.purgeOptionsPanel.ResumeLayout(false);
            this.purgeOptionsPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
