using System;
using TorbeRo.Backup.Engine.Status;

/// <summary>
/// The last run record of a plan, as the scheduler checks it at start-up: a run left in a running
/// mode is marked interrupted. The record is the plan's status file (CopyStatus.ReadStatusFile),
/// which the worker writes beside its log in the settings folder the database lies in.
/// </summary>
internal class PlanStatusDatabase
{
    private readonly string _databaseFilePath;

    public PlanStatusDatabase(string databaseFilePath)
    {
        _databaseFilePath = databaseFilePath;
    }

    public class Record
    {
        internal XmlStatus Status2;

        public Guid Id { get; internal set; }

        public ExecutionStatus Status
        {
            get { return Status2.Mode; }
        }
    }

    public Record GetRecord(Guid planId)
    {
        XmlStatus status = CopyStatus.ReadStatusFile(planId);
        if (status == null)
            return null;
        return new Record { Id = planId, Status2 = status };
    }

    public void UpdateStatus(Guid id, ExecutionStatus status)
    {
        XmlStatus record = CopyStatus.ReadStatusFile(id);
        if (record != null)
            record.Save(status);
    }
}
