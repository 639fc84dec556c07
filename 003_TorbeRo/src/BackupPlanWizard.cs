using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Console.Wizard.Common;
using TorbeRo.Backup.Console.Wizard.CreateBackupPlan;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine.Plan;
using static TorbeRo.Backup.Engine.PlanHistory.SqliteDatabaseAccessor;
using TorbeRo.Backup.Engine.Utils.Schedule;
using TorbeRo.Wizard;
using CreateBackupPlan = TorbeRo.Backup.Console.Wizard.CreateBackupPlan;
using PlanStore = PlanRepository;

/// <summary>
/// Create backup plan wizard.
/// </summary>
public class BackupPlanWizard : BackupPlanWizardBase
{
	/// <summary>
	/// Mode.
	/// </summary>
	private CreateBackupPlan.BackupMode mode;

	/// <summary>
	/// Cloud mode.
	/// </summary>
	private readonly CreateBackupPlan.BackupMode cloudMode;

	/// <summary>
	/// File system mode.
	/// </summary>
	private readonly BackupModeFolderBrowser localFolderMode;

	/// <summary>
	/// Block level options.
	/// </summary>
	private readonly BlockLevelOptions cloudBlockLevel;

	/// <summary>
	/// Backup source.
	/// </summary>
	private readonly BackupSource cloudBackupSource;

	/// <summary>
	/// Network shares step.
	/// </summary>
	private readonly NetworkSharesStep uncPathPassword;

	/// <summary>
	/// Files for backup.
	/// </summary>
	private readonly FilesForBackup filesForBackup;

	/// <summary>
	/// Files for compress.
	/// </summary>
	private readonly FilesForCompress filesForCompress;

	/// <summary>
	/// Purge.
	/// </summary>
	private readonly CreateBackupPlan.Purge purge;

	/// <summary>
	/// Schedule.
	/// </summary>
	private readonly CreateBackupPlan.Schedule schedule;

	/// <summary>
	/// Force full backup schedule step.
	/// </summary>
	private readonly FullBackupScheduleStep forceFullSchedule;

	/// <summary>
	/// Prepost actions.
	/// </summary>
	private readonly CreateBackupPlan.PrePostActions preActions;

	/// <summary>
	/// Plan name step.
	/// </summary>
	private readonly PlanNameStep planNameStep;

	/// <summary>
	/// Import device step.
	/// </summary>
	private readonly ImportDeviceStep selectSourceVolume;

	/// <summary>
	/// Import options step.
	/// </summary>
	private readonly ImportOptionsStep selectDestinationVolume;

	/// <summary>
	/// Import job status step.
	/// </summary>
	private readonly ImportStatusStep importStatusStep;

	/// <summary>
	/// Summary step.
	/// </summary>
	private readonly Summary jobResultSumary;

	/// <summary>
	/// Plan.
	/// </summary>
	private readonly Plan plan;

	/// <summary>
	/// Is plan running.
	/// </summary>
	private readonly bool isRunning;

	/// <summary>
	/// Is local backup requested.
	/// </summary>
	private bool isLocalBackupRequested;

	/// <summary>
	/// Plan import settings.
	/// </summary>
	protected ImportSettings PendingImport;

	/// <summary>
	/// Determines whether supports local backup.
	/// </summary>
	/// <value>
	/// 	<c>true</c> if is local backup; otherwise, <c>false</c>.
	/// </value>
	protected bool IsLocalBackup
	{
		get
		{
			if (FeatureFlags.IsSimpleMode)
			{
				return false;
			}

			// A null mode means no backup mode step applies to the chosen connection. In that case
			// the connection type alone decides whether the backup counts as local.
			if (mode == null)
			{
				if (SelectedConnection is GlacierConnection)
				{
					return false;
				}

				if (SelectedConnection is FileSystemConnection)
				{
					return true;
				}

				Log.Error2(Localization.ResourceKeys.LogAssertUnexpectedConnection());
			}

			// When mode is null and the connection is neither Glacier nor file system, the error
			// is logged and control falls through to this line, which then dereferences the null
			// mode.
			return mode.IsSimpleMode;
		}
	}

	/// <summary>
	/// Gets the custom path.
	/// </summary>
	/// <value>
	/// The custom path.
	/// </value>
	protected string CustomPath
	{
		get
		{
			if (FeatureFlags.IsSimpleMode)
			{
				return null;
			}

			if (mode == null)
			{
				return null;
			}

			return mode.CustomPath;
		}
	}

	/// <summary>
	/// Determines whether VSS used always.
	/// </summary>
	/// <value>
	/// 	<c>true</c> if VSS used always; otherwise, <c>false</c>.
	/// </value>
	protected bool AlwaysUseVSS
	{
		get
		{
			// In simple mode the backup mode steps are never created, so the VSS choice comes from
			// the block level step instead.
			if (FeatureFlags.IsSimpleMode)
			{
				return cloudBlockLevel.ForceUseVss;
			}

			if (mode == null)
			{
				return false;
			}

			return mode.ForceUseVss;
		}
	}

