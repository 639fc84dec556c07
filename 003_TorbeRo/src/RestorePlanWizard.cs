/*
 * Opens an existing restore plan in the restore wizard, or prepares a new one, by copying the
 * plan's settings into the wizard's steps. The editing constructor fills the name, data type,
 * point-in-time, encryption and schedule steps for every plan. It fills the steps specific to the
 * plan's type through a switch on RestorePlanType. The creating constructor runs the editing one
 * first, then replaces the name, links the backup plan's connection and marks the name step as
 * pending.
 */
using System;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.Plan.VM;
using BrowserContext = DatabaseBase;

public class RestorePlanWizard : RestoreWizard
{
    /// <summary>
    /// constructor for editing restore plan
    /// </summary>
    /// <param name="plan">restore plan</param>
    public RestorePlanWizard(BrowserContext context, BaseRestorePlan plan) : base(context, plan)
        {
        
IsEditingPlan = true;
RestorePlan = plan;
PlanNameStep.PlanName = RestorePlan.Name;
PlanNameStep.SavePlanInCloud = RestorePlan.SavePlanInCloud;
// Run-once is derived from the delete policy: only DeletePlan.AfterRunOnce checks it, and any
// other value leaves it cleared.
PlanNameStep.IsRunRestoreOnce = (plan.DeletePlan == DeletePlan.AfterRunOnce);
DataTypeChoice.TypeOfData = plan.RestorePlanType;
// The data type is fixed by the plan being edited, so its choice step is hidden here; the creating
// constructor may show it again.
DataTypeChoice.ShowStep = false;
PointInTimeSelector.SetRestoreType(RestoreWizard.GetRestoreType(RestorePlan));
PointInTimeSelector.PointInTime = RestorePlan.PointInTime;
            // Restore-now holds unless the plan limits restore with a zero peak retrieval rate:
            // LimitRestore true with PeakRetrievalRateLimit 0 gives false, while LimitRestore true
            // with a rate of 5 gives true.
            bool isRestoreNow = !RestorePlan.LimitRestore || RestorePlan.PeakRetrievalRateLimit != 0;
            PointInTimeSelector.SetRestoreNow(isRestoreNow);
            PointInTimeSelector.IsRestoreNow = isRestoreNow;
            // Each case casts RestorePlan to the concrete plan class for its type, so a plan whose
            // RestorePlanType does not match its class throws InvalidCastException here.
            switch (RestorePlan.RestorePlanType)
            {
                case RestorePlanType.Database:
                    // The SQL connection is rebuilt from the stored instance name, authentication
                    // mode and credentials, then handed to the instance selector step.
                    ServerConnection connection = new ServerConnection(((RestoreDatabasePlan)RestorePlan).DestinationInstanceName);
                    connection.SetIsWindowsAuthentication(((RestoreDatabasePlan)RestorePlan).WindowsAuthentication);
                    connection.SetLogin(((RestoreDatabasePlan)RestorePlan).UserName);
                    connection.SetPassword(((RestoreDatabasePlan)RestorePlan).Password);
                    SqlInstanceSelector.SQLInstance = connection;
                    SourceSelector.CheckedMSSQLDatabases = ((IMssqlDatabaseSelection)(RestoreDatabasePlan)RestorePlan).GetCheckedDatabases();
                    DatabaseSelector.Overwrite = ((RestoreDatabasePlan)RestorePlan).Overwrite;
                    DatabaseOptions.DataFilePath = ((RestoreDatabasePlan)RestorePlan).DataPath;
                    DatabaseOptions.LogFilePath = ((RestoreDatabasePlan)RestorePlan).LogPath;
                    DatabaseOptions.FileNameTemplate = ((RestoreDatabasePlan)RestorePlan).FileMask;
                    DatabaseOptions.CloseExistingConnections = ((RestoreDatabasePlan)RestorePlan).CloseConnection;
                    break;
                case RestorePlanType.DatabaseFiles:
                    SourceSelector.CheckedMSSQLDatabases = ((IMssqlDatabaseSelection)(RestoreDatabaseFilesPlan)RestorePlan).GetCheckedDatabases();
                    DatabaseFileOptions.BackupFolder = ((RestoreDatabaseFilesPlan)RestorePlan).Destination;
                    DatabaseFileOptions.CreateFolderForDatabase = ((RestoreDatabaseFilesPlan)RestorePlan).CreateFolderForEachDatabase;
                    DatabaseFileOptions.BackupFileTemplate = ((RestoreDatabaseFilesPlan)RestorePlan).FileNameTemplate;
                    break;
                case RestorePlanType.VirtualMachine:
                    // Host, credentials, selected machines, overwrite and restore behaviour are
                    // read through the IVirtualMachineSelection interface, while the datastore
                    // comes from the ESXi plan class itself.
                    VMwareHostSelector.Server = ((IVirtualMachineSelection)(RestoreVirtualMachinesESXiPlan)RestorePlan).GetServer();
                    VMwareHostSelector.Login = ((IVirtualMachineSelection)(RestoreVirtualMachinesESXiPlan)RestorePlan).GetLogin();
                    VMwareHostSelector.Password = ((IVirtualMachineSelection)(RestoreVirtualMachinesESXiPlan)RestorePlan).GetPassword();
                    SourceSelector.CheckedVirtualMachines = ((IVirtualMachineSelection)(RestoreVirtualMachinesESXiPlan)RestorePlan).GetCheckedVirtualMachines();
                    VirtualMachineSelector.Overwrite = ((IVirtualMachineSelection)(RestoreVirtualMachinesESXiPlan)RestorePlan).GetOverwrite();
                    VMwareOptions.Datastore = ((RestoreVirtualMachinesESXiPlan)RestorePlan).Datastore;
                    VMwareOptions.VMRestoreBehavior = ((IVirtualMachineSelection)(RestoreVirtualMachinesESXiPlan)RestorePlan).GetRestoreBehavior();
                    VMwareOptions.PowerOnAfterRestore = ((IVirtualMachineSelection)(RestoreVirtualMachinesESXiPlan)RestorePlan).GetPowerOnAfterRestore();
                    break;
                // Every type not listed above is treated as a file restore plan and must be an
                // TorbeRo.Backup.Engine.Plan.RestorePlan.
                default:
                    DestinationSelector.Path = ((TorbeRo.Backup.Engine.Plan.RestorePlan)RestorePlan).Destination;
                    DestinationSelector.UseOriginalLocaiton = ((TorbeRo.Backup.Engine.Plan.RestorePlan)RestorePlan).RestoreToOriginalLocation;
                    // The page shows overwrite as the opposite of the plan's SkipExistingFiles
                    // flag.
                    DestinationSelector.OverwriteExistedFiles = !((TorbeRo.Backup.Engine.Plan.RestorePlan)RestorePlan).SkipExistingFiles;
                    DestinationSelector.RestoreOnlyNewFiles = ((TorbeRo.Backup.Engine.Plan.RestorePlan)RestorePlan).OnlyNewFiles;
                    break;
            }
            EncryptionPage.EncryptionIsEnabled = RestorePlan.UseEncryption;
            EncryptionPage.Password = RestorePlan.EncryptionPassword;
            SchedulePage.ScheduleObject = RestorePlan.Schedule;
            SchedulePage.IsSynchronizeRepository = RestorePlan.SyncBeforeRun;
        }

    /// <summary>
    /// constructor for creating restore plan
    /// </summary>
    /// <param name="plan">restore plan</param>
    /// <param name="backupPlan">backup plan connected with this restore plan</param>
    public RestorePlanWizard(BrowserContext context, BaseRestorePlan plan, BaseBackupPlan backupPlan) : this(context, plan)
        {
        
            // The new plan gets a default name formatted from the strPlanName resource with the
            // current local time, replacing the name the editing constructor put into the name
            // step.
            plan.Name = string.Format(Resources.strPlanName, DateTime.Now);
            PlanNameStep.PlanName = plan.Name;
            // Without a backup plan the restore plan keeps its own ConnectionID, but
            // ExistingBackupPlan is still assigned, here null.
            if (backupPlan != null)
            {
                plan.ConnectionID = backupPlan.ConnectionID;
            }
            ExistingBackupPlan = backupPlan;
            IsPlanNameStepPending = true;
            // The "is" test also matches classes derived from RestoreDatabasePlan; for all other
            // plans the data type step stays hidden as the editing constructor left it.
            if (plan is RestoreDatabasePlan)
            {
                DataTypeChoice.ShowStep = true;
            }
        }

}
