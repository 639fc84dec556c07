// Stand-in for the host product's SDK: Cyleno.Backup.Model.CBaseSessionInfo, one session row of the
// host's database, as the notifier creates it (parameter names are this stand-in's reading of the call).
using System;

namespace Cyleno.Backup.Model
{
    public class CBaseSessionInfo
    {
        public enum EResult
        {
            ENone = -1,
            ESucceeded = 0,
            EWarning = 1,
            EFailed = 2
        }

        public enum EState
        {
            None
        }

        public CBaseSessionInfo(Guid id, Guid jobId, string jobName, EResult result, EDbJobType jobType,
                                string jobTypeName, string operation, EState state, DateTime creationTime,
                                DateTime endTime, int progress, Guid originalSessionId, Guid parentSessionId,
                                bool isCompleted, string description, string logName)
        {
            Id = id;
            JobId = jobId;
            JobName = jobName;
            Result = result;
            JobType = jobType;
            JobTypeName = jobTypeName;
            Operation = operation;
            State = state;
            CreationTime = creationTime;
            EndTime = endTime;
            Progress = progress;
            OriginalSessionId = originalSessionId;
            ParentSessionId = parentSessionId;
            IsCompleted = isCompleted;
            Description = description;
            LogName = logName;
        }

        public Guid Id { get; private set; }
        public Guid JobId { get; private set; }
        public string JobName { get; private set; }
        public EResult Result { get; private set; }
        public EDbJobType JobType { get; private set; }
        public string JobTypeName { get; private set; }
        public string Operation { get; private set; }
        public EState State { get; private set; }
        public DateTime CreationTime { get; private set; }
        public DateTime EndTime { get; private set; }
        public int Progress { get; private set; }
        public Guid OriginalSessionId { get; private set; }
        public Guid ParentSessionId { get; private set; }
        public bool IsCompleted { get; private set; }
        public string Description { get; private set; }
        public string LogName { get; private set; }
    }
}
