using System;
using System.Collections.Generic;
using TorbeRo.Backup.Engine.Utils.Schedule;
using Xunit;

public class ScheduleSettingsTests
{
    [Fact]
    public void DailyPlanRunsNextAtItsTimeOfDay()
    {
        var schedule = new ScheduleSettings { Enabled = true, RecurType = RecurType.Daily, Hour = 22, Minutes = 30 };

        // At 10:00 today's 22:30 is still ahead. At 23:00 it has passed, so the next run is
        // tomorrow at 22:30.
        Assert.Equal(new DateTime(2024, 3, 5, 22, 30, 0), schedule.GetNextExecutionTime(new DateTime(2024, 3, 5, 10, 0, 0)));
        Assert.Equal(new DateTime(2024, 3, 6, 22, 30, 0), schedule.GetNextExecutionTime(new DateTime(2024, 3, 5, 23, 0, 0)));
    }

    [Fact]
    public void WeeklyPlanRunsNextOnItsNextWeekDay()
    {
        var schedule = new ScheduleSettings { Enabled = true, RecurType = RecurType.Weekly, Hour = 8, Minutes = 0 };
        schedule.WeekDays = new List<DayOfWeek> { DayOfWeek.Monday, DayOfWeek.Thursday };

        // 2024-03-05 is a Tuesday: the next run is Thursday 08:00.
        Assert.Equal(new DateTime(2024, 3, 7, 8, 0, 0), schedule.GetNextExecutionTime(new DateTime(2024, 3, 5, 9, 0, 0)));
    }

    [Fact]
    public void DisabledScheduleHasNoNextRun()
    {
        var schedule = new ScheduleSettings { Enabled = false, RecurType = RecurType.Daily, Hour = 1 };

        // DateTime.MinValue is returned to mean there is no next run.
        Assert.Equal(DateTime.MinValue, schedule.GetNextExecutionTime(new DateTime(2024, 3, 5, 0, 0, 0)));
    }
}
