namespace TorbeRo.Backup.Console.Controls.FilesForRestore
{
    /// <summary>
    /// Marks the restore wizard's source views (RestoreTreeView, RestoreListView): the controls in
    /// which the user picks what a restore plan takes from a backup.
    /// </summary>
    public interface IPlanSelection
    {
    }
}
