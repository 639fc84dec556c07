/*
 * Builds a step-by-step wizard that creates or edits a backup plan for ESXi virtual machines. The
 * constructor adds the steps in display order and fills each from the plan passed in, prefilling
 * host, VM and encryption fields only when the plan already has a name. Commit handlers pass data
 * forward between steps: the storage choice decides whether the full-backup step shows, and the
 * host step supplies host and instance to the VM step. On the summary step, the steps' summaries
 * are combined into one text, then every step's values are copied back onto the plan, which is
 * stored in the plan repository. The edit subclass reuses all of this with edit titles and the
 * plan's own storage connection.
 */
using System;
using System.ComponentModel;
using System.Text;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Console.Wizard.BackupDatabase;
using TorbeRo.Backup.Console.Wizard.Common;
using TorbeRo.Backup.Console.Wizard.CreateBackupPlan;
using TorbeRo.Backup.Console.Wizard.VMWareBackup;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.Plan.VM;
using TorbeRo.Wizard;
using PlanStore = PlanRepository;

internal class VMwareBackupPlanWizard : BackupPlanWizardBase
{
	private readonly PlanNameStep m_planNameStep;
	private readonly SelectHost m_selectHost;
	private readonly SelectVirtualMachine m_selectVM;
	private readonly CompressionAndEncryption m_compressionAndEncriptionStep;
	private readonly Purge m_purgeStep;
	private readonly Schedule m_scheudleStep;
	private readonly FullBackupScheduleStep m_forceFullStep;
	private readonly PrePostActions m_prePostActionsStep;
	private readonly Summary m_summaryStep;
	/// <summary>
	/// Held as the base plan type, so ESXi-only members such as the connection host and VCenter are
	/// reached by casting to the ESXi plan.
	/// </summary>
	private readonly BackupVirtualMachinesPlan plan;

