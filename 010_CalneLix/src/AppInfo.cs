using TorbeRo.Backup.Engine;

/// <summary>
/// The name the tab shows as its application's title (message-box captions). In the home-server
/// console the process is the host's, so the product's name is set here when the tab starts
/// (StartupLog, CloudControl) instead of coming from the process.
/// </summary>
internal static class AppInfo
{
    private static string applicationName;

    public static void SetApplicationName()
    {
        applicationName = EngineSettings.ProductName;
    }

    public static string ProductTitle()
    {
        return applicationName ?? EngineSettings.ProductName;
    }
}
