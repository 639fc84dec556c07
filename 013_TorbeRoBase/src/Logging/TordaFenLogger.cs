using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using log4net;
using log4net.Appender;
using log4net.Core;
using log4net.Layout;
using log4net.Repository.Hierarchy;

namespace TorbeRo.Base
{
    /// <summary>
    /// The program's logger: a named log4net logger in the default repository with two sinks.
    /// Every event is kept in an in-memory list of the last <see cref="InMemoryEventListSize"/>
    /// events; once <see cref="LogFileName"/> is set, events at or above <see cref="LoggingLevel"/>
    /// also go to that file. <see cref="SaveInMemoryEvents()"/> writes the kept events that the
    /// file has not received yet (those logged before the file was known, or below its level).
    /// </summary>
    public class TordaFenLogger : ILog
    {
        private static readonly object sync = new object();
        private static readonly MemoryEventAppender memory = new MemoryEventAppender();
        private static FileAppender fileAppender;
        private static string logFileName;
        private static LoggingLevel loggingLevel = LoggingLevel.Normal;
        private static bool configured;

        internal const string Pattern = "%date [%thread] %-5level %logger - %message%newline%exception";

        private readonly ILog log;

        private TordaFenLogger(ILog log)
        {
            this.log = log;
        }

        public static TordaFenLogger GetLogger(string name)
        {
            return new TordaFenLogger(GetLog(name));
        }

        internal static ILog GetLog(string name)
        {
            Configure();
            return LogManager.GetLogger(typeof(TordaFenLogger).Assembly, name);
        }

        /// <summary>Number of recent events kept in memory (all levels).</summary>
        public static int InMemoryEventListSize
        {
            get { return memory.Capacity; }
            set { Configure(); memory.Capacity = value; }
        }

        /// <summary>
        /// The log file. Setting it opens the file for appending at the current level; null or
        /// empty closes it, and events are kept only in memory until a file is set again.
        /// </summary>
        public static string LogFileName
        {
            get { return logFileName; }
            set
            {
                Configure();
                lock (sync)
                {
                    if (fileAppender != null && string.Equals(logFileName, value, StringComparison.OrdinalIgnoreCase))
                        return;
                    CloseFile();
                    logFileName = value;
                    if (string.IsNullOrEmpty(value))
                        return;
                    string folder = Path.GetDirectoryName(Path.GetFullPath(value));
                    if (!string.IsNullOrEmpty(folder) && !Directory.Exists(folder))
                        Directory.CreateDirectory(folder);
                    var layout = new PatternLayout(Pattern);
                    layout.ActivateOptions();
                    var appender = new FileAppender
                    {
                        Name = "TordaFenFile",
                        File = value,
                        AppendToFile = true,
                        Encoding = Encoding.UTF8,
                        LockingModel = new FileAppender.MinimalLock(),
                        Layout = layout,
                        Threshold = ToLevel(loggingLevel),
                    };
                    appender.ActivateOptions();
                    fileAppender = appender;
                }
            }
        }

        /// <summary>Level of the log file; it applies at once to events logged from then on.</summary>
        public static LoggingLevel LoggingLevel
        {
            get { return loggingLevel; }
            set
            {
                Configure();
                lock (sync)
                {
                    loggingLevel = value;
                    if (fileAppender != null)
                        fileAppender.Threshold = ToLevel(value);
                }
            }
        }

        /// <summary>Writes the kept events not yet in the file, at the current level.</summary>
        public static void SaveInMemoryEvents()
        {
            SaveInMemoryEvents(loggingLevel);
        }

        /// <summary>
        /// Writes the kept events that the file has not received and that are at or above
        /// <paramref name="level"/>, oldest first. Nothing happens while no file is set.
        /// </summary>
        public static void SaveInMemoryEvents(LoggingLevel level)
        {
            Configure();
            lock (sync)
            {
                if (fileAppender == null)
                    return;
                Level threshold = ToLevel(level);
                Level saved = fileAppender.Threshold;
                fileAppender.Threshold = Level.All;
                try
                {
                    foreach (MemoryEventAppender.Entry entry in memory.TakeUnwritten(threshold))
                        fileAppender.DoAppend(entry.Event);
                }
                finally
                {
                    fileAppender.Threshold = saved;
                }
            }
        }

