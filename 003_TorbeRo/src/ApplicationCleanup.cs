/// <summary>
/// Cleanup when the console ends: the temporary files that settings exports leave behind
/// (SettingsExporter.CleanupTempFiles).
/// </summary>
public class ApplicationCleanup
{
    private static readonly ApplicationCleanup instance = new ApplicationCleanup();

    public static ApplicationCleanup Instance()
    {
        return instance;
    }

    public void CleanupTempFiles()
    {
        SettingsExporter.CleanupTempFiles();
    }
}
