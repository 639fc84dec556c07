/*
 * Displays restore progress as a wizard page whose contents are driven from outside. Callers push
 * text through Comment and SummaryText and flip IsRunning, while OnPageShown resets the bar and
 * the summary selection each time the page appears. The placement and captions of the bar and the
 * statistics labels come entirely from the class's resources.
 */
namespace TorbeRo.Backup.Console.Wizard.Restore
{
    using TorbeRo.Backup.Console.Properties;
    using TorbeRo.Backup.Console.Wizard.Base;
    using TorbeRo.Wizard;
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;

    public class Progress : WizardStep
    {
        private bool m_isRunning;
        private IContainer components;
        private TextBox txtSummary;
        private Label lblSummary;
        private ProgressBar progressBar;
        private Label lblComment;
        private Panel progressPanel;
        private Label lblCurrentFile;
        private Label lblDataAmount;
        private Label lblTotalProgress;
        private Label lblFilesCount;
        private Label lblElapsedTime;
        private Label lblTimeLeft;
        private Label lblSpeed;
        public bool IsRunning
        {
            get
            {
                return this.m_isRunning;
            }
            set
            {
                this.m_isRunning = value;
                // Setting true keeps whatever comment is shown. Setting false always replaces it
                // with the prompt to click Next, discarding any custom Comment.
                this.lblComment.Text = this.m_isRunning ? this.lblComment.Text : Resources.strClickNextToRestoring;
            }
        }
        public string Comment
        {
            get
            {
                return this.lblComment.Text;
            }
            set
            {
                this.lblComment.Text = value;
            }
        }
        public string SummaryText
        {
            set
            {
                this.txtSummary.Text = value;
            }
        }

        public Progress()
        {
            this.InitializeComponent();
            this.Title = Resources.strRestoreProgressTitle;
            this.Description = Resources.strRestoreProgressDescription;
        }

        public override void OnPageShown()
        {
            base.OnPageShown();
                
            // The designer leaves the bar at 23, so it is zeroed on every display to avoid showing
            // stale progress.
            this.progressBar.Value = 0;
            // Clears any selection in the read-only summary box.
            this.txtSummary.SelectionLength = 0;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Progress));
            this.txtSummary = new System.Windows.Forms.TextBox();
            this.lblSummary = new System.Windows.Forms.Label();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.lblComment = new System.Windows.Forms.Label();
            this.progressPanel = new System.Windows.Forms.Panel();
            this.lblSpeed = new System.Windows.Forms.Label();
            this.lblDataAmount = new System.Windows.Forms.Label();
            this.lblElapsedTime = new System.Windows.Forms.Label();
            this.lblTimeLeft = new System.Windows.Forms.Label();
            this.lblFilesCount = new System.Windows.Forms.Label();
            this.lblTotalProgress = new System.Windows.Forms.Label();
            this.lblCurrentFile = new System.Windows.Forms.Label();
            this.progressPanel.SuspendLayout();
            this.SuspendLayout();
            this.txtSummary.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.txtSummary, "txtSummary");
            this.txtSummary.Name = "txtSummary";
            this.txtSummary.ReadOnly = true;
            resources.ApplyResources(this.lblSummary, "lblSummary");
            this.lblSummary.Name = "lblSummary";
            resources.ApplyResources(this.progressBar, "progressBar");
            this.progressBar.Name = "progressBar";
            this.progressBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.progressBar.Value = 23;
            resources.ApplyResources(this.lblComment, "lblComment");
            this.lblComment.Name = "lblComment";
            this.progressPanel.Controls.Add(this.lblSpeed);
            this.progressPanel.Controls.Add(this.progressBar);
            this.progressPanel.Controls.Add(this.lblDataAmount);
            this.progressPanel.Controls.Add(this.lblElapsedTime);
            this.progressPanel.Controls.Add(this.lblTimeLeft);
            this.progressPanel.Controls.Add(this.lblFilesCount);
            this.progressPanel.Controls.Add(this.lblTotalProgress);
            this.progressPanel.Controls.Add(this.lblCurrentFile);
            resources.ApplyResources(this.progressPanel, "progressPanel");
            this.progressPanel.Name = "progressPanel";
            resources.ApplyResources(this.lblSpeed, "lblSpeed");
            this.lblSpeed.Name = "lblSpeed";
            resources.ApplyResources(this.lblDataAmount, "lblDataAmount");
            this.lblDataAmount.Name = "lblDataAmount";
            resources.ApplyResources(this.lblElapsedTime, "lblElapsedTime");
            this.lblElapsedTime.Name = "lblElapsedTime";
            resources.ApplyResources(this.lblTimeLeft, "lblTimeLeft");
            this.lblTimeLeft.Name = "lblTimeLeft";
            resources.ApplyResources(this.lblFilesCount, "lblFilesCount");
            this.lblFilesCount.Name = "lblFilesCount";
            resources.ApplyResources(this.lblTotalProgress, "lblTotalProgress");
            this.lblTotalProgress.Name = "lblTotalProgress";
            resources.ApplyResources(this.lblCurrentFile, "lblCurrentFile");
            this.lblCurrentFile.Name = "lblCurrentFile";
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.txtSummary);
            this.Controls.Add(this.progressPanel);
            this.Controls.Add(this.lblComment);
            this.Controls.Add(this.lblSummary);
            this.Name = "Progress";
            this.progressPanel.ResumeLayout(false);
            this.progressPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
