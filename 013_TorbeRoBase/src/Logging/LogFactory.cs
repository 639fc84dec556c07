using log4net;
using TorbeRo.Base;

/// <summary>
/// log4net-style entry point for parts that log through plain <see cref="ILog"/> (the home-server
/// tab, the Exchange library). It shares the file, level and in-memory list of
/// <see cref="TordaFenLogger"/>. Global, because its callers import no TorbeRo.Base namespace.
/// </summary>
public static class LogFactory
{
    public static ILog GetLogger(string name)
    {
        return TordaFenLogger.GetLogger(name);
    }

    public static void SetLoggingLevel(LoggingLevel level)
    {
        TordaFenLogger.LoggingLevel = level;
    }

    public static void SetLogFile(string fileName)
    {
        TordaFenLogger.LogFileName = fileName;
    }
}
