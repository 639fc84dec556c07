namespace TorbeRo.Backup.Console.Wizard.CreateBackupPlan
{
    partial class Schedule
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
            System.ComponentModel.ComponentResourceManager c = new System.ComponentModel.ComponentResourceManager(typeof (Schedule));
            this.txtSchedule = new System.Windows.Forms.TextBox();
            this.lblRunBackupPlan = new System.Windows.Forms.Label();
            this.scheduleControl = new TorbeRo.Backup.Console.Controls.Schedule.ScheduleControl();
            this.warningProxy = new TorbeRo.Shared.Controls.WarningPrompt();
            this.warningMappedDrive = new TorbeRo.Shared.Controls.WarningPrompt();
            this.warningNonAdminAccount = new TorbeRo.Shared.Controls.WarningPrompt();
            this.noteWHSRemoteShare = new TorbeRo.Backup.Console.Controls.NotelinkedControl();
            this.noteDesktopRemoteShare = new TorbeRo.Backup.Console.Controls.NotelinkedControl();
            this.bottomPanel = new System.Windows.Forms.Panel();
            this.schedulePanel = new System.Windows.Forms.Panel();
            this.bottomPanel.SuspendLayout();
            this.schedulePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtSchedule
            // 
            c.ApplyResources(this.txtSchedule, "txtSchedule");
            this.txtSchedule.Name = "txtSchedule";
            this.txtSchedule.ReadOnly = true;
            // 
            // lblRunBackupPlan
            // 
            c.ApplyResources(this.lblRunBackupPlan, "lblRunBackupPlan");
            this.lblRunBackupPlan.Name = "lblRunBackupPlan";
            // 
            // scheduleControl
            // 
            c.ApplyResources(this.scheduleControl, "scheduleControl");
            this.scheduleControl.InstantBackupVisible = true;
            this.scheduleControl.Name = "scheduleControl";
            this.scheduleControl.Changed += new System.EventHandler<TorbeRo.Backup.Console.Controls.Schedule.ScheduleChangedEventArgs>(this.scheduleControl_Changed);
            // 
            // warningProxy
            // 
            c.ApplyResources(this.warningProxy, "warningProxy");
            this.warningProxy.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.warningProxy.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.warningProxy.Image = ((System.Drawing.Image)(c.GetObject("warningProxy.Image")));
            this.warningProxy.Name = "warningProxy";
            this.warningProxy.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.warningProxy_LinkClicked);
            // 
            // warningMappedDrive
            // 
            c.ApplyResources(this.warningMappedDrive, "warningMappedDrive");
            this.warningMappedDrive.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.warningMappedDrive.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.warningMappedDrive.Image = ((System.Drawing.Image)(c.GetObject("warningMappedDrive.Image")));
            this.warningMappedDrive.Name = "warningMappedDrive";
            this.warningMappedDrive.TabStop = false;
            this.warningMappedDrive.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.warningMappedDrive_LinkClicked);
            // 
            // warningNonAdminAccount
            // 
            c.ApplyResources(this.warningNonAdminAccount, "warningNonAdminAccount");
            this.warningNonAdminAccount.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.warningNonAdminAccount.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.warningNonAdminAccount.Image = ((System.Drawing.Image)(c.GetObject("warningNonAdminAccount.Image")));
            this.warningNonAdminAccount.Name = "warningNonAdminAccount";
            this.warningNonAdminAccount.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.warningNonAdminAccount_LinkClicked);
            // 
            // noteWHSRemoteShare
            // 
            c.ApplyResources(this.noteWHSRemoteShare, "noteWHSRemoteShare");
            this.noteWHSRemoteShare.BackColor = System.Drawing.Color.Transparent;
            this.noteWHSRemoteShare.Name = "noteWHSRemoteShare";
            // 
            // noteDesktopRemoteShare
            // 
            c.ApplyResources(this.noteDesktopRemoteShare, "noteDesktopRemoteShare");
            this.noteDesktopRemoteShare.BackColor = System.Drawing.Color.Transparent;
            this.noteDesktopRemoteShare.Name = "noteDesktopRemoteShare";
            this.noteDesktopRemoteShare.AddLinkClicked(new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.noteDesktopRemoteShare_LinkClicked));
            // 
            // bottomPanel
            // 
            this.bottomPanel.Controls.Add(this.warningNonAdminAccount);
            this.bottomPanel.Controls.Add(this.txtSchedule);
            this.bottomPanel.Controls.Add(this.warningProxy);
            this.bottomPanel.Controls.Add(this.warningMappedDrive);
            this.bottomPanel.Controls.Add(this.noteWHSRemoteShare);
            this.bottomPanel.Controls.Add(this.noteDesktopRemoteShare);
            c.ApplyResources(this.bottomPanel, "bottomPanel");
            this.bottomPanel.Name = "bottomPanel";
            // 
            // schedulePanel
            // 
            this.schedulePanel.Controls.Add(this.scheduleControl);
            c.ApplyResources(this.schedulePanel, "schedulePanel");
            this.schedulePanel.Name = "schedulePanel";
            // 
            // Schedule
            // 
            c.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.schedulePanel);
            this.Controls.Add(this.bottomPanel);
            this.Controls.Add(this.lblRunBackupPlan);
            this.Name = "Schedule";
            this.bottomPanel.ResumeLayout(false);
            this.bottomPanel.PerformLayout();
            this.schedulePanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        protected System.Windows.Forms.TextBox txtSchedule;
        protected System.Windows.Forms.Label lblRunBackupPlan;
        protected TorbeRo.Backup.Console.Controls.Schedule.ScheduleControl scheduleControl;
        protected TorbeRo.Shared.Controls.WarningPrompt warningProxy;
        protected TorbeRo.Shared.Controls.WarningPrompt warningMappedDrive;
        protected TorbeRo.Shared.Controls.WarningPrompt warningNonAdminAccount;
        protected TorbeRo.Backup.Console.Controls.NotelinkedControl noteWHSRemoteShare;
        protected TorbeRo.Backup.Console.Controls.NotelinkedControl noteDesktopRemoteShare;
        protected System.Windows.Forms.Panel schedulePanel;
        protected System.Windows.Forms.Panel bottomPanel;
    }
}
