/*
 * Builds the wizard that creates an Exchange backup plan. The constructor creates each step, fills
 * it from the BackupExchangePlan passed in, and hands the steps to wizardForm.A in the order they
 * are shown. Storage events switch the full-backup schedule step on or off through
 * UpdateFullBackupStepVisibility. The two database-selection steps get opposite ShowStep values
 * from ExchangeManualMode at construction. When the summary step is shown, text from the visible
 * steps is joined; when it is left, the step values are written back into the same plan object,
 * which is then passed to PlanStore.B.
 */
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Console.Wizard.BackupDatabase;
using TorbeRo.Backup.Console.Wizard.BackupExchange;
using TorbeRo.Backup.Console.Wizard.Common;
using TorbeRo.Backup.Console.Wizard.CreateBackupPlan;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.Plan.Exchange;
using TorbeRo.Base.StreamImpl;
using TorbeRo.Wizard;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using PlanStore = PlanRepository;
using ExchangeDatabaseEntry = ExchangeEntry;
using MailboxDatabaseEntry = ExchangeSummary;
using IExchangeLogDatabase = ExchangeEntry;

/// <summary>
/// Subclasses run this constructor first and may then overwrite titles and the selected connection,
/// so values set here are defaults rather than final settings.
/// </summary>
public class BackupExchangeWizard : BackupPlanWizardBase
{
	private readonly PlanNameStep planNameStep;

	private readonly SelectExchangeDatabases selectDatabasesStep;

	private readonly SelectExchangeDatabasesManually selectDatabasesManuallyStep;

	private readonly CompressionAndEncryption compressionStep;

	private readonly PurgeOptionsStep purgeStep;

	private readonly Schedule scheduleStep;

	private readonly FullBackupScheduleStep fullBackupScheduleStep;

	private readonly PrePostActions prePostActionsStep;

	private readonly Summary summaryStep;

	/// <summary>
	/// The plan being built or edited. The constructor reads its starting values and
	/// OnSummaryLeaving writes into this same object, so the caller's instance is changed in place.
	/// </summary>
	private readonly BackupExchangePlan backupPlan;

