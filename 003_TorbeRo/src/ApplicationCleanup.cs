/// <summary>
/// Cleanup when the console ends: the temporary files that settings exports leave behind
/// (SettingsExporter.CleanupTempFiles).
/// </summary>
public class ApplicationCleanup
{
    private static readonly ApplicationCleanup instance = new ApplicationCleanup();

    public static ApplicationCleanup A()
    {
        return instance;
    }

    public void D()
    {
        SettingsExporter.CleanupTempFiles();
    }
}
