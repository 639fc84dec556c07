namespace TorbeRo.Backup.Console.Controls.TabControl
{
    /// <summary>
    /// The pages of the main window. The tab Tags of AdvancedTabControl are these member names
    /// (Enum.Parse), MainControl.SelectTab shows one page per member.
    /// </summary>
    public enum MainControlTab
    {
        Welcome,
        BackupPlans,
        RestorePlans,
        Storage,
        History,
        // The home-server tab's name for the plans page.
        Backups = BackupPlans
    }
}
