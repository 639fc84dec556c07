namespace TorbeRo.Backup.Console.Controls
{
    /// <summary>
    /// A page of the main window that reloads its content when run (MainControl.RefreshCurrentPage).
    /// </summary>
    public interface IRunnable
    {
        void Run();
    }
}
