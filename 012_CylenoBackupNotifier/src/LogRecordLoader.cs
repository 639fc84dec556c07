/*
 * Builds a LogRecord from a log element: status and times come from attributes and the message
 * from the element's text, each read by its own helper.
 */
using System;
using System.Xml.Linq;
using Cyleno.Backup.Interaction.Management;

namespace Cyleno.Backup.Notifier
{
    internal static class LogRecordLoader
    {
        private static ETaskLogRecordStatus LoadStatus(XElement element)
        {
            string value = (string) element.Attribute(@"status", true) ?? @"none";

            // Matching ignores case by lowercasing, e.g. "Warning" maps to EWarning; a missing
            // attribute counts as "none", and any other value throws with the value as written.
            switch (value.ToLower())
            {
                case @"none"      : return ETaskLogRecordStatus.ENone;
                case @"succeeded" : return ETaskLogRecordStatus.ESucceeded;
                case @"warning"   : return ETaskLogRecordStatus.EWarning;
                case @"failed"    : return ETaskLogRecordStatus.EFailed;
            }

            throw new RuntimeException(@"Invalid log record status '{0}'", value);
        }

        private static string LoadMessage(XElement element)
        {
            // Value joins all descendant text; whitespace-only text throws, but a non-blank
            // message is returned untrimmed.
            if (element.Value.Trim().Length == 0)
            {
                throw new ArgumentException(@"element");
            }

            return element.Value;
        }

        private static DateTime LoadStartTime(XElement element)
        {
            // The nullable conversion gives null for a missing attribute, which becomes
            // DateTime.MinValue; text that is not a valid XML date throws FormatException.
            DateTime? startTime = (DateTime?) element.Attribute(@"starttime", true);

            return startTime.HasValue ? startTime.GetValueOrDefault() : DateTime.MinValue;
        }

        private static DateTime LoadUpdateTime(XElement element)
        {
            DateTime? updateTime = (DateTime?) element.Attribute(@"updatetime", true);

            return updateTime.HasValue ? updateTime.GetValueOrDefault() : DateTime.MinValue;
        }

        public static LogRecord Load(XElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException(@"element");
            }

            // Arguments are evaluated left to right, so a bad status is reported before a blank
            // message.
            return new LogRecord(LoadStatus(element), LoadMessage(element), LoadStartTime(element), LoadUpdateTime(element));
        }
    }
}
