/*
 * The static constructor runs once, before the first LogMessage call, and records the engine
 * version.
 */
using TorbeRo.Backup.Engine;
using TorbeRo.Base;
using LocalStrings;

internal class StartupLog
{
    static StartupLog()
    {
        LoggingLevel oldLevel = EngineSettings.Instance.LoggingLevel;
        // Debug is forced so the version line is written, then the saved level is restored.
        LogFactory.SetLoggingLevel(LoggingLevel.Debug);
        LogFactory.SetLogFile(EngineSettings.Instance.LogFileName);

        string strText = Strings.Text0();
        CalneLix.Logger.InfoFormat5(strText, EngineSettings.Instance.EngineVersion);
        LogFactory.SetLoggingLevel(oldLevel);
        AppInfo.SetApplicationName();
    }

    public static void LogMessage(string message)
    {
        CalneLix.Logger.DebugFormat5(Strings.Text1(), message);
    }
}
