namespace TorbeRo.Backup.Console.Dialogs.ImportSettings
{
    partial class SetEncryptionPassword
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ListBox lbPlanList;
        private System.Windows.Forms.Label lblPlans;
        private System.Windows.Forms.Panel pnlHeader;
        private System.Windows.Forms.Label lblHeaderLine;
        private System.Windows.Forms.PictureBox picHeader;
        private System.Windows.Forms.Label lblHeader;
        private TorbeRo.Backup.Console.Controls.PasswordControl passwordControl;
        private TorbeRo.Shared.Controls.NoteControl noteControl;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SetEncryptionPassword));
            this.lbPlanList = new System.Windows.Forms.ListBox();
            this.lblPlans = new System.Windows.Forms.Label();
            this.pnlHeader = new System.Windows.Forms.Panel();
            this.lblHeaderLine = new System.Windows.Forms.Label();
            this.picHeader = new System.Windows.Forms.PictureBox();
            this.lblHeader = new System.Windows.Forms.Label();
            this.passwordControl = new TorbeRo.Backup.Console.Controls.PasswordControl();
            this.noteControl = new TorbeRo.Shared.Controls.NoteControl();
            this.ButtonsPanel.SuspendLayout();
            this.pnlHeader.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picHeader)).BeginInit();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, Localization.ResourceKeys.BtnCancel());
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, Localization.ResourceKeys.BtnOK());
            // 
            // bottomLine
            // 
            resources.ApplyResources(this.bottomLine, Localization.ResourceKeys.BottomLine());
            // 
            // ButtonsPanel
            // 
            resources.ApplyResources(this.ButtonsPanel, Localization.ResourceKeys.ButtonsPanel());
            // 
            // lbPlanList
            // 
            resources.ApplyResources(this.lbPlanList, Localization.ResourceKeys.PlansList());
            this.lbPlanList.FormattingEnabled = true;
            this.lbPlanList.Name = Localization.ResourceKeys.PlansList();
            // 
            // lblPlans
            // 
            resources.ApplyResources(this.lblPlans, Localization.ResourceKeys.PlansLabel());
            this.lblPlans.Name = Localization.ResourceKeys.PlansLabel();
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
            resources.ApplyResources(this.lblHeaderLine, Localization.ResourceKeys.HeaderLine());
            this.lblHeaderLine.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblHeaderLine.Name = Localization.ResourceKeys.HeaderLine();
            // 
            // picHeader
            // 
            this.picHeader.Image = global::TorbeRo.Backup.Console.Properties.Resources.key;
            resources.ApplyResources(this.picHeader, Localization.ResourceKeys.HeaderPicture());
            this.picHeader.Name = Localization.ResourceKeys.HeaderPicture();
            this.picHeader.TabStop = false;
            // 
            // lblHeader
            // 
            resources.ApplyResources(this.lblHeader, Localization.ResourceKeys.HeaderLabel());
            this.lblHeader.Name = Localization.ResourceKeys.HeaderLabel();
            // 
            // passwordControl
            // 
            resources.ApplyResources(this.passwordControl, Localization.ResourceKeys.PasswordControl());
            this.passwordControl.Name = Localization.ResourceKeys.PasswordControl();
            this.passwordControl.SetPasswordChanged(new System.EventHandler(this.passwordControl_PasswordChanged));
            // 
            // noteControl
            // 
            this.noteControl.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.noteControl, Localization.ResourceKeys.NoteControl());
            this.noteControl.Name = Localization.ResourceKeys.NoteControl();
            this.noteControl.TabStop = false;
            // 
            // SetEncryptionPassword
            // 
            resources.ApplyResources(this, Localization.ResourceKeys.ThisForm());
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.noteControl);
            this.Controls.Add(this.passwordControl);
            this.Controls.Add(this.pnlHeader);
            this.Controls.Add(this.lbPlanList);
            this.Controls.Add(this.lblPlans);
            this.Name = Localization.ResourceKeys.SetEncryptionPasswordName();
            this.Controls.SetChildIndex(this.lblPlans, 0);
            this.Controls.SetChildIndex(this.lbPlanList, 0);
            this.Controls.SetChildIndex(this.ButtonsPanel, 0);
            this.Controls.SetChildIndex(this.pnlHeader, 0);
            this.Controls.SetChildIndex(this.passwordControl, 0);
            this.Controls.SetChildIndex(this.noteControl, 0);
            this.ButtonsPanel.ResumeLayout(false);
            this.pnlHeader.ResumeLayout(false);
            this.pnlHeader.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picHeader)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
