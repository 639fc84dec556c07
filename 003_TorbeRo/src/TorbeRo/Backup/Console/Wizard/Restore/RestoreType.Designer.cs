namespace TorbeRo.Backup.Console.Wizard.Restore
{
    partial class RestoreType
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RestoreType));
            this.rdbPointInTime = new System.Windows.Forms.RadioButton();
            this.rdbManually = new System.Windows.Forms.RadioButton();
            this.dtDate = new System.Windows.Forms.DateTimePicker();
            this.rdbLatestVersion = new System.Windows.Forms.RadioButton();
            this.dtTime = new System.Windows.Forms.DateTimePicker();
            this.lblLatestVersion = new System.Windows.Forms.Label();
            this.lblPointInTime = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // rdbPointInTime
            // 
            resources.ApplyResources(this.rdbPointInTime, "rdbPointInTime");
            this.rdbPointInTime.Name = "rdbPointInTime";
            this.rdbPointInTime.UseVisualStyleBackColor = true;
            this.rdbPointInTime.CheckedChanged += new System.EventHandler(this.OnRecurrenceTypeChanged);
            // 
            // rdbManually
            // 
            resources.ApplyResources(this.rdbManually, "rdbManually");
            this.rdbManually.Name = "rdbManually";
            this.rdbManually.UseVisualStyleBackColor = true;
            this.rdbManually.CheckedChanged += new System.EventHandler(this.OnRecurrenceTypeChanged);
            // 
            // dtDate
            // 
            resources.ApplyResources(this.dtDate, "dtDate");
            this.dtDate.MinDate = new System.DateTime(1900, 1, 1, 0, 0, 0, 0);
            this.dtDate.Name = "dtDate";
            // 
            // rdbLatestVersion
            // 
            resources.ApplyResources(this.rdbLatestVersion, "rdbLatestVersion");
            this.rdbLatestVersion.Checked = true;
            this.rdbLatestVersion.Name = "rdbLatestVersion";
            this.rdbLatestVersion.TabStop = true;
            this.rdbLatestVersion.UseVisualStyleBackColor = true;
            this.rdbLatestVersion.CheckedChanged += new System.EventHandler(this.OnRecurrenceTypeChanged);
            // 
            // dtTime
            // 
            resources.ApplyResources(this.dtTime, "dtTime");
            this.dtTime.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.dtTime.MinDate = new System.DateTime(1900, 1, 1, 0, 0, 0, 0);
            this.dtTime.Name = "dtTime";
            this.dtTime.ShowUpDown = true;
            // 
            // lblLatestVersion
            // 
            resources.ApplyResources(this.lblLatestVersion, "lblLatestVersion");
            this.lblLatestVersion.Name = "lblLatestVersion";
            // 
            // lblPointInTime
            // 
            resources.ApplyResources(this.lblPointInTime, "lblPointInTime");
            this.lblPointInTime.Name = "lblPointInTime";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // RestoreType
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lblPointInTime);
            this.Controls.Add(this.lblLatestVersion);
            this.Controls.Add(this.dtTime);
            this.Controls.Add(this.rdbLatestVersion);
            this.Controls.Add(this.dtDate);
            this.Controls.Add(this.rdbManually);
            this.Controls.Add(this.rdbPointInTime);
            this.Name = "RestoreType";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.RadioButton rdbPointInTime;
        private System.Windows.Forms.RadioButton rdbManually;
        private System.Windows.Forms.DateTimePicker dtDate;
        private System.Windows.Forms.RadioButton rdbLatestVersion;
        private System.Windows.Forms.DateTimePicker dtTime;
        private System.Windows.Forms.Label lblLatestVersion;
        private System.Windows.Forms.Label lblPointInTime;
        private System.Windows.Forms.Label label1;
    }
}
