namespace TorbeRo.Backup.Console.Controls.Overview
{
    /// <summary>
    /// One bordered section of the overview page (accounts, network settings, backup plans); the
    /// page fills it with its own controls.
    /// </summary>
    public class BaseOverview : PanelWithBorder
    {
    }
}
