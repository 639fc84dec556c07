/*
 * Forwards every logging call to one shared TordaFenLogger, which is created once when this static
 * class is first used. The five Is*Enabled properties report the logger's level switches. Each
 * level method passes its arguments through unchanged to the logger method of the same level.
 * Notice2 and the two b overloads are the only methods that reshape or reroute a call.
 */
using System;

internal static class Log {
  /// <summary>
  /// The logger is looked up by the name returned from Localization.ResourceKeys.OG() during static
  /// initialization, and every method below uses this single instance.
  /// </summary>
  private static readonly TorbeRo.Base.TordaFenLogger Logger = TorbeRo.Base.TordaFenLogger.GetLogger(Localization.ResourceKeys.OG());

  /// <summary>
  /// Callers can read these flags before building costly message arguments, because each flag
  /// simply mirrors the logger's current setting for that level.
  /// </summary>
  public static bool IsDebugEnabled {
    get { return Logger.IsDebugEnabled; }
  }

  public static bool IsInfoEnabled {
    get { return Logger.IsInfoEnabled; }
  }

  public static bool IsWarnEnabled {
    get { return Logger.IsWarnEnabled; }
  }

  public static bool IsErrorEnabled {
    get { return Logger.IsErrorEnabled; }
  }

  public static bool IsFatalEnabled {
    get { return Logger.IsFatalEnabled; }
  }

  public static void Debug2(object message) {
    Logger.Debug(message);
  }

  public static void DebugWithException(object message, Exception exception) {
    Logger.Debug(message, exception);
  }

  /// <summary>
  /// The numeric suffixes on the Format overloads do not line up across levels: DebugFormat5 takes
  /// one argument but InfoFormat4 does, and DebugFormat2 takes params but InfoFormat6 does. Choose
  /// an overload by its parameter list, not by its suffix.
  /// </summary>
  public static void DebugFormat2(string format, params object[] args) {
    Logger.DebugFormat(format, args);
  }

  public static void DebugFormat5(string format, object arg0) {
    Logger.DebugFormat(format, arg0);
  }

  public static void DebugFormat4(string format, object arg0, object arg1) {
    Logger.DebugFormat(format, arg0, arg1);
  }

  public static void DebugFormat3(string format, object arg0, object arg1, object arg2) {
    Logger.DebugFormat(format, arg0, arg1, arg2);
  }

  /// <summary>
  /// Forwards the IFormatProvider so that culture-sensitive values in args are formatted with that
  /// provider instead of the logger's default.
  /// </summary>
  public static void DebugFormat6(IFormatProvider provider, string format, params object[] args) {
    Logger.DebugFormat(provider, format, args);
  }

  /// <summary>
  /// Sends an empty argument array so that a plain message goes through the same Notice(string,
  /// object[]) call that NoticeFormat uses.
  /// </summary>
  public static void Notice2(string message) {
    Logger.Notice(message, new object[0]);
  }

  /// <summary>
  /// Unlike the other Format methods, this one calls Logger.Notice rather than a separate
  /// NoticeFormat method on the logger.
  /// </summary>
  public static void NoticeFormat(string format, params object[] args) {
    Logger.Notice(format, args);
  }

  public static void Info2(object message) {
    Logger.Info(message);
  }

  /// <summary>
  /// The exception is passed as a separate argument, so the logger receives it as an object and not
  /// as text folded into the message.
  /// </summary>
  public static void InfoWithException(object message, Exception exception) {
    Logger.Info(message, exception);
  }

  public static void InfoFormat6(string format, params object[] args) {
    Logger.InfoFormat(format, args);
  }

  public static void InfoFormat4(string format, object arg0) {
    Logger.InfoFormat(format, arg0);
  }

  public static void InfoFormat3(string format, object arg0, object arg1) {
    Logger.InfoFormat(format, arg0, arg1);
  }

  public static void InfoFormat2(string format, object arg0, object arg1, object arg2) {
    Logger.InfoFormat(format, arg0, arg1, arg2);
  }

  public static void InfoFormat5(IFormatProvider provider, string format, params object[] args) {
    Logger.InfoFormat(provider, format, args);
  }

  public static void Warn2(object message) {
    Logger.Warn(message);
  }

  public static void WarnWithException(object message, Exception exception) {
    Logger.Warn(message, exception);
  }

  public static void WarnFormat2(string format, params object[] args) {
    Logger.WarnFormat(format, args);
  }

  public static void WarnFormat5(string format, object arg0) {
    Logger.WarnFormat(format, arg0);
  }

  public static void WarnFormat4(string format, object arg0, object arg1) {
    Logger.WarnFormat(format, arg0, arg1);
  }

  public static void WarnFormat3(string format, object arg0, object arg1, object arg2) {
    Logger.WarnFormat(format, arg0, arg1, arg2);
  }

  public static void WarnFormat6(IFormatProvider provider, string format, params object[] args) {
    Logger.WarnFormat(provider, format, args);
  }

  public static void Error2(object message) {
    Logger.Error(message);
  }

  public static void ErrorWithException(object message, Exception exception) {
    Logger.Error(message, exception);
  }

  public static void ErrorFormat6(string format, params object[] args) {
    Logger.ErrorFormat(format, args);
  }

  public static void ErrorFormat4(string format, object arg0) {
    Logger.ErrorFormat(format, arg0);
  }

  public static void ErrorFormat3(string format, object arg0, object arg1) {
    Logger.ErrorFormat(format, arg0, arg1);
  }

  public static void ErrorFormat2(string format, object arg0, object arg1, object arg2) {
    Logger.ErrorFormat(format, arg0, arg1, arg2);
  }

  public static void ErrorFormat5(IFormatProvider provider, string format, params object[] args) {
    Logger.ErrorFormat(provider, format, args);
  }

  public static void Fatal2(object message) {
    Logger.Fatal(message);
  }

  public static void FatalWithException(object message, Exception exception) {
    Logger.Fatal(message, exception);
  }

  public static void FatalFormat2(string format, params object[] args) {
    Logger.FatalFormat(format, args);
  }

  public static void FatalFormat5(string format, object arg0) {
    Logger.FatalFormat(format, arg0);
  }

  public static void FatalFormat4(string format, object arg0, object arg1) {
    Logger.FatalFormat(format, arg0, arg1);
  }

  public static void FatalFormat3(string format, object arg0, object arg1, object arg2) {
    Logger.FatalFormat(format, arg0, arg1, arg2);
  }

  public static void FatalFormat6(IFormatProvider provider, string format, params object[] args) {
    Logger.FatalFormat(provider, format, args);
  }

  /// <summary>
  /// The one-argument b logs at Warn level by way of Warn2.
  /// </summary>
  public static void b(object message) => Warn2(message);
  /// <summary>
  /// The two-argument b logs at Error level, not Warn, by way of ErrorWithException, so the two b
  /// overloads write at different levels.
  /// </summary>
  public static void b(object message, Exception exception) => ErrorWithException(message, exception);
}
