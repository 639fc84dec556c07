/*
 * Read-only data that CreateSession loads from a command element and writes as a session: job
 * name, initiator, start and end times, result and log records.
 */
using System;
using System.Collections.Generic;
using Cyleno.Backup.Model;

namespace Cyleno.Backup.Notifier
{
    internal class CreateSessionInfo
    {
        public string JobName { get; private set; }

        public string InitiatorName { get; private set; }

        public DateTime StartTime { get; private set; }

        public DateTime EndTime { get; private set; }

        public CBaseSessionInfo.EResult Result { get; private set; }

        public IList<LogRecord> Records { get; private set; }

        public CreateSessionInfo(string jobName, string initiatorName, DateTime startTime, DateTime endTime,
                                 CBaseSessionInfo.EResult result, IEnumerable<LogRecord> records)
        {
            JobName = jobName;
            InitiatorName = initiatorName;
            StartTime = startTime;
            EndTime = endTime;
            Result = result;
            // Records are copied into a new list, so later changes to the source sequence do not
            // affect this object; a null sequence makes the List constructor throw
            // ArgumentNullException.
            Records = new List<LogRecord>(records);
        }
    }
}
