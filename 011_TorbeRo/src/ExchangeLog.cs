/*
 * A static facade over one log4net ILog: every method passes its arguments unchanged to the ILog
 * call of the same level and shape, so Debug, Info, Warn, Error and Fatal each have a plain, an
 * exception and a formatted family. The rest of the code writes through these members only, for
 * example SetExchangeVersion through LogInfo and the snap-in loader through LogWarning with its
 * PSSnapInException. No state exists beyond the shared Logger.
 */
using System;
using log4net;
using StringData;

/// <summary>
/// Logger for Exchange operations.
/// </summary>
internal static class ExchangeLog
{
	/// <summary>
	/// Built once, when the class is first used, under the name StringTable.LoadText27 returns, and
	/// shared by every member. If GetLogger throws here, the type initializer fails and each later
	/// call to this class throws TypeInitializationException.
	/// </summary>
	private static readonly ILog Logger = LogFactory.GetLogger(StringTable.LoadText27());

	/// <summary>
	/// The Is*Enabled properties read Logger on every access and cache nothing, so callers can test
	/// a level before building an expensive message.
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
	/// The params overload catches calls with four or more arguments. C# overload resolution
	/// prefers the fixed one-to-three argument overloads below, which avoid allocating an array;
	/// LogDebugFormat("{0} {1}", a, b) binds to the two-argument version.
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
	/// The provider decides culture-specific formatting of the arguments, such as decimal
	/// separators, instead of the thread's current culture.
	/// </summary>
	public static void LogDebugFormat(IFormatProvider provider, string format, params object[] args)
	{
		Logger.DebugFormat(provider, format, args);
	}

	/// <summary>
	/// The message is an object, and log4net renders it to text, so callers may pass strings or
	/// other objects.
	/// </summary>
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

	/// <summary>
	/// ServerVersionInfo passes its Version object here as arg0, so it is formatted into the string
	/// only when Info is enabled.
	/// </summary>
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

	/// <summary>
	/// The public name says Warning, but it maps onto log4net's Warn level.
	/// </summary>
	public static void LogWarning(object message)
	{
		Logger.Warn(message);
	}

	public static void LogWarning(object message, Exception exception)
	{
		Logger.Warn(message, exception);
	}

	public static void LogWarningFormat(string format, params object[] args)
	{
		Logger.WarnFormat(format, args);
	}

	public static void LogWarningFormat(string format, object arg0)
	{
		Logger.WarnFormat(format, arg0);
	}

	public static void LogWarningFormat(string format, object arg0, object arg1)
	{
		Logger.WarnFormat(format, arg0, arg1);
	}

	public static void LogWarningFormat(string format, object arg0, object arg1, object arg2)
	{
		Logger.WarnFormat(format, arg0, arg1, arg2);
	}

	public static void LogWarningFormat(IFormatProvider provider, string format, params object[] args)
	{
		Logger.WarnFormat(provider, format, args);
	}

	public static void LogError(object message)
	{
		Logger.Error(message);
	}

	/// <summary>
	/// The exception goes to log4net as a separate argument, so its stack trace is kept alongside
	/// the message text.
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

	/// <summary>
	/// The Fatal family follows the same overload pattern as the other levels.
	/// </summary>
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

	public static void LogFatalFormat(IFormatProvider provider, string format, params object[] args)
	{
		Logger.FatalFormat(provider, format, args);
	}
}
