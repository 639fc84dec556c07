/*
 * Builds and runs the wizard that creates or edits a SQL Server database backup plan around one
 * BackupDatabasePlan object. The constructor reads the plan's fields into each step, in the order
 * the steps are passed to wizardForm.A, and hooks callbacks onto the steps. An empty Name marks a
 * new plan, so only an existing plan pre-fills its name, server login, database choice and saved
 * schedules. beforeCommit later writes the step values back into the same plan object and hands it
 * to PlanStore.B. Meanwhile CloadSqlDatabases passes the chosen server to the database step, and
 * SetRecurringOption shows or hides the schedule steps.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Console.Wizard.Base;
using TorbeRo.Backup.Console.Wizard.BackupDatabase;
using TorbeRo.Backup.Console.Wizard.Common;
using TorbeRo.Backup.Console.Wizard.CreateBackupPlan;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.Utils;
using TorbeRo.Wizard;
using PlanStore = PlanRepository;

/// <summary>
/// The base constructor has already created wizardForm, welcomeStep and finishStep before this
/// constructor runs, and the plan reaches callers through the GetPlan override.
/// </summary>
public class BackupDatabasePlanWizard: BackupPlanWizardBase
{
	#region fields

	/// <summary>
	/// Each step field is assigned once in the constructor, then read by the callbacks and by
	/// beforeCommit to copy user choices back into the plan.
	/// </summary>
	private readonly TorbeRo.Backup.Console.Wizard.CreateBackupPlan.PlanNameStep PlanNameStep;
	private readonly SqlServerLoginStep DatabaseConnection;
	private readonly TorbeRo.Backup.Console.Wizard.BackupDatabase.SelectDatabase SelectDatabase;
	private readonly TorbeRo.Backup.Console.Wizard.BackupDatabase.CompressionAndEncryption CompressionAndEncryption;
	private readonly TorbeRo.Backup.Console.Wizard.BackupDatabase.PurgeOptionsStep PurgeOptionsStep;
	private readonly TorbeRo.Backup.Console.Wizard.BackupDatabase.ScheduleOptions ScheduleOptions;
	private readonly TorbeRo.Backup.Console.Wizard.BackupDatabase.ScheduleSimple ScheduleSimple;
	private readonly TorbeRo.Backup.Console.Wizard.BackupDatabase.ScheduleAdvanced ScheduleAdvanced;
	private readonly TorbeRo.Backup.Console.Wizard.CreateBackupPlan.PrePostActions PrePostActions;
	private readonly TorbeRo.Backup.Console.Wizard.CreateBackupPlan.Summary Summary;

	/// <summary>
	/// The plan passed in by the caller; beforeCommit sets its properties directly, so the caller's
	/// object holds the result.
	/// </summary>
	private readonly TorbeRo.Backup.Engine.Plan.BackupDatabasePlan _backupDatabasePlan;

	#endregion

	#region constructors

	public BackupDatabasePlanWizard(TorbeRo.Backup.Engine.Plan.BackupDatabasePlan backupDatabasePlan)
	{
		_backupDatabasePlan = backupDatabasePlan;

		// The start time is the current time plus two hours with minutes dropped, e.g. 14:37 gives
		// 16:00; it is used both as the one-time date for a new plan and as ScheduleSimple's
		// default start.
		DateTime afterTwoHours = GetDefaultStartTime();
		// A null or empty Name means a new plan, so only new plans get the default one-time date;
		// an existing plan keeps its stored schedule.
		if (String.IsNullOrEmpty(_backupDatabasePlan.Name))
		{
			_backupDatabasePlan.Schedule.OnceDate = afterTwoHours;
		}

		//Create wizard form
		wizardForm.Text = Resources.strCreateBackupDatabasePlan;


		welcomeStep.Title = Resources.strBackupDatabaseWizardTitle;
		welcomeStep.Description = Resources.strBackupDatabaseWizardDescription;
		welcomeStep.Picture = Resources.BackupSqlWelcome;

		wizardForm.A(welcomeStep);

		//Force to add account when none exists
		if (FeatureFlags.O() && EngineSettings.Instance.Accounts.Count == 0)
		{
			// This step only exists when FeatureFlags.O() is true and no account is configured;
			// otherwise accountStep stays null.
			accountStep = new SGAccount();
			accountStep.OnCompleted += ForceRegistration;
			accountStep.B(new StepEventHandler(ForceRegistration));
			wizardForm.A(accountStep);
		}

		//Step "SelectStorage"
		storageStep = new SelectStorage();
		// Preselects the stored default storage account; EditBackupDatabasePlanWizard overrides
		// this with the plan's own ConnectionID.
		storageStep.Connection = EngineSettings.Instance.GetAccountByID(AppSettingsStore.Instance.DefaultStorageAccount);

		storageStep.AddStorageChanged(UpdateSummary);
		storageStep.B(new StepEventHandler(UpdateSummary));
		wizardForm.A(storageStep);

		// Step "PlanNameStep"
		PlanNameStep = new PlanNameStep();
		PlanNameStep.PlanNameFormatString = Resources.strBackupDatabasePlanName;
		PlanNameStep.AllowAwsImportExport = false;
		// SavePlanInCloud is copied for new and existing plans alike, while the plan name below is
		// copied only when it is set.
		PlanNameStep.SavePlanInCloud = backupDatabasePlan.SavePlanInCloud;

		if (!String.IsNullOrEmpty(_backupDatabasePlan.Name))
		{
			PlanNameStep.PlanName = _backupDatabasePlan.Name;
		}
		
		wizardForm.A(PlanNameStep);

		// Step "DatabaseConnection"
		DatabaseConnection = new SqlServerLoginStep();
		DatabaseConnection.RestoreMode = false;

		if (!String.IsNullOrEmpty(_backupDatabasePlan.Name))
		{
			// For an existing plan, a ServerConnection is rebuilt from the stored instance name,
			// authentication mode, login and password, so the login step starts on the saved
			// server.
			var sqlInstance = new ServerConnection(backupDatabasePlan.InstanceName);

			sqlInstance.SetIsWindowsAuthentication(backupDatabasePlan.WindowsAuthentication);
			sqlInstance.SetLogin(backupDatabasePlan.UserName);
			sqlInstance.SetPassword(backupDatabasePlan.Password);

			DatabaseConnection.SelectedInstance = sqlInstance;
		}

		// CloadSqlDatabases is passed to this step's B, and it copies the selected instance into
		// SelectDatabase.
		DatabaseConnection.B(CloadSqlDatabases);
		wizardForm.A(DatabaseConnection);

		// Step "SelectDatabase"
		SelectDatabase = new SelectDatabase();

		if (!String.IsNullOrEmpty(_backupDatabasePlan.Name))
		{
			SelectDatabase.DatabaseSelectionType = backupDatabasePlan.DatabaseSelectionType;
			SelectDatabase.Databases = backupDatabasePlan.Databases;
		}

		wizardForm.A(SelectDatabase);

		// Step "CompressionAndEncryption"
		CompressionAndEncryption = new CompressionAndEncryption();

		// The compression and encryption flags are always copied; the algorithm, key size and
		// password are copied only when encryption is on, so otherwise the step keeps its own
		// values.
		CompressionAndEncryption.CompressionIsEnabled = _backupDatabasePlan.UseCompression;
		CompressionAndEncryption.EncryptionIsEnabled = _backupDatabasePlan.UseEncryption;
		if (_backupDatabasePlan.UseEncryption)
		{
			CompressionAndEncryption.EncryptionAlgorithm = _backupDatabasePlan.EncryptionAlgorithm;
			CompressionAndEncryption.EncryptionKeySize = _backupDatabasePlan.EncryptionKeySize;
			CompressionAndEncryption.Password = _backupDatabasePlan.EncryptionPassword;
		}

		CompressionAndEncryption.UseRRS = _backupDatabasePlan.UseRRS;
		CompressionAndEncryption.UseSSE = _backupDatabasePlan.UseServerSideEncryption;
		CompressionAndEncryption.B(DisplayAwsRetentionControls);
		wizardForm.A(CompressionAndEncryption);

		// Step "PurgeOptionsStep"
		PurgeOptionsStep = new PurgeOptionsStep();
		PurgeOptionsStep.ShowDeleteFilesOption = false;
		PurgeOptionsStep.UseDefaults = _backupDatabasePlan.RetentionUseDefaultSettings;
		PurgeOptionsStep.NumberOfVersions = _backupDatabasePlan.RetentionNumberOfVersions;
		PurgeOptionsStep.RetentionTime = _backupDatabasePlan.RetentionTime;
		PurgeOptionsStep.RetentionDeleteLastVersion = _backupDatabasePlan.RetentionDeleteLastVersion;
		wizardForm.A(PurgeOptionsStep);

		// Step "ScheduleOptions"
		ScheduleOptions = new ScheduleOptions();
		ScheduleOptions.ScheduleObject = _backupDatabasePlan.Schedule;

		// A recurring mode is chosen only for an enabled schedule whose RecurType is not Manually;
		// for example, an enabled Manually schedule sets neither flag, and ScheduleObject alone is
		// used.
		if (_backupDatabasePlan.Schedule.Enabled && _backupDatabasePlan.Schedule.RecurType != TorbeRo.Backup.Engine.Utils.Schedule.RecurType.Manually 
			)
		{
			if (_backupDatabasePlan.IsSimpleSchedule)
			{
				ScheduleOptions.IsSimpleRecurring = true;
			}
			else
			{
				ScheduleOptions.IsAdvancedRecurring = true;
			}
		}

		ScheduleOptions.ForceMissed = _backupDatabasePlan.ForceMissedSchedule;

		// SetRecurringOption goes to C, and CloudEnabledStep, which only forwards to it, goes to
		// B, so the two schedule steps' visibility follows the flags set here.
		ScheduleOptions.C(SetRecurringOption);
		ScheduleOptions.B(CloudEnabledStep);

		wizardForm.A(ScheduleOptions);

		ScheduleSimple = new ScheduleSimple();
		ScheduleSimple.DefaultStartTime = afterTwoHours;

		// Saved full, differential and transaction-log schedules go only into the schedule step
		// that matches IsSimpleSchedule; the other step starts without them.
		if (!String.IsNullOrEmpty(_backupDatabasePlan.Name) && _backupDatabasePlan.IsSimpleSchedule)
		{
			ScheduleSimple.SetScheduleSettings(
				_backupDatabasePlan.Schedule, _backupDatabasePlan.ScheduleDiff, _backupDatabasePlan.ScheduleTLog);
		}

		wizardForm.A(ScheduleSimple);

		ScheduleAdvanced = new ScheduleAdvanced();

		if (!String.IsNullOrEmpty(_backupDatabasePlan.Name) && !_backupDatabasePlan.IsSimpleSchedule)
		{
			ScheduleAdvanced.SetScheduleSettings(
				_backupDatabasePlan.Schedule, _backupDatabasePlan.ScheduleDiff, _backupDatabasePlan.ScheduleTLog);
		}

		wizardForm.A(ScheduleAdvanced);

		// Step "PrePostActions"
		PrePostActions = new PrePostActions();
		PrePostActions.Actions = _backupDatabasePlan.Actions;
		wizardForm.A(PrePostActions);

		// Step "NotificationStep"
		notificationStep = new DatabaseBackupNotificationStep();
		// The step receives a Clone() of the global notification settings rather than the shared
		// instance; SaveNotificationSettings later copies individual fields back into
		// EngineSettings.
		notificationStep.NotificationSettings = (GlobalNotificationSettings)EngineSettings.Instance.NotificationSettings.Clone();
		notificationStep.NotificationObject = _backupDatabasePlan.Notification;
		notificationStep.WindowsEventLogNotificationSettings = _backupDatabasePlan.WindowsEventLogNotification;
		wizardForm.A(notificationStep);

		// Step "Summary"
		Summary = new Summary();
		// Both the summary builder and beforeCommit are passed to Summary.B.
		Summary.B(CreateSummaryText);
		Summary.B(beforeCommit);
		wizardForm.A(Summary);

		// Step "Finish"
		finishStep.Title = Resources.strBackupFinishTitle;
		finishStep.Description = string.Empty;
		finishStep.CheckBoxText = Resources.strRunBackupNow;
		// OnWizardFinished, defined in the base, stores the default storage account and
		// notification settings.
		finishStep.B(OnWizardFinished);
		wizardForm.A(finishStep);
	}

	#endregion

	#region overrides

	/// <summary>
	/// Lets the base Plan property return this wizard's plan instead of the base's null.
	/// </summary>
	protected override TorbeRo.Backup.Engine.Plan.BasePlan GetPlan()
	{
		return _backupDatabasePlan;
	}

	#endregion

	#region methods

	/// <summary>
	/// The CancelEventArgs overload is passed to accountStep.B: it sets Cancel and saves the
	/// account; the other overload handles OnCompleted.
	/// </summary>
	private void ForceRegistration(CancelEventArgs e)
	{
		e.Cancel = true;
		accountStep.Save();
	}

	private void ForceRegistration(object sender, EventArgs e)
	{
		// Asks the form to raise its change notification once the account step completes.
		wizardForm.RaiseWizardChanged();
	}

	private void UpdateSummary(CancelEventArgs e)
	{
		UpdateSummary();
	}

	private void UpdateSummary(object sender, EventArgs e)
	{
		UpdateSummary();
	}

	private void UpdateSummary()
	{
	}

	// Step DatabaseConnection callback
	private void CloadSqlDatabases(CancelEventArgs e)
	{
		// Must have run before the database step uses SQLInstance; without it that step would not
		// follow the server chosen in the login step.
		SelectDatabase.SQLInstance = DatabaseConnection.SelectedInstance;
	}

	// Step "CompressionAndEncryption" callback
	private void DisplayAwsRetentionControls(object sender, EventArgs e)
	{
		// Passes the currently selected storage connection and fixed flags to the step's A.
		CompressionAndEncryption.A(SelectedConnection, true, false, true, true, true);
	}

	private void CloudEnabledStep(object sender, EventArgs e)
	{
		SetRecurringOption(sender, e);
	}

	private void SetRecurringOption(object sender, EventArgs e)
	{
		// Each schedule step's ShowStep simply mirrors its flag, so with neither flag set both
		// steps are hidden.
		ScheduleSimple.ShowStep = ScheduleOptions.IsSimpleRecurring;
		ScheduleAdvanced.ShowStep = ScheduleOptions.IsAdvancedRecurring;
	}

	/// <summary>
	/// Builds the summary in step order, with blank lines between groups; the schedule section uses
	/// the simple or advanced step's text, or else one line formatted from ScheduleObject.
	/// </summary>
	private void CreateSummaryText(object sender, EventArgs e)
	{
		var sb = new StringBuilder();

		sb.AppendLine(PlanNameStep.SummaryText);
		sb.AppendLine();

		sb.AppendLine(storageStep.SummaryText);
		sb.AppendLine(DatabaseConnection.SummaryText);
		sb.AppendLine(SelectDatabase.SummaryText);
		sb.AppendLine();

		sb.AppendLine(CompressionAndEncryption.SummaryText);
		sb.AppendLine(PurgeOptionsStep.SummaryText);
		sb.AppendLine();

		sb.AppendLine(Resources.strSummaryScheduleBackupDatabase);

		if (ScheduleOptions.IsSimpleRecurring)
		{
			sb.AppendLine(ScheduleSimple.SummaryText);
		}
		else if (ScheduleOptions.IsAdvancedRecurring)
		{
			sb.AppendLine(ScheduleAdvanced.SummaryText);
		}
		else
		{
			sb.AppendLine(Localization.ResourceKeys.C() + String.Format(Resources.strSummaryRunFullBackup, ScheduleOptions.ScheduleObject));
		}

		if (PrePostActions.ShowStep
			&& !String.IsNullOrEmpty(PrePostActions.SummaryText))
		{
			// Append, not AppendLine, so the notification text follows directly after this text.
			sb.Append(PrePostActions.SummaryText);
		}

		sb.AppendLine(notificationStep.SummaryText);

		Summary.SummaryText = sb.ToString();
	}

	private void beforeCommit(CancelEventArgs e)
	{
		// Writes the step values back into the plan in roughly the same order the constructor read
		// them.
		_backupDatabasePlan.ConnectionID = SelectedConnection.ID;
		_backupDatabasePlan.Name = PlanNameStep.PlanName;
		_backupDatabasePlan.SavePlanInCloud = PlanNameStep.SavePlanInCloud;

		// SelectedInstance is used directly here, so it must be set by this point or these calls
		// throw.
		_backupDatabasePlan.InstanceName = DatabaseConnection.SelectedInstance.GetServerName();
		_backupDatabasePlan.WindowsAuthentication = DatabaseConnection.SelectedInstance.GetIsWindowsAuthentication();
		_backupDatabasePlan.UserName = DatabaseConnection.SelectedInstance.GetLogin();
		_backupDatabasePlan.Password = DatabaseConnection.SelectedInstance.GetPassword();

		_backupDatabasePlan.DatabaseSelectionType = SelectDatabase.DatabaseSelectionType;
		_backupDatabasePlan.Databases = SelectDatabase.Databases;

		if (!CompressionAndEncryption.ShowStep)
		{
			// When the compression step is hidden, compression, encryption and RRS are all forced
			// off regardless of what the plan held.
			_backupDatabasePlan.UseCompression = _backupDatabasePlan.UseEncryption = false;
			_backupDatabasePlan.UseRRS = false;
		}
		else
		{
			_backupDatabasePlan.UseCompression = CompressionAndEncryption.CompressionIsEnabled;
			_backupDatabasePlan.UseEncryption = CompressionAndEncryption.EncryptionIsEnabled;
			// The encryption details are overwritten only when encryption is on, so turning it off
			// leaves the previously stored algorithm, key size and password in the plan.
			if (_backupDatabasePlan.UseEncryption)
			{
				_backupDatabasePlan.EncryptionAlgorithm = CompressionAndEncryption.EncryptionAlgorithm;
				_backupDatabasePlan.EncryptionKeySize = CompressionAndEncryption.EncryptionKeySize;
				_backupDatabasePlan.EncryptionPassword = CompressionAndEncryption.Password;
			}

			_backupDatabasePlan.UseRRS = CompressionAndEncryption.UseRRS;
			_backupDatabasePlan.UseServerSideEncryption = CompressionAndEncryption.UseSSE;
		}


		_backupDatabasePlan.RetentionUseDefaultSettings = PurgeOptionsStep.UseDefaults;
		_backupDatabasePlan.RetentionNumberOfVersions = PurgeOptionsStep.NumberOfVersions;
		_backupDatabasePlan.RetentionTime = PurgeOptionsStep.RetentionTime;
		_backupDatabasePlan.RetentionDeleteLastVersion = PurgeOptionsStep.RetentionDeleteLastVersion;

		if (ScheduleOptions.IsSimpleRecurring)
		{
			// In recurring modes, the three schedules come from the visible step, and each then
			// gets ScheduleOptions' StopAfter, so one stop setting covers full, differential and
			// log backups.
			_backupDatabasePlan.Schedule = ScheduleSimple.Schedule;
			_backupDatabasePlan.ScheduleDiff = ScheduleSimple.ScheduleDiff;
			_backupDatabasePlan.ScheduleTLog = ScheduleSimple.ScheduleTLog;

			_backupDatabasePlan.Schedule.StopAfter = ScheduleOptions.ScheduleObject.StopAfter;
			_backupDatabasePlan.ScheduleDiff.StopAfter = ScheduleOptions.ScheduleObject.StopAfter;
			_backupDatabasePlan.ScheduleTLog.StopAfter = ScheduleOptions.ScheduleObject.StopAfter;
		}
		else if (ScheduleOptions.IsAdvancedRecurring)
		{
			_backupDatabasePlan.Schedule = ScheduleAdvanced.Schedule;
			_backupDatabasePlan.ScheduleDiff = ScheduleAdvanced.ScheduleDiff;
			_backupDatabasePlan.ScheduleTLog = ScheduleAdvanced.ScheduleTLog;

			_backupDatabasePlan.Schedule.StopAfter = ScheduleOptions.ScheduleObject.StopAfter;
			_backupDatabasePlan.ScheduleDiff.StopAfter = ScheduleOptions.ScheduleObject.StopAfter;
			_backupDatabasePlan.ScheduleTLog.StopAfter = ScheduleOptions.ScheduleObject.StopAfter;
		}
		else
		{
			// Without recurrence, the options step's own schedule becomes the main schedule, and
			// the differential and log schedules are disabled rather than replaced.
			_backupDatabasePlan.Schedule = ScheduleOptions.ScheduleObject;
			_backupDatabasePlan.ScheduleDiff.Enabled = false;
			_backupDatabasePlan.ScheduleTLog.Enabled = false;
		}

		_backupDatabasePlan.ForceMissedSchedule = ScheduleOptions.ForceMissed;

		// The actions are replaced only while the step is shown; otherwise the plan keeps its
		// existing actions.
		if (PrePostActions.ShowStep)
		{
			_backupDatabasePlan.Actions = PrePostActions.Actions;
		}

		_backupDatabasePlan.Notification = notificationStep.NotificationObject;
		_backupDatabasePlan.WindowsEventLogNotification = notificationStep.WindowsEventLogNotificationSettings;

		// The finished plan goes to PlanStore.B before the login step's SaveSettings is called.
		PlanStore.B(_backupDatabasePlan);

		DatabaseConnection.SaveSettings();
	}
	#endregion
}