        /// <summary>The kept events as log text, oldest first.</summary>
        public static string GetInMemoryEvents()
        {
            Configure();
            var layout = new PatternLayout(Pattern);
            layout.ActivateOptions();
            var sb = new StringBuilder();
            using (var writer = new StringWriter(sb, CultureInfo.InvariantCulture))
            {
                foreach (MemoryEventAppender.Entry entry in memory.GetEntries())
                    layout.Format(writer, entry.Event);
            }
            return sb.ToString();
        }

        /// <summary>
        /// A text block describing the machine and process for diagnostics reports; with
        /// <paramref name="includeRequestCounters"/> the request counters follow.
        /// </summary>
        public static string GetEnvironmentInfo(bool includeRequestCounters)
        {
            var sb = new StringBuilder();
            Assembly entry = Assembly.GetEntryAssembly();
            sb.AppendLine("Date: " + DateTime.Now.ToString("u", CultureInfo.InvariantCulture));
            if (entry != null)
            {
                sb.AppendLine("Application: " + entry.GetName().Name);
                try { sb.AppendLine("Version: " + FileVersionInfo.GetVersionInfo(entry.Location).FileVersion); }
                catch (Exception) { sb.AppendLine("Version: " + entry.GetName().Version); }
            }
            sb.AppendLine("OS: " + Environment.OSVersion);
            sb.AppendLine("64-bit OS: " + Environment.Is64BitOperatingSystem + ", 64-bit process: " + Environment.Is64BitProcess);
            sb.AppendLine("CLR: " + Environment.Version);
            sb.AppendLine("Machine: " + Environment.MachineName);
            sb.AppendLine("User: " + Environment.UserDomainName + "\\" + Environment.UserName);
            sb.AppendLine("Processors: " + Environment.ProcessorCount);
            sb.AppendLine("Working set: " + Environment.WorkingSet);
            sb.AppendLine("Culture: " + CultureInfo.CurrentCulture.Name + ", UI: " + CultureInfo.CurrentUICulture.Name);
            sb.AppendLine("Time zone: " + TimeZone.CurrentTimeZone.StandardName);
            sb.AppendLine("Log file: " + logFileName);
            sb.AppendLine("Logging level: " + loggingLevel);
            if (includeRequestCounters)
            {
                sb.AppendLine("Request counters:");
                foreach (KeyValuePair<string, RequestCounter> pair in RequestCounterRegistry.Instance().Dump())
                    sb.AppendLine("  " + pair.Key + ": " + pair.Value.avE + " requests, " + pair.Value.ave + " failed");
            }
            return sb.ToString();
        }

        internal static Level ToLevel(LoggingLevel level)
        {
            switch (level)
            {
                case LoggingLevel.Off: return Level.Off;
                case LoggingLevel.Error: return Level.Error;
                case LoggingLevel.Min:
                case LoggingLevel.Warn:
                case LoggingLevel.Warning: return Level.Warn;
                case LoggingLevel.Information:
                case LoggingLevel.ReadOnlyOperations:
                case LoggingLevel.Full: return Level.Info;
                case LoggingLevel.Debug: return Level.Debug;
                default: return Level.All;
            }
        }

        private static void CloseFile()
        {
            if (fileAppender == null)
                return;
            fileAppender.Close();
            fileAppender = null;
        }

        /// <summary>Sets up the default repository once: all levels reach the appenders.</summary>
        private static void Configure()
        {
            if (configured)
                return;
            lock (sync)
            {
                if (configured)
                    return;
                var hierarchy = (Hierarchy)LogManager.GetRepository(typeof(TordaFenLogger).Assembly);
                hierarchy.Root.Level = Level.All;
                hierarchy.Root.AddAppender(memory);
                hierarchy.Root.AddAppender(new FileForwarder());
                hierarchy.Configured = true;
                configured = true;
            }
        }

        /// <summary>Passes each event to the current log file, and marks it as written there.</summary>
        private sealed class FileForwarder : AppenderSkeleton
        {
            protected override void Append(LoggingEvent loggingEvent)
            {
                lock (sync)
                {
                    FileAppender file = fileAppender;
                    if (file == null || loggingEvent.Level < file.Threshold)
                        return;
                    file.DoAppend(loggingEvent);
                    memory.MarkWritten(loggingEvent);
                }
            }
        }

        #region ILog

        public ILogger Logger { get { return log.Logger; } }

