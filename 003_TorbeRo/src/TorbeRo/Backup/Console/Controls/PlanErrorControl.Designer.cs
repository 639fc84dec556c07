using TorbeRo.Backup.Console.Dialogs;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine;

namespace TorbeRo.Backup.Console.Controls
{
	public partial class PlanErrorControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PlanErrorControl));
            this.lnkBackupFailed = new System.Windows.Forms.LinkLabel();
            this.lnkSendDiagnosticLog = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            // 
            // lnkBackupFailed
            // 
            resources.ApplyResources(this.lnkBackupFailed, "lnkBackupFailed");
            this.lnkBackupFailed.LinkColor = System.Drawing.Color.Red;
            this.lnkBackupFailed.Name = "lnkBackupFailed";
            this.lnkBackupFailed.TabStop = true;
            this.lnkBackupFailed.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkBackupFailed_LinkClicked);
            // 
            // lnkSendDiagnosticLog
            // 
            resources.ApplyResources(this.lnkSendDiagnosticLog, "lnkSendDiagnosticLog");
            this.lnkSendDiagnosticLog.LinkColor = System.Drawing.Color.Red;
            this.lnkSendDiagnosticLog.Name = "lnkSendDiagnosticLog";
            this.lnkSendDiagnosticLog.TabStop = true;
            this.lnkSendDiagnosticLog.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkSendDiagnosticLog_LinkClicked);
            // 
            // PlanErrorControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lnkSendDiagnosticLog);
            this.Controls.Add(this.lnkBackupFailed);
            this.Name = "PlanErrorControl";
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion

        System.Windows.Forms.LinkLabel lnkBackupFailed;
        private System.Windows.Forms.LinkLabel lnkSendDiagnosticLog;
    }
}
