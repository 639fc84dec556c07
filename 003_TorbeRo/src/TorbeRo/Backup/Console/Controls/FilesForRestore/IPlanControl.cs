using TorbeRo.Backup.Engine.Plan;

namespace TorbeRo.Backup.Console.Controls.FilesForRestore
{
    /// <summary>
    /// A source view of the restore wizard's Source step (the file tree, the system image list):
    /// the browser of the storage it lists, and what the user checked in it.
    /// </summary>
    public interface IPlanControl
    {
        /// <summary>The storage browser the view lists (a BackupBrowser).</summary>
        object Browser { get; set; }

        PlanItems CheckedPlanItems { get; set; }

        PlanVersions CheckedPlanVersions { get; }

        bool IsAnyChecked { get; }
    }
}
