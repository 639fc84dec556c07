/*
 * Adapts the cloud backup plan wizard so that a backup copies one cloud account into another. The
 * base constructor path builds every step through Plan(), calling the overridden welcome,
 * target-storage and backup-mode builders along the way. When the target storage selection
 * changes, or the user leaves that step, UpdateTargetStorage reconciles the backup-mode and
 * file-filter steps with the chosen connection. The compression and purge updates here also
 * tolerate the backup-mode step never being created, which happens when FeatureFlags.O() is true.
 */
using System;
using System.ComponentModel;
using TorbeRo.Backup.Console.Wizard.CreateBackupPlan;
using TorbeRo.Backup.Console.Wizard.Common;
using TorbeRo.Backup.Console.Wizard.CloudBackup;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Wizard;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine.Cloud.Connection;

internal class CloudToCloudBackupPlanWizard : CreateCloudBackupPlanWizard
{
  /// <summary>
  /// Hides the base connection-valued SelectedConnection with a bool. It short-circuits to false
  /// when FeatureFlags.O() is true, so backupModeStep, which is null in that case, is never read.
  /// </summary>
  protected new bool SelectedConnection
  {
    get
    {
      if (FeatureFlags.O() || this.TargetStorageStep.Connection is GlacierConnection)
        return false;
      return this.backupModeStep.IsSimpleMode;
    }
  }

  public CloudToCloudBackupPlanWizard(Cloud2CloudBackupPlan plan)
  {
    this.BackupPlan = (BaseCloudBackupPlan) plan;
    base.Plan();
  }

  protected override void ConfigureWelcomeStep()
  {
    this.wizardForm.Text = Resources.strCreateBackupPlanWizard;
    this.welcomeStep.Title = Resources.strBackupWelcomeTitle;
    this.welcomeStep.Description = Resources.strBackupWelcomeDescription;
    this.welcomeStep.Picture = Resources.cloud2cloudBackupWelcome;
    this.wizardForm.A(this.welcomeStep);
  }

  protected override void CreateStorageStep()
  {
    this.TargetStorageStep = new SelectStorage();
    this.TargetStorageStep.Description = Resources.strSelectTargetCloudStorageStepDescription;
    this.TargetStorageStep.ShowCheckBoxUseAsDefault = false;
    this.TargetStorageStep.HideLocalBackupItem();
    this.TargetStorageStep.AddStorageChanged(new EventHandler(this.OnTargetStorageChanged));
    this.TargetStorageStep.B(new StepEventHandler(this.OnTargetStorageLeaving));
    this.wizardForm.A((WizardStep) this.TargetStorageStep);
  }

  protected override void CreateBackupModeStep()
  {
    // Skipping creation leaves backupModeStep null, and later members check for that.
    if (FeatureFlags.O())
      return;
    this.backupModeStep = new BackupMode();
    this.backupModeStep.IsCloudBackup = true;
    this.backupModeStep.IsSimpleMode = ((Plan) this.BackupPlan).IsSimple;
    this.backupModeStep.CustomPath = ((Plan) this.BackupPlan).CustomPath;
    this.backupModeStep.B(new EventHandler(this.SyncSelectedConnection));
    this.wizardForm.A((WizardStep) this.backupModeStep);
  }

  private void UpdateTargetStorage()
  {
    // A Glacier target hides the mode step and skips the capability update. A null connection
    // returns without changing anything.
    if (this.TargetStorageStep.Connection is GlacierConnection)
    {
      if (this.backupModeStep != null)
        this.backupModeStep.ShowStep = false;
    }
    else
    {
      if (this.TargetStorageStep.Connection == null)
        return;
      if (this.backupModeStep != null)
      {
        this.backupModeStep.ShowStep = true;
        this.backupModeStep.SelectedConnection = this.TargetStorageStep.Connection;
      }
      this.filesForBackupStep.ApplyConnectionCapabilities(this.TargetStorageStep.Connection);
    }
  }

  private void OnTargetStorageLeaving(CancelEventArgs e)
  {
    this.UpdateTargetStorage();
  }

  private void OnTargetStorageChanged(object e, EventArgs f)
  {
    this.UpdateTargetStorage();
  }

  protected override void UpdateCompressionStep(object e, EventArgs f)
  {
    // The flag is true only when source and target are the same connection type and the source is
    // neither FTP nor file system. For example, with two connections of the same cloud type, the
    // second, third and fifth flags become false, the fourth is always true, and the first is
    // false too.
    bool useBackupFileFormat = this.TargetStorageStep.Connection.GetType() == base.SelectedConnection.GetType() && !(base.SelectedConnection is FTPConnection) && !(base.SelectedConnection is FileSystemConnection);
    this.CompressionStep.ApplyConnectionSettings(this.TargetStorageStep.Connection, !this.SelectedConnection && !useBackupFileFormat, !useBackupFileFormat, !useBackupFileFormat, true, !useBackupFileFormat);
  }

  protected override void UpdatePurgeStep(object e, EventArgs f)
  {
    // Unlike the base version, this does not touch IsCloudBackup and treats a missing mode step as
    // non-simple.
    this.PurgeStep.IsSimpleMode = this.backupModeStep != null && this.backupModeStep.IsSimpleMode;
  }
}
