/*
 * A wizard step that keeps all of Notification's behaviour and only reapplies this type's own
 * localized resources to three inherited controls and to itself, after the base constructor has
 * built them.
 */
using System.ComponentModel;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Wizard.CreateBackupPlan;
using System.Reflection;

namespace TorbeRo.Backup.Console.Wizard.BackupDatabase
{
	[Obfuscation]
	public class DatabaseBackupNotificationStep : Notification
	{
		private IContainer components;

		public DatabaseBackupNotificationStep()
		{
			InitializeComponent();
		}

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
			ComponentResourceManager runtimeResourceManager = new ComponentResourceManager(typeof(DatabaseBackupNotificationStep));
			SuspendLayout();
			runtimeResourceManager.ApplyResources(rbAllCases, "rbAllCases");
			runtimeResourceManager.ApplyResources(chkUseMySMTP, "chkUseMySMTP");
			runtimeResourceManager.ApplyResources(checkGenerateDetailedReport, "checkGenerateDetailedReport");
			runtimeResourceManager.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			Name = "DatabaseBackupNotificationStep";
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
