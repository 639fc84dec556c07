namespace TorbeRo.Backup.Console.Controls
{
    partial class BrowserTree
    {
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BrowserTree));
            this.navigateTree = new System.Windows.Forms.TreeView();
            this.chkShowDrives = new System.Windows.Forms.CheckBox();
            this.lnkAddNetworkShare = new System.Windows.Forms.LinkLabel();
            this.bottomPanel = new System.Windows.Forms.Panel();
            this.lnkShowLegend = new System.Windows.Forms.LinkLabel();
            this.warningVSSIsUnavailable = new TorbeRo.Shared.Controls.WarningPrompt();
            this.bottomPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // navigateTree
            // 
            resources.ApplyResources(this.navigateTree, Localization.ResourceKeys.gm());
            this.navigateTree.Name = Localization.ResourceKeys.gm();
            this.navigateTree.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.NodeAfterExpand);
            this.navigateTree.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.NavigateTreeNodeMouseClick);
            this.navigateTree.KeyDown += new System.Windows.Forms.KeyEventHandler(this.NavigateTreeKeyDown);
            // 
            // chkShowDrives
            // 
            resources.ApplyResources(this.chkShowDrives, Localization.ResourceKeys.gN());
            this.chkShowDrives.Name = Localization.ResourceKeys.gN();
            this.chkShowDrives.UseVisualStyleBackColor = true;
            this.chkShowDrives.CheckedChanged += new System.EventHandler(this.ShowDrivesCheckedChanged);
            // 
            // lnkAddNetworkShare
            // 
            resources.ApplyResources(this.lnkAddNetworkShare, Localization.ResourceKeys.gn());
            this.lnkAddNetworkShare.Name = Localization.ResourceKeys.gn();
            this.lnkAddNetworkShare.TabStop = true;
            this.lnkAddNetworkShare.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkAddNetworkShare_LinkClicked);
            // 
            // bottomPanel
            // 
            this.bottomPanel.Controls.Add(this.lnkShowLegend);
            this.bottomPanel.Controls.Add(this.lnkAddNetworkShare);
            this.bottomPanel.Controls.Add(this.chkShowDrives);
            resources.ApplyResources(this.bottomPanel, Localization.ResourceKeys.cT());
            this.bottomPanel.Name = Localization.ResourceKeys.cT();
            // 
            // lnkShowLegend
            // 
            resources.ApplyResources(this.lnkShowLegend, Localization.ResourceKeys.gO());
            this.lnkShowLegend.Name = Localization.ResourceKeys.gO();
            this.lnkShowLegend.TabStop = true;
            this.lnkShowLegend.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkShowLegend_LinkClicked);
            // 
            // warningVSSIsUnavailable
            // 
            this.warningVSSIsUnavailable.BackColor = System.Drawing.Color.FromArgb(255, 255, 192);
            this.warningVSSIsUnavailable.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.warningVSSIsUnavailable, Localization.ResourceKeys.go());
            this.warningVSSIsUnavailable.Image = (System.Drawing.Image)resources.GetObject(Localization.ResourceKeys.gP());
            this.warningVSSIsUnavailable.Name = Localization.ResourceKeys.go();
            this.warningVSSIsUnavailable.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.warningVSSIsUnavailable_LinkClicked);
            // 
            // BrowserTree
            // 
            resources.ApplyResources(this, Localization.ResourceKeys.bY());
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.warningVSSIsUnavailable);
            this.Controls.Add(this.navigateTree);
            this.Controls.Add(this.bottomPanel);
            this.Name = Localization.ResourceKeys.gp();
            this.bottomPanel.ResumeLayout(false);
            this.bottomPanel.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.TreeView navigateTree;
        private System.Windows.Forms.CheckBox chkShowDrives;
        private System.Windows.Forms.LinkLabel lnkAddNetworkShare;
        private System.Windows.Forms.Panel bottomPanel;
        private System.Windows.Forms.LinkLabel lnkShowLegend;
        private TorbeRo.Shared.Controls.WarningPrompt warningVSSIsUnavailable;
    }
}
