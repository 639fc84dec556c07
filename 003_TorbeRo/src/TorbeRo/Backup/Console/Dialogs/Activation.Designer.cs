namespace TorbeRo.Backup.Console.Dialogs
{
    partial class Activation
    {
        private System.ComponentModel.IContainer components;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Activation));
            this.txtUserEmail = new System.Windows.Forms.TextBox();
            this.lblUserEmail = new System.Windows.Forms.Label();
            this.lblEnterLicenseKey = new System.Windows.Forms.Label();
            this.txtLicenseKey = new System.Windows.Forms.TextBox();
            this.blockControl = new TorbeRo.Shared.Controls.BlockControl();
            this.lblDescription = new System.Windows.Forms.Label();
            this.lnkProxySetting = new System.Windows.Forms.LinkLabel();
            this.ButtonsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // bannerPanel
            // 
            resources.ApplyResources(this.bannerPanel, "bannerPanel");
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Click += new System.EventHandler(this.BtnOkClick);
            // 
            // bottomLine
            // 
            resources.ApplyResources(this.bottomLine, "bottomLine");
            // 
            // ButtonsPanel
            // 
            resources.ApplyResources(this.ButtonsPanel, "ButtonsPanel");
            // 
            // txtUserEmail
            // 
            resources.ApplyResources(this.txtUserEmail, "txtUserEmail");
            this.txtUserEmail.Name = "txtUserEmail";
            this.txtUserEmail.TextChanged += new System.EventHandler(this.TxtUserEmailTextChanged);
            // 
            // lblUserEmail
            // 
            resources.ApplyResources(this.lblUserEmail, "lblUserEmail");
            this.lblUserEmail.Name = "lblUserEmail";
            // 
            // lblEnterLicenseKey
            // 
            resources.ApplyResources(this.lblEnterLicenseKey, "lblEnterLicenseKey");
            this.lblEnterLicenseKey.Name = "lblEnterLicenseKey";
            // 
            // txtLicenseKey
            // 
            resources.ApplyResources(this.txtLicenseKey, "txtLicenseKey");
            this.txtLicenseKey.Name = "txtLicenseKey";
            this.txtLicenseKey.TextChanged += new System.EventHandler(this.TxtLicenseKeyTextChanged);
            // 
            // blockControl
            // 
            this.blockControl.BackColor = System.Drawing.SystemColors.Control;
            this.blockControl.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            resources.ApplyResources(this.blockControl, "blockControl");
            this.blockControl.Name = "blockControl";
            this.blockControl.TabStop = false;
            this.blockControl.TextAlignment = System.Drawing.ContentAlignment.TopLeft;
            // 
            // lblDescription
            // 
            resources.ApplyResources(this.lblDescription, "lblDescription");
            this.lblDescription.BackColor = System.Drawing.SystemColors.Control;
            this.lblDescription.Name = "lblDescription";
            // 
            // lnkProxySetting
            // 
            resources.ApplyResources(this.lnkProxySetting, "lnkProxySetting");
            this.lnkProxySetting.Name = "lnkProxySetting";
            this.lnkProxySetting.TabStop = true;
            this.lnkProxySetting.UseCompatibleTextRendering = true;
            this.lnkProxySetting.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LnkProxySettingLinkClicked);
            // 
            // Activation
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lnkProxySetting);
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.lblEnterLicenseKey);
            this.Controls.Add(this.txtLicenseKey);
            this.Controls.Add(this.txtUserEmail);
            this.Controls.Add(this.lblUserEmail);
            this.Controls.Add(this.blockControl);
            this.KeyPreview = true;
            this.Name = "Activation";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ActivationFormClosing);
            this.Controls.SetChildIndex(this.ButtonsPanel, 0);
            this.Controls.SetChildIndex(this.bannerPanel, 0);
            this.Controls.SetChildIndex(this.blockControl, 0);
            this.Controls.SetChildIndex(this.lblUserEmail, 0);
            this.Controls.SetChildIndex(this.txtUserEmail, 0);
            this.Controls.SetChildIndex(this.txtLicenseKey, 0);
            this.Controls.SetChildIndex(this.lblEnterLicenseKey, 0);
            this.Controls.SetChildIndex(this.lblDescription, 0);
            this.Controls.SetChildIndex(this.lnkProxySetting, 0);
            this.ButtonsPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.TextBox txtUserEmail;
        private System.Windows.Forms.Label lblUserEmail;
        private System.Windows.Forms.Label lblEnterLicenseKey;
        private System.Windows.Forms.TextBox txtLicenseKey;
        private TorbeRo.Shared.Controls.BlockControl blockControl;
        private System.Windows.Forms.Label lblDescription;
        protected System.Windows.Forms.LinkLabel lnkProxySetting;
    }
}
