/*
 * Process entry point that turns CommandLineRunner.Main's result into an exit code: 0 for true,
 * and 1 for false or for an exception that escapes it. An escaping exception is first written to
 * the Windows event log with the arguments, type, message and stack trace.
 */
using System;
using System.Diagnostics;
using System.Text;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.Properties;

internal class Program {
    public static int Main(string[] args) {
        CommandLineRunner runner;
        StringBuilder message;
        try {
            runner = new CommandLineRunner();
            return runner.Main(args) ? 0 : 1;
        } catch (Exception error) {
            message = new StringBuilder();
            message.AppendFormat(Localization.LogMessages.cg(), (object) string.Join(Localization.LogMessages.cH(), args));
            message.AppendLine();
            message.AppendFormat(Localization.LogMessages.ch(), (object) error.GetType(), (object) error.Message);
            message.AppendLine();
            message.AppendFormat(Localization.LogMessages.cI(), (object) error.StackTrace);
            message.AppendLine();
            EventLog.WriteEntry(Localization.LogMessages.ci(), message.ToString(), EventLogEntryType.Error);
            return 1;
        }
    }
}
