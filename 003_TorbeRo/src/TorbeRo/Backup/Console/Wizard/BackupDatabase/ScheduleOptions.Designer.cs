namespace TorbeRo.Backup.Console.Wizard.BackupDatabase
{
    partial class ScheduleOptions
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public ScheduleOptions()
        {
            InitializeComponent();

            schedulePanel.Controls.Remove(scheduleControl);

            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TorbeRo.Backup.Console.Wizard.CreateBackupPlan.Schedule));

            this.scheduleControl = new TorbeRo.Backup.Console.Controls.Schedule.BackupDatabaseScheduleControl();
            // 
            // scheduleControl
            // 
            resources.ApplyResources(this.scheduleControl, "scheduleControl");
            this.scheduleControl.Name = "scheduleControl";

            schedulePanel.Controls.Add(scheduleControl);
        }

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
            schedulePanel.SuspendLayout();
            bottomPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtSchedule
            // 
            txtSchedule.Visible = false;
            // 
            // scheduleControl
            // 
            this.scheduleControl.Size = new System.Drawing.Size(401, 254);
            // 
            // schedulePanel
            // 
            this.schedulePanel.Size = new System.Drawing.Size(423, 260);
            // 
            // bottomPanel
            // 
            this.bottomPanel.Location = new System.Drawing.Point(0, 273);
            this.bottomPanel.Size = new System.Drawing.Size(423, 63);
            // 
            // ScheduleOptions
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ScheduleOptions";
            schedulePanel.ResumeLayout(false);
            bottomPanel.ResumeLayout(false);
            bottomPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
