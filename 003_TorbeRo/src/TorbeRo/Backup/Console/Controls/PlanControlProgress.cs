/*
 * Displays progress on the bordered panel: a progress bar with an optional percent label, a table
 * of status, time and speed labels, and a data-amount caption with an info icon. The Set and Show
 * methods only write text, visibility or position into child controls and keep no state of their
 * own. The aliases at the end forward to them unchanged.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace TorbeRo.Backup.Console.Controls
{
    public class PlanControlProgress : PanelWithBorder
    {
        private IContainer components;
        private Label lblDataAmount;
        private Label lblName;
        private Label lblSeparator;
        private Label lblPercent;
        private PictureBox pbInfo;
        private TableLayoutPanel tableLayoutPanel;
        private ProgressBar progressBar;
        private ToolTip toolTip;
        private Label lblProgressPercent;
        private Label lblVolume;
        private Label lblSource;
        private Label lblSpeed;

        public PlanControlProgress()
        {
            InitializeComponent();
        }

        public void SetProgressValue(int value)
        {
            // ProgressBar rejects values outside its Minimum..Maximum range with
            // ArgumentOutOfRangeException.
            progressBar.Value = value;
        }
        public ProgressBarStyle GetProgressBarStyle()
        {
            return progressBar.Style;
        }
        public void SetProgressBarStyle(ProgressBarStyle value)
        {
            progressBar.Style = value;
            // The percent label is shown only for Continuous; Blocks or Marquee hide it.
            lblProgressPercent.Visible = value == ProgressBarStyle.Continuous;
        }
        public void SetProgressText(string value) { lblProgressPercent.Text = value; }
        public void SetPercentText(string value) { lblPercent.Text = value; }
        public void SetStatusText(string value) { lblName.Text = value; }
        /// <summary>
        /// This writes the same label as SetPercentText, and SetTimeLeft writes lblSeparator, so
        /// the last call to either label wins.
        /// </summary>
        public void SetTime(string value) { lblPercent.Text = value; }
        public void SetTimeLeft(string value) { lblSeparator.Text = value; }

        public void SetSpeedAndRemaining(long value)
        {
            // Zero or negative clears both labels; a positive value fills lblSpeed through the
            // strSpeed format and lblSource with SizeFormatter.ByteTransferSpeed.
            if(value > 0)
            {
                var speed = SizeFormatter.FormatSize(value);
                lblSpeed.Text = string.Format(Properties.Resources.strSpeed, speed);
                lblSource.Text = SizeFormatter.ByteTransferSpeed(value);
            }
            else
            {
                lblSpeed.Text = String.Empty;
                lblSource.Text = String.Empty;
            }
        }

        public void SetAmountCaption(string value) { lblDataAmount.Text = value; }
        public void SetAmountValue(string value) { lblVolume.Text = value; }

        public void ShowDataAmount(bool value)
        {
            if (value)
            {
                pbInfo.Visible = true;
                SetAmountCaption(Properties.Resources.strDataAmount);
                // Positions come from the labels' Right edges after the caption is set. A caption
                // ending at 120 and a 40-wide lblVolume put lblVolume at 125 and the icon at 165.
                lblVolume.Left = lblDataAmount.Right + 5;
                pbInfo.Left = lblVolume.Right;
            }
            else
            {
                // Hiding clears only the value; the caption keeps its last text.
                pbInfo.Visible = false;
                SetAmountValue(string.Empty);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// BorderColor goes through the base property, whose pen the base constructor has already
        /// created.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(PlanControlProgress));
            lblDataAmount = new Label();
            lblName = new Label();
            lblSeparator = new Label();
            lblPercent = new Label();
            pbInfo = new PictureBox();
            tableLayoutPanel = new TableLayoutPanel();
            lblSource = new Label();
            lblSpeed = new Label();
            progressBar = new ProgressBar();
            toolTip = new ToolTip(components);
            lblProgressPercent = new Label();
            lblVolume = new Label();
            ((ISupportInitialize)pbInfo).BeginInit();
            tableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            resources.ApplyResources(lblDataAmount, Localization.ResourceKeys.DC());
            lblDataAmount.Name = Localization.ResourceKeys.DC();
            resources.ApplyResources(lblName, Localization.ResourceKeys.Dc());
            lblName.Name = Localization.ResourceKeys.Dc();
            resources.ApplyResources(lblSeparator, Localization.ResourceKeys.DD());
            lblSeparator.Name = Localization.ResourceKeys.DD();
            resources.ApplyResources(lblPercent, Localization.ResourceKeys.Dd());
            lblPercent.Name = Localization.ResourceKeys.Dd();
            pbInfo.Image = Properties.Resources.tooltip;
            resources.ApplyResources(pbInfo, Localization.ResourceKeys.DE());
            pbInfo.Name = Localization.ResourceKeys.DE();
            pbInfo.TabStop = false;
            toolTip.SetToolTip(pbInfo, resources.GetString(Localization.ResourceKeys.De()));
            resources.ApplyResources(tableLayoutPanel, Localization.ResourceKeys.DF());
            tableLayoutPanel.Controls.Add(lblName, 1, 0);
            tableLayoutPanel.Controls.Add(lblSeparator, 2, 0);
            tableLayoutPanel.Controls.Add(lblPercent, 0, 0);
            tableLayoutPanel.Controls.Add(lblSource, 3, 1);
            tableLayoutPanel.Controls.Add(lblSpeed, 3, 0);
            tableLayoutPanel.Name = Localization.ResourceKeys.DF();
            resources.ApplyResources(lblSource, Localization.ResourceKeys.Df());
            lblSource.Name = Localization.ResourceKeys.Df();
            resources.ApplyResources(lblSpeed, Localization.ResourceKeys.DG());
            lblSpeed.Name = Localization.ResourceKeys.DG();
            resources.ApplyResources(progressBar, Localization.ResourceKeys.Dg());
            progressBar.BackColor = Color.White;
            progressBar.ForeColor = Color.FromArgb(123, 217, 109);
            progressBar.Name = Localization.ResourceKeys.Dg();
            progressBar.Style = ProgressBarStyle.Continuous;
            toolTip.ShowAlways = true;
            resources.ApplyResources(lblProgressPercent, Localization.ResourceKeys.DH());
            lblProgressPercent.Name = Localization.ResourceKeys.DH();
            resources.ApplyResources(lblVolume, Localization.ResourceKeys.Dh());
            lblVolume.Name = Localization.ResourceKeys.Dh();
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.BackColor = Color.FromArgb(223, 222, 222);
            BorderColor = Color.FromArgb(196, 194, 194);
            this.Controls.Add(lblVolume);
            this.Controls.Add(lblProgressPercent);
            this.Controls.Add(lblDataAmount);
            this.Controls.Add(pbInfo);
            this.Controls.Add(tableLayoutPanel);
            this.Controls.Add(progressBar);
            this.Name = Localization.ResourceKeys.DI();
            resources.ApplyResources(this, Localization.ResourceKeys.bY());
            ((ISupportInitialize)pbInfo).EndInit();
            tableLayoutPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        // The names the plan control calls.
        public void SetProgress(int value) => SetProgressValue(value);
        public void SetProgressPercent(string value) => SetProgressText(value);
        public void SetSpeed(long value) => SetSpeedAndRemaining(value);
        public void SetSpentPercent(string value) => SetAmountValue(value);
        public void SetProgressMessage(string value) => SetStatusText(value);
        public void SetProgressStyle(ProgressBarStyle value) => SetProgressBarStyle(value);
        public void SetPreprocessing(bool value) => ShowDataAmount(value);
    }
}
