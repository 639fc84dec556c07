/*
 * Exposes one shared TordaFenLogger through static methods, so the form can log without holding
 * its own logger. The logger is fetched once, named by a resource string, and every method
 * forwards its arguments unchanged to the matching call on it. Members come in five levels, Debug,
 * Info, Warn, Error and Fatal, each with a level check, a plain message, a message with an
 * exception and several format overloads; BaseWizardForm calls LogError with an exception when a
 * Back or Next click fails.
 */
using System;
using TorbeRo.Wizard.Properties;

/// <summary>
/// The static Logger field is initialized before first use, reading strStrategyUp through the
/// ResourceManager, which uses the current UI culture while Resources.Culture is null.
/// </summary>
internal static class WizardLogger
{
    /// <summary>
    /// The logger
    /// </summary>
    private readonly static TorbeRo.Base.TordaFenLogger Logger =
        TorbeRo.Base.TordaFenLogger.GetLogger(Resources.strStrategyUp);

    /// <summary>
    /// Each level flag is read from the shared logger on every access rather than cached here.
    /// </summary>
    public static bool IsDebugEnabled
    {
        get { return Logger.IsDebugEnabled; }
    }

    public static bool IsInfoEnabled
    {
        get { return Logger.IsInfoEnabled; }
    }

    public static bool IsWarnEnabled
    {
        get { return Logger.IsWarnEnabled; }
    }

    public static bool IsErrorEnabled
    {
        get { return Logger.IsErrorEnabled; }
    }

    public static bool IsFatalEnabled
    {
        get { return Logger.IsFatalEnabled; }
    }

    public static void LogDebug(object message)
    {
        Logger.Debug(message);
    }

    public static void LogDebug(object message, Exception exception)
    {
        Logger.Debug(message, exception);
    }

    /// <summary>
    /// With one to three arguments, C# overload resolution prefers the fixed-arity overloads below,
    /// which avoid allocating a params array.
    /// </summary>
    public static void LogDebugFormat(string format, params object[] args)
    {
        Logger.DebugFormat(format, args);
    }

    public static void LogDebugFormat(string format, object arg0)
    {
        Logger.DebugFormat(format, arg0);
    }

    public static void LogDebugFormat(string format, object arg0, object arg1)
    {
        Logger.DebugFormat(format, arg0, arg1);
    }

    public static void LogDebugFormat(string format, object arg0, object arg1, object arg2)
    {
        Logger.DebugFormat(format, arg0, arg1, arg2);
    }

    /// <summary>
    /// The provider is handed through with the format and arguments, so culture-specific formatting
    /// is left to the wrapped logger.
    /// </summary>
    public static void LogDebugFormat(IFormatProvider provider, string format, params object[] args)
    {
        Logger.DebugFormat(provider, format, args);
    }

    public static void LogInfo(object message)
    {
        Logger.Info(message);
    }

    public static void LogInfo(object message, Exception exception)
    {
        Logger.Info(message, exception);
    }

    public static void LogInfoFormat(string format, params object[] args)
    {
        Logger.InfoFormat(format, args);
    }

    public static void LogInfoFormat(string format, object arg0)
    {
        Logger.InfoFormat(format, arg0);
    }

    public static void LogInfoFormat(string format, object arg0, object arg1)
    {
        Logger.InfoFormat(format, arg0, arg1);
    }

    public static void LogInfoFormat(string format, object arg0, object arg1, object arg2)
    {
        Logger.InfoFormat(format, arg0, arg1, arg2);
    }

    public static void LogInfoFormat(IFormatProvider provider, string format, params object[] args)
    {
        Logger.InfoFormat(provider, format, args);
    }

    public static void LogWarn(object message)
    {
        Logger.Warn(message);
    }

    public static void LogWarn(object message, Exception exception)
    {
        Logger.Warn(message, exception);
    }

    public static void LogWarnFormat(string format, params object[] args)
    {
        Logger.WarnFormat(format, args);
    }

    public static void LogWarnFormat(string format, object arg0)
    {
        Logger.WarnFormat(format, arg0);
    }

    public static void LogWarnFormat(string format, object arg0, object arg1)
    {
        Logger.WarnFormat(format, arg0, arg1);
    }

    public static void LogWarnFormat(string format, object arg0, object arg1, object arg2)
    {
        Logger.WarnFormat(format, arg0, arg1, arg2);
    }

    public static void LogWarnFormat(IFormatProvider provider, string format, params object[] args)
    {
        Logger.WarnFormat(provider, format, args);
    }

    public static void LogError(object message)
    {
        Logger.Error(message);
    }

    /// <summary>
    /// This is the overload BaseWizardForm uses, passing a resource string as the message and the
    /// caught exception.
    /// </summary>
    public static void LogError(object message, Exception exception)
    {
        Logger.Error(message, exception);
    }

    public static void LogErrorFormat(string format, params object[] args)
    {
        Logger.ErrorFormat(format, args);
    }

    public static void LogErrorFormat(string format, object arg0)
    {
        Logger.ErrorFormat(format, arg0);
    }

    public static void LogErrorFormat(string format, object arg0, object arg1)
    {
        Logger.ErrorFormat(format, arg0, arg1);
    }

    public static void LogErrorFormat(string format, object arg0, object arg1, object arg2)
    {
        Logger.ErrorFormat(format, arg0, arg1, arg2);
    }

    public static void LogErrorFormat(IFormatProvider provider, string format, params object[] args)
    {
        Logger.ErrorFormat(provider, format, args);
    }

    public static void LogFatal(object message)
    {
        Logger.Fatal(message);
    }

    public static void LogFatal(object message, Exception exception)
    {
        Logger.Fatal(message, exception);
    }

    public static void LogFatalFormat(string format, params object[] args)
    {
        Logger.FatalFormat(format, args);
    }

    public static void LogFatalFormat(string format, object arg0)
    {
        Logger.FatalFormat(format, arg0);
    }

    public static void LogFatalFormat(string format, object arg0, object arg1)
    {
        Logger.FatalFormat(format, arg0, arg1);
    }

    public static void LogFatalFormat(string format, object arg0, object arg1, object arg2)
    {
        Logger.FatalFormat(format, arg0, arg1, arg2);
    }

    /// <summary>
    /// Same forwarding pattern as the other levels; no level check is made here, so any filtering
    /// happens inside the wrapped logger.
    /// </summary>
    public static void LogFatalFormat(IFormatProvider provider, string format, params object[] args)
    {
        Logger.FatalFormat(provider, format, args);
    }
}
