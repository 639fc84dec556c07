/*
 * One session log entry: status, message text and start and update times, as built by
 * LogRecordLoader and written by CreateSession.
 */
using System;
using Cyleno.Backup.Interaction.Management;

namespace Cyleno.Backup.Notifier
{
    internal class LogRecord
    {
        public ETaskLogRecordStatus Status { get; private set; }

        public string Message { get; private set; }

        public DateTime StartTime { get; private set; }

        public DateTime UpdateTime { get; private set; }

        public LogRecord(ETaskLogRecordStatus status, string message, DateTime startTime, DateTime updateTime)
        {
            // A message is required; status and times are not checked, and LogRecordLoader
            // supplies DateTime.MinValue for missing times.
            if (string.IsNullOrWhiteSpace(message))
            {
                throw new ArgumentNullException(@"message");
            }

            Status = status;
            Message = message;
            StartTime = startTime;
            UpdateTime = updateTime;
        }
    }
}