	public VMwareBackupPlanWizard(BackupVirtualMachinesESXiPlan newPlan)
	{
		plan = newPlan;
		// An unnamed plan is taken to be new, so its one-time schedule gets a default start time;
		// a named plan keeps its stored schedule.
		if (string.IsNullOrEmpty(plan.Name))
		{
			plan.Schedule.OnceDate = GetDefaultStartTime();
		}

		wizardForm.Text = Resources.strCreateVMwareBackupPlan;
		welcomeStep.Title = Resources.strBackupVMwareWizardTitle;
		welcomeStep.Description = Resources.strBackupVMwareWizardDescription;
		welcomeStep.Picture = Resources.vmwareWizardWelcome;
		wizardForm.AddStep(welcomeStep);

		// The account step is added only when the feature is available and no account exists yet,
		// so the storage step has something to select.
		if (FeatureFlags.IsSGAccountAvailable() && EngineSettings.Instance.Accounts.Count == 0)
		{
			accountStep = new SGAccount();
			accountStep.OnCompleted += new EventHandler(OnSGAccountCompleted);
			accountStep.AddCommitPage(new StepEventHandler(OnSGAccountCommitPage));
			wizardForm.AddStep(accountStep);
		}

		storageStep = new SelectStorage();
		// Preselects the storage account configured as the default in application settings; the
		// edit wizard replaces this after the base constructor runs.
		storageStep.Connection = EngineSettings.Instance.GetAccountByID(AppSettingsStore.GetSettings().DefaultStorageAccount);
		storageStep.AddCommitPage(new StepEventHandler(OnSelectStorageCommitPage));
		wizardForm.AddStep(storageStep);

		m_planNameStep = new PlanNameStep
			{
				PlanNameFormatString = Resources.strBackupVMwarePlanName,
				AllowAwsImportExport = false,
				SavePlanInCloud = newPlan.SavePlanInCloud
			};
		// The plan name is used here and below as the sign of an existing plan, so only saved
		// plans prefill name, host credentials and VM selection.
		if (!string.IsNullOrEmpty(newPlan.Name))
		{
			m_planNameStep.PlanName = newPlan.Name;
		}
		wizardForm.AddStep(m_planNameStep);

		// The host step keeps a reference to the plan itself, not to a copy of its fields.
		m_selectHost = new SelectHost {BackupPlan = newPlan};
		if (!string.IsNullOrEmpty(newPlan.Name))
		{
			BackupVirtualMachinesESXiPlan esxiPlan = (BackupVirtualMachinesESXiPlan) plan;
			m_selectHost.Server = esxiPlan.ConnectionHost;
			m_selectHost.Login = newPlan.Login;
			m_selectHost.Password = newPlan.Password;
		}
		m_selectHost.AddPageCommitted(m_selectHost_CommitPage);
		wizardForm.AddStep(m_selectHost);

		m_selectVM = new SelectVirtualMachine();
		if (!string.IsNullOrEmpty(newPlan.Name))
		{
			m_selectVM.VMSelectionType = newPlan.VMBackupType;
			m_selectVM.Databases = newPlan.VirtualMachines;
		}
		m_selectVM.AddPageCommitted(SelectVMCommitPage);
		wizardForm.AddStep(m_selectVM);

		m_compressionAndEncriptionStep = new CompressionAndEncryption
			{
				CompressionIsEnabled = newPlan.UseCompression,
				EncryptionIsEnabled = newPlan.UseEncryption
			};
		// Algorithm, key size and password are loaded only when encryption is on, leaving the
		// step's own defaults otherwise.
		if (newPlan.UseEncryption)
		{
			m_compressionAndEncriptionStep.EncryptionAlgorithm = newPlan.EncryptionAlgorithm;
			m_compressionAndEncriptionStep.EncryptionKeySize = newPlan.EncryptionKeySize;
			m_compressionAndEncriptionStep.Password = newPlan.EncryptionPassword;
		}
		m_compressionAndEncriptionStep.UseRRS = newPlan.UseRRS;
		m_compressionAndEncriptionStep.UseSSE = newPlan.UseServerSideEncryption;
		m_compressionAndEncriptionStep.AddPageCommitted(CompressionAndEncriptionCommitPage);
		wizardForm.AddStep(m_compressionAndEncriptionStep);

		// Retention values are always loaded, even where the plan uses default settings, so they
		// are still there if the user turns defaults off.
		m_purgeStep = new Purge {ShowDeleteFilesOption = false};
		m_purgeStep.UseDefaults = newPlan.RetentionUseDefaultSettings;
		m_purgeStep.NumberOfVersions = newPlan.RetentionNumberOfVersions;
		m_purgeStep.RetentionTime = newPlan.RetentionTime;
		m_purgeStep.RetentionDeleteLastVersion = newPlan.RetentionDeleteLastVersion;
		wizardForm.AddStep(m_purgeStep);

		m_scheudleStep = new Schedule { ScheduleObject = newPlan.Schedule, ForceMissed = newPlan.ForceMissedSchedule };
		m_scheudleStep.InstantBackupVisible = false;
		wizardForm.AddStep(m_scheudleStep);

		m_forceFullStep = new FullBackupScheduleStep();
		m_forceFullStep.SetSchedule(newPlan.ForceFullSchedule);
		m_forceFullStep.SetDifferentialEnabled(newPlan.ForceFullApplyDiffSizeCondition);
		m_forceFullStep.SetDifferentialSize(newPlan.ForceFullDiffSizeCondition);
		wizardForm.AddStep(m_forceFullStep);
		
		m_prePostActionsStep = new PrePostActions { Actions = newPlan.Actions };
		wizardForm.AddStep(m_prePostActionsStep);

		notificationStep = new Notification
			{
				NotificationSettings = (GlobalNotificationSettings) EngineSettings.Instance.NotificationSettings.Clone(),
				NotificationObject = newPlan.Notification,
				WindowsEventLogNotificationSettings = newPlan.WindowsEventLogNotification
			};
		wizardForm.AddStep(notificationStep);
		m_summaryStep = new Summary();
		m_summaryStep.AddPageCommitted(SummaryCommitPage);
		m_summaryStep.AddCommitPage(new StepEventHandler(OnPlanNameStepCommitPage));
		wizardForm.AddStep(m_summaryStep);
		finishStep.Title = Resources.strBackupFinishTitle;
		finishStep.Description = String.Empty;
		finishStep.CheckBoxText = Resources.strRunBackupNow;
		finishStep.AddCommitPage(new StepEventHandler(OnWizardFinished));
		wizardForm.AddStep(finishStep);
	}

