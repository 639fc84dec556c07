namespace TorbeRo.Backup.Console.Dialogs
{
    partial class EditStorageAccount
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditStorageAccount));
            this.s3Options = new TorbeRo.Backup.Console.Controls.Options.S3Options();
            this.tabVirtualDisk = new System.Windows.Forms.TabPage();
            this.virtualDiskOptions = new TorbeRo.Backup.Console.Controls.Options.VirtualDiskOptions();
            this.tabCostEstimates = new System.Windows.Forms.TabPage();
            this.costEstimatesOptions = new TorbeRo.Backup.Console.Controls.Options.CostEstimatesOptions();
            this.tabControl.SuspendLayout();
            this.tabGeneral.SuspendLayout();
            this.ButtonsPanel.SuspendLayout();
            this.tabVirtualDisk.SuspendLayout();
            this.tabCostEstimates.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabCostEstimates);
            this.tabControl.Controls.Add(this.tabVirtualDisk);
            resources.ApplyResources(this.tabControl, "tabControl");
            this.tabControl.Controls.SetChildIndex(this.tabVirtualDisk, 0);
            this.tabControl.Controls.SetChildIndex(this.tabCostEstimates, 0);
            this.tabControl.Controls.SetChildIndex(this.tabGeneral, 0);
            // 
            // tabGeneral
            // 
            this.tabGeneral.Controls.Add(this.s3Options);
            resources.ApplyResources(this.tabGeneral, "tabGeneral");
            // 
            // btnApply
            // 
            resources.ApplyResources(this.btnApply, "btnApply");
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            // 
            // bottomLine
            // 
            resources.ApplyResources(this.bottomLine, "bottomLine");
            // 
            // ButtonsPanel
            // 
            resources.ApplyResources(this.ButtonsPanel, "ButtonsPanel");
            // 
            // s3Options
            // 
            resources.ApplyResources(this.s3Options, "s3Options");
            this.s3Options.CustomTabControl = null;
            this.s3Options.IsInit = true;
            this.s3Options.Name = "s3Options";
            this.s3Options.TabPage = null;
            // 
            // tabVirtualDisk
            // 
            this.tabVirtualDisk.Controls.Add(this.virtualDiskOptions);
            resources.ApplyResources(this.tabVirtualDisk, "tabVirtualDisk");
            this.tabVirtualDisk.Name = "tabVirtualDisk";
            this.tabVirtualDisk.UseVisualStyleBackColor = true;
            // 
            // virtualDiskOptions
            // 
            resources.ApplyResources(this.virtualDiskOptions, "virtualDiskOptions");
            this.virtualDiskOptions.CustomTabControl = null;
            this.virtualDiskOptions.IsChanged = false;
            this.virtualDiskOptions.IsInit = false;
            this.virtualDiskOptions.MappedDriveEnabled = false;
            this.virtualDiskOptions.Name = "virtualDiskOptions";
            this.virtualDiskOptions.TabPage = null;
            // 
            // tabCostEstimates
            // 
            this.tabCostEstimates.Controls.Add(this.costEstimatesOptions);
            resources.ApplyResources(this.tabCostEstimates, "tabCostEstimates");
            this.tabCostEstimates.Name = "tabCostEstimates";
            this.tabCostEstimates.UseVisualStyleBackColor = true;
            // 
            // costEstimatesOptions
            // 
            this.costEstimatesOptions.CustomTabControl = null;
            resources.ApplyResources(this.costEstimatesOptions, "costEstimatesOptions");
            this.costEstimatesOptions.IsChanged = false;
            this.costEstimatesOptions.IsInit = false;
            this.costEstimatesOptions.Name = "costEstimatesOptions";
            this.costEstimatesOptions.TabPage = null;
            // 
            // EditStorageAccount
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "EditStorageAccount";
            this.tabControl.ResumeLayout(false);
            this.tabGeneral.ResumeLayout(false);
            this.tabGeneral.PerformLayout();
            this.ButtonsPanel.ResumeLayout(false);
            this.tabVirtualDisk.ResumeLayout(false);
            this.tabCostEstimates.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private TorbeRo.Backup.Console.Controls.Options.S3Options s3Options;
        private System.Windows.Forms.TabPage tabVirtualDisk;
        private TorbeRo.Backup.Console.Controls.Options.VirtualDiskOptions virtualDiskOptions;
        private System.Windows.Forms.TabPage tabCostEstimates;
        private TorbeRo.Backup.Console.Controls.Options.CostEstimatesOptions costEstimatesOptions;
    }
}