        public bool IsDebugEnabled { get { return log.IsDebugEnabled; } }
        public bool IsInfoEnabled { get { return log.IsInfoEnabled; } }
        public bool IsWarnEnabled { get { return log.IsWarnEnabled; } }
        public bool IsErrorEnabled { get { return log.IsErrorEnabled; } }
        public bool IsFatalEnabled { get { return log.IsFatalEnabled; } }

        public void Debug(object message) { log.Debug(message); }
        public void Debug(object message, Exception exception) { log.Debug(message, exception); }
        public void DebugFormat(string format, params object[] args) { log.DebugFormat(format, args); }
        public void DebugFormat(string format, object arg0) { log.DebugFormat(format, arg0); }
        public void DebugFormat(string format, object arg0, object arg1) { log.DebugFormat(format, arg0, arg1); }
        public void DebugFormat(string format, object arg0, object arg1, object arg2) { log.DebugFormat(format, arg0, arg1, arg2); }
        public void DebugFormat(IFormatProvider provider, string format, params object[] args) { log.DebugFormat(provider, format, args); }

        public void Info(object message) { log.Info(message); }
        public void Info(object message, Exception exception) { log.Info(message, exception); }
        public void InfoFormat(string format, params object[] args) { log.InfoFormat(format, args); }
        public void InfoFormat(string format, object arg0) { log.InfoFormat(format, arg0); }
        public void InfoFormat(string format, object arg0, object arg1) { log.InfoFormat(format, arg0, arg1); }
        public void InfoFormat(string format, object arg0, object arg1, object arg2) { log.InfoFormat(format, arg0, arg1, arg2); }
        public void InfoFormat(IFormatProvider provider, string format, params object[] args) { log.InfoFormat(provider, format, args); }

        public void Warn(object message) { log.Warn(message); }
        public void Warn(object message, Exception exception) { log.Warn(message, exception); }
        public void WarnFormat(string format, params object[] args) { log.WarnFormat(format, args); }
        public void WarnFormat(string format, object arg0) { log.WarnFormat(format, arg0); }
        public void WarnFormat(string format, object arg0, object arg1) { log.WarnFormat(format, arg0, arg1); }
        public void WarnFormat(string format, object arg0, object arg1, object arg2) { log.WarnFormat(format, arg0, arg1, arg2); }
        public void WarnFormat(IFormatProvider provider, string format, params object[] args) { log.WarnFormat(provider, format, args); }

        public void Error(object message) { log.Error(message); }
        public void Error(object message, Exception exception) { log.Error(message, exception); }
        public void ErrorFormat(string format, params object[] args) { log.ErrorFormat(format, args); }
        public void ErrorFormat(string format, object arg0) { log.ErrorFormat(format, arg0); }
        public void ErrorFormat(string format, object arg0, object arg1) { log.ErrorFormat(format, arg0, arg1); }
        public void ErrorFormat(string format, object arg0, object arg1, object arg2) { log.ErrorFormat(format, arg0, arg1, arg2); }
        public void ErrorFormat(IFormatProvider provider, string format, params object[] args) { log.ErrorFormat(provider, format, args); }

        public void Fatal(object message) { log.Fatal(message); }
        public void Fatal(object message, Exception exception) { log.Fatal(message, exception); }
        public void FatalFormat(string format, params object[] args) { log.FatalFormat(format, args); }
        public void FatalFormat(string format, object arg0) { log.FatalFormat(format, arg0); }
        public void FatalFormat(string format, object arg0, object arg1) { log.FatalFormat(format, arg0, arg1); }
        public void FatalFormat(string format, object arg0, object arg1, object arg2) { log.FatalFormat(format, arg0, arg1, arg2); }
        public void FatalFormat(IFormatProvider provider, string format, params object[] args) { log.FatalFormat(provider, format, args); }

        #endregion

        /// <summary>A notice (startup, version, counters): logged at log4net's Notice level.</summary>
        public void Notice(string message)
        {
            log.Logger.Log(typeof(TordaFenLogger), Level.Notice, message, null);
        }

        /// <summary>A formatted notice; with no arguments the text is taken as it is.</summary>
        public void Notice(string format, params object[] args)
        {
            if (args == null || args.Length == 0)
                Notice(format);
            else if (log.Logger.IsEnabledFor(Level.Notice))
                log.Logger.Log(typeof(TordaFenLogger), Level.Notice, string.Format(CultureInfo.InvariantCulture, format, args), null);
        }
    }
}