	/// <summary>
	/// Hands the base wizard the same plan instance that the commit handlers fill in.
	/// </summary>
	protected override BasePlan GetPlan()
	{
		return plan;
	}

	private void OnSelectStorageCommitPage(CancelEventArgs e)
	{
		// With no connection selected, the full-backup step keeps whatever visibility it already
		// had.
		if (storageStep.Connection != null)
		{
			m_forceFullStep.ShowStep = storageStep.Connection.IsSupportAdvancedDifferential;
		}
	}

	/// <summary>
	/// Cancelling keeps the wizard on the account page while the account is saved; moving on is
	/// left to the completion event below.
	/// </summary>
	private void OnSGAccountCommitPage(CancelEventArgs e)
	{
		e.Cancel = true;
		accountStep.Save();
	}

	/// <summary>
	/// Advances only after the account step reports it has finished saving.
	/// </summary>
	private void OnSGAccountCompleted(object sender, EventArgs e)
	{
		wizardForm.Next();
	}

	private void m_selectHost_CommitPage(object sender, EventArgs e)
	{
		m_selectHost.BackupPlan = plan;
	}

	/// <summary>
	/// Before VMs are listed, the VM step takes the host and instance the host step connected to,
	/// so the list matches the chosen server.
	/// </summary>
	private void SelectVMCommitPage(object sender, EventArgs e)
	{
		m_selectVM.Host = m_selectHost.Host;
		m_selectVM.VMwareInstance = m_selectHost.VMInstanceWrapper;
	}

	private void CompressionAndEncriptionCommitPage(object sender, EventArgs e)
	{
		m_compressionAndEncriptionStep.ApplyConnectionSettings(SelectedConnection, true, false, true, true, true);
	}

	private void SummaryCommitPage(object sender, EventArgs e)
	{
		// Sections come out in wizard order; the storage summary comes from the shared base step,
		// not a field of this class.
		StringBuilder sb = new StringBuilder();
		sb.AppendLine(m_planNameStep.SummaryText);
		sb.AppendLine();
		sb.AppendLine(storageStep.SummaryText);
		sb.AppendLine(m_selectHost.SummaryText);
		sb.AppendLine(m_selectVM.SummaryText);
		sb.AppendLine(m_compressionAndEncriptionStep.SummaryText);
		// Retention text, with a trailing blank line, appears only when that step is shown.
		if (m_purgeStep.ShowStep)
		{
			sb.AppendLine(m_purgeStep.SummaryText);
			sb.AppendLine();
		}
		sb.AppendLine(m_scheudleStep.SummaryText);
		sb.AppendLine(m_forceFullStep.SummaryText);

		if (m_prePostActionsStep.ShowStep && !string.IsNullOrEmpty(m_prePostActionsStep.SummaryText))
		{
			// Append adds no line break, so the notification summary follows the actions text
			// directly.
			sb.Append(m_prePostActionsStep.SummaryText);
		}

		sb.AppendLine(notificationStep.SummaryText);
		m_summaryStep.SummaryText = sb.ToString();
	}

