using System;
using System.Collections.Generic;
using TorbeRo.Backup.BackupService;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.Plan.VM;
using TorbeRo.Backup.Engine.PlanHistory;
using TorbeRo.Backup.Engine.Properties;
using TorbeRo.Backup.Engine.Status;
using TorbeRo.Backup.Engine.Utils.Report;

/// <summary>
/// Runs a VMware restore plan (RestoreVirtualMachinesESXiPlan): the stored files of each machine
/// of the plan (the machine's folder under the host in the VM folder of the history) are restored,
/// as they were at the plan's point in time, into the plan's destination folder, one folder per
/// machine. Existing files are overwritten only when the plan says so. Putting the restored
/// machine back on a host (upload to a datastore and registering it) is no part of this runner:
/// TorbeRo.Backup.VM has no call for it.
/// </summary>
internal class e : RestoreExecutionBase
{
    private readonly RestoreVirtualMachinesESXiPlan vmPlan;

    public e(RestoreVirtualMachinesESXiPlan plan)
        : base(plan)
    {
        vmPlan = plan;
        Status4 = new PlanStatus(plan.ID);
        Status4.SetEngineMode();
        SetStatus(Status4);
        ((CopyStatus)((BackupPlanRunner2)this).Status).Save(ExecutionStatus.Running);
    }

    /// <summary>The history folder of a machine's backups: VM folder, host, machine.</summary>
    private static string GetMachineFolder(RestoredVirtualMachine machine)
    {
        return string.Join("\\", HistoryPathHelper.VMFolderName, machine.HostName, machine.VMName);
    }

    protected override void ExecuteBackup()
    {
        // As in a file restore: the plan's own history, or the history under the source prefix.
        if (string.IsNullOrEmpty(vmPlan.RestoreSourcePrefix))
        {
            InitializeBackup(false);
        }
        else
        {
            BaseConnection connection = Plan.GetActualConnection();
            connection.BackupPath = vmPlan.RestoreSourcePrefix;
            BackupJob2 = new CloudHistoryDatabase(connection, false, true);
            BackupJob2.IsVmFolderIncluded(true);
        }

        if (InterruptReason != EngineInterruptedReason.None)
        {
            return;
        }

        Connection.SetRestoreOptions(vmPlan.LimitRestore, vmPlan.PeakRetrievalRateLimit);
        try
        {
            Status();
            var machines = new List<FolderNode>();
            foreach (RestoredVirtualMachine machine in vmPlan.GetRestoredVirtualMachines())
            {
                FolderNode folder = BackupJob2.FindFolderByPath(GetMachineFolder(machine));
                // A machine without backups on the storage is reported and the others go on.
                if (folder == null)
                {
                    HistoryQueue.AddRecord(new BackupHistoryEntry(((DatabaseBase)BackupJob2).GetConnection(), Resources.strErrorFileDoesNotExistOnStorage,
                        OperationTypes.Restore, GetMachineFolder(machine), 0L, Plan.ID, DateTime.Now, 0));
                    continue;
                }
                machines.Add(folder);
            }

            Session.AddEntries(machines);
            Session.DestinationPath = vmPlan.GetDestinationFolder();
            Session.UseOriginalPaths = false;
            Session.SkipExisting = !vmPlan.GetOverwriteExisting();
            Session.PointInTime = vmPlan.PointInTime;

            if (InterruptReason == EngineInterruptedReason.None)
            {
                Session.Run();
            }
        }
        finally
        {
            if (Session != null)
                Session.Dispose();
        }
    }
}
