using System;
using TorbeRo.Base;

/// <summary>
/// The worker's logging front. The engine's Log2 is internal to the engine, and the worker's files
/// call it under several names (Log/LogError/LogNotice/LogMessage/LogInfo,
/// Write/WriteError, Message/Warning/Critical, Info/Warn/Error/Debug and their Format forms); every
/// name goes to one shared logger at its level. A message with arguments is a format.
/// </summary>
internal static class Log2
{
    /// <summary>
    /// One logger for the whole class, named after the assembly, so every alias below writes to the
    /// same log.
    /// </summary>
    private static readonly TordaFenLogger logger = TordaFenLogger.GetLogger(typeof(Log2).Assembly.GetName().Name);

    /// <summary>
    /// Formats only when there are arguments. A null message gives an empty string.
    /// </summary>
    private static string Text(object message, object[] args)
    {
        // With no arguments the message is returned as is, so braces in it are never read as
        // placeholders.
        if (args == null || args.Length == 0 || message == null)
            return message == null ? string.Empty : message.ToString();
        try
        {
            // Arguments beyond the placeholders are dropped without error: Format("done", 5) gives
            // "done".
            return string.Format(message.ToString(), args);
        }
        catch (FormatException)
        {
            // A bad format does not throw. The message is kept and the arguments follow,
            // space-separated, with null as empty: "copied {0} of {1}" with only 3 gives "copied
            // {0} of {1} 3".
            return message + " " + string.Join(" ", Array.ConvertAll(args, a => a == null ? string.Empty : a.ToString()));
        }
    }

    // debug
    public static void Debug(object message, params object[] args) { logger.Debug(Text(message, args)); }
    /// <summary>
    /// A call with exactly one Exception after the message binds to this overload rather than
    /// params, so the message is passed unformatted and the exception goes to the logger.
    /// </summary>
    public static void Debug(object message, Exception error) { logger.Debug(message, error); }
    public static void DebugFormat(string format, params object[] args) { logger.Debug(Text(format, args)); }
    /// <summary>
    /// Verbose output goes to debug level; there is no separate verbose level.
    /// </summary>
    public static void VerboseFormat(string format, params object[] args) { logger.Debug(Text(format, args)); }

    // information
    public static void Info(object message, params object[] args) { logger.Info(Text(message, args)); }
    public static void Info(object message, Exception error) { logger.Info(message, error); }
    public static void InfoFormat(string format, params object[] args) { logger.Info(Text(format, args)); }
    public static void LogInfo(object message, params object[] args) { logger.Info(Text(message, args)); }
    /// <summary>
    /// LogNotice, LogMessage, Log, Message and Write all log at info level, the same as Info.
    /// </summary>
    public static void LogNotice(object message, params object[] args) { logger.Info(Text(message, args)); }
    public static void LogNotice(object message, Exception error) { logger.Info(message, error); }
    public static void LogMessage(object message, params object[] args) { logger.Info(Text(message, args)); }
    public static void LogMessage(object message, Exception error) { logger.Info(message, error); }
    public static void Log(object message, params object[] args) { logger.Info(Text(message, args)); }
    public static void Log(object message, Exception error) { logger.Info(message, error); }
    public static void Message(object message, params object[] args) { logger.Info(Text(message, args)); }
    public static void Message(object message, Exception error) { logger.Info(message, error); }
    public static void Write(object message, params object[] args) { logger.Info(Text(message, args)); }

    // warning
    public static void Warn(object message, params object[] args) { logger.Warn(Text(message, args)); }
    public static void Warn(object message, Exception error) { logger.Warn(message, error); }
    /// <summary>
    /// Warning and Warn are the same level.
    /// </summary>
    public static void Warning(object message, params object[] args) { logger.Warn(Text(message, args)); }
    public static void Warning(object message, Exception error) { logger.Warn(message, error); }

    // error
    public static void Error(object message, params object[] args) { logger.Error(Text(message, args)); }
    public static void Error(object message, Exception error) { logger.Error(message, error); }
    public static void ErrorFormat(string format, params object[] args) { logger.Error(Text(format, args)); }
    public static void LogError(object message, params object[] args) { logger.Error(Text(message, args)); }
    public static void LogError(object message, Exception error) { logger.Error(message, error); }
    /// <summary>
    /// WriteError, LogError and ErrorFormat all log at error level, the same as Error.
    /// </summary>
    public static void WriteError(object message, params object[] args) { logger.Error(Text(message, args)); }
    public static void WriteError(object message, Exception error) { logger.Error(message, error); }

    // fatal
    public static void Critical(object message, params object[] args) { logger.Fatal(Text(message, args)); }
}
