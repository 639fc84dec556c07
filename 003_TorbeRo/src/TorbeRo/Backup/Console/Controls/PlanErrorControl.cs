/*
 * Shows two red links that raise OpenLog and SendDiagnosticLog when clicked. The diagnostic link
 * is visible only when its feature flag is enabled. ChangePlanClick and RestoreClick forward
 * subscriptions to these two events.
 */
using System;
using System.Windows.Forms;

namespace TorbeRo.Backup.Console.Controls
{
	public partial class PlanErrorControl : UserControl
	{
		public event EventHandler OpenLog;

		public event EventHandler SendDiagnosticLog;

		public PlanErrorControl()
		{
			InitializeComponent();
			lnkSendDiagnosticLog.Visible = FeatureFlags.IsSendDiagnosticLogEnabled();
		}

		private void lnkBackupFailed_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			if (OpenLog != null)
				OpenLog(this, EventArgs.Empty);
		}

		private void lnkSendDiagnosticLog_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			if (SendDiagnosticLog != null)
				SendDiagnosticLog(this, EventArgs.Empty);
		}

		// The names the plan control subscribes under.
		public event EventHandler ChangePlanClick { add { OpenLog += value; } remove { OpenLog -= value; } }
		/// <summary>
		/// Subscribing here adds the handler to SendDiagnosticLog, so it fires on the diagnostic
		/// link.
		/// </summary>
		public event EventHandler RestoreClick { add { SendDiagnosticLog += value; } remove { SendDiagnosticLog -= value; } }
	}
}
