/*
 * Exposes static, level-named logging methods that each forward their arguments unchanged to one
 * shared logger created once from TordaFenLogger.GetLogger, using the name returned by
 * StringTable.jA(). Formatting, filtering and output all depend on that logger. The Is...Enabled
 * properties let callers skip building costly messages when a level is off. The level a method
 * writes at is set by the logger call in its body, not by its name; for example, WarnFormat2 calls
 * InfoFormat.
 */
using System;
using log4net;
using log4net.Core;
using log4net.Config;

using TorbeRo.Base;
using Obfuscated.Strings;

static class Log2
{
    /// <summary>
    /// Initialized once, before first use, and shared by every member below, so all output from
    /// this class goes through the same logger name.
    /// </summary>
    private static readonly TordaFenLogger logger = TordaFenLogger.GetLogger(StringTable.jA());

    /// <summary>
    /// Passes the object itself rather than a string, leaving its conversion to text to the logger.
    /// </summary>
    public static void Debug3(object message)
    {
        logger.Debug(message);
    }

    public static void Debug2(object message, System.Exception exception)
    {
        logger.Debug(message, exception);
    }

    /// <summary>
    /// The params form takes any number of arguments, while the fixed-arity overloads below pass
    /// one to three arguments directly.
    /// </summary>
    public static void DebugFormat2(string format, params object[] args)
    {
        logger.DebugFormat(format, args);
    }

    public static void DebugFormat5(string format, object arg0)
    {
        logger.DebugFormat(format, arg0);
    }

    public static void DebugFormat4(string format, object arg0, object arg1)
    {
        logger.DebugFormat(format, arg0, arg1);
    }

    public static void DebugFormat3(string format, object arg0, object arg1, object arg2)
    {
        logger.DebugFormat(format, arg0, arg1, arg2);
    }

    /// <summary>
    /// Formats with the given provider, for example to fix the culture used for numbers and dates.
    /// </summary>
    public static void DebugFormat6(System.IFormatProvider provider, string format, params object[] args)
    {
        logger.DebugFormat(provider, format, args);
    }

    /// <summary>
    /// Accepts only a string, unlike the object-taking Debug3 and Info3.
    /// </summary>
    public static void Notice3(string message)
    {
        logger.Notice(message);
    }

    /// <summary>
    /// Forwards a format and its arguments to the logger's Notice overload.
    /// </summary>
    public static void Notice2(string format, params object[] args)
    {
        logger.Notice(format, args);
    }
    public static void Info3(object message)
    {
        logger.Info(message);
    }

    public static void Info2(object message, System.Exception exception)
    {
        logger.Info(message, exception);
    }

    /// <summary>
    /// Calls InfoFormat, so output is written at Info level and is governed by IsInfoEnabled.
    /// </summary>
    public static void WarnFormat2(string format, params object[] args)
    {
        logger.InfoFormat(format, args);
    }

    public static void InfoFormat4(string format, object arg0)
    {
        logger.InfoFormat(format, arg0);
    }

    public static void InfoFormat3(string format, object arg0, object arg1)
    {
        logger.InfoFormat(format, arg0, arg1);
    }

    public static void InfoFormat2(string format, object arg0, object arg1, object arg2)
    {
        logger.InfoFormat(format, arg0, arg1, arg2);
    }

    public static void InfoFormat5(System.IFormatProvider provider, string format, params object[] args)
    {
        logger.InfoFormat(provider, format, args);
    }

    public static void Warn3(object message)
    {
        logger.Warn(message);
    }

    public static void Warn2(object message, System.Exception exception)
    {
        logger.Warn(message, exception);
    }

    /// <summary>
    /// Calls WarnFormat, so output is written at Warn level, while the fixed-arity ErrorFormat
    /// overloads below write at Error level.
    /// </summary>
    public static void ErrorFormat2(string format, params object[] args)
    {
        logger.WarnFormat(format, args);
    }

    public static void WarnFormat5(string format, object arg0)
    {
        logger.WarnFormat(format, arg0);
    }

    public static void WarnFormat4(string format, object arg0, object arg1)
    {
        logger.WarnFormat(format, arg0, arg1);
    }

    public static void WarnFormat3(string format, object arg0, object arg1, object arg2)
    {
        logger.WarnFormat(format, arg0, arg1, arg2);
    }

    public static void WarnFormat6(System.IFormatProvider provider, string format, params object[] args)
    {
        logger.WarnFormat(provider, format, args);
    }

    public static void Error3(object message)
    {
        logger.Error(message);
    }

    public static void Error2(object message, System.Exception exception)
    {
        logger.Error(message, exception);
    }

    /// <summary>
    /// Calls ErrorFormat, so output is at Error level; File.GetDifferentialFileInfo uses it to dump
    /// each version when no full parent is found.
    /// </summary>
    public static void FatalFormat3(string format, params object[] args)
    {
        logger.ErrorFormat(format, args);
    }

    public static void ErrorFormat5(string format, object arg0)
    {
        logger.ErrorFormat(format, arg0);
    }

    public static void ErrorFormat4(string format, object arg0, object arg1)
    {
        logger.ErrorFormat(format, arg0, arg1);
    }

    public static void ErrorFormat3(string format, object arg0, object arg1, object arg2)
    {
        logger.ErrorFormat(format, arg0, arg1, arg2);
    }

    public static void ErrorFormat6(System.IFormatProvider provider, string format, params object[] args)
    {
        logger.ErrorFormat(provider, format, args);
    }

    public static void Fatal3(object message)
    {
        logger.Fatal(message);
    }

    public static void Fatal2(object message, System.Exception exception)
    {
        logger.Fatal(message, exception);
    }

    public static void FatalFormat2(string format, params object[] args)
    {
        logger.FatalFormat(format, args);
    }

    public static void FatalFormat6(string format, object arg0)
    {
        logger.FatalFormat(format, arg0);
    }

    public static void FatalFormat5(string format, object arg0, object arg1)
    {
        logger.FatalFormat(format, arg0, arg1);
    }

    public static void FatalFormat4(string format, object arg0, object arg1, object arg2)
    {
        logger.FatalFormat(format, arg0, arg1, arg2);
    }

    public static void FatalFormat7(System.IFormatProvider provider, string format, params object[] args)
    {
        logger.FatalFormat(provider, format, args);
    }

    /// <summary>
    /// Lets callers avoid building expensive arguments when Debug output is off; each Is...Enabled
    /// property reads the logger's setting afresh on every call.
    /// </summary>
    public static bool IsDebugEnabled
    {
        get { return logger.IsDebugEnabled; }
    }

    public static bool IsInfoEnabled
    {
        get { return logger.IsInfoEnabled; }
    }

    public static bool IsWarnEnabled
    {
        get { return logger.IsWarnEnabled; }
    }

    public static bool IsErrorEnabled
    {
        get { return logger.IsErrorEnabled; }
    }

    public static bool IsFatalEnabled
    {
        get { return logger.IsFatalEnabled; }
    }
}
