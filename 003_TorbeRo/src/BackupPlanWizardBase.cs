/*
 * Provides the shared frame for backup plan wizards. The constructor creates the form, the welcome
 * step and the finish step, while subclasses create the remaining steps and assign storageStep and
 * notificationStep. On finishing, it stores the default storage account and copies the
 * notification settings back into EngineSettings.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine.Plan;
using BackupPlan = CloudHistoryDatabase;

public class BackupPlanWizardBase
{
	#region fields

	protected readonly TorbeRo.Backup.Console.Wizard.Base.WizardForm wizardForm;
	protected readonly TorbeRo.Backup.Console.Wizard.Common.Welcome welcomeStep;
	protected readonly TorbeRo.Backup.Console.Wizard.CreateBackupPlan.Finish finishStep;
	protected TorbeRo.Backup.Console.Wizard.Common.SelectStorage storageStep;
	protected TorbeRo.Backup.Console.Wizard.Common.SGAccount accountStep;
	protected TorbeRo.Backup.Console.Wizard.CreateBackupPlan.Notification notificationStep;
	protected BackupPlan optionsStep;

	#endregion

	#region properties

	/// <summary>
	/// Checks in order: the storage step's connection if that step exists, then GetMBSConnection
	/// when FeatureFlags.O() is true, and otherwise throws with a localized message.
	/// </summary>
	protected BaseConnection SelectedConnection
	{
		get
		{
			if (storageStep != null)
			{
				return storageStep.Connection;
			}

			if (FeatureFlags.O())
			{
				return EngineSettings.Instance.GetMBSConnection();
			}

			throw new Exception(Localization.ResourceKeys.fg());
		}
	}

	/// <summary>
	/// Returns GetPlan(), which is null unless a subclass overrides it.
	/// </summary>
	public BasePlan Plan
	{
		get { return GetPlan(); }
	}

	public bool RunBackupNow
	{
		get { return finishStep.Checked; }
	}

	#endregion

	#region constructors

	protected BackupPlanWizardBase()
	{
		wizardForm = new TorbeRo.Backup.Console.Wizard.Base.WizardForm();
		wizardForm.ShowExitMessage = AppSettingsStore.Instance.ShowConfirmationMessage;
		wizardForm.UseNavigation = FeatureFlags.c();

		welcomeStep = new TorbeRo.Backup.Console.Wizard.Common.Welcome();
		finishStep = new TorbeRo.Backup.Console.Wizard.CreateBackupPlan.Finish();
	}

	#endregion

	#region methods

	public DialogResult ShowWizard(IWin32Window owner)
	{
		return wizardForm.A(owner);
	}

	protected virtual BasePlan GetPlan()
	{
		return null;
	}

	protected DateTime GetDefaultStartTime()
	{
		// AddHours handles the date rollover, e.g. 22:40 becomes 00:00 on the next day.
		DateTime startTime = DateTime.Now.AddHours(2d);
		return new DateTime(startTime.Year, startTime.Month, startTime.Day, startTime.Hour, 0, 0);
	}

	protected void SaveNotificationSettings()
	{
		// Requires notificationStep to be set by the subclass; ten mail fields are copied one by
		// one into the global settings, which are then saved, and the elapsed time is logged.
		Stopwatch stopwatch = Stopwatch.StartNew();

		var target = EngineSettings.Instance.NotificationSettings;
		var source = notificationStep.NotificationSettings;

		target.Email = source.Email;
		target.UserName = source.UserName;
		target.UseSMTPServer = source.UseSMTPServer;
		target.Server = source.Server;
		target.Port = source.Port;
		target.EmailFrom = source.EmailFrom;
		target.UseSSL = source.UseSSL;
		target.SMTPRequiresAuthentication = source.SMTPRequiresAuthentication;
		target.SMTPUser = source.SMTPUser;
		target.SMTPPassword = source.SMTPPassword;

		EngineSettings.Save();

		stopwatch.Stop();
		Log.InfoFormat4(Localization.ResourceKeys.fH(), stopwatch.Elapsed);
	}

	protected virtual void OnWizardFinished(CancelEventArgs e)
	{
		// storageStep is read only when FeatureFlags.O() is false; the notification settings are
		// saved in every case.
		if (!FeatureFlags.O() && storageStep.UseConnectionAsDefault)
		{
			AppSettingsStore.Instance.DefaultStorageAccount = storageStep.Connection.ID;
			AppSettingsStore.Save();
		}

		SaveNotificationSettings();
	}

	#endregion
}