	/// <summary>
	/// Differential backup.
	/// </summary>
	/// <value><c>true</c> if differential backup; otherwise, <c>false</c>.</value>
	protected bool DifferentialBackup
	{
		get
		{
			// This follows the same split as AlwaysUseVSS: in simple mode the value comes from the
			// block level step, otherwise from the active backup mode step.
			if (FeatureFlags.IsSimpleMode)
			{
				return cloudBlockLevel.UseDifferential;
			}

			if (mode == null)
			{
				return false;
			}

			return mode.UseDifferential;
		}
	}

	/// <summary>
	/// Determines whether file names encryption was chosen.
	/// </summary>
	/// <value>
	/// 	<c>true</c> if file names encryption was chosen; otherwise, <c>false</c>.
	/// </value>
	private bool ChosenFileNameEncryption
	{
		get
		{
			// If the compression and encryption step is hidden, any encryption flags it still
			// holds are ignored. This keeps the result consistent with OnSummaryLeave, which turns
			// encryption off when the step is not shown.
			if (!filesForCompress.ShowStep)
			{
				return false;
			}

			return filesForCompress.EncryptionIsEnabled && filesForCompress.UseFileNameEncryption;
		}
	}

	/// <summary>
	/// Determines whether aws import\export was chosen
	/// </summary>
	/// <value>
	/// 	<c>true</c> if aws import\export was chosen; otherwise, <c>false</c>.
	/// </value>
	private bool ChosenAwsImportExport
	{
		get
		{
			if (FeatureFlags.IsSimpleMode)
			{
				return false;
			}

			// Import and export is offered only for S3 connections. The user must also have ticked
			// the option on the plan name step.
			return storageStep.Connection is S3Connection && planNameStep.UseAwsImportExport;
		}
	}

