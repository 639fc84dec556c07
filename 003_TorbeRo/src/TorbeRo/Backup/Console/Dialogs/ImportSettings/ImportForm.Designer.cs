namespace TorbeRo.Backup.Console.Dialogs.ImportSettings
{
    partial class ImportForm
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel pnlHeader;
        private System.Windows.Forms.PictureBox picHeader;
        private System.Windows.Forms.Label lblHeader;
        private System.Windows.Forms.Label lblWarning;
        private System.Windows.Forms.PictureBox picWarning;
        private System.Windows.Forms.Label lblInfo;
        private System.Windows.Forms.Panel pnlPath;
        private System.Windows.Forms.TextBox txtPath;
        private System.Windows.Forms.Label lblPath;
        private System.Windows.Forms.Button btnBrowse;
        private System.Windows.Forms.Label lblHeaderLine;
        private System.Windows.Forms.OpenFileDialog dOpen;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImportForm));
            this.pnlHeader = new System.Windows.Forms.Panel();
            this.lblHeaderLine = new System.Windows.Forms.Label();
            this.picHeader = new System.Windows.Forms.PictureBox();
            this.lblHeader = new System.Windows.Forms.Label();
            this.lblWarning = new System.Windows.Forms.Label();
            this.picWarning = new System.Windows.Forms.PictureBox();
            this.lblInfo = new System.Windows.Forms.Label();
            this.pnlPath = new System.Windows.Forms.Panel();
            this.txtPath = new System.Windows.Forms.TextBox();
            this.lblPath = new System.Windows.Forms.Label();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.dOpen = new System.Windows.Forms.OpenFileDialog();
            this.ButtonsPanel.SuspendLayout();
            this.pnlHeader.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picHeader)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picWarning)).BeginInit();
            this.pnlPath.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, Localization.ResourceKeys.BtnCancel());
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, Localization.ResourceKeys.BtnOK());
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // bottomLine
            // 
            resources.ApplyResources(this.bottomLine, Localization.ResourceKeys.BottomLine());
            // 
            // ButtonsPanel
            // 
            resources.ApplyResources(this.ButtonsPanel, Localization.ResourceKeys.ButtonsPanel());
            // 
            // pnlHeader
            // 
            this.pnlHeader.Controls.Add(this.lblHeaderLine);
            this.pnlHeader.Controls.Add(this.picHeader);
            this.pnlHeader.Controls.Add(this.lblHeader);
            resources.ApplyResources(this.pnlHeader, Localization.ResourceKeys.HeaderPanel());
            this.pnlHeader.Name = Localization.ResourceKeys.HeaderPanel();
            // 
            // lblHeaderLine
            // 
            this.lblHeaderLine.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.lblHeaderLine, Localization.ResourceKeys.HeaderLine());
            this.lblHeaderLine.Name = Localization.ResourceKeys.HeaderLine();
            // 
            // picHeader
            // 
            this.picHeader.Image = global::TorbeRo.Backup.Console.Properties.Resources.options;
            resources.ApplyResources(this.picHeader, Localization.ResourceKeys.HeaderPicture());
            this.picHeader.Name = Localization.ResourceKeys.HeaderPicture();
            this.picHeader.TabStop = false;
            // 
            // lblHeader
            // 
            resources.ApplyResources(this.lblHeader, Localization.ResourceKeys.HeaderLabel());
            this.lblHeader.Name = Localization.ResourceKeys.HeaderLabel();
            // 
            // lblWarning
            // 
            resources.ApplyResources(this.lblWarning, Localization.ResourceKeys.WarningLabel());
            this.lblWarning.Name = Localization.ResourceKeys.WarningLabel();
            // 
            // picWarning
            // 
            resources.ApplyResources(this.picWarning, Localization.ResourceKeys.WarningPicture());
            this.picWarning.Image = global::TorbeRo.Backup.Console.Properties.Resources.Warning_32x32;
            this.picWarning.Name = Localization.ResourceKeys.WarningPicture();
            this.picWarning.TabStop = false;
            // 
            // lblInfo
            // 
            resources.ApplyResources(this.lblInfo, Localization.ResourceKeys.InfoLabel());
            this.lblInfo.Name = Localization.ResourceKeys.InfoLabel();
            // 
            // pnlPath
            // 
            this.pnlPath.Controls.Add(this.txtPath);
            this.pnlPath.Controls.Add(this.lblPath);
            this.pnlPath.Controls.Add(this.btnBrowse);
            resources.ApplyResources(this.pnlPath, Localization.ResourceKeys.PathPanel());
            this.pnlPath.Name = Localization.ResourceKeys.PathPanel();
            // 
            // txtPath
            // 
            resources.ApplyResources(this.txtPath, Localization.ResourceKeys.PathTextBox());
            this.txtPath.Name = Localization.ResourceKeys.PathTextBox();
            this.txtPath.ReadOnly = true;
            // 
            // lblPath
            // 
            resources.ApplyResources(this.lblPath, Localization.ResourceKeys.PathLabel());
            this.lblPath.Name = Localization.ResourceKeys.PathLabel();
            // 
            // btnBrowse
            // 
            resources.ApplyResources(this.btnBrowse, Localization.ResourceKeys.BrowseButton());
            this.btnBrowse.Name = Localization.ResourceKeys.BrowseButton();
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // dOpen
            // 
            resources.ApplyResources(this.dOpen, Localization.ResourceKeys.OpenDialog());
            // 
            // ImportForm
            // 
            resources.ApplyResources(this, Localization.ResourceKeys.ThisForm());
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlPath);
            this.Controls.Add(this.lblWarning);
            this.Controls.Add(this.picWarning);
            this.Controls.Add(this.lblInfo);
            this.Controls.Add(this.pnlHeader);
            this.Name = Localization.ResourceKeys.ImportFormName();
            this.Controls.SetChildIndex(this.ButtonsPanel, 0);
            this.Controls.SetChildIndex(this.pnlHeader, 0);
            this.Controls.SetChildIndex(this.lblInfo, 0);
            this.Controls.SetChildIndex(this.picWarning, 0);
            this.Controls.SetChildIndex(this.lblWarning, 0);
            this.Controls.SetChildIndex(this.pnlPath, 0);
            this.ButtonsPanel.ResumeLayout(false);
            this.pnlHeader.ResumeLayout(false);
            this.pnlHeader.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picHeader)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picWarning)).EndInit();
            this.pnlPath.ResumeLayout(false);
            this.pnlPath.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
