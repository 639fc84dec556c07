/*
 * Builds a multi-step wizard that creates or edits a cloud backup plan and writes the user's
 * choices back into the plan. Plan() constructs every step in order, seeds each one from
 * BackupPlan, and registers per-step handlers. Those handlers refresh the steps from one another's
 * current state, build the summary text, and save the plan. Subclasses override the virtual step
 * builders and update handlers, and they must assign BackupPlan before calling Plan(). The source
 * account comes from storageStep and the destination from TargetStorageStep.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using TorbeRo.Base;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Wizard;
using TorbeRo.Backup.Console.Wizard.CreateBackupPlan;
using TorbeRo.Backup.Console.Wizard.Common;
using TorbeRo.Backup.Console.Wizard.CloudBackup;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Console.Properties;
using PlanStore = PlanRepository;

internal class CreateCloudBackupPlanWizard : BackupPlanWizardBase
{
  /// <summary>
  /// Destination connection step. Its Connection becomes the plan's ConnectionID on save.
  /// </summary>
  protected SelectStorage TargetStorageStep;
  private TorbeRo.Backup.Console.Wizard.CloudBackup.CloudBackupSource backupSourceStep;
  private PlanNameStep planNameStep;
  protected BackupMode backupModeStep;
  protected FilesForBackup filesForBackupStep;
  protected FilesForCompress CompressionStep;
  protected Purge PurgeStep;
  private Schedule scheduleStep;
  private PrePostActions prePostActionsStep;
  private Summary summaryStep;
  /// <summary>
  /// The plan being edited. Plan() reads from it, and SavePlan writes back into the same object.
  /// </summary>
  protected BaseCloudBackupPlan BackupPlan;
  /// <summary>
  /// Captured once in Plan(), before any edits, and later used to pre-check the finish step.
  /// </summary>
  private bool planWasRunning;

  private bool IsFileNameEncryptionUsed
  {
    get
    {
      // A hidden compression step counts as no file-name encryption, whatever its checkboxes hold,
      // matching how SavePlan ignores its settings.
      if (!this.CompressionStep.ShowStep)
        return false;
      return this.CompressionStep.EncryptionIsEnabled && this.CompressionStep.UseFileNameEncryption;
    }
  }

  /// <summary>
  /// For subclasses only. They set BackupPlan themselves and then call Plan().
  /// </summary>
  protected CreateCloudBackupPlanWizard()
  {
  }

  public CreateCloudBackupPlanWizard(CloudBackupPlan _plan)
  {
    this.BackupPlan = (BaseCloudBackupPlan) _plan;
    this.Plan();
  }

  protected override BasePlan GetPlan()
  {
    return (BasePlan) this.BackupPlan;
  }

  protected virtual void ConfigureWelcomeStep()
  {
    this.wizardForm.Text = Resources.strCreateBackupPlanWizard;
    this.welcomeStep.Title = Resources.strBackupWelcomeTitle;
    this.welcomeStep.Description = Resources.strBackupWelcomeDescription;
    this.welcomeStep.Picture = Resources.cloudBackupWelcome;
    this.wizardForm.A(this.welcomeStep);
  }

  protected virtual void CreateStorageStep()
  {
    this.TargetStorageStep = new SelectStorage();
    this.TargetStorageStep.Title = Resources.strSelectLocalStorageStepTitle;
    this.TargetStorageStep.Description = Resources.strSelectLocalStorageStepDescription;
    this.TargetStorageStep.ShowCheckBoxUseAsDefault = false;
    this.TargetStorageStep.ShowLocalBackupItem();
    this.wizardForm.A((WizardStep) this.TargetStorageStep);
  }

  protected virtual void CreateBackupModeStep()
  {
    this.backupModeStep = new BackupModeFolderBrowser();
    this.backupModeStep.IsCloudBackup = true;
    this.backupModeStep.IsSimpleMode = ((Plan) this.BackupPlan).IsSimple;
    this.backupModeStep.CustomPath = ((Plan) this.BackupPlan).CustomPath;
    this.backupModeStep.B(new EventHandler(this.SyncSelectedConnection));
    this.wizardForm.A((WizardStep) this.backupModeStep);
  }

  protected void Plan()
  {
    // A plan without a Status leaves planWasRunning false.
    if (this.BackupPlan.Status != null)
      this.planWasRunning = this.BackupPlan.Status.IsRunning;
    this.ConfigureWelcomeStep();
    // The account step is only built when FeatureFlags.O() is true and no accounts are configured
    // yet.
    if (FeatureFlags.O() && EngineSettings.Instance.Accounts.Count == 0)
    {
      this.accountStep = new SGAccount();
      this.accountStep.OnCompleted += new EventHandler(this.OnAccountCompleted);
      this.accountStep.B(new StepEventHandler(this.SaveAccount));
      this.wizardForm.A((WizardStep) this.accountStep);
    }
    // This step picks the source account. It starts from the default storage account and cannot
    // select local or optional storage.
    this.storageStep = new SelectStorage();
    this.storageStep.Description = Resources.strSelectCloudStorageStepDescription;
    this.storageStep.ShowCheckBoxUseAsDefault = false;
    this.storageStep.Connection = EngineSettings.Instance.GetAccountByID(AppSettingsStore.Instance.DefaultStorageAccount);
    this.storageStep.HideLocalBackupItem();
    this.storageStep.HideOptionalStorageItem();
    this.wizardForm.A((WizardStep) this.storageStep);
    this.backupSourceStep = new TorbeRo.Backup.Console.Wizard.CloudBackup.CloudBackupSource();
    // Source and excluded items are seeded from the plan. FillBackupSource later points this step
    // at the chosen source connection.
    this.backupSourceStep.SelectedItems = ((Plan) this.BackupPlan).Items;
    this.backupSourceStep.ExcludedItems = ((Plan) this.BackupPlan).ExcludedItems;
    this.backupSourceStep.B(new EventHandler(this.FillBackupSource));
    this.wizardForm.A((WizardStep) this.backupSourceStep);
    // Subclasses decide the target storage step here, between the source step and the name step.
    this.CreateStorageStep();
    this.planNameStep = new PlanNameStep();
    this.planNameStep.AllowAwsImportExport = false;
    // An empty or null plan name keeps whatever default name the step already has.
    if (!string.IsNullOrEmpty(this.BackupPlan.Name))
      this.planNameStep.PlanName = this.BackupPlan.Name;
    this.planNameStep.SavePlanInCloud = this.BackupPlan.SavePlanInCloud;
    this.wizardForm.A((WizardStep) this.planNameStep);
    // May leave backupModeStep null in overrides, so later code must not assume it exists.
    this.CreateBackupModeStep();
    this.filesForBackupStep = new FilesForBackup();
    this.filesForBackupStep.ShowDontBackupSystemAndHidden = false;
    this.filesForBackupStep.Filter = ((Plan) this.BackupPlan).BackupFilter;
    this.filesForBackupStep.SkipFolders = ((Plan) this.BackupPlan).ExcludeFodlerList;
    this.filesForBackupStep.BackupEmptyFolders = ((Plan) this.BackupPlan).BackupEmptyFolders;
    this.filesForBackupStep.BackupOnlyAfterUTC = ((Plan) this.BackupPlan).BackupOnlyAfterUTC;
    this.filesForBackupStep.BackupAfterDays = ((Plan) this.BackupPlan).BackupOnlyModifiedDaysAgo;
    this.filesForBackupStep.MaxFileSize = ((Plan) this.BackupPlan).MaxFileSize;
    this.wizardForm.A((WizardStep) this.filesForBackupStep);
    this.CompressionStep = new FilesForCompress();
    this.CompressionStep.CompressionIsEnabled = this.BackupPlan.UseCompression;
    // The stored compression filter is only loaded when compression is on.
    if (this.BackupPlan.UseCompression)
      this.CompressionStep.Filter = ((Plan) this.BackupPlan).CompressionFilter;
    this.CompressionStep.EncryptionIsEnabled = this.BackupPlan.UseEncryption;
    this.CompressionStep.EncryptionAlgorithm = this.BackupPlan.EncryptionAlgorithm;
    this.CompressionStep.EncryptionKeySize = this.BackupPlan.EncryptionKeySize;
    this.CompressionStep.Password = this.BackupPlan.EncryptionPassword;
    this.CompressionStep.UseSSE = this.BackupPlan.UseServerSideEncryption;
    this.CompressionStep.UseFileNameEncryption = ((Plan) this.BackupPlan).UseFileNameEncryption;
    this.CompressionStep.B(new EventHandler(this.UpdateCompressionStep));
    this.CompressionStep.UseRRS = this.BackupPlan.UseRRS;
    this.wizardForm.A((WizardStep) this.CompressionStep);
    this.PurgeStep = new Purge();
    this.PurgeStep.UseDefaults = this.BackupPlan.RetentionUseDefaultSettings;
    this.PurgeStep.NumberOfVersions = this.BackupPlan.RetentionNumberOfVersions;
    this.PurgeStep.RetentionTime = this.BackupPlan.RetentionTime;
    this.PurgeStep.RetentionDeleteLastVersion = this.BackupPlan.RetentionDeleteLastVersion;
    this.PurgeStep.DeleteFiles = ((Plan) this.BackupPlan).DeleteCloudVersionIfDeletedLocally;
    this.PurgeStep.DeleteFilesAfter = ((Plan) this.BackupPlan).DeleteIfDeletedLocallyAfter;
    this.PurgeStep.B(new EventHandler(this.UpdatePurgeStep));
    this.wizardForm.A((WizardStep) this.PurgeStep);
    this.scheduleStep = new Schedule();
    this.scheduleStep.ScheduleObject = this.BackupPlan.Schedule;
    this.scheduleStep.ForceMissed = this.BackupPlan.ForceMissedSchedule;
    this.scheduleStep.InstantBackupVisible = false;
    this.scheduleStep.B(new EventHandler(this.UpdateScheduleStep));
    this.wizardForm.A((WizardStep) this.scheduleStep);
    // The pre/post step is always constructed, because BuildSummary and SavePlan read it. It is
    // only passed to the form when FeatureFlags.J() is true.
    this.prePostActionsStep = new PrePostActions();
    this.prePostActionsStep.B(new EventHandler(this.UpdatePrePostActionsStep));
    if (FeatureFlags.J())
      this.wizardForm.A((WizardStep) this.prePostActionsStep);
    this.notificationStep = new TorbeRo.Backup.Console.Wizard.CreateBackupPlan.Notification();
    // The step receives the result of Clone() on the engine-wide notification settings rather than
    // the shared instance itself.
    this.notificationStep.NotificationSettings = (GlobalNotificationSettings) EngineSettings.Instance.NotificationSettings.Clone();
    this.notificationStep.NotificationObject = this.BackupPlan.Notification;
    this.notificationStep.WindowsEventLogNotificationSettings = this.BackupPlan.WindowsEventLogNotification;
    this.notificationStep.B(new EventHandler(this.UpdateNotificationStep));
    this.wizardForm.A((WizardStep) this.notificationStep);
    this.summaryStep = new Summary();
    this.summaryStep.B(new EventHandler(this.BuildSummary));
    this.summaryStep.B(new StepEventHandler(this.SavePlan));
    this.wizardForm.A((WizardStep) this.summaryStep);
    // The finish step's checkbox offers running the backup right away. UpdateFinishStep decides
    // its initial state.
    this.finishStep.Title = Resources.strBackupFinishTitle;
    this.finishStep.Description = string.Empty;
    this.finishStep.CheckBoxText = Resources.strRunBackupNow;
    ((WizardStep) this.finishStep).B(new EventHandler(this.UpdateFinishStep));
    ((WizardStep) this.finishStep).B(new StepEventHandler(this.OnWizardFinished));
    this.wizardForm.A((WizardStep) this.finishStep);
  }

  private void SaveAccount(CancelEventArgs e)
  {
    // The step event is cancelled before saving. Moving on is left to OnAccountCompleted, which
    // calls wizardForm.a() when the account step raises OnCompleted.
    e.Cancel = true;
    this.accountStep.Save();
  }

  private void OnAccountCompleted(object e, EventArgs f)
  {
    this.wizardForm.a();
  }

  private void FillBackupSource(object e, EventArgs f)
  {
    // The source step is filled from the source connection in storageStep, not from the target.
    this.backupSourceStep.CloudConnection = this.storageStep.Connection;
    this.backupSourceStep.Fill();
  }

  protected void SyncSelectedConnection(object e, EventArgs f)
  {
    // The mode step is told about the destination connection, not the source.
    this.backupModeStep.SelectedConnection = this.TargetStorageStep.Connection;
  }

  protected virtual void UpdateCompressionStep(object e, EventArgs f)
  {
    // In simple mode the second and fourth flags are false. Otherwise every flag passed is true.
    this.CompressionStep.ApplyConnectionSettings(this.TargetStorageStep.Connection, !this.backupModeStep.IsSimpleMode, true, !this.backupModeStep.IsSimpleMode, true, true);
  }

  protected virtual void UpdatePurgeStep(object e, EventArgs f)
  {
    // Reads backupModeStep without a null check, so subclasses that can skip that step override
    // this method.
    this.PurgeStep.IsSimpleMode = this.backupModeStep.IsSimpleMode;
    this.PurgeStep.IsCloudBackup = true;
  }

  private void UpdateScheduleStep(object e, EventArgs f)
  {
    this.scheduleStep.SetShareUsage(false, false);
  }

  private void UpdatePrePostActionsStep(object e, EventArgs f)
  {
    this.prePostActionsStep.Actions = this.BackupPlan.Actions;
    ((Control) this.prePostActionsStep).Enabled = this.scheduleStep.ScheduleObject.RecurType != TorbeRo.Backup.Engine.Utils.Schedule.RecurType.RealTime;
  }

  private void UpdateNotificationStep(object e, EventArgs f)
  {
    // The guard checks storageStep, but the value below depends on TargetStorageStep.Connection.
    if (this.storageStep == null)
      return;
    // Detailed reports are offered only when file names are not encrypted and the target
    // connection supports signed URLs.
    this.notificationStep.IsSupportGenerateDetailedReport = !this.IsFileNameEncryptionUsed && this.TargetStorageStep.Connection.IsSupportSignedUrl;
  }

  private void BuildSummary(object e, EventArgs f)
  {
    StringBuilder stringBuilder = new StringBuilder();
    stringBuilder.AppendLine(this.planNameStep.SummaryText);
    stringBuilder.AppendLine();
    // The mode line is omitted when no mode step exists.
    if (this.backupModeStep != null)
      stringBuilder.AppendLine(this.backupModeStep.SummaryText);
    stringBuilder.AppendFormat(Resources.strLocalStorageSummaryText, (object) this.TargetStorageStep.Connection.DisplayName);
    stringBuilder.AppendLine();
    stringBuilder.AppendLine();
    // The source storage line is left out when FeatureFlags.O() is true.
    if (!FeatureFlags.O())
    {
      stringBuilder.AppendFormat(Resources.strCloudStorageSummaryText, (object) this.storageStep.Connection.DisplayName);
      stringBuilder.AppendLine();
    }
    stringBuilder.AppendFormat(Resources.strBackupSources, (object) OverviewPlanPresenter.JoinPlanItemPaths(this.backupSourceStep.SelectedItems));
    stringBuilder.AppendLine();
    // The excluded-items line appears only when at least one item is excluded.
    if (this.backupSourceStep.ExcludedItems != null && this.backupSourceStep.ExcludedItems.Count > 0)
    {
      stringBuilder.AppendFormat(Resources.strBackupSourcesExcluded, (object) OverviewPlanPresenter.JoinPlanItemPaths(this.backupSourceStep.ExcludedItems));
      stringBuilder.AppendLine();
    }
    stringBuilder.AppendLine(this.filesForBackupStep.SummaryText);
    stringBuilder.AppendLine(this.CompressionStep.SummaryText);
    stringBuilder.AppendLine(this.PurgeStep.SummaryText);
    stringBuilder.AppendLine(this.scheduleStep.SummaryText);
    if (this.prePostActionsStep.ShowStep && !string.IsNullOrEmpty(this.prePostActionsStep.SummaryText))
      stringBuilder.Append(this.prePostActionsStep.SummaryText);
    stringBuilder.AppendLine(this.notificationStep.SummaryText);
    this.summaryStep.SummaryText = stringBuilder.ToString();
  }

  private void SavePlan(CancelEventArgs e)
  {
    this.BackupPlan.Name = this.planNameStep.PlanName;
    this.BackupPlan.SavePlanInCloud = this.planNameStep.SavePlanInCloud;
    // The source ID comes from the base class's SelectedConnection, not from the bool property a
    // subclass may declare.
    this.BackupPlan.SourceConnectionID = base.SelectedConnection.ID;
    this.BackupPlan.ConnectionID = this.TargetStorageStep.Connection.ID;
    // Without a mode step, the plan keeps its stored IsSimple and CustomPath.
    if (this.backupModeStep != null)
    {
      this.BackupPlan.IsSimple = this.backupModeStep.IsSimpleMode;
      this.BackupPlan.CustomPath = this.backupModeStep.CustomPath;
    }
    this.BackupPlan.Items = this.backupSourceStep.SelectedItems;
    this.BackupPlan.ExcludedItems = this.backupSourceStep.ExcludedItems;
    this.BackupPlan.BackupFilter = this.filesForBackupStep.Filter;
    this.BackupPlan.ExcludeFodlerList = this.filesForBackupStep.SkipFolders;
    this.BackupPlan.BackupEmptyFolders = this.filesForBackupStep.BackupEmptyFolders;
    this.BackupPlan.BackupOnlyAfterUTC = this.filesForBackupStep.BackupOnlyAfterUTC;
    this.BackupPlan.BackupOnlyModifiedDaysAgo = this.filesForBackupStep.BackupAfterDays;
    this.BackupPlan.MaxFileSize = this.filesForBackupStep.MaxFileSize;
    // A hidden compression step turns compression and encryption off. It leaves the stored filter,
    // key, RRS, SSE and file-name settings unchanged.
    if (!this.CompressionStep.ShowStep)
    {
      this.BackupPlan.UseCompression = false;
      this.BackupPlan.UseEncryption = false;
    }
    else
    {
      this.BackupPlan.UseCompression = this.CompressionStep.CompressionIsEnabled;
      this.BackupPlan.CompressionFilter = this.CompressionStep.Filter;
      this.BackupPlan.UseEncryption = this.CompressionStep.EncryptionIsEnabled;
      // Algorithm, key size and password are only overwritten while encryption is on, so disabling
      // it keeps the old values on the plan.
      if (this.BackupPlan.UseEncryption)
      {
        this.BackupPlan.EncryptionAlgorithm = this.CompressionStep.EncryptionAlgorithm;
        this.BackupPlan.EncryptionKeySize = this.CompressionStep.EncryptionKeySize;
        this.BackupPlan.EncryptionPassword = this.CompressionStep.Password;
      }
      this.BackupPlan.UseRRS = this.CompressionStep.UseRRS;
      this.BackupPlan.UseServerSideEncryption = this.CompressionStep.UseSSE;
      this.BackupPlan.UseFileNameEncryption = this.CompressionStep.UseFileNameEncryption;
    }
    // Actions are only taken from the step while it is shown.
    if (this.prePostActionsStep.ShowStep)
      this.BackupPlan.Actions = this.prePostActionsStep.Actions;
    this.BackupPlan.Notification = this.notificationStep.NotificationObject;
    this.BackupPlan.WindowsEventLogNotification = this.notificationStep.WindowsEventLogNotificationSettings;
    this.BackupPlan.RetentionUseDefaultSettings = this.PurgeStep.UseDefaults;
    // Explicit retention values are saved only when defaults are off. Otherwise the earlier values
    // stay on the plan.
    if (!this.BackupPlan.RetentionUseDefaultSettings)
    {
      this.BackupPlan.RetentionNumberOfVersions = this.PurgeStep.NumberOfVersions;
      this.BackupPlan.RetentionTime = this.PurgeStep.RetentionTime;
      this.BackupPlan.RetentionDeleteLastVersion = this.PurgeStep.RetentionDeleteLastVersion;
    }
    this.BackupPlan.DeleteCloudVersionIfDeletedLocally = this.PurgeStep.DeleteFiles;
    this.BackupPlan.DeleteIfDeletedLocallyAfter = this.PurgeStep.DeleteFilesAfter;
    this.BackupPlan.Schedule = this.scheduleStep.ScheduleObject;
    this.BackupPlan.ForceMissedSchedule = this.scheduleStep.ForceMissed;
    PlanStore.B((BasePlan) this.BackupPlan);
  }

  private void UpdateFinishStep(object e, EventArgs f)
  {
    // Pre-checked when the plan was running when the wizard opened, or when the schedule saved by
    // SavePlan is real-time.
    this.finishStep.Checked = this.planWasRunning || this.BackupPlan.Schedule.RecurType == TorbeRo.Backup.Engine.Utils.Schedule.RecurType.RealTime;
  }

  // The edit wizard's names for the form and steps above.
  protected TorbeRo.Backup.Console.Wizard.Base.WizardForm WizardForm { get { return this.wizardForm; } }
  protected Welcome _welcomeStep { get { return this.welcomeStep; } }
  protected TorbeRo.Backup.Console.Wizard.CloudBackup.CloudBackupSource _backupSourceStep { get { return this.backupSourceStep; } }
  protected Finish _finishStep { get { return this.finishStep; } }
}
