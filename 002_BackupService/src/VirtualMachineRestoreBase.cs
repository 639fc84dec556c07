/*
 * Base for virtual-machine plan runners that strips the VM folder name from an event's path before
 * the base size-limit check.
 */
using TorbeRo.Backup.Engine.Plan.VM;
using TorbeRo.Backup.Engine.PlanHistory;

using BackupOptions = BackupSettings;
using VmRestoreEvent = BackupFile2;

internal abstract class VirtualMachineRestoreBase : BackupPlanRunner
{
    protected BackupSession Context;
    protected BackupOptions Storage;

    /// <summary>The plan's copy options (BackupPlanRunner.Status()).</summary>
    protected new BackupOptions Status { get { return base.Status(); } }

    /// <summary>The plan's mutex (BackupPlanRunner2.GetMutex), where BackupPlanRunner.GetMutex() gives the error counter.</summary>
    protected new System.Threading.Mutex GetMutex() { return ((BackupPlanRunner2)this).GetMutex(); }

    protected VirtualMachineRestoreBase(BackupVirtualMachinesPlan p)
        : base(p)
    {
    }

    protected override void CheckSizeLimit(BackupItem2 item)
    {
        var vmRestoreEvent = item as VmRestoreEvent;
        if (vmRestoreEvent != null)
        {
            var path = vmRestoreEvent.FilePath;
            
            // The prefix plus the one character after it, taken as the separator, is cut off and
            // written back into the item, so the base check and later steps see the shorter path;
            // VMFolderName, a separator and vm1 leave just vm1. Items of other types pass through
            // unchanged.
            if (path.StartsWith(HistoryPathHelper.VMFolderName))
            {
                // Remove Folder
                path = path.Substring(HistoryPathHelper.VMFolderName.Length + 1);

                vmRestoreEvent.FilePath = path;
            }
        }
        base.CheckSizeLimit(item);
    }
}
