using TorbeRo.Backup.Engine.Plan.VM;
using TorbeRo.Backup.Engine.PlanHistory;

internal abstract class VirtualMachineRestoreBase : BackupPlanRunner
{
    protected FileBackupEngine Context;
    protected BackupSettings Storage;

    protected VirtualMachineRestoreBase(BackupVirtualMachinesPlan p)
        : base(p)
    {
    }

    protected override void CheckSizeLimit(BackupItem2 item)
    {
        var vmRestoreEvent = item as BackupFile2;
        if (vmRestoreEvent != null)
        {
            var path = ((BackupItem2)vmRestoreEvent).HistoryPath;
            
            // Strips the machine folder prefix plus one separator from the history path, e.g.
            // "X/a.vhd" with folder "X" becomes "a.vhd", and keeps it as the file's HistoryName
            // before the size check.
            if (path.StartsWith(HistoryPathHelper.VMFolderName))
            {
                // Remove Folder
                path = path.Substring(HistoryPathHelper.VMFolderName.Length + 1);

                vmRestoreEvent.HistoryName = path;
            }
        }
        base.CheckSizeLimit(item);
    }
}
