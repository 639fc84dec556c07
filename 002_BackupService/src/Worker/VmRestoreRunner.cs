using TorbeRo.Backup.BackupService;
using TorbeRo.Backup.Engine.Cloud.Connection;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.Plan.VM;
using TorbeRo.Backup.Engine.Status;

/// <summary>
/// Runs a VMware restore plan (RestoreVirtualMachinesESXiPlan): the stored files of each machine
/// of the plan (its part of the VM folder of the history, as VmBackupJob names it with
/// BackupPaths2) are restored, as they were at the plan's point in time, into the plan's
/// destination folder. Existing files are overwritten only when the plan says so. Putting the
/// restored machine back on a host (upload to a datastore and registering it) is no part of this
/// runner: TorbeRo.Backup.VM has no call for it.
/// </summary>
internal class VmRestoreRunner : RestoreExecutionBase
{
    private readonly RestoreVirtualMachinesESXiPlan vmPlan;

    public VmRestoreRunner(RestoreVirtualMachinesESXiPlan plan)
        : base(plan)
    {
        vmPlan = plan;
        Status4 = new PlanStatus(plan.ID);
        Status4.SetEngineMode();
        SetStatus(Status4);
        ((CopyStatus)((BackupPlanRunner2)this).Status).Save(ExecutionStatus.Running);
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
            // A machine without backups on the storage is logged and left out; the others go on.
            var machines = new RestoreSelection(BackupJob2);
            foreach (RestoredVirtualMachine machine in vmPlan.GetRestoredVirtualMachines())
            {
                machines.GetPaths().Add(BackupPaths2.BuildFilePath(true, machine.HostName, machine.VMName));
            }

            Session.AddEntries(machines.Items());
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