	public BackupExchangeWizard(BackupExchangePlan exchangePlan)
	{
		backupPlan = exchangePlan;
		// The default one-time run is two hours ahead, cut back to the whole hour. For example,
		// 14:37 becomes 16:37 and then 16:00.
		DateTime dateTime = DateTime.Now.AddHours(2.0);
		dateTime = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, 0, 0);
		// Only an unnamed plan gets this default; a plan that already has a Name keeps its stored
		// OnceDate.
		if (string.IsNullOrEmpty(backupPlan.Name))
		{
			backupPlan.Schedule.OnceDate = dateTime;
		}
		wizardForm.Text = Resources.strCreateBackupExchangePlan;
		welcomeStep.Title = Resources.strBackupExchangeWizardTitle;
		welcomeStep.Description = Resources.strBackupExchangeWizardDescription;
		welcomeStep.Picture = Resources.backupExchangeWelcome;
		wizardForm.A(welcomeStep);
		// The account step is added only when FeatureFlags.O() is true and no accounts exist yet;
		// otherwise this constructor does not assign accountStep.
		if (FeatureFlags.O() && EngineSettings.Instance.Accounts.Count == 0)
		{
			accountStep = new SGAccount();
			accountStep.OnCompleted += OnAccountCompleted;
			accountStep.B(OnAccountStepLeaving);
			wizardForm.A(accountStep);
		}
		storageStep = new SelectStorage();
		// Preselects the default storage account from app settings. SelectStorage's setter ignores
		// null, so when no account is found the storage step keeps its own default check.
		storageStep.Connection = EngineSettings.Instance.GetAccountByID(AppSettingsStore.Instance.DefaultStorageAccount);
		storageStep.AddStorageChanged(OnStorageChanged);
		storageStep.B(OnStorageStepLeaving);
		wizardForm.A(storageStep);
		planNameStep = new PlanNameStep();
		planNameStep.PlanNameFormatString = Resources.strBackupExchangePlanName;
		planNameStep.AllowAwsImportExport = false;
		planNameStep.SavePlanInCloud = backupPlan.SavePlanInCloud;
		if (!string.IsNullOrEmpty(backupPlan.Name))
		{
			planNameStep.PlanName = backupPlan.Name;
		}
		wizardForm.A(planNameStep);
		selectDatabasesStep = new SelectExchangeDatabases();
		selectDatabasesStep.B(OnSelectDatabasesShown);
		// These two ShowStep values are opposites, so one database step shows at construction.
		// OnSummaryShown and OnSummaryLeaving branch on the same flags.
		selectDatabasesStep.ShowStep = !EngineSettings.Instance.ExchangeManualMode;
		wizardForm.A(selectDatabasesStep);
		selectDatabasesManuallyStep = new SelectExchangeDatabasesManually();
		selectDatabasesManuallyStep.B(OnSelectDatabasesManuallyShown);
		selectDatabasesManuallyStep.ShowStep = EngineSettings.Instance.ExchangeManualMode;
		wizardForm.A(selectDatabasesManuallyStep);
		compressionStep = new CompressionAndEncryption();
		compressionStep.CompressionIsEnabled = backupPlan.UseCompression;
		compressionStep.EncryptionIsEnabled = backupPlan.UseEncryption;
		// The stored algorithm, key size and password are loaded into the step only when the plan
		// already uses encryption.
		if (backupPlan.UseEncryption)
		{
			compressionStep.EncryptionAlgorithm = backupPlan.EncryptionAlgorithm;
			compressionStep.EncryptionKeySize = backupPlan.EncryptionKeySize;
			compressionStep.Password = backupPlan.EncryptionPassword;
		}
		compressionStep.UseRRS = backupPlan.UseRRS;
		compressionStep.UseSSE = backupPlan.UseServerSideEncryption;
		compressionStep.B(OnCompressionStepShown);
		wizardForm.A(compressionStep);
		purgeStep = new PurgeOptionsStep();
		purgeStep.ShowDeleteFilesOption = false;
		purgeStep.UseDefaults = backupPlan.RetentionUseDefaultSettings;
		purgeStep.NumberOfVersions = backupPlan.RetentionNumberOfVersions;
		purgeStep.RetentionTime = backupPlan.RetentionTime;
		purgeStep.RetentionDeleteLastVersion = backupPlan.RetentionDeleteLastVersion;
		wizardForm.A(purgeStep);
		scheduleStep = new Schedule();
		scheduleStep.ScheduleObject = backupPlan.Schedule;
		scheduleStep.ForceMissed = backupPlan.ForceMissedSchedule;
		scheduleStep.InstantBackupVisible = false;
		wizardForm.A(scheduleStep);
		fullBackupScheduleStep = new FullBackupScheduleStep();
		fullBackupScheduleStep.SetSchedule(backupPlan.ForceFullSchedule);
		fullBackupScheduleStep.SetDifferentialEnabled(backupPlan.ForceFullApplyDiffSizeCondition);
		fullBackupScheduleStep.SetDifferentialSize(backupPlan.ForceFullDiffSizeCondition);
		wizardForm.A(fullBackupScheduleStep);
		prePostActionsStep = new PrePostActions();
		prePostActionsStep.Actions = backupPlan.Actions;
		wizardForm.A(prePostActionsStep);
		notificationStep = new DatabaseBackupNotificationStep();
		// The step gets a clone of the global notification settings rather than the shared
		// EngineSettings instance.
		notificationStep.NotificationSettings = (GlobalNotificationSettings)EngineSettings.Instance.NotificationSettings.Clone();
		notificationStep.NotificationObject = backupPlan.Notification;
		notificationStep.WindowsEventLogNotificationSettings = backupPlan.WindowsEventLogNotification;
		wizardForm.A(notificationStep);
		summaryStep = new Summary();
		summaryStep.B(OnSummaryShown);
		summaryStep.B(OnSummaryLeaving);
		wizardForm.A(summaryStep);
		finishStep.Title = Resources.strBackupFinishTitle;
		finishStep.Description = string.Empty;
		finishStep.CheckBoxText = Resources.strRunBackupNow;
		finishStep.B(OnWizardFinished);
		wizardForm.A(finishStep);
	}

	protected override BasePlan GetPlan()
	{
		return backupPlan;
	}

	private void OnAccountStepLeaving(CancelEventArgs e)
	{
		// Leaving the account step is cancelled and accountStep.Save() runs instead. Moving on
		// happens through OnAccountCompleted, which calls wizardForm.a().
		e.Cancel = true;
		accountStep.Save();
	}

	private void OnAccountCompleted(object sender, EventArgs e)
	{
		wizardForm.a();
	}

	private void OnStorageStepLeaving(CancelEventArgs e)
	{
		UpdateFullBackupStepVisibility();
	}

	private void OnStorageChanged(object sender, EventArgs e)
	{
		UpdateFullBackupStepVisibility();
	}

	private void UpdateFullBackupStepVisibility()
	{
		// With no connection chosen, the full-backup step keeps its current visibility. Otherwise
		// it is shown only when the connection reports IsSupportAdvancedDifferential.
		if (storageStep.Connection != null)
		{
			fullBackupScheduleStep.ShowStep = storageStep.Connection.IsSupportAdvancedDifferential;
		}
	}

	private void OnSelectDatabasesShown(object sender, EventArgs e)
	{
		// Passes the plan's current Databases list as the preselection whenever this handler runs.
		selectDatabasesStep.PreSelectedDatabases = backupPlan.Databases;
	}

	private void OnSelectDatabasesManuallyShown(object sender, EventArgs e)
	{
		selectDatabasesManuallyStep.SelectedDatabases = backupPlan.Databases;
	}

	private void OnCompressionStepShown(object sender, EventArgs e)
	{
		// Reads the connection chosen in the storage step through base.SelectedConnection, so the
		// storage step must already have a selection.
		compressionStep.ApplyConnectionSettings(base.SelectedConnection, true, false, true, true, true);
	}

	private void OnSummaryShown(object sender, EventArgs e)
	{
		// Sections follow the step order, and only the database step whose ShowStep is true
		// contributes its text.
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.AppendLine(planNameStep.SummaryText);
		stringBuilder.AppendLine();
		stringBuilder.AppendLine(storageStep.SummaryText);
		if (selectDatabasesStep.ShowStep)
		{
			stringBuilder.AppendLine(selectDatabasesStep.SummaryText);
		}
		if (selectDatabasesManuallyStep.ShowStep)
		{
			stringBuilder.AppendLine(selectDatabasesManuallyStep.SummaryText);
		}
		stringBuilder.AppendLine(compressionStep.SummaryText);
		// The blank line after the purge text separates it from the schedule heading; when purge
		// is hidden, neither line is added.
		if (purgeStep.ShowStep)
		{
			stringBuilder.AppendLine(purgeStep.SummaryText);
			stringBuilder.AppendLine();
		}
		stringBuilder.AppendLine(Resources.strSummaryScheduleBackupDatabase);
		stringBuilder.AppendLine(scheduleStep.SummaryText);
		stringBuilder.AppendLine(fullBackupScheduleStep.SummaryText);
		// Added only if the step is shown and has text. Append is used rather than AppendLine, so
		// any line break must come from the step's own text.
		if (prePostActionsStep.ShowStep && !string.IsNullOrEmpty(prePostActionsStep.SummaryText))
		{
			stringBuilder.Append(prePostActionsStep.SummaryText);
		}
		stringBuilder.AppendLine(notificationStep.SummaryText);
		summaryStep.SummaryText = stringBuilder.ToString();
	}

	private void OnSummaryLeaving(CancelEventArgs e)
	{
		// Uses base.SelectedConnection.ID, so a connection must be selected before the summary is
		// left.
		backupPlan.ConnectionID = base.SelectedConnection.ID;
		backupPlan.Name = planNameStep.PlanName;
		backupPlan.SavePlanInCloud = planNameStep.SavePlanInCloud;
		// Both lists are emptied first, so the plan ends up holding only the current selection and
		// none of its earlier entries.
		backupPlan.Databases.Clear();
		backupPlan.StorageGroups.Clear();
		// Storage groups are keyed by name, so a group shared by several selected databases is
		// added once.
		Dictionary<string, StorageGroup> dictionary = new Dictionary<string, StorageGroup>();
		if (selectDatabasesStep.ShowStep)
		{
			backupPlan.ExchangeVersion = selectDatabasesStep.ExchangeVersion.ToString();
			foreach (ExchangeDatabaseEntry selectedDatabase in selectDatabasesStep.SelectedDatabases)
			{
				// MailboxDatabaseEntry instances become Mailbox databases; every other entry
				// becomes PublicFolder.
				DatabaseTypes databaseTypes = ((!(selectedDatabase is MailboxDatabaseEntry)) ? DatabaseTypes.PublicFolder : DatabaseTypes.Mailbox);
				Database database = new Database(selectedDatabase.A(), databaseTypes);
				database.DataFilePath = selectedDatabase.Hv();
				// IExchangeLogDatabase and ExchangeDatabaseEntry are aliases for the same type,
				// ExchangeEntry, so this test passes for every non-null entry.
				IExchangeLogDatabase logDatabase = selectedDatabase as IExchangeLogDatabase;
				if (logDatabase != null)
				{
					database.LogFolderPath = logDatabase.Hw();
				}
				IExchangeStorageGroupItem storageGroupItem = selectedDatabase as IExchangeStorageGroupItem;
				if (storageGroupItem != null)
				{
					// The first database seen in a group sets that group's LogPath; later
					// databases in the same group only record StorageGroupName.
					StorageGroupInfo storageGroupInfo = storageGroupItem.GetExName(null);
					database.StorageGroupName = storageGroupInfo.Name;
					if (!dictionary.ContainsKey(storageGroupInfo.Name))
					{
						dictionary[storageGroupInfo.Name] = new StorageGroup(storageGroupInfo.Name, storageGroupInfo.LogPath);
					}
				}
				backupPlan.Databases.Add(database);
			}
			backupPlan.StorageGroups.AddRange(dictionary.Values);
		}
		else
		{
			// In manual mode the step's list replaces the plan's list object, and StorageGroups
			// stays empty.
			backupPlan.Databases = selectDatabasesManuallyStep.SelectedDatabases;
		}
		// When the compression step is hidden, compression, encryption and RRS are set to false
		// instead of being read from the step.
		if (!compressionStep.ShowStep)
		{
			backupPlan.UseCompression = false;
			backupPlan.UseEncryption = false;
			backupPlan.UseRRS = false;
		}
		else
		{
			backupPlan.UseCompression = compressionStep.CompressionIsEnabled;
			backupPlan.UseEncryption = compressionStep.EncryptionIsEnabled;
			if (backupPlan.UseEncryption)
			{
				backupPlan.EncryptionAlgorithm = compressionStep.EncryptionAlgorithm;
				backupPlan.EncryptionKeySize = compressionStep.EncryptionKeySize;
				backupPlan.EncryptionPassword = compressionStep.Password;
			}
			backupPlan.UseRRS = compressionStep.UseRRS;
			backupPlan.UseServerSideEncryption = compressionStep.UseSSE;
		}
		backupPlan.RetentionUseDefaultSettings = purgeStep.UseDefaults;
		backupPlan.RetentionNumberOfVersions = purgeStep.NumberOfVersions;
		backupPlan.RetentionTime = purgeStep.RetentionTime;
		backupPlan.RetentionDeleteLastVersion = purgeStep.RetentionDeleteLastVersion;
		backupPlan.Schedule = scheduleStep.ScheduleObject;
		backupPlan.ForceMissedSchedule = scheduleStep.ForceMissed;
		// When the full-backup step is hidden, only Enabled is cleared on the existing
		// ForceFullSchedule; its other settings stay as they were.
		if (fullBackupScheduleStep.ShowStep)
		{
			backupPlan.ForceFullSchedule = fullBackupScheduleStep.GetSchedule();
			backupPlan.ForceFullApplyDiffSizeCondition = fullBackupScheduleStep.GetDifferentialEnabled();
			backupPlan.ForceFullDiffSizeCondition = fullBackupScheduleStep.GetDifferentialSize();
		}
		else
		{
			backupPlan.ForceFullSchedule.Enabled = false;
		}
		// Actions are read only from a shown step; otherwise the plan keeps the actions it already
		// had.
		if (prePostActionsStep.ShowStep)
		{
			backupPlan.Actions = prePostActionsStep.Actions;
		}
		backupPlan.Notification = notificationStep.NotificationObject;
		backupPlan.WindowsEventLogNotification = notificationStep.WindowsEventLogNotificationSettings;
		// Runs last, after every plan field above has been written, so PlanStore.B receives the
		// fully updated plan.
		PlanStore.B(backupPlan);
	}
}
