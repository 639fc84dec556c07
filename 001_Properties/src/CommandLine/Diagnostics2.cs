using System;
using TorbeRo.Base;

/// <summary>
/// The command line's log. The engine's Log2 plays this part there but is internal to the engine,
/// so this writes to the same TordaFenLogger file under the command line's own logger name.
/// </summary>
internal static class Diagnostics2
{
    private static readonly TordaFenLogger logger = TordaFenLogger.GetLogger("CommandLine");

    public static void Info(string format, object[] args)
    {
        logger.InfoFormat(format, args);
    }

    public static void Debug(string message)
    {
        logger.Debug(message);
    }

    public static void Warn(string message)
    {
        logger.Warn(message);
    }

    public static void Error(string message, Exception exception)
    {
        logger.Error(message, exception);
    }
}
