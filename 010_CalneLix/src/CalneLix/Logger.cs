/*
 * Forwards static calls to a single log4net ILog obtained once from LogFactory. Each of the five
 * levels (Debug, Info, Warn, Error, Fatal) has the same seven methods: a message, a message with
 * an exception, a params format, a format with one, two or three arguments, and a format with an
 * IFormatProvider. The five Is*Enabled properties expose the logger's level checks. No method adds
 * behaviour of its own, so what is written and where depends entirely on how LogFactory configures
 * the logger.
 */
using System;
using log4net;
using LocalStrings;

namespace CalneLix
{
    static class Logger
    {
        /// <summary>
        /// Created once, when the class is first used. Every method and property below forwards to
        /// this one logger, named by Strings.Text3().
        /// </summary>
        private readonly static ILog log = LogFactory.GetLogger(Strings.Text3());

        public static void Debug3(object message)
        {
            // The message is an object, which log4net renders, by default through ToString, only
            // if Debug is enabled.
            log.Debug(message);
        }

        public static void Debug2(object message, Exception exception)
        {
            // The exception is logged along with the message, so its type and stack trace appear
            // in the entry.
            log.Debug(message, exception);
        }

        public static void DebugFormat2(string format, params object[] args)
        {
            // The params array is passed through unchanged, e.g. DebugFormat2("{0}/{1}", 2, 8)
            // logs "2/8".
            log.DebugFormat(format, args);
        }

        /// <summary>
        /// The fixed-arity overloads let callers skip allocating a params array, e.g.
        /// DebugFormat5("plan {0}", 7) logs "plan 7".
        /// </summary>
        public static void DebugFormat5(string format, object arg0)
        {
            log.DebugFormat(format, arg0);
        }

        public static void DebugFormat4(string format, object arg0, object arg1)
        {
            log.DebugFormat(format, arg0, arg1);
        }

        public static void DebugFormat3(string format, object arg0, object arg1, object arg2)
        {
            log.DebugFormat(format, arg0, arg1, arg2);
        }

        public static void DebugFormat6(IFormatProvider provider, string format, params object[] args)
        {
            // Formatting follows the given provider, for example its decimal separator, rather
            // than the current culture.
            log.DebugFormat(provider, format, args);
        }

        /// <summary>
        /// The Info methods mirror the Debug ones overload by overload; only the level differs.
        /// </summary>
        public static void Info3(object message)
        {
            log.Info(message);
        }

        public static void Info2(object message, Exception exception)
        {
            log.Info(message, exception);
        }

        public static void InfoFormat2(string format, params object[] args)
        {
            log.InfoFormat(format, args);
        }

        public static void InfoFormat5(string format, object arg0)
        {
            log.InfoFormat(format, arg0);
        }

        public static void InfoFormat4(string format, object arg0, object arg1)
        {
            log.InfoFormat(format, arg0, arg1);
        }

        public static void InfoFormat3(string format, object arg0, object arg1, object arg2)
        {
            log.InfoFormat(format, arg0, arg1, arg2);
        }

        public static void InfoFormat6(IFormatProvider provider, string format, params object[] args)
        {
            log.InfoFormat(provider, format, args);
        }

        public static void Warn3(object message)
        {
            log.Warn(message);
        }

        /// <summary>
        /// As at the other levels, pass a caught exception here rather than formatting it into the
        /// text, so the stack trace is kept.
        /// </summary>
        public static void Warn2(object message, Exception exception)
        {
            log.Warn(message, exception);
        }

        public static void WarnFormat2(string format, params object[] args)
        {
            log.WarnFormat(format, args);
        }

        public static void WarnFormat5(string format, object arg0)
        {
            log.WarnFormat(format, arg0);
        }

        public static void WarnFormat4(string format, object arg0, object arg1)
        {
            log.WarnFormat(format, arg0, arg1);
        }

        public static void WarnFormat3(string format, object arg0, object arg1, object arg2)
        {
            log.WarnFormat(format, arg0, arg1, arg2);
        }

        public static void WarnFormat6(IFormatProvider provider, string format, params object[] args)
        {
            log.WarnFormat(provider, format, args);
        }

        public static void Error3(object message)
        {
            log.Error(message);
        }

        public static void Error2(object message, Exception exception)
        {
            log.Error(message, exception);
        }

        public static void ErrorFormat2(string format, params object[] args)
        {
            log.ErrorFormat(format, args);
        }

        public static void ErrorFormat5(string format, object arg0)
        {
            log.ErrorFormat(format, arg0);
        }

        /// <summary>
        /// For example, ErrorFormat4("{0} of {1} failed", 3, 5) logs "3 of 5 failed" when Error is
        /// enabled.
        /// </summary>
        public static void ErrorFormat4(string format, object arg0, object arg1)
        {
            log.ErrorFormat(format, arg0, arg1);
        }

        public static void ErrorFormat3(string format, object arg0, object arg1, object arg2)
        {
            log.ErrorFormat(format, arg0, arg1, arg2);
        }

        public static void ErrorFormat6(IFormatProvider provider, string format, params object[] args)
        {
            log.ErrorFormat(provider, format, args);
        }

        /// <summary>
        /// Fatal is log4net's highest standard level, so these entries pass any threshold except
        /// Off.
        /// </summary>
        public static void Fatal3(object message)
        {
            log.Fatal(message);
        }

        public static void Fatal2(object message, Exception exception)
        {
            log.Fatal(message, exception);
        }

        public static void FatalFormat2(string format, params object[] args)
        {
            log.FatalFormat(format, args);
        }

        public static void FatalFormat5(string format, object arg0)
        {
            log.FatalFormat(format, arg0);
        }

        public static void FatalFormat4(string format, object arg0, object arg1)
        {
            log.FatalFormat(format, arg0, arg1);
        }

        public static void FatalFormat3(string format, object arg0, object arg1, object arg2)
        {
            log.FatalFormat(format, arg0, arg1, arg2);
        }

        public static void FatalFormat6(IFormatProvider provider, string format, params object[] args)
        {
            log.FatalFormat(provider, format, args);
        }

        /// <summary>
        /// Callers can test this before building a costly message. It is read through on every
        /// call, not cached.
        /// </summary>
        public static bool IsDebugEnabled { get { return log.IsDebugEnabled; } }

        public static bool IsInfoEnabled { get { return log.IsInfoEnabled; } }

        public static bool IsWarnEnabled { get { return log.IsWarnEnabled; } }

        public static bool IsErrorEnabled { get { return log.IsErrorEnabled; } }

        public static bool IsFatalEnabled { get { return log.IsFatalEnabled; } }
    }
}