	/// <summary>
	/// Sets whether the plan backs up to the local computer.
	/// </summary>
	/// <param name="isLocal">if set to <c>true</c> the backup is local.</param>
	public void SetLocalBackup(bool isLocal)
	{
		// This flag is read and then cleared when the welcome step is entered, so the request
		// applies at most once.
		isLocalBackupRequested = isLocal;

		if (isLocal)
		{
			storageStep.IsLocalBackup = true;
		}
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="BackupPlanWizard"/> class.
	/// </summary>
	/// <param name="plan">The plan.</param>
	public BackupPlanWizard(Plan plan)
	{
		this.plan = plan;

		// Status can be null, for example for a plan that has never run. In that case isRunning
		// keeps its default of false.
		if (this.plan.Status != null)
		{
			this.isRunning = this.plan.Status.IsRunning;
		}

		this.wizardForm.Text = Resources.strCreateBackupPlanWizard;
		this.wizardForm.Wizard += this.OnWizard;

		welcomeStep.Title = Resources.strBackupWelcomeTitle;
		welcomeStep.Description = Resources.strBackupWelcomeDescription;
		welcomeStep.Picture = Resources.BackupWelcome;
		welcomeStep.EnterStep += this.OnWelcomeStepEntered;
		this.wizardForm.AddStep(welcomeStep);
		// The account step is added only in simple mode, and only when no account exists yet, so
		// the user can create one before picking storage.
		if (FeatureFlags.IsSimpleMode)
		{
			if (EngineSettings.Instance.Accounts.Count == 0)
			{
				accountStep = new SGAccount();
				accountStep.OnCompleted += this.OnSGAccountCompleted;
				accountStep.StepEvent += this.OnSGAccountStepEvent;
				this.wizardForm.AddStep(accountStep);
			}
		}

		storageStep = new SelectStorage();
		storageStep.Connection = EngineSettings.Instance.GetAccountByID(AppSettingsStore.Instance.DefaultStorageAccount);
		storageStep.AddStorageChanged(this.OnStorageChanged);
		storageStep.StepEvent += this.OnSelectConnectionStepEvent;
		this.wizardForm.AddStep(storageStep);

		this.planNameStep = new PlanNameStep();
		this.planNameStep.SavePlanInCloud = plan.SavePlanInCloud;

		// Only a plan that already has a name is treated as an edit. Only then is the import job
		// state restored and the import toggle handler attached.
		if (!String.IsNullOrEmpty(this.plan.Name))
		{
			this.planNameStep.PlanName = this.plan.Name;

			this.planNameStep.AddUseAmazonImportChanged(this.OnUseAmazonImportChanged);
			if (FeatureFlags.IsAwsImportExportFeatureEnable)
			{
				// A plan with an unfinished import job keeps its storage locked, because the job
				// is bound to that connection.
				if (plan.ImportSettings != null && ConsoleActions.GetImportStatus(plan) != ImportStatus.Finished)
				{
					storageStep.Enabled = false;
					this.planNameStep.JobID = plan.ImportSettings.JobID;
					this.planNameStep.AllowAwsImportExport = true;
					this.planNameStep.UseAwsImportExport = true;
					this.planNameStep.ShowImportJobStatus = true;
					// Any status other than None, Transfered or InProgress is treated as a broken
					// invariant. Finished cannot reach this switch because the enclosing condition
					// excludes it.
					switch (ConsoleActions.GetImportStatus(plan))
					{
						case ImportStatus.None:
						case ImportStatus.Transfered:
							this.planNameStep.Status = plan.GetImportStatusDescription();
							break;
						case ImportStatus.InProgress:
							this.planNameStep.Status = ImportJobHelper.GetManageDeviceTitle();
							this.planNameStep.ShowLinkInStatus = true;
							this.planNameStep.AddWarningLinkClicked(this.OnLinkClickedStep);
							break;
						default:
							Log.Error2(Localization.ResourceKeys.LogAssertUnexpectedImportStatus());
							throw new ArgumentOutOfRangeException();
					}

					this.planNameStep.CreatedDate = ConsoleActions.GetImportTime(plan);
				}
				else
				{
					this.planNameStep.UseAwsImportExport = false;
				}
			}
		}

		this.planNameStep.EnterStep += this.OnPlanNameStepEntered;
		this.planNameStep.ExitToStep += this.UpdateImportSteps;
		this.wizardForm.AddStep(this.planNameStep);
		if (!FeatureFlags.IsSimpleMode)
		{
			// Both mode steps start hidden. UpdateBackupMode later shows at most one of them,
			// depending on the selected connection.
			List<CreateBackupPlan.BackupMode> modeSteps = new List<CreateBackupPlan.BackupMode>();
			this.localFolderMode = new BackupModeFolderBrowser();
			this.cloudMode = new CreateBackupPlan.BackupMode();
			modeSteps.Add(this.cloudMode);
			modeSteps.Add(this.localFolderMode);

			foreach (CreateBackupPlan.BackupMode backupMode in modeSteps)
			{
				backupMode.IsSimpleMode = plan.IsSimple;
				backupMode.CustomPath = plan.CustomPath;
				backupMode.ShowStep = false;
				backupMode.UseDifferential = plan.UseDifferentialUpload;
				backupMode.ForceUseVss = plan.AlwaysUseVSS;

				this.wizardForm.AddStep(backupMode);
			}
		}

		if (FeatureFlags.IsSimpleMode)
		{
			cloudBlockLevel = new BlockLevelOptions();
			cloudBlockLevel.UseDifferential = plan.UseDifferentialUpload;
			cloudBlockLevel.ForceUseVss = plan.AlwaysUseVSS;
			cloudBlockLevel.EnterStep += this.OnBlockLevelOptionStepEvent;
			this.wizardForm.AddStep(cloudBlockLevel);
		}

		// This collects the shares that other plans already back up, skipping this plan and cloud
		// backup plans. The source step can then flag those shares.
		List<string> usedShares = new List<string>();

		foreach (BasePlan bplan in PlanStore.GetPlans())
		{
			var otherPlan = bplan as Plan;
			if (otherPlan != null && !(otherPlan is BaseCloudBackupPlan) && otherPlan != this.plan)
			{
				foreach (PlanItem item in otherPlan.Items)
				{
					var networkSharePath = PathHelper.GetNetworkSharePath(item.Path);
					// The duplicate check compares the lowercased path, but the path is stored
					// with its original casing. So two plans using "\\Srv\A" and "\\srv\a" both
					// pass the check and are both added.
					if (!string.IsNullOrEmpty(networkSharePath) && !usedShares.Contains(networkSharePath.ToLower()))
					{
						usedShares.Add(networkSharePath);
					}
				}
			}
		}

		this.cloudBackupSource = new BackupSource();
		this.cloudBackupSource.SelectedItems = this.plan.Items;
		this.cloudBackupSource.ExcludedItems = this.plan.ExcludedItems;
		this.cloudBackupSource.EnterStep += this.OnBackupSourceEntered;
		this.cloudBackupSource.StepEvent += this.OnBackupSourceLeave;
		this.cloudBackupSource.UsedShares = usedShares;
		this.wizardForm.AddStep(this.cloudBackupSource);

		this.uncPathPassword = new NetworkSharesStep();
		this.uncPathPassword.ShowStep = false;
		this.uncPathPassword.AddCompleted(this.OnUNCPasswordCompleted);
		this.wizardForm.AddStep(this.uncPathPassword);

		this.filesForBackup = new FilesForBackup();
		this.filesForBackup.Filter = this.plan.BackupFilter;
		this.filesForBackup.SkipFolders = this.plan.ExcludeFodlerList;
		this.filesForBackup.BackupEmptyFolders = this.plan.BackupEmptyFolders;
		this.filesForBackup.BackupOnlyAfterUTC = this.plan.BackupOnlyAfterUTC;
		this.filesForBackup.BackupAfterDays = this.plan.BackupOnlyModifiedDaysAgo;
		this.filesForBackup.MaxFileSize = this.plan.MaxFileSize;
		this.wizardForm.AddStep(this.filesForBackup);

		this.filesForCompress = new FilesForCompress();
		this.filesForCompress.CompressionIsEnabled = this.plan.UseCompression;
		// The compression filter is loaded only when compression is on, so a stale filter is not
		// shown for a plan without compression.
		if (this.plan.UseCompression)
		{
			this.filesForCompress.Filter = this.plan.CompressionFilter;
		}

		this.filesForCompress.EncryptionIsEnabled = this.plan.UseEncryption;
		this.filesForCompress.EncryptionAlgorithm = this.plan.EncryptionAlgorithm;
		this.filesForCompress.EncryptionKeySize = this.plan.EncryptionKeySize;
		this.filesForCompress.Password = this.plan.EncryptionPassword;
		this.filesForCompress.UseSSE = this.plan.UseServerSideEncryption;
		this.filesForCompress.UseFileNameEncryption = this.plan.UseFileNameEncryption;
		this.filesForCompress.EnterStep += this.OnFilesForCompressEntered;
		this.filesForCompress.UseRRS = this.plan.UseRRS;
		this.wizardForm.AddStep(this.filesForCompress);

		this.purge = new CreateBackupPlan.Purge();
		this.purge.UseDefaults = this.plan.RetentionUseDefaultSettings;
		this.purge.NumberOfVersions = this.plan.RetentionNumberOfVersions;
		this.purge.RetentionTime = this.plan.RetentionTime;
		this.purge.RetentionDeleteLastVersion = this.plan.RetentionDeleteLastVersion;
		this.purge.DeleteFiles = this.plan.DeleteCloudVersionIfDeletedLocally;
		this.purge.DeleteFilesAfter = this.plan.DeleteIfDeletedLocallyAfter;
		this.purge.EnterStep += this.OnPurgeEntered;
		this.wizardForm.AddStep(this.purge);

		this.schedule = new CreateBackupPlan.Schedule();
		this.schedule.ScheduleObject = this.plan.Schedule;
		this.schedule.ForceMissed = this.plan.ForceMissedSchedule;
		this.schedule.AddExcludeMappedDriveLinkClicked(this.OnExcludeMappedDriveLinkClicked);
		this.schedule.EnterStep += this.OnScheduleEntered;
		this.wizardForm.AddStep(this.schedule);

		this.forceFullSchedule = new FullBackupScheduleStep();

		// The full backup schedule step is always added, but OnScheduleEntered shows it only for
		// non-local differential backups.
		this.forceFullSchedule.SetSchedule(plan.ForceFullSchedule);

		this.forceFullSchedule.SetDifferentialEnabled(plan.ForceFullApplyDiffSizeCondition);
		this.forceFullSchedule.SetDifferentialSize(plan.ForceFullDiffSizeCondition);

		this.wizardForm.AddStep(this.forceFullSchedule);

		this.preActions = new CreateBackupPlan.PrePostActions();
		this.preActions.EnterStep += this.OnPreActionsEntered;
		// The pre/post actions step is always created, because OnPreActionsEntered and the summary
		// use it. It is added to the wizard only when the feature flag allows it.
		if (FeatureFlags.AllowExecActionsBeforeAfter)
		{
			this.wizardForm.AddStep(this.preActions);
		}

		this.notificationStep = new CreateBackupPlan.Notification();
		// A clone of the global notification settings is passed, so edits on this step do not
		// change the shared settings object.
		this.notificationStep.NotificationSettings = (GlobalNotificationSettings)EngineSettings.Instance.NotificationSettings.Clone();
		this.notificationStep.NotificationObject = this.plan.Notification;
		this.notificationStep.WindowsEventLogNotificationSettings = this.plan.WindowsEventLogNotification;
		this.notificationStep.EnterStep += this.OnNotificationEntered;
		this.wizardForm.AddStep(this.notificationStep);
		// The three import steps start hidden. UpdateImportSteps shows them only when a new S3
		// import job is being set up.
		this.selectSourceVolume = new ImportDeviceStep();
		this.selectSourceVolume.ShowStep = false;
		this.wizardForm.AddStep(this.selectSourceVolume);

		this.selectDestinationVolume = new ImportOptionsStep();
		this.selectDestinationVolume.ShowStep = false;
		this.selectDestinationVolume.StepEvent += this.OnImportOptionsLeave;
		this.wizardForm.AddStep(this.selectDestinationVolume);

		this.importStatusStep = new ImportStatusStep();
		this.importStatusStep.ShowStep = false;
		// The Back button is disabled both on entry and when returning to this step. Once a job
		// has been created, the user cannot step back and change device options.
		this.importStatusStep.Back += this.OnImportStatusEntered;
		this.importStatusStep.EnterStep += this.OnImportStatusEntered;
		this.wizardForm.AddStep(this.importStatusStep);

		this.jobResultSumary = new Summary();
		this.jobResultSumary.EnterStep += this.OnSummaryEntered;
		this.jobResultSumary.StepEvent += this.OnSummaryLeave;
		this.wizardForm.AddStep(this.jobResultSumary);

		this.finishStep.Title = Resources.strBackupFinishTitle;
		this.finishStep.Description = string.Empty;
		this.finishStep.CheckBoxText = Resources.strRunBackupNow;
		this.finishStep.EnterStep += this.OnCompleteStepEntered;
		this.finishStep.StepEvent += this.OnWizardFinished;
		this.wizardForm.AddStep(this.finishStep);
	}

	/// <summary>
	/// Gets the actual plan.
	/// </summary>
	/// <returns>Plan.</returns>
	protected override BasePlan GetPlan()
	{
		return this.plan;
	}

	/// <summary>
	/// Updates the backup mode.
	/// </summary>
	/// <param name="backupMode">Backup mode.</param>
	private void UpdateBackupMode(CreateBackupPlan.BackupMode backupMode)
	{
		this.mode = backupMode;
		// At most one of the two mode steps is visible at a time. Passing null hides both and
		// clears mode.
		if (backupMode == this.localFolderMode)
		{
			this.localFolderMode.ShowStep = true;
		}
		else if (this.localFolderMode != null)
		{
			this.localFolderMode.ShowStep = false;
		}

		// The null checks on the mode steps are needed because neither mode step exists in simple
		// mode.
		if (backupMode == this.cloudMode)
		{
			this.cloudMode.ShowStep = true;
		}
		else if (this.cloudMode != null)
		{
			this.cloudMode.ShowStep = false;
		}
	}

	/// <summary>
	/// Connection changed.
	/// </summary>
	private void ConnectionChanged()
	{
		// A file system connection uses the folder browser mode, Glacier uses no mode at all, and
		// any other connection uses the cloud mode.
		if (storageStep.Connection is FileSystemConnection && this.localFolderMode != null)
		{
			UpdateBackupMode(this.localFolderMode);
		}
		else if (storageStep.Connection is GlacierConnection)
		{
			this.UpdateBackupMode(null);
		}
		else if (this.cloudMode != null)
		{
			UpdateBackupMode(this.cloudMode);
		}

		// Import visibility, the mode's connection and the file filter capabilities all depend on
		// the connection. They are refreshed only once a connection is set.
		if (this.storageStep.Connection != null)
		{
			this.planNameStep.AllowAwsImportExport = (this.storageStep.Connection is S3Connection);
			this.UpdateImportSteps(this, EventArgs.Empty);
			if (this.mode != null)
			{
				this.mode.SelectedConnection = storageStep.Connection;
			}

			this.filesForBackup.ApplyConnectionCapabilities(storageStep.Connection);
		}
	}

	/// <summary>
	/// Handles the Wizard event of the OnWizard control.
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">The <see cref="System.ComponentModel.CancelEventArgs"/> instance containing the event data.</param>
	private void OnWizard(object sender, CancelEventArgs e)
	{
		// Closing or cancelling the wizard needs confirmation only while the network share
		// credentials step is current.
		if (this.wizardForm.CurrentStep != this.uncPathPassword)
		{
			return;
		}

		if (!this.uncPathPassword.ConfirmClose())
		{
			e.Cancel = true;
		}
	}

	/// <summary>
	/// Called when [welcome step entered].
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
	private void OnWelcomeStepEntered(object sender, EventArgs e)
	{
		if (this.isLocalBackupRequested)
		{
			this.wizardForm.BackupNow();
		}

		// This is cleared after the first entry, so coming back to the welcome step does not
		// trigger a second backup.
		this.isLocalBackupRequested = false;
	}

	/// <summary>
	/// Called when [select connection step event].
	/// </summary>
	/// <param name="e">The <see cref="CancelEventArgs"/> instance containing the event data.</param>
	private void OnSelectConnectionStepEvent(CancelEventArgs e)
	{
		this.ConnectionChanged();
	}

	/// <summary>
	/// Called when [storage changed].
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
	private void OnStorageChanged(object sender, EventArgs e)
	{
		this.ConnectionChanged();
	}

	/// <summary>
	/// Called when [sG account step event].
	/// </summary>
	/// <param name="e">The <see cref="CancelEventArgs"/> instance containing the event data.</param>
	private void OnSGAccountStepEvent(CancelEventArgs e)
	{
		// Leaving the account step is always cancelled. Save is expected to raise OnCompleted,
		// which then advances the wizard.
		e.Cancel = true;
		this.accountStep.Save();
	}

	/// <summary>
	/// Handles the Completed event of the accountStep control.
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
	private void OnSGAccountCompleted(object sender, EventArgs e)
	{
		this.wizardForm.MoveToNextStep();
	}

	/// <summary>
	/// Called when [backup source entered].
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
	private void OnBackupSourceEntered(object sender, EventArgs e)
	{
		this.cloudBackupSource.ShowUseVSSWarning = AlwaysUseVSS || this.DifferentialBackup;
	}

	/// <summary>
	/// Called when [backup source leave].
	/// </summary>
	/// <param name="e">The <see cref="System.ComponentModel.CancelEventArgs"/> instance containing the event data.</param>
	private void OnBackupSourceLeave(CancelEventArgs e)
	{
		// The credentials step is shown when a selected source is a share or mapped drive, or when
		// the file system destination is a network path.
		bool showPasswords = false;
		if (this.cloudBackupSource.SelectedNetworkSharesAndMappedDrives.Count > 0)
		{
			showPasswords = true;
			this.uncPathPassword.SetShares(this.cloudBackupSource.SelectedNetworkSharesAndMappedDrives);
		}
		else
		{
			this.uncPathPassword.SetShares(new List<string>());
		}

		// Clearing right after SetShares means the list afterwards holds at most the destination
		// share added below. What this leaves of the source shares depends on how SetShares stores
		// its argument.
		this.uncPathPassword.GetShares().Clear();

		if (this.storageStep.Connection is FileSystemConnection)
		{
			var connection = (FileSystemConnection)this.storageStep.Connection;
			if (PathHelper.IsUncPath(connection.Path) || !string.IsNullOrEmpty(PathHelper.GetNetworkSharePath(connection.Path)))
			{
				showPasswords = true;
				this.uncPathPassword.GetShares().Add(((FileSystemConnection)this.storageStep.Connection).Path);
			}
		}

		this.uncPathPassword.ShowStep = showPasswords;
	}

	/// <summary>
	/// Handles the Completed event of the uncPathPassword control.
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
	private void OnUNCPasswordCompleted(object sender, EventArgs e)
	{
		this.wizardForm.MoveToNextStep();
	}

	/// <summary>
	/// Called when [files for compress entered].
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
	private void OnFilesForCompressEntered(object sender, EventArgs e)
	{
		bool useBlockLevel = true;

		// A local backup skips block level options when it uses differential mode, or when it
		// targets the local folder mode.
		if (this.IsLocalBackup)
		{
			if (this.mode.UseDifferential)
			{
				useBlockLevel = false;
			}
			else if (this.mode == this.localFolderMode)
			{
				useBlockLevel = false;
			}
		}

		filesForCompress.ApplyConnectionSettings(this.SelectedConnection, !this.IsLocalBackup, !this.ChosenAwsImportExport, useBlockLevel,
			true, true);
	}

	/// <summary>
	/// Called when [purge entered].
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
	private void OnPurgeEntered(object sender, EventArgs e)
	{
		this.purge.IsSimpleMode = this.IsLocalBackup;
	}

	/// <summary>
	/// Called when [schedule entered].
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
	private void OnScheduleEntered(object sender, EventArgs e)
	{
		this.schedule.SetShareUsage(this.cloudBackupSource.IsShareFolderSelected, this.cloudBackupSource.IsNetworkShareOrMappedSelected);
		// The full backup schedule only applies to non-local differential backups, so the step is
		// hidden otherwise.
		this.forceFullSchedule.ShowStep = !this.IsLocalBackup && this.DifferentialBackup;
	}

	/// <summary>
	/// Called when [exclude mapped drive link clicked].
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
	private void OnExcludeMappedDriveLinkClicked(object sender, EventArgs e)
	{
		// This handler takes the user back to the backup source step, where the mapped drive can be cleared.
		this.wizardForm.GoToStep(this.cloudBackupSource);
	}

	/// <summary>
	/// Called when [pre actions entered].
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
	private void OnPreActionsEntered(object sender, EventArgs e)
	{
		this.preActions.Actions = this.plan.Actions;
		// A plan scheduled by RecurType.StartBackupTracker gets no pre/post actions, so the step
		// is disabled for it.
		this.preActions.Enabled = this.schedule.ScheduleObject.RecurType != RecurType.StartBackupTracker;
	}

	/// <summary>
	/// Called when [notification entered].
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
	private void OnNotificationEntered(object sender, EventArgs e)
	{
		if (this.storageStep != null)
		{
			// A detailed report needs signed URLs. It is also not offered when file names are
			// encrypted.
			this.notificationStep.IsSupportGenerateDetailedReport = !this.ChosenFileNameEncryption &&
				storageStep.Connection.IsSupportSignedUrl;
		}
	}

	/// <summary>
	/// Called when [plan name step entered].
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
	private void OnPlanNameStepEntered(object sender, EventArgs e)
	{
		if (!FeatureFlags.IsSimpleMode)
		{
			this.planNameStep.AllowAwsImportExport = (this.storageStep.Connection is S3Connection);
		}
	}

	/// <summary>
	/// Shows or hides the import steps.
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
	private void UpdateImportSteps(object sender, EventArgs e)
	{
		// The import steps appear only for a new job. A plan that already has ImportSettings shows
		// its status on the plan name step instead.
		if (this.ChosenAwsImportExport && this.plan.ImportSettings == null)
		{
			this.selectSourceVolume.ShowStep = true;
			this.selectDestinationVolume.ShowStep = true;
			this.importStatusStep.ShowStep = true;
		}
		else
		{
			this.selectSourceVolume.ShowStep = false;
			this.selectDestinationVolume.ShowStep = false;
			this.importStatusStep.ShowStep = false;
		}
	}

	/// <summary>
	/// Called when [use amazon import changed].
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
	private void OnUseAmazonImportChanged(object sender, EventArgs e)
	{
		// Nothing happens unless there is an existing job to cancel. For a new plan, the toggle
		// only changes which steps are visible.
		if (this.plan.ImportSettings == null)
		{
			return;
		}

		if (!this.planNameStep.UseAwsImportExport)
		{
			// Unticking the option cancels the job, clears the status, and saves the plan
			// immediately, before the wizard finishes. If the user says No, the tick is put back.
			if (MessageBox.Show(this.wizardForm, Resources.strAWSImportJobWillBeCancelled, this.wizardForm.Text,
				MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
			{
				this.plan.CancelImportJob();
				this.planNameStep.ShowImportJobStatus = false;
				this.planNameStep.ShowLinkInStatus = false;
				this.storageStep.Enabled = true;
				if (this.plan.Status != null)
				{
					this.plan.Status.Description = string.Empty;
					this.plan.Status.SaveAlways();
				}

				this.plan.ImportSettings = null;

				PlanStore.UpdatePlan(this.plan);
			}
			else
			{
				this.planNameStep.UseAwsImportExport = true;
			}
		}
	}

	/// <summary>
	/// Called when [link clicked step].
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
	private void OnLinkClickedStep(object sender, EventArgs e)
	{
		if (MessageBox.Show(this.wizardForm, Resources.strAWSImportNotAllFilesCopied, this.wizardForm.Text,
			MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK)
		{
			// If the user accepts the warning, the job is marked as transferred even though not
			// all files may have been copied. The link is then hidden so this cannot be repeated.
			ConsoleActions.SetImportStatus(plan, ImportStatus.Transfered);
			this.planNameStep.ShowLinkInStatus = false;
			this.planNameStep.Status = ((S3Connection)plan.GetActualConnection()).GetImportStatusDescription(this.plan.ImportSettings.JobID);
		}
	}

	/// <summary>
	/// Called when [import options leave].
	/// </summary>
	/// <param name="e">The <see cref="System.ComponentModel.CancelEventArgs"/> instance containing the event data.</param>
	private void OnImportOptionsLeave(CancelEventArgs e)
	{
		this.wizardForm.Cursor = Cursors.WaitCursor;

		// A fresh ImportSettings object is built on every attempt. It becomes part of the plan
		// only in OnSummaryLeave, when import and export is still chosen.
		this.PendingImport = new ImportSettings();
		this.PendingImport.DevicePath = this.selectSourceVolume.GetDevicePath();
		this.PendingImport.DeviceID = this.selectSourceVolume.GetDeviceID();

		try
		{
			string manifest;
			this.PendingImport.JobID = ((S3Connection)SelectedConnection).CreateJob(
				this.selectSourceVolume.GetDeviceID(),
				this.selectSourceVolume.GetSelectedRegion(),
				this.selectDestinationVolume.GetStorageClass(),
				this.selectDestinationVolume.GetServerSideEncryption(), this.filesForCompress.UseRRS,
				out manifest);

			BaseDatabaseUtil.UpdateAwsDeviceInfo(this.PendingImport);
			this.importStatusStep.SetSourceVolumes(this.selectSourceVolume.GetDeviceID());
			this.importStatusStep.SetJob(this.PendingImport.JobID);
			this.importStatusStep.SetManifest(manifest);

			// Once the job exists, cancelling the wizard deletes it, so no orphaned job is left
			// with the service.
			this.wizardForm.AddOnCancel(this.OnCancelJobCreated);
		}
		catch (Exception exception)
		{
			Log.ErrorWithException(Localization.ResourceKeys.LogAssertAwsExportFail(), exception);
			MessageBox.Show(
				this.wizardForm, exception.Message, EngineSettings.ProductName,
				MessageBoxButtons.OK, MessageBoxIcon.Error);
			// If job creation fails, the user stays on the options step to retry. Because the
			// cancel hook is registered only after success, there is never a failed job to delete.
			e.Cancel = true;
		}
		finally
		{
			this.wizardForm.Cursor = Cursors.Default;
		}
	}

	/// <summary>
	/// Called when [cancel job created].
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
	private void OnCancelJobCreated(object sender, EventArgs e)
	{
		((S3Connection)this.SelectedConnection).DeleteJob(this.PendingImport.JobID);
	}

	/// <summary>
	/// Called when [import status entered].
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
	private void OnImportStatusEntered(object sender, EventArgs e)
	{
		this.wizardForm.ButtonBackEnabled = false;
	}

	/// <summary>
	/// Called when [summary entered].
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
	private void OnSummaryEntered(object sender, EventArgs e)
	{
		StringBuilder sb = new StringBuilder();

		sb.AppendLine(this.planNameStep.SummaryText);
		sb.AppendLine();

		if (!FeatureFlags.IsSimpleMode)
		{
			if (this.mode != null)
			{
				sb.AppendLine(this.mode.SummaryText);
			}

			sb.AppendLine(storageStep.SummaryText);
		}

		sb.AppendFormat(Resources.strBackupSources, OverviewPlanPresenter.JoinPlanItemPaths(this.cloudBackupSource.SelectedItems));
		sb.AppendLine();

		if (this.cloudBackupSource.ExcludedItems != null && this.cloudBackupSource.ExcludedItems.Count > 0)
		{
			sb.AppendFormat(Resources.strBackupSourcesExcluded, OverviewPlanPresenter.JoinPlanItemPaths(this.cloudBackupSource.ExcludedItems));
			sb.AppendLine();
		}

		sb.AppendLine(this.filesForBackup.SummaryText);
		sb.AppendLine(this.filesForCompress.SummaryText);
		sb.AppendLine(this.purge.SummaryText);
		sb.AppendLine(this.schedule.SummaryText);

		if (this.forceFullSchedule.ShowStep)
		{
			sb.AppendLine(this.forceFullSchedule.SummaryText);
		}

		// The pre/post actions summary uses Append rather than AppendLine, so its text is expected
		// to end with its own line break.
		if (this.preActions.ShowStep && !String.IsNullOrEmpty(this.preActions.SummaryText))
		{
			sb.Append(this.preActions.SummaryText);
		}

		sb.AppendLine(this.notificationStep.SummaryText);

		if (this.ChosenAwsImportExport)
		{
			sb.AppendLine(this.importStatusStep.SummaryText);
		}

		this.jobResultSumary.SummaryText = sb.ToString();
	}

	/// <summary>
	/// Called when [summary leave].
	/// </summary>
	/// <param name="e">The <see cref="System.ComponentModel.CancelEventArgs"/> instance containing the event data.</param>
	private void OnSummaryLeave(CancelEventArgs e)
	{
		// plan params
		this.plan.Name = this.planNameStep.PlanName;
		this.plan.SavePlanInCloud = this.planNameStep.SavePlanInCloud;

		this.plan.IsSimple = this.IsLocalBackup;
		this.plan.CustomPath = this.CustomPath;
		this.plan.UseDifferentialUpload = this.DifferentialBackup;
		this.plan.AlwaysUseVSS = this.AlwaysUseVSS;

		this.plan.ConnectionID = this.SelectedConnection.ID;

		this.plan.Items = cloudBackupSource.SelectedItems;
		this.plan.ExcludedItems = cloudBackupSource.ExcludedItems;

		this.plan.BackupFilter = this.filesForBackup.Filter;
		this.plan.ExcludeFodlerList = this.filesForBackup.SkipFolders;
		this.plan.BackupEmptyFolders = this.filesForBackup.BackupEmptyFolders;
		this.plan.BackupOnlyAfterUTC = this.filesForBackup.BackupOnlyAfterUTC;
		this.plan.BackupOnlyModifiedDaysAgo = this.filesForBackup.BackupAfterDays;
		this.plan.MaxFileSize = this.filesForBackup.MaxFileSize;

		// When the compression step is hidden, compression, encryption and RRS are all turned off.
		// The compression filter and encryption keys already in the plan are left as they were.
		if (!this.filesForCompress.ShowStep)
		{
			this.plan.UseCompression = false;
			this.plan.UseEncryption = false;
			this.plan.UseRRS = false;
		}
		else
		{
			this.plan.UseCompression = this.filesForCompress.CompressionIsEnabled;
			this.plan.CompressionFilter = this.filesForCompress.Filter;
			this.plan.UseEncryption = this.filesForCompress.EncryptionIsEnabled;
			// The algorithm, key size and password are overwritten only when encryption is on.
			// When it is off, the previous values stay in the plan.
			if (this.plan.UseEncryption)
			{
				this.plan.EncryptionAlgorithm = this.filesForCompress.EncryptionAlgorithm;
				this.plan.EncryptionKeySize = this.filesForCompress.EncryptionKeySize;
				this.plan.EncryptionPassword = this.filesForCompress.Password;
			}

			this.plan.UseRRS = this.filesForCompress.UseRRS;
			this.plan.UseServerSideEncryption = this.filesForCompress.UseSSE;
			this.plan.UseFileNameEncryption = this.filesForCompress.UseFileNameEncryption;
		}

		if (this.preActions.ShowStep)
		{
			this.plan.Actions = this.preActions.Actions;
		}

		this.plan.Notification = this.notificationStep.NotificationObject;
		this.plan.WindowsEventLogNotification = this.notificationStep.WindowsEventLogNotificationSettings;

		this.plan.RetentionUseDefaultSettings = this.purge.UseDefaults;

		// With default retention, the custom retention values already in the plan are kept but not
		// used.
		if (!this.plan.RetentionUseDefaultSettings)
		{
			this.plan.RetentionNumberOfVersions = this.purge.NumberOfVersions;
			this.plan.RetentionTime = this.purge.RetentionTime;
			this.plan.RetentionDeleteLastVersion = this.purge.RetentionDeleteLastVersion;
		}

		this.plan.DeleteCloudVersionIfDeletedLocally = this.purge.DeleteFiles;
		this.plan.DeleteIfDeletedLocallyAfter = this.purge.DeleteFilesAfter;

		this.plan.Schedule = this.schedule.ScheduleObject;
		this.plan.ForceMissedSchedule = this.schedule.ForceMissed;

		if (this.forceFullSchedule.ShowStep)
		{
			this.plan.ForceFullSchedule = this.forceFullSchedule.GetSchedule();
			this.plan.ForceFullApplyDiffSizeCondition = this.forceFullSchedule.GetDifferentialEnabled();
			this.plan.ForceFullDiffSizeCondition = this.forceFullSchedule.GetDifferentialSize();
		}
		else
		{
			// Only the Enabled flag is cleared here. The stored full backup schedule and size
			// condition are kept, so re-enabling the step restores them.
			this.plan.ForceFullSchedule.Enabled = false;
		}

		// import settings
		if (FeatureFlags.IsAwsImportExportFeatureEnable)
		{
			// Import settings are replaced only when the feature is enabled. With the feature off,
			// the plan's existing settings are kept unchanged.
			this.plan.ImportSettings = (this.ChosenAwsImportExport ? this.PendingImport : null);
		}

		PlanStore.UpdatePlan(this.plan);
	}

	/// <summary>
	/// Called when [complete step entered].
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
	private void OnCompleteStepEntered(object sender, EventArgs e)
	{
		// The "run now" box starts ticked when the plan is already running, or when it is
		// scheduled by RecurType.StartBackupTracker.
		this.finishStep.Checked = (this.isRunning || this.plan.Schedule.RecurType == RecurType.StartBackupTracker);
	}

	/// <summary>
	/// Handles the StepEvent event of the blockLevelOption control.
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
	private void OnBlockLevelOptionStepEvent(object sender, EventArgs e)
	{
		if (storageStep != null)
		{
			// This handler runs on step entry, even though its name says step event. It checks the
			// current connection's differential support every time the step is entered.
			cloudBlockLevel.IsSupportDifferential = storageStep.Connection.IsSupportAdvancedDifferential;
		}
	}
}
