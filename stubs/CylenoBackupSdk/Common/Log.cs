// Stand-in for the host product's SDK: Cyleno.Backup.Common.Log, the host's file log.
// Lines go to the file opened by NewFileLog (nothing before that; never to stdout, which carries the
// notifier's protocol). Messages are formatted only when arguments are given.
using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace Cyleno.Backup.Common
{
    public static class Log
    {
        private static readonly object Sync = new object();
        private static StreamWriter _writer;

        public static string GetPreferedLogPath(string fileName)
        {
            return Path.Combine(StandInSettings.DataFolder, "Logs", fileName);
        }

        public static void NewFileLog(string path)
        {
            lock (Sync)
            {
                if (_writer != null)
                {
                    _writer.Dispose();
                }

                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
                _writer = new StreamWriter(new FileStream(path, FileMode.Append, FileAccess.Write, FileShare.ReadWrite), Encoding.UTF8);
                _writer.AutoFlush = true;
            }
        }

        public static void Message(string format, params object[] args)
        {
            Write("Info", format, args);
        }

        public static void Warning(string format, params object[] args)
        {
            Write("Warning", format, args);
        }

        public static void Error(string format, params object[] args)
        {
            Write("Error", format, args);
        }

        public static void Exception(Exception ex)
        {
            Write("Error", "{0}", new object[] { ex });
        }

        public static void Exception(Exception ex, string format, params object[] args)
        {
            Write("Error", format, args);
            Write("Error", "{0}", new object[] { ex });
        }

        private static void Write(string level, string format, object[] args)
        {
            string text = args != null && args.Length > 0 ? string.Format(format, args) : format;

            lock (Sync)
            {
                if (_writer == null)
                {
                    return;
                }

                _writer.WriteLine("[{0:dd.MM.yyyy HH:mm:ss.fff}] <{1:D5}> {2,-7} {3}", DateTime.Now, Process.GetCurrentProcess().Id, level, text);
            }
        }
    }
}
