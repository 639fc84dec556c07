namespace TorbeRo.Backup.Engine.Options
{
    /// <summary>
    /// When the console shows its icon in the system tray (the console's options had this enum
    /// inside their own GeneralOptions; the engine's GeneralOptions is the one in use).
    /// </summary>
    public enum ShowInSystemTray
    {
        Never = 0,
        WhenMinimized = 1,
        Always = 2
    }

    /// <summary>State of the console's main window, as System.Windows.Forms.FormWindowState.</summary>
    public enum WindowState
    {
        Normal = 0,
        Minimized = 1,
        Maximized = 2
    }
}
