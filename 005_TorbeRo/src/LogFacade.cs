/*
 * Static facade that forwards every call to one shared logger, created from the scheduler logger
 * name when the class is first used. Each of the five levels, Debug, Info, Warn, Error and Fatal,
 * offers the same shapes. These are: a plain message, a message with an exception, format
 * overloads with one to three fixed arguments or a params array, a format overload taking an
 * IFormatProvider, and an Is...Enabled flag. Notice sits alongside Info.
 */
using System;
using log4net;
using log4net.Core;
using TorbeRo.Base;

internal static class LogFacade
{
	/// <summary>
	/// Being static readonly, the logger is resolved once during type initialization and shared by
	/// all callers.
	/// </summary>
	private static readonly TordaFenLogger logger = TordaFenLogger.GetLogger(LocalizedStrings.SchedulerLoggerName);

	#region  Debug

	public static void LogDebug(object message)
	{
		logger.Debug(message);
	}

	public static void LogDebug(object message, Exception exception)
	{
		logger.Debug(message, exception);
	}

	public static void LogDebugFormat(string format, params object[] args)
	{
		logger.DebugFormat(format, args);
	}

	/// <summary>
	/// The fixed-arity overloads let calls with one to three arguments bind without allocating a
	/// params array.
	/// </summary>
	public static void LogDebugFormat(string format, object arg0)
	{
		logger.DebugFormat(format, arg0);
	}

	public static void LogDebugFormat(string format, object arg0, object arg1)
	{
		logger.DebugFormat(format, arg0, arg1);
	}

	public static void LogDebugFormat(string format, object arg0, object arg1, object arg2)
	{
		logger.DebugFormat(format, arg0, arg1, arg2);
	}

	/// <summary>
	/// The provider controls culture-specific formatting of the arguments, such as the decimal
	/// separator in numbers.
	/// </summary>
	public static void LogDebugFormat(IFormatProvider provider, string format, params object[] args)
	{
		logger.DebugFormat(provider, format, args);
	}

	/// <summary>
	/// Check this before building an expensive message, so that work is skipped when Debug output
	/// is off.
	/// </summary>
	public static bool IsDebugEnabled
	{
		get { return logger.IsDebugEnabled; }
	}

	#endregion

	#region  Info

	public static void LogNotice(string message)
	{
		// A call with a single string binds here rather than to the params overload below. It
		// passes an empty argument array to the same Notice method.
		logger.Notice(message, new object[0]);
	}

	public static void LogNotice(string format, params object[] args)
	{
		logger.Notice(format, args);
	}

	public static void LogInfo(object message)
	{
		logger.Info(message);
	}

	public static void LogInfo(object message, Exception exception)
	{
		logger.Info(message, exception);
	}

	public static void LogInfoFormat(string format, params object[] args)
	{
		logger.InfoFormat(format, args);
	}

	public static void LogInfoFormat(string format, object arg0)
	{
		logger.InfoFormat(format, arg0);
	}

	public static void LogInfoFormat(string format, object arg0, object arg1)
	{
		logger.InfoFormat(format, arg0, arg1);
	}

	public static void LogInfoFormat(string format, object arg0, object arg1, object arg2)
	{
		logger.InfoFormat(format, arg0, arg1, arg2);
	}

	public static void LogInfoFormat(IFormatProvider provider, string format, params object[] args)
	{
		logger.InfoFormat(provider, format, args);
	}

	public static bool IsInfoEnabled
	{
		get { return logger.IsInfoEnabled; }
	}

	#endregion

	#region  Warn

	public static void LogWarn(object message)
	{
		logger.Warn(message);
	}

	public static void LogWarn(object message, Exception exception)
	{
		logger.Warn(message, exception);
	}

	public static void LogWarnFormat(string format, params object[] args)
	{
		logger.WarnFormat(format, args);
	}

	public static void LogWarnFormat(string format, object arg0)
	{
		logger.WarnFormat(format, arg0);
	}

	public static void LogWarnFormat(string format, object arg0, object arg1)
	{
		logger.WarnFormat(format, arg0, arg1);
	}

	public static void LogWarnFormat(string format, object arg0, object arg1, object arg2)
	{
		logger.WarnFormat(format, arg0, arg1, arg2);
	}

	public static void LogWarnFormat(IFormatProvider provider, string format, params object[] args)
	{
		logger.WarnFormat(provider, format, args);
	}

	public static bool IsWarnEnabled
	{
		get { return logger.IsWarnEnabled; }
	}

	#endregion

	#region  Error

	public static void LogError(object message)
	{
		logger.Error(message);
	}

	/// <summary>
	/// This is the overload the async operations, watchers and proxies here use to log the
	/// exceptions they catch.
	/// </summary>
	public static void LogError(object message, Exception exception)
	{
		logger.Error(message, exception);
	}

	public static void LogErrorFormat(string format, params object[] args)
	{
		logger.ErrorFormat(format, args);
	}

	public static void LogErrorFormat(string format, object arg0)
	{
		logger.ErrorFormat(format, arg0);
	}

	public static void LogErrorFormat(string format, object arg0, object arg1)
	{
		logger.ErrorFormat(format, arg0, arg1);
	}

	public static void LogErrorFormat(string format, object arg0, object arg1, object arg2)
	{
		logger.ErrorFormat(format, arg0, arg1, arg2);
	}

	public static void LogErrorFormat(IFormatProvider provider, string format, params object[] args)
	{
		logger.ErrorFormat(provider, format, args);
	}

	public static bool IsErrorEnabled
	{
		get { return logger.IsErrorEnabled; }
	}

	#endregion

	#region Fatal

	public static void LogFatal(object message)
	{
		logger.Fatal(message);
	}

	public static void LogFatal(object message, Exception exception)
	{
		// Same pairing of message and exception as LogError, but at the highest severity.
		logger.Fatal(message, exception);
	}

	public static void LogFatalFormat(string format, params object[] args)
	{
		logger.FatalFormat(format, args);
	}

	public static void LogFatalFormat(string format, object arg0)
	{
		logger.FatalFormat(format, arg0);
	}

	public static void LogFatalFormat(string format, object arg0, object arg1)
	{
		logger.FatalFormat(format, arg0, arg1);
	}

	public static void LogFatalFormat(string format, object arg0, object arg1, object arg2)
	{
		logger.FatalFormat(format, arg0, arg1, arg2);
	}

	public static void LogFatalFormat(IFormatProvider provider, string format, params object[] args)
	{
		logger.FatalFormat(provider, format, args);
	}

	public static bool IsFatalEnabled
	{
		get { return logger.IsFatalEnabled; }
	}

	#endregion
}
