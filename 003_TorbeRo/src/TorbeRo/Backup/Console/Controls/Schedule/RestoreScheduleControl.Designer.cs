using System;

namespace TorbeRo.Backup.Console.Controls.Schedule
{
    partial class RestoreScheduleControl 
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RestoreScheduleControl));
            this.cmbDeletePlan = new System.Windows.Forms.ComboBox();
            this.chkDeletePlan = new System.Windows.Forms.CheckBox();
            this.chkSyncRepository = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // rbInstantBackup
            // 
            resources.ApplyResources(this.rbInstantBackup, "rbInstantBackup");
            // 
            // lblCDPDesc
            // 
            resources.ApplyResources(this.lblCDPDesc, "lblCDPDesc");
            // 
            // stopAfterControl
            // 
            resources.ApplyResources(this.stopAfterControl, "stopAfterControl");
            // 
            // checkForceMissedBackup
            // 
            resources.ApplyResources(this.checkForceMissedBackup, "checkForceMissedBackup");
            // 
            // cmbDeletePlan
            // 
            this.cmbDeletePlan.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cmbDeletePlan, "cmbDeletePlan");
            this.cmbDeletePlan.FormattingEnabled = true;
            this.cmbDeletePlan.Name = "cmbDeletePlan";
            // 
            // chkDeletePlan
            // 
            resources.ApplyResources(this.chkDeletePlan, "chkDeletePlan");
            this.chkDeletePlan.Name = "chkDeletePlan";
            this.chkDeletePlan.UseVisualStyleBackColor = true;
            this.chkDeletePlan.CheckedChanged += new System.EventHandler(this.chkDeletePlan_CheckedChanged);
            this.chkDeletePlan.EnabledChanged += new System.EventHandler(this.chkDeletePlan_CheckedChanged);
            // 
            // chkSyncRepository
            // 
            resources.ApplyResources(this.chkSyncRepository, "chkSyncRepository");
            this.chkSyncRepository.Name = "chkSyncRepository";
            this.chkSyncRepository.UseVisualStyleBackColor = true;
            // 
            // RestoreScheduleControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.chkSyncRepository);
            this.Controls.Add(this.cmbDeletePlan);
            this.Controls.Add(this.chkDeletePlan);
            this.Name = "RestoreScheduleControl";
            this.Controls.SetChildIndex(this.dtpDate, 0);
            this.Controls.SetChildIndex(this.dtpSpecificTime, 0);
            this.Controls.SetChildIndex(this.rbNoSchedule, 0);
            this.Controls.SetChildIndex(this.rbSpecificDate, 0);
            this.Controls.SetChildIndex(this.rbRecurring, 0);
            this.Controls.SetChildIndex(this.rbInstantBackup, 0);
            this.Controls.SetChildIndex(this.lblTime, 0);
            this.Controls.SetChildIndex(this.linkEditSchedule, 0);
            this.Controls.SetChildIndex(this.lblCDPDesc, 0);
            this.Controls.SetChildIndex(this.stopAfterControl, 0);
            this.Controls.SetChildIndex(this.checkForceMissedBackup, 0);
            this.Controls.SetChildIndex(this.chkDeletePlan, 0);
            this.Controls.SetChildIndex(this.cmbDeletePlan, 0);
            this.Controls.SetChildIndex(this.chkSyncRepository, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ComboBox cmbDeletePlan;
        private System.Windows.Forms.CheckBox chkDeletePlan;
        private System.Windows.Forms.CheckBox chkSyncRepository;




    }
}
