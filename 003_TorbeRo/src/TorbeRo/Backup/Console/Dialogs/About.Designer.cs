namespace TorbeRo.Backup.Console.Dialogs
{
    partial class About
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(About));
            this.lblProductName = new System.Windows.Forms.Label();
            this.lblVersion = new System.Windows.Forms.Label();
            this.lblCopyright = new System.Windows.Forms.Label();
            this.lblLicenseKey = new System.Windows.Forms.Label();
            this.lnkWebsite = new System.Windows.Forms.LinkLabel();
            this.lnkLicenseAgreement = new System.Windows.Forms.LinkLabel();
            this.lblLicensedTo = new System.Windows.Forms.Label();
            this.lblTrialVersion = new System.Windows.Forms.Label();
            this.linkBuyProduct = new System.Windows.Forms.LinkLabel();
            this.textLicense = new System.Windows.Forms.TextBox();
            this.lblLicensedToValue = new System.Windows.Forms.TextBox();
            this.lblLicenseExpiresOn = new System.Windows.Forms.Label();
            this.lblLicenseExpiresOnValue = new System.Windows.Forms.TextBox();
            this.textNotForResell = new System.Windows.Forms.TextBox();
            this.lblModules = new System.Windows.Forms.Label();
            this.textModulesValue = new System.Windows.Forms.TextBox();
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
            // 
            // bottomLine
            // 
            resources.ApplyResources(this.bottomLine, "bottomLine");
            // 
            // ButtonsPanel
            // 
            resources.ApplyResources(this.ButtonsPanel, "ButtonsPanel");
            // 
            // lblProductName
            // 
            resources.ApplyResources(this.lblProductName, "lblProductName");
            this.lblProductName.BackColor = System.Drawing.Color.Transparent;
            this.lblProductName.Name = "lblProductName";
            // 
            // lblVersion
            // 
            resources.ApplyResources(this.lblVersion, "lblVersion");
            this.lblVersion.BackColor = System.Drawing.Color.Transparent;
            this.lblVersion.Name = "lblVersion";
            // 
            // lblCopyright
            // 
            resources.ApplyResources(this.lblCopyright, "lblCopyright");
            this.lblCopyright.BackColor = System.Drawing.Color.Transparent;
            this.lblCopyright.Name = "lblCopyright";
            // 
            // lblLicenseKey
            // 
            resources.ApplyResources(this.lblLicenseKey, "lblLicenseKey");
            this.lblLicenseKey.BackColor = System.Drawing.Color.Transparent;
            this.lblLicenseKey.Name = "lblLicenseKey";
            // 
            // lnkWebsite
            // 
            this.lnkWebsite.ActiveLinkColor = System.Drawing.Color.Navy;
            resources.ApplyResources(this.lnkWebsite, "lnkWebsite");
            this.lnkWebsite.BackColor = System.Drawing.Color.Transparent;
            this.lnkWebsite.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.lnkWebsite.LinkColor = System.Drawing.Color.Navy;
            this.lnkWebsite.Name = "lnkWebsite";
            this.lnkWebsite.TabStop = true;
            this.lnkWebsite.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LnkWebsiteLinkClicked);
            // 
            // lnkLicenseAgreement
            // 
            this.lnkLicenseAgreement.ActiveLinkColor = System.Drawing.Color.Navy;
            this.lnkLicenseAgreement.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.lnkLicenseAgreement, "lnkLicenseAgreement");
            this.lnkLicenseAgreement.LinkBehavior = System.Windows.Forms.LinkBehavior.AlwaysUnderline;
            this.lnkLicenseAgreement.LinkColor = System.Drawing.Color.Navy;
            this.lnkLicenseAgreement.Name = "lnkLicenseAgreement";
            this.lnkLicenseAgreement.TabStop = true;
            this.lnkLicenseAgreement.UseCompatibleTextRendering = true;
            this.lnkLicenseAgreement.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LnkLicenseAgreementLinkClicked);
            // 
            // lblLicensedTo
            // 
            resources.ApplyResources(this.lblLicensedTo, "lblLicensedTo");
            this.lblLicensedTo.BackColor = System.Drawing.Color.Transparent;
            this.lblLicensedTo.Name = "lblLicensedTo";
            // 
            // lblTrialVersion
            // 
            resources.ApplyResources(this.lblTrialVersion, "lblTrialVersion");
            this.lblTrialVersion.BackColor = System.Drawing.Color.Transparent;
            this.lblTrialVersion.Name = "lblTrialVersion";
            // 
            // linkBuyProduct
            // 
            this.linkBuyProduct.ActiveLinkColor = System.Drawing.Color.Navy;
            resources.ApplyResources(this.linkBuyProduct, "linkBuyProduct");
            this.linkBuyProduct.BackColor = System.Drawing.Color.Transparent;
            this.linkBuyProduct.LinkBehavior = System.Windows.Forms.LinkBehavior.AlwaysUnderline;
            this.linkBuyProduct.LinkColor = System.Drawing.Color.Navy;
            this.linkBuyProduct.Name = "linkBuyProduct";
            this.linkBuyProduct.TabStop = true;
            this.linkBuyProduct.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkBuyProductClicked);
            // 
            // textLicense
            // 
            resources.ApplyResources(this.textLicense, "textLicense");
            this.textLicense.BackColor = System.Drawing.SystemColors.Window;
            this.textLicense.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textLicense.Name = "textLicense";
            this.textLicense.ReadOnly = true;
            // 
            // lblLicensedToValue
            // 
            resources.ApplyResources(this.lblLicensedToValue, "lblLicensedToValue");
            this.lblLicensedToValue.BackColor = System.Drawing.SystemColors.Window;
            this.lblLicensedToValue.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lblLicensedToValue.Name = "lblLicensedToValue";
            this.lblLicensedToValue.ReadOnly = true;
            // 
            // lblLicenseExpiresOn
            // 
            resources.ApplyResources(this.lblLicenseExpiresOn, "lblLicenseExpiresOn");
            this.lblLicenseExpiresOn.BackColor = System.Drawing.Color.Transparent;
            this.lblLicenseExpiresOn.Name = "lblLicenseExpiresOn";
            // 
            // lblLicenseExpiresOnValue
            // 
            resources.ApplyResources(this.lblLicenseExpiresOnValue, "lblLicenseExpiresOnValue");
            this.lblLicenseExpiresOnValue.BackColor = System.Drawing.SystemColors.Window;
            this.lblLicenseExpiresOnValue.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lblLicenseExpiresOnValue.Name = "lblLicenseExpiresOnValue";
            this.lblLicenseExpiresOnValue.ReadOnly = true;
            // 
            // textNotForResell
            // 
            resources.ApplyResources(this.textNotForResell, "textNotForResell");
            this.textNotForResell.BackColor = System.Drawing.SystemColors.Window;
            this.textNotForResell.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textNotForResell.Name = "textNotForResell";
            this.textNotForResell.ReadOnly = true;
            // 
            // lblModules
            // 
            resources.ApplyResources(this.lblModules, "lblModules");
            this.lblModules.BackColor = System.Drawing.Color.Transparent;
            this.lblModules.Name = "lblModules";
            // 
            // textModulesValue
            // 
            resources.ApplyResources(this.textModulesValue, "textModulesValue");
            this.textModulesValue.BackColor = System.Drawing.Color.White;
            this.textModulesValue.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textModulesValue.Name = "textModulesValue";
            this.textModulesValue.ReadOnly = true;
            // 
            // About
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnOK;
            this.Controls.Add(this.lblLicensedTo);
            this.Controls.Add(this.lblLicensedToValue);
            this.Controls.Add(this.textNotForResell);
            this.Controls.Add(this.lblLicenseExpiresOnValue);
            this.Controls.Add(this.textModulesValue);
            this.Controls.Add(this.textLicense);
            this.Controls.Add(this.lblTrialVersion);
            this.Controls.Add(this.lnkLicenseAgreement);
            this.Controls.Add(this.lnkWebsite);
            this.Controls.Add(this.lblModules);
            this.Controls.Add(this.lblLicenseExpiresOn);
            this.Controls.Add(this.lblLicenseKey);
            this.Controls.Add(this.lblCopyright);
            this.Controls.Add(this.lblVersion);
            this.Controls.Add(this.lblProductName);
            this.Controls.Add(this.linkBuyProduct);
            this.Name = "About";
            this.Controls.SetChildIndex(this.linkBuyProduct, 0);
            this.Controls.SetChildIndex(this.ButtonsPanel, 0);
            this.Controls.SetChildIndex(this.bannerPanel, 0);
            this.Controls.SetChildIndex(this.lblProductName, 0);
            this.Controls.SetChildIndex(this.lblVersion, 0);
            this.Controls.SetChildIndex(this.lblCopyright, 0);
            this.Controls.SetChildIndex(this.lblLicenseKey, 0);
            this.Controls.SetChildIndex(this.lblLicenseExpiresOn, 0);
            this.Controls.SetChildIndex(this.lblModules, 0);
            this.Controls.SetChildIndex(this.lnkWebsite, 0);
            this.Controls.SetChildIndex(this.lnkLicenseAgreement, 0);
            this.Controls.SetChildIndex(this.lblTrialVersion, 0);
            this.Controls.SetChildIndex(this.textLicense, 0);
            this.Controls.SetChildIndex(this.textModulesValue, 0);
            this.Controls.SetChildIndex(this.lblLicenseExpiresOnValue, 0);
            this.Controls.SetChildIndex(this.textNotForResell, 0);
            this.Controls.SetChildIndex(this.lblLicensedToValue, 0);
            this.Controls.SetChildIndex(this.lblLicensedTo, 0);
            this.ButtonsPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lblProductName;
        private System.Windows.Forms.Label lblVersion;
        private System.Windows.Forms.Label lblCopyright;
        private System.Windows.Forms.Label lblLicenseKey;
        private System.Windows.Forms.LinkLabel lnkWebsite;
        private System.Windows.Forms.LinkLabel lnkLicenseAgreement;
        private System.Windows.Forms.Label lblLicensedTo;
        private System.Windows.Forms.Label lblTrialVersion;
        private System.Windows.Forms.LinkLabel linkBuyProduct;
        private System.Windows.Forms.TextBox textLicense;
        private System.Windows.Forms.TextBox lblLicensedToValue;
        private System.Windows.Forms.Label lblLicenseExpiresOn;
        private System.Windows.Forms.TextBox lblLicenseExpiresOnValue;
        private System.Windows.Forms.TextBox textNotForResell;
        private System.Windows.Forms.Label lblModules;
        private System.Windows.Forms.TextBox textModulesValue;
    }
}
