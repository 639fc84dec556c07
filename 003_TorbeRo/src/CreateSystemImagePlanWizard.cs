/*
 * Drives a wizard for a system image backup plan. The constructor copies values from the given
 * plan into each step, adds the steps in display order and hooks handlers that link them. Leaving
 * the plan name step checks the backup feature and may reveal the install step; leaving subjects
 * primes the target step; leaving the target collects share paths and reveals the network shares
 * step only if any exist. The summary step joins each step's summary text, and its Next handler
 * writes every step's values back into the shared plan and stores it through PlanStore.AddPlan.
 */
using System;
using System.ComponentModel;
using System.Text;
using TorbeRo.Backup.Console.Wizard.BackupDatabase;
using TorbeRo.Backup.Console.Wizard.Common;
using TorbeRo.Backup.Console.Wizard.CreateBackupPlan;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.WindowsServer;
using TorbeRo.Backup.Engine.WindowsServer.PowerShell;
using Properties = TorbeRo.Backup.Console.Properties;
using PlanStore = PlanRepository;

class CreateSystemImagePlanWizard : BackupPlanWizardBase
	{
		readonly PlanNameStep _planName;
		readonly SubjectsStep _subjects;
		readonly LocalDiskStep _target;
		readonly CompressionEncryptionStep _compressionEncryption;
		readonly InstallBackupFeatureStep _installFeature;
		readonly PurgeOptionsStep _purgeOptions;
		readonly Schedule _schedule;
		readonly NetworkSharesStep _networkShares;
		readonly PrePostActions _prePostActions;
		readonly Summary _summary;
		/// <summary>
		/// Shared plan instance: the constructor reads from it to fill the steps, OnSummaryNext
		/// writes back into it, and GetPlan returns it.
		/// </summary>
		readonly BackupSystemImagePlan _plan;

		public CreateSystemImagePlanWizard(BackupSystemImagePlan plan)
		{
			_plan = plan;

			// if adding new plan 
			if (string.IsNullOrEmpty(_plan.Name))
				_plan.Schedule.OnceDate = GetDefaultStartTime();

			wizardForm.Text = Properties.Resources.strCreateBackupSystemImagePlan;

			// OnWizardCancel may veto closing while the network shares step is current.
			wizardForm.AddCancel(OnWizardCancel);

			// welcome step
			welcomeStep.Title = Properties.Resources.strBackupSystemImageWizardTitle;
			welcomeStep.Description = Properties.Resources.strBackupSystemImageWizardDescription;
			welcomeStep.Picture = Properties.Resources.SystemImageWizardWelcome;
			wizardForm.AddStep(welcomeStep);

			// The account step is inserted only when signup is enabled and no accounts exist yet.
			if (FeatureFlags.IsAccountSignupEnabled() &&
			    EngineSettings.Instance.Accounts.Count == 0)
			{
				accountStep = new SGAccount();
				accountStep.OnCompleted += OnAccountCompleted;
				accountStep.AddNext(OnAccountNext);
				wizardForm.AddStep(accountStep);
			}

			// account selection step
			storageStep = new SelectStorage
			                {
				                Connection = EngineSettings.Instance.GetAccountByID(AppSettingsStore.GetInstance().DefaultStorageAccount)
			                };
			wizardForm.AddStep(storageStep);

			// plan name step
			_planName = new PlanNameStep
			            {
				            PlanNameFormatString = Properties.Resources.strBackupSystemImagePlanName,
				            AllowAwsImportExport = false,
				            SavePlanInCloud = _plan.SavePlanInCloud
			            };
			// OnPlanNameNext uses _subjects, which is assigned further down; the handler only runs
			// when the user leaves this step, after the constructor has finished.
			_planName.AddNext(OnPlanNameNext);

			// previously entered plan name - plan is being edited
			if (!string.IsNullOrEmpty(_plan.Name))
				_planName.PlanName = _plan.Name;

			wizardForm.AddStep(_planName);

			// backup feature installation step
			_installFeature = new InstallBackupFeatureStep { ShowStep = false };
			wizardForm.AddStep(_installFeature);

			// Subjects step
			_subjects = new SubjectsStep();
			_subjects.AddShown(OnSubjectsShown);
			_subjects.AddNext(OnSubjectsNext);
			wizardForm.AddStep(_subjects);

			// target step
			_target = new LocalDiskStep();
			_target.AddNext(OnTargetNext);
			wizardForm.AddStep(_target);

			// network shares step
			_networkShares = new NetworkSharesStep { ShowStep = false };
			_networkShares.AddCompleted(OnNetworkSharesCompleted);
			wizardForm.AddStep(_networkShares);

			// compression / encryption step
			_compressionEncryption = new CompressionEncryptionStep
			                              {
				                              CompressionIsEnabled = _plan.UseCompression,
				                              EncryptionIsEnabled = _plan.UseEncryption
			                              };

			// Algorithm, key size and password are copied only for encrypted plans; otherwise the
			// step keeps its own values for them.
			if (_plan.UseEncryption)
			{
				_compressionEncryption.EncryptionAlgorithm = _plan.EncryptionAlgorithm;
				_compressionEncryption.EncryptionKeySize = _plan.EncryptionKeySize;
				_compressionEncryption.Password = _plan.EncryptionPassword;
			}
			_compressionEncryption.UseRRS = _plan.UseRRS;
			_compressionEncryption.UseSSE = _plan.UseServerSideEncryption;

			_compressionEncryption.AddShown(OnCompressionEncryptionShown);
			wizardForm.AddStep(_compressionEncryption);

			// purge options step
			_purgeOptions = new PurgeOptionsStep
			                {
				                ShowDeleteFilesOption = false,
				                UseDefaults = _plan.RetentionUseDefaultSettings,
				                NumberOfVersions = _plan.RetentionNumberOfVersions,
				                RetentionTime = _plan.RetentionTime,
				                RetentionDeleteLastVersion = _plan.RetentionDeleteLastVersion
			                };
			wizardForm.AddStep(_purgeOptions);
			_purgeOptions.ShowStep = true;

			// schedule step
			_schedule = new Schedule { ScheduleObject = _plan.Schedule, ForceMissed = _plan.ForceMissedSchedule, InstantBackupVisible = false };
			wizardForm.AddStep(_schedule);

			// pre post
			_prePostActions = new PrePostActions { Actions = _plan.Actions };
			wizardForm.AddStep(_prePostActions);

			// notifications step
			notificationStep = new Notification
			                     {
				                     NotificationSettings = (GlobalNotificationSettings)EngineSettings.Instance.NotificationSettings.Clone(),
				                     NotificationObject = _plan.Notification,
				                     WindowsEventLogNotificationSettings = _plan.WindowsEventLogNotification
			                     };
			wizardForm.AddStep(notificationStep);

			// summary step
			_summary = new Summary();
			_summary.AddShown(OnSummaryShown);
			_summary.AddNext(OnSummaryNext);
			wizardForm.AddStep(_summary);

			// finish step
			finishStep.Title = Properties.Resources.strBackupFinishTitle;
			finishStep.Description = string.Empty;
			finishStep.CheckBoxText = Properties.Resources.strRunBackupNow;
			finishStep.AddNext(OnWizardFinished);
			wizardForm.AddStep(finishStep);
		}

		protected override BasePlan GetPlan()
		{
			return _plan;
		}

		/// <summary>
		/// Rebuilds the share list from scratch each time the user leaves the target step. Example:
		/// a file system connection at \\srv\data plus a Share target of \\srv\img yields two
		/// entries, so the network shares step is shown; if the connection path qualifies under
		/// neither test and the target is not Share, the list stays empty and the step hidden.
		/// </summary>
		void OnTargetNext(CancelEventArgs e)
		{
			_networkShares.GetShares().Clear();

			if (storageStep.Connection is FileSystemConnection)
			{
				var account = (FileSystemConnection)storageStep.Connection;

				// A path counts either when it is UNC itself or when PathHelper.GetUncComputer
				// finds a computer name for it.
				if (PathHelper.IsUnc(account.Path) || !string.IsNullOrEmpty(PathHelper.GetUncComputer(account.Path)))
					_networkShares.GetShares().Add(((FileSystemConnection)storageStep.Connection).Path);
			}

			if (_target.GetBackupTarget() == WindowsBackupTargets.Share)
				_networkShares.GetShares().Add(_target.GetSelectedPath());

			_networkShares.ShowStep = _networkShares.GetShares().Count > 0;
		}

		/// <summary>
		/// Feeds the target step from the subjects step. Target and path come from _plan, which is
		/// only updated in OnSummaryNext, so every pass through here restores the plan's stored
		/// target and path. On any exception navigation is cancelled and the exception rethrown.
		/// </summary>
		void OnSubjectsNext(CancelEventArgs e)
		{
			try
			{
				_target.SetSizeCalculator(_subjects.GetWindowsBackup());
				_target.SetAnalysisHandle(_subjects.GetAnalysisHandle());
				_target.SetBackupTarget(_plan.BackupTarget);
				_target.SetSelectedPath(_plan.TargetPath);
				_target.SetBackupSubjects(_subjects.GetBackupSubjects());
			}
			catch
			{
				e.Cancel = true;
				throw;
			}
		}

		/// <summary>
		/// Each time the step is shown it reloads the plan's stored subjects and refreshes the
		/// list.
		/// </summary>
		void OnSubjectsShown(object sender, EventArgs e)
		{
			_subjects.SetBackupSubjects(_plan.BackupSubjects);
			_subjects.RefreshSubjects();
		}

		/// <summary>
		/// Navigation is cancelled here; the wizard advances only when the account step raises
		/// OnCompleted, which OnAccountCompleted turns into MoveNext.
		/// </summary>
		void OnAccountNext(CancelEventArgs e)
		{
			e.Cancel = true;
			accountStep.Save();
		}

		void OnAccountCompleted(object sender, EventArgs e)
		{
			wizardForm.MoveNext();
		}

		/// <summary>
		/// The installer is set before EnsureFeatureInstalled runs. A missing feature does not stop
		/// navigation: the install step is shown and the wizard moves on; any other exception
		/// cancels the move and is rethrown.
		/// </summary>
		void OnPlanNameNext(CancelEventArgs e)
		{
			try
			{
				_installFeature.SetInstaller(_subjects.GetWindowsBackup());
				_subjects.GetWindowsBackup().EnsureFeatureInstalled();

				_installFeature.ShowStep = false;
			}
			catch (WindowsServerBackupFeatureNotInstalledException)
			{
				_installFeature.ShowStep = true;
			}
			catch
			{
				e.Cancel = true;
				throw;
			}
		}

		void OnNetworkSharesCompleted(object sender, EventArgs e)
		{
			wizardForm.MoveNext();
		}

		void OnCompressionEncryptionShown(object sender, EventArgs e)
		{
			// Settings are reapplied from the currently selected connection every time the step is
			// shown, so a storage change made after a first visit is picked up.
			_compressionEncryption.ApplyConnectionSettings(SelectedConnection, true, false, true, true, true);
		}

		/// <summary>
		/// Builds the summary in step order. Purge text gets an extra blank line after it, and
		/// pre/post text is added with Append, without a line break, only when that step is shown
		/// and its text is non-empty.
		/// </summary>
		void OnSummaryShown(object sender, EventArgs e)
		{
			var summary = new StringBuilder();

			summary.AppendLine(_planName.SummaryText);
			summary.AppendLine();
			summary.AppendLine(storageStep.SummaryText);
			summary.AppendLine(_subjects.SummaryText);
			summary.AppendLine(_target.SummaryText);
			summary.AppendLine(_compressionEncryption.SummaryText);

			if (_purgeOptions.ShowStep)
			{
				summary.AppendLine(_purgeOptions.SummaryText);
				summary.AppendLine();
			}

			summary.AppendLine(_schedule.SummaryText);

			if (_prePostActions.ShowStep && !string.IsNullOrEmpty(_prePostActions.SummaryText))
				summary.Append(_prePostActions.SummaryText);

			summary.AppendLine(notificationStep.SummaryText);

			_summary.SummaryText = summary.ToString();
		}

		/// <summary>
		/// Copies every step's values into _plan and then stores it; apart from the constructor
		/// this is the only place here that changes the plan.
		/// </summary>
		void OnSummaryNext(CancelEventArgs e)
		{
			_plan.ConnectionID = SelectedConnection.ID;
			_plan.Name = _planName.PlanName;
			_plan.SavePlanInCloud = _planName.SavePlanInCloud;

			_plan.BackupSubjects = _subjects.GetBackupSubjects();
			_plan.BackupTarget = _target.GetBackupTarget();
			_plan.TargetPath = _target.GetSelectedPath();

			// With the compression step hidden, compression, encryption and UseRRS are forced off.
			if (!_compressionEncryption.ShowStep)
			{
				_plan.UseCompression = false;
				_plan.UseEncryption = false;
				_plan.UseRRS = false;
			}
			else
			{
				_plan.UseCompression = _compressionEncryption.CompressionIsEnabled;
				_plan.UseEncryption = _compressionEncryption.EncryptionIsEnabled;

				// Encryption details are written only when encryption is on, so turning it off
				// leaves the previous algorithm, key size and password in the plan.
				if (_plan.UseEncryption)
				{
					_plan.EncryptionAlgorithm = _compressionEncryption.EncryptionAlgorithm;
					_plan.EncryptionKeySize = _compressionEncryption.EncryptionKeySize;
					_plan.EncryptionPassword = _compressionEncryption.Password;
				}

				_plan.UseRRS = _compressionEncryption.UseRRS;
				_plan.UseServerSideEncryption = _compressionEncryption.UseSSE;
			}

			_plan.RetentionUseDefaultSettings = _purgeOptions.UseDefaults;
			_plan.RetentionNumberOfVersions = _purgeOptions.NumberOfVersions;
			_plan.RetentionTime = _purgeOptions.RetentionTime;
			_plan.RetentionDeleteLastVersion = _purgeOptions.RetentionDeleteLastVersion;

			_plan.Schedule = _schedule.ScheduleObject;
			_plan.ForceMissedSchedule = _schedule.ForceMissed;

			// Actions are replaced only when the pre/post step is shown; otherwise the plan keeps
			// its existing ones.
			if (_prePostActions.ShowStep)
				_plan.Actions = _prePostActions.Actions;

			_plan.Notification = notificationStep.NotificationObject;
			_plan.WindowsEventLogNotification = notificationStep.WindowsEventLogNotificationSettings;

			PlanStore.AddPlan(_plan);
		}

		/// <summary>
		/// Only the network shares step can block closing: if its ConfirmClose returns false, the
		/// cancel is refused and the wizard stays open.
		/// </summary>
		void OnWizardCancel(object sender, CancelEventArgs e)
		{
			if (wizardForm.CurrentStep != _networkShares)
				return;

			if (!_networkShares.ConfirmClose())
				e.Cancel = true;
		}
	}
