using System.Windows.Forms;
using TorbeRo.Backup.Console.Controls.Buttons;

namespace TorbeRo.Backup.Console.Controls
{
    partial class BasePlanControl
    {
        private System.ComponentModel.IContainer components;

        protected Panel Header;
        protected PanelWithBorder BadgePanel;
        protected PictureBox ScheduleIcon;
        protected PictureBox EmptyPicture;
        protected Panel Body;
        protected SplitContainer SplitArea;
        protected ProgressBar Progress;
        protected LinkLabel ActionLink;
        protected Label BadgeLabel;
        protected BigRoundButton ToggleButton;
        protected Label InfoLabel;
        protected BigRoundButton RunButton;
        private ContextMenuStrip cmsLinkLabels;
        private ToolStripMenuItem cmsiPlanIdCopy;
        private ToolStripMenuItem cmsiPlanNameCopy;
        private ToolStripMenuItem cmsiPlanClone;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BasePlanControl));
            this.Header = new Panel();
            this.Progress = new ProgressBar();
            this.ActionLink = new LinkLabel();
            this.BadgePanel = new PanelWithBorder();
            this.BadgeLabel = new Label();
            this.ScheduleIcon = new PictureBox();
            this.ToggleButton = new BigRoundButton();
            this.EmptyPicture = new PictureBox();
            this.InfoLabel = new Label();
            this.SplitArea = new SplitContainer();
            this.Body = new Panel();
            this.RunButton = new BigRoundButton();
            this.cmsLinkLabels = new ContextMenuStrip(this.components);
            this.cmsiPlanIdCopy = new ToolStripMenuItem();
            this.cmsiPlanNameCopy = new ToolStripMenuItem();
            this.cmsiPlanClone = new ToolStripMenuItem();
            this.Header.SuspendLayout();
            this.BadgePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ScheduleIcon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.EmptyPicture)).BeginInit();
            this.SplitArea.SuspendLayout();
            this.Body.SuspendLayout();
            this.cmsLinkLabels.SuspendLayout();
            this.SuspendLayout();
            // 
            // Header
            // 
            resources.ApplyResources(this.Header, Localization.ResourceKeys.di());
            this.Header.BackgroundImage = TorbeRo.Backup.Console.Properties.Resources.Plan_header_background;
            this.Header.Controls.Add(this.Progress);
            this.Header.Controls.Add(this.ActionLink);
            this.Header.Controls.Add(this.BadgePanel);
            this.Header.Controls.Add(this.ToggleButton);
            this.Header.Controls.Add(this.EmptyPicture);
            this.Header.Controls.Add(this.InfoLabel);
            this.Header.Name = Localization.ResourceKeys.di();
            this.Header.Click += new System.EventHandler(this.lExpand_Click);
            // 
            // Progress
            // 
            resources.ApplyResources(this.Progress, Localization.ResourceKeys.dJ());
            this.Progress.BackColor = System.Drawing.Color.White;
            this.Progress.ForeColor = System.Drawing.Color.FromArgb(123, 217, 109);
            this.Progress.Name = Localization.ResourceKeys.dJ();
            this.Progress.Style = ProgressBarStyle.Continuous;
            // 
            // ActionLink
            // 
            resources.ApplyResources(this.ActionLink, Localization.ResourceKeys.dj());
            this.ActionLink.BackColor = System.Drawing.Color.Transparent;
            this.ActionLink.Name = Localization.ResourceKeys.dj();
            this.ActionLink.TabStop = true;
            this.ActionLink.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lblExpanded_LinkClicked);
            // 
            // BadgePanel
            // 
            resources.ApplyResources(this.BadgePanel, Localization.ResourceKeys.dK());
            this.BadgePanel.BackColor = System.Drawing.Color.Transparent;
            this.BadgePanel.BorderColor = System.Drawing.Color.FromArgb(208, 209, 209);
            this.BadgePanel.Controls.Add(this.BadgeLabel);
            this.BadgePanel.Controls.Add(this.ScheduleIcon);
            this.BadgePanel.FillColor = System.Drawing.Color.FromArgb(144, 145, 144);
            this.BadgePanel.Name = Localization.ResourceKeys.dK();
            this.BadgePanel.Radius = 3;
            // 
            // BadgeLabel
            // 
            resources.ApplyResources(this.BadgeLabel, Localization.ResourceKeys.dk());
            this.BadgeLabel.AutoEllipsis = true;
            this.BadgeLabel.BackColor = System.Drawing.Color.Transparent;
            this.BadgeLabel.ForeColor = System.Drawing.Color.White;
            this.BadgeLabel.Name = Localization.ResourceKeys.dk();
            // 
            // ScheduleIcon
            // 
            this.ScheduleIcon.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.ScheduleIcon, Localization.ResourceKeys.dL());
            this.ScheduleIcon.Image = TorbeRo.Backup.Console.Properties.Resources.schedule;
            this.ScheduleIcon.Name = Localization.ResourceKeys.dL();
            this.ScheduleIcon.TabStop = false;
            // 
            // ToggleButton
            // 
            resources.ApplyResources(this.ToggleButton, Localization.ResourceKeys.dl());
            this.ToggleButton.BackColor = System.Drawing.Color.Transparent;
            this.ToggleButton.BackToolTip = null;
            this.ToggleButton.BottomColor = System.Drawing.Color.Transparent;
            this.ToggleButton.Name = Localization.ResourceKeys.dl();
            this.ToggleButton.TabStop = false;
            this.ToggleButton.TextLocation = new System.Drawing.Point(0, 0);
            this.ToggleButton.TopColor = System.Drawing.Color.Transparent;
            this.ToggleButton.ItemSelected += new ItemSelectedHandler(this.setButton_ItemSelected);
            // 
            // EmptyPicture
            // 
            this.EmptyPicture.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.EmptyPicture, Localization.ResourceKeys.Cf());
            this.EmptyPicture.Image = TorbeRo.Backup.Console.Properties.Resources.empty;
            this.EmptyPicture.Name = Localization.ResourceKeys.Cf();
            this.EmptyPicture.TabStop = false;
            // 
            // InfoLabel
            // 
            resources.ApplyResources(this.InfoLabel, Localization.ResourceKeys.dM());
            this.InfoLabel.AutoEllipsis = true;
            this.InfoLabel.BackColor = System.Drawing.Color.Transparent;
            this.InfoLabel.ForeColor = System.Drawing.Color.White;
            this.InfoLabel.Name = Localization.ResourceKeys.dM();
            this.InfoLabel.Click += new System.EventHandler(this.lExpand_Click);
            // 
            // SplitArea
            // 
            resources.ApplyResources(this.SplitArea, Localization.ResourceKeys.cR());
            this.SplitArea.FixedPanel = FixedPanel.Panel2;
            this.SplitArea.Name = Localization.ResourceKeys.cR();
            this.SplitArea.TabStop = false;
            // 
            // Body
            // 
            resources.ApplyResources(this.Body, Localization.ResourceKeys.dm());
            this.Body.BackColor = System.Drawing.Color.FromArgb(243, 242, 242);
            this.Body.Controls.Add(this.RunButton);
            this.Body.Controls.Add(this.SplitArea);
            this.Body.Name = Localization.ResourceKeys.dm();
            // 
            // RunButton
            // 
            resources.ApplyResources(this.RunButton, Localization.ResourceKeys.dN());
            this.RunButton.BackToolTip = null;
            this.RunButton.BottomColor = System.Drawing.Color.Transparent;
            this.RunButton.Name = Localization.ResourceKeys.dN();
            this.RunButton.TabStop = false;
            this.RunButton.TextLocation = new System.Drawing.Point(45, 14);
            this.RunButton.TopColor = System.Drawing.Color.Transparent;
            this.RunButton.ItemSelected += new ItemSelectedHandler(this.btnRun_ItemSelected);
            // 
            // cmsLinkLabels
            // 
            this.cmsLinkLabels.Items.AddRange(new ToolStripItem[] {
            this.cmsiPlanIdCopy,
            this.cmsiPlanNameCopy,
            this.cmsiPlanClone});
            this.cmsLinkLabels.Name = Localization.ResourceKeys.dn();
            resources.ApplyResources(this.cmsLinkLabels, Localization.ResourceKeys.dn());
            // 
            // cmsiPlanIdCopy
            // 
            this.cmsiPlanIdCopy.Name = Localization.ResourceKeys.dO();
            resources.ApplyResources(this.cmsiPlanIdCopy, Localization.ResourceKeys.dO());
            this.cmsiPlanIdCopy.Click += new System.EventHandler(this.cmsiPlanIdCopy_Click);
            // 
            // cmsiPlanNameCopy
            // 
            this.cmsiPlanNameCopy.Name = Localization.ResourceKeys.@do();
            resources.ApplyResources(this.cmsiPlanNameCopy, Localization.ResourceKeys.@do());
            this.cmsiPlanNameCopy.Click += new System.EventHandler(this.cmsiPlanNameCopy_Click);
            // 
            // cmsiPlanClone
            // 
            this.cmsiPlanClone.Name = Localization.ResourceKeys.dP();
            resources.ApplyResources(this.cmsiPlanClone, Localization.ResourceKeys.dP());
            this.cmsiPlanClone.Click += new System.EventHandler(this.cmsiPlanClone_Click);
            // 
            // BasePlanControl
            // 
            resources.ApplyResources(this, Localization.ResourceKeys.bY());
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.Body);
            this.Controls.Add(this.Header);
            this.MinimumSize = new System.Drawing.Size(660, 217);
            this.Name = Localization.ResourceKeys.dp();
            this.Header.ResumeLayout(false);
            this.Header.PerformLayout();
            this.BadgePanel.ResumeLayout(false);
            this.BadgePanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ScheduleIcon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.EmptyPicture)).EndInit();
            this.SplitArea.ResumeLayout(false);
            this.Body.ResumeLayout(false);
            this.Body.PerformLayout();
            this.cmsLinkLabels.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
