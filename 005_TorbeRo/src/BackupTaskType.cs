/*
 * Defines the backup task classes that the scheduler runs, each a BaseScheduledTask that differs
 * only in the Priority it sets, how it builds its schedule and how ToString labels it.
 * ScheduledTask sets 5, and its subclasses HighPriorityTask, MediumPriorityTask and
 * LowPriorityTask replace that with 7, 6 and 3. OneTimeScheduledTask uses 1 and builds its own
 * single-run schedule. RetryingTask uses 2 and sets RemoveFromSchedulerAfterStart.
 */
using System;
using TorbeRo.Backup.Engine.Utils.Schedule;

/// <summary>
/// Task For backup 
/// </summary>
public class ScheduledTask : BaseScheduledTask
{
    public ScheduledTask(string taskName, string name, Guid id, ScheduleSettings settings)
        : base(taskName, name, id, settings)
    {
        // The subclasses below replace this 5 with their own value, because this base constructor
        // runs before their constructor bodies.
        Priority = 5;
    }

    public ScheduledTask(string taskName, Guid id)
        : base(taskName, id) 
    {
        Priority = 5;
    }
}

public class HighPriorityTask : ScheduledTask
{
    public HighPriorityTask(string taskName, string name, Guid id, ScheduleSettings settings)
        : base(taskName, name, id, settings) 
    {
        Priority = 7;
    }

    /// <summary>
    /// Puts a localized label in front of Name, so tasks of different classes with the same Name
    /// still read differently.
    /// </summary>
    public override string ToString()
    {
        return LocalizedStrings.BackupTaskFull + Name;
    }
}

public class MediumPriorityTask : ScheduledTask
{
    public MediumPriorityTask(string taskName, string name, Guid id, ScheduleSettings settings)
        : base(taskName, name, id, settings) 
    {
        Priority = 6;
    }

    public override string ToString()
    {
        return LocalizedStrings.intBackupTaskInc + Name;
    }
}

/// <summary>
/// Backup Task which executes onces
/// </summary>
public class OneTimeScheduledTask : BaseScheduledTask
{
    /// <summary>
    /// GetSchedule must be static because arguments to a base constructor call cannot use the
    /// instance. The task name is null, and each instance gets a fresh Guid, so two deferred tasks
    /// for the same date still have different ids.
    /// </summary>
    public OneTimeScheduledTask(DateTime date) : base(null, LocalizedStrings.taskDeferred, Guid.NewGuid(), GetSchedule(date))
    {
        Priority = 1;
    }

    private static ScheduleSettings GetSchedule(DateTime date)
    {
        var sched = new ScheduleSettings();
        // Once recurrence makes OnceDate the only trigger time.
        sched.RecurType = RecurType.Once;
        sched.OnceDate = date;
        return sched;
    }
}

public class LowPriorityTask : ScheduledTask
{
    public LowPriorityTask(string taskName, string name, Guid id, ScheduleSettings settings)
        : base(taskName, name, id, settings)  
    {
        Priority = 3;
    }

    public LowPriorityTask(string taskName, Guid id)
        : base(taskName, id) 
    {
        Priority = 3;
    }

    public override string ToString()
    {
        return LocalizedStrings.intBackupTaskCleanup + Name;
    }
}

public class RetryingTask : BaseScheduledTask
{
    public int RetryCount { get; private set; }

    /// <param name="taskName">Name of task</param>
    /// <param name="name">Name in task output</param>
    /// <param name="id">Id of task</param>
    /// <param name="settings">Schedule settings</param>
    public RetryingTask(string taskName, string name, Guid id, ScheduleSettings settings, int seconds)
        : base(taskName, name, id, settings)
    {
        RemoveFromSchedulerAfterStart = true;
        // RetryCount takes the value passed as seconds.
        RetryCount = seconds;
        Priority = 2;
    }

    public override string ToString()
    {
        // Unlike the other labels, this localized string is a format string, and Name fills its
        // {0} placeholder.
        return string.Format(LocalizedStrings.intBackupTaskWait, Name);
    }
}