	/// <summary>
	/// Registered as a commit handler on the summary step, so the plan is written when that step is
	/// committed, after every earlier step has its final values.
	/// </summary>
	private void OnPlanNameStepCommitPage(CancelEventArgs e)
	{
		plan.ConnectionID = SelectedConnection.ID;
		plan.Name = m_planNameStep.PlanName;
		plan.SavePlanInCloud = m_planNameStep.SavePlanInCloud;
		((BackupVirtualMachinesESXiPlan)plan).VCenter = m_selectHost.VCenter;
		plan.Host = m_selectHost.Host;
		plan.Login = m_selectHost.Login;
		plan.Password = m_selectHost.Password;
		plan.VMBackupType = m_selectVM.VMSelectionType;
		plan.VirtualMachines = m_selectVM.Databases;

		// A hidden compression step switches compression, encryption and RRS off, not leaving the
		// values loaded at start.
		if (!m_compressionAndEncriptionStep.ShowStep)
		{
			plan.UseCompression = false;
			plan.UseEncryption = false;
			plan.UseRRS = false;
		}
		else
		{
			plan.UseCompression = m_compressionAndEncriptionStep.CompressionIsEnabled;
			plan.UseEncryption = m_compressionAndEncriptionStep.EncryptionIsEnabled;
			// With encryption off, the stored algorithm, key size and password are left as they
			// were.
			if (plan.UseEncryption)
			{
				plan.EncryptionAlgorithm = m_compressionAndEncriptionStep.EncryptionAlgorithm;
				plan.EncryptionKeySize = m_compressionAndEncriptionStep.EncryptionKeySize;
				plan.EncryptionPassword = m_compressionAndEncriptionStep.Password;
			}
			plan.UseRRS = m_compressionAndEncriptionStep.UseRRS;
			plan.UseServerSideEncryption = m_compressionAndEncriptionStep.UseSSE;
		}

		plan.RetentionUseDefaultSettings = m_purgeStep.UseDefaults;
		plan.RetentionNumberOfVersions = m_purgeStep.NumberOfVersions;
		plan.RetentionTime = m_purgeStep.RetentionTime;
		plan.RetentionDeleteLastVersion = m_purgeStep.RetentionDeleteLastVersion;

		plan.Schedule = m_scheudleStep.ScheduleObject;
		plan.ForceMissedSchedule = m_scheudleStep.ForceMissed;

		// When storage lacks advanced differential support, only the Enabled flag of the existing
		// full-backup schedule is cleared; its other settings and both size-condition values stay
		// unchanged.
		if (m_forceFullStep.ShowStep)
		{
			plan.ForceFullSchedule = m_forceFullStep.GetSchedule();
			plan.ForceFullApplyDiffSizeCondition = m_forceFullStep.GetDifferentialEnabled();
			plan.ForceFullDiffSizeCondition = m_forceFullStep.GetDifferentialSize();
		}
		else
		{
			plan.ForceFullSchedule.Enabled = false;
		}

		// Hidden action or notification steps leave the plan's current values untouched.
		if (m_prePostActionsStep.ShowStep)
		{
			plan.Actions = m_prePostActionsStep.Actions;
		}

		if (notificationStep.ShowStep)
		{
			plan.Notification = notificationStep.NotificationObject;
			plan.WindowsEventLogNotification = notificationStep.WindowsEventLogNotificationSettings;
		}

		// The plan is stored before the host step is asked to remember the password.
		PlanStore.AddPlan(plan);
		m_selectHost.RememberPassword();
	}
}

/// <summary>
/// Reuses the whole creation flow; the base constructor runs first, so these lines only swap titles
/// and replace the default storage account with the connection saved in the plan.
/// </summary>
internal class EditVMwareBackupPlanWizard : VMwareBackupPlanWizard
{
	public EditVMwareBackupPlanWizard(BackupVirtualMachinesESXiPlan newPlan)
		: base(newPlan)
	{
		wizardForm.Text = Resources.strEditVMwareBackupPlan;
		welcomeStep.Title = Resources.strEditVMwareWizardTitle;
		welcomeStep.Description = Resources.strEditVMwareWizardDescription;
		storageStep.Connection = EngineSettings.Instance.GetAccountByID(newPlan.ConnectionID);
		finishStep.Title = Resources.strEditBackupFinishTitle;
	}
}
