namespace TorbeRo.Backup.Console.Wizard.Restore
{
    partial class DataTypeStep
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataTypeStep));
            this.flowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.rdbFiles = new System.Windows.Forms.RadioButton();
            this.lblFilesDescription = new System.Windows.Forms.Label();
            this.rdbBareMetal = new System.Windows.Forms.RadioButton();
            this.lblBareMetalDescription = new System.Windows.Forms.Label();
            this.rdbSystemState = new System.Windows.Forms.RadioButton();
            this.lblSystemStateDescription = new System.Windows.Forms.Label();
            this.rdbMSSQLDatabase = new System.Windows.Forms.RadioButton();
            this.lblMSSQLDatabaseDescription = new System.Windows.Forms.Label();
            this.rdbMSSQLBackupFiles = new System.Windows.Forms.RadioButton();
            this.lblMSSQLBackupFilesDescription = new System.Windows.Forms.Label();
            this.rdbVMwareMachine = new System.Windows.Forms.RadioButton();
            this.lblVMwareMachineDescription = new System.Windows.Forms.Label();
            this.flowLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // flowLayoutPanel
            // 
            this.flowLayoutPanel.Controls.Add(this.rdbFiles);
            this.flowLayoutPanel.Controls.Add(this.lblFilesDescription);
            this.flowLayoutPanel.Controls.Add(this.rdbBareMetal);
            this.flowLayoutPanel.Controls.Add(this.lblBareMetalDescription);
            this.flowLayoutPanel.Controls.Add(this.rdbSystemState);
            this.flowLayoutPanel.Controls.Add(this.lblSystemStateDescription);
            this.flowLayoutPanel.Controls.Add(this.rdbMSSQLDatabase);
            this.flowLayoutPanel.Controls.Add(this.lblMSSQLDatabaseDescription);
            this.flowLayoutPanel.Controls.Add(this.rdbMSSQLBackupFiles);
            this.flowLayoutPanel.Controls.Add(this.lblMSSQLBackupFilesDescription);
            this.flowLayoutPanel.Controls.Add(this.rdbVMwareMachine);
            this.flowLayoutPanel.Controls.Add(this.lblVMwareMachineDescription);
            resources.ApplyResources(this.flowLayoutPanel, "flowLayoutPanel");
            this.flowLayoutPanel.Name = "flowLayoutPanel";
            // 
            // rdbFiles
            // 
            resources.ApplyResources(this.rdbFiles, "rdbFiles");
            this.rdbFiles.Checked = true;
            this.flowLayoutPanel.SetFlowBreak(this.rdbFiles, true);
            this.rdbFiles.Name = "rdbFiles";
            this.rdbFiles.TabStop = true;
            this.rdbFiles.UseVisualStyleBackColor = true;
            // 
            // lblFilesDescription
            // 
            resources.ApplyResources(this.lblFilesDescription, "lblFilesDescription");
            this.flowLayoutPanel.SetFlowBreak(this.lblFilesDescription, true);
            this.lblFilesDescription.Name = "lblFilesDescription";
            // 
            // rdbBareMetal
            // 
            resources.ApplyResources(this.rdbBareMetal, "rdbBareMetal");
            this.flowLayoutPanel.SetFlowBreak(this.rdbBareMetal, true);
            this.rdbBareMetal.Name = "rdbBareMetal";
            this.rdbBareMetal.UseVisualStyleBackColor = true;
            // 
            // lblBareMetalDescription
            // 
            resources.ApplyResources(this.lblBareMetalDescription, "lblBareMetalDescription");
            this.flowLayoutPanel.SetFlowBreak(this.lblBareMetalDescription, true);
            this.lblBareMetalDescription.Name = "lblBareMetalDescription";
            // 
            // rdbSystemState
            // 
            resources.ApplyResources(this.rdbSystemState, "rdbSystemState");
            this.flowLayoutPanel.SetFlowBreak(this.rdbSystemState, true);
            this.rdbSystemState.Name = "rdbSystemState";
            this.rdbSystemState.UseVisualStyleBackColor = true;
            // 
            // lblSystemStateDescription
            // 
            resources.ApplyResources(this.lblSystemStateDescription, "lblSystemStateDescription");
            this.flowLayoutPanel.SetFlowBreak(this.lblSystemStateDescription, true);
            this.lblSystemStateDescription.Name = "lblSystemStateDescription";
            // 
            // rdbMSSQLDatabase
            // 
            resources.ApplyResources(this.rdbMSSQLDatabase, "rdbMSSQLDatabase");
            this.flowLayoutPanel.SetFlowBreak(this.rdbMSSQLDatabase, true);
            this.rdbMSSQLDatabase.Name = "rdbMSSQLDatabase";
            this.rdbMSSQLDatabase.UseVisualStyleBackColor = true;
            // 
            // lblMSSQLDatabaseDescription
            // 
            resources.ApplyResources(this.lblMSSQLDatabaseDescription, "lblMSSQLDatabaseDescription");
            this.flowLayoutPanel.SetFlowBreak(this.lblMSSQLDatabaseDescription, true);
            this.lblMSSQLDatabaseDescription.Name = "lblMSSQLDatabaseDescription";
            // 
            // rdbMSSQLBackupFiles
            // 
            resources.ApplyResources(this.rdbMSSQLBackupFiles, "rdbMSSQLBackupFiles");
            this.flowLayoutPanel.SetFlowBreak(this.rdbMSSQLBackupFiles, true);
            this.rdbMSSQLBackupFiles.Name = "rdbMSSQLBackupFiles";
            this.rdbMSSQLBackupFiles.UseVisualStyleBackColor = true;
            // 
            // lblMSSQLBackupFilesDescription
            // 
            resources.ApplyResources(this.lblMSSQLBackupFilesDescription, "lblMSSQLBackupFilesDescription");
            this.flowLayoutPanel.SetFlowBreak(this.lblMSSQLBackupFilesDescription, true);
            this.lblMSSQLBackupFilesDescription.Name = "lblMSSQLBackupFilesDescription";
            // 
            // rdbVMwareMachine
            // 
            resources.ApplyResources(this.rdbVMwareMachine, "rdbVMwareMachine");
            this.flowLayoutPanel.SetFlowBreak(this.rdbVMwareMachine, true);
            this.rdbVMwareMachine.Name = "rdbVMwareMachine";
            this.rdbVMwareMachine.UseVisualStyleBackColor = true;
            // 
            // lblVMwareMachineDescription
            // 
            resources.ApplyResources(this.lblVMwareMachineDescription, "lblVMwareMachineDescription");
            this.flowLayoutPanel.SetFlowBreak(this.lblVMwareMachineDescription, true);
            this.lblVMwareMachineDescription.Name = "lblVMwareMachineDescription";
            // 
            // DataTypeStep
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.flowLayoutPanel);
            this.Name = "DataTypeStep";
            this.flowLayoutPanel.ResumeLayout(false);
            this.flowLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion

        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel;
        private System.Windows.Forms.RadioButton rdbFiles;
        private System.Windows.Forms.RadioButton rdbBareMetal;
        private System.Windows.Forms.RadioButton rdbSystemState;
        private System.Windows.Forms.Label lblFilesDescription;
        private System.Windows.Forms.Label lblBareMetalDescription;
        private System.Windows.Forms.Label lblSystemStateDescription;
        private System.Windows.Forms.RadioButton rdbMSSQLDatabase;
        private System.Windows.Forms.Label lblMSSQLDatabaseDescription;
        private System.Windows.Forms.RadioButton rdbMSSQLBackupFiles;
        private System.Windows.Forms.Label lblMSSQLBackupFilesDescription;
        private System.Windows.Forms.RadioButton rdbVMwareMachine;
        private System.Windows.Forms.Label lblVMwareMachineDescription;
    }
}
