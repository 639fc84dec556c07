using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using TorbeRo.Backup.Console.Properties;
using TorbeRo.Backup.Engine.Driver;
using TorbeRo.Backup.Engine.Plan;
using TorbeRo.Backup.Engine.Utils.Schedule;
using TorbeRo.Base;

/// <summary>
/// Display texts of the console: sizes in bytes (B, KB, MB, GB with the console's unit names),
/// durations, transfer speeds, yes/no, and the names of the enums shown in lists (logging
/// level, week of the month, day of the week, process priority, restore-plan deletion).
/// The console's files call the same formats under several names.
/// </summary>
public static class SizeFormatter
{
    private static readonly string[] Units = { "strByte", "strKByte", "strMByte", "strGByte" };

    /// <summary>1536 gives "1.5 KB": the largest unit (up to GB) under which the value is at least 1.</summary>
    public static string FormatSize(long bytes)
    {
        double value = bytes;
        int unit = 0;
        while (Math.Abs(value) >= 1024 && unit < Units.Length - 1)
        {
            value /= 1024;
            unit++;
        }
        string unitName = Resources.ResourceManager.GetString(Units[unit], CultureInfo.CurrentUICulture) ?? Units[unit];
        string number = unit == 0 ? bytes.ToString(CultureInfo.CurrentCulture) : value.ToString("0.##", CultureInfo.CurrentCulture);
        return number + " " + unitName;
    }

    public static string FormatSizeToString(long bytes)
    {
        return FormatSize(bytes);
    }

    /// <summary>A size not read yet (null) shows as unknown.</summary>
    public static string FormatSizeToString(long? bytes)
    {
        return bytes.HasValue ? FormatSize(bytes.Value) : Resources.strUnknown;
    }

    public static string Format(long? bytes)
    {
        return FormatSizeToString(bytes);
    }

    public static string FormatBytes(long bytes)
    {
        return FormatSize(bytes);
    }

    public static string FormatDataLength(long bytes)
    {
        return FormatSize(bytes);
    }

    public static string Format(long bytes)
    {
        return FormatSize(bytes);
    }

    /// <summary>Bytes per second.</summary>
    public static string ByteTransferSpeed(long bytesPerSecond)
    {
        return FormatSize(bytesPerSecond) + "/s";
    }

    /// <summary>"1 strDay 02:03:04" style: days (when any), then hours:minutes:seconds.</summary>
    public static string FormatTime(TimeSpan time)
    {
        if (time < TimeSpan.Zero)
            time = TimeSpan.Zero;
        string clock = string.Format(CultureInfo.InvariantCulture, "{0:00}:{1:00}:{2:00}", time.Hours, time.Minutes, time.Seconds);
        if (time.Days == 0)
            return clock;
        return time.Days + " " + (time.Days == 1 ? Resources.strDay : Resources.strDays) + " " + clock;
    }

    public static string Format(TimeSpan time)
    {
        return FormatTime(time);
    }

    public static string FormatDuration(TimeSpan time)
    {
        return FormatTime(time);
    }

    public static string LocalizeBoolean(bool value)
    {
        return value ? Resources.strYes : Resources.strNo;
    }

    public static string FormatBoolToString(bool value)
    {
        return LocalizeBoolean(value);
    }

    /// <summary>A flag not read yet (null) shows as unknown.</summary>
    public static string FormatBoolToString(bool? value)
    {
        return value.HasValue ? LocalizeBoolean(value.Value) : Resources.strUnknown;
    }

    public static string ToLocalizedString(LoggingLevel level)
    {
        switch (level)
        {
            case LoggingLevel.Debug:
            case LoggingLevel.Trace:
                return Resources.strDebugLevel;
            case LoggingLevel.Full:
            case LoggingLevel.ReadOnlyOperations:
            case LoggingLevel.Information:
                return Resources.strHighLevel;
            case LoggingLevel.Min:
            case LoggingLevel.Warn:
            case LoggingLevel.Warning:
            case LoggingLevel.Error:
                return Resources.strLowLevel;
            default:
                return level.ToString();
        }
    }

    public static string ToLocalizedString(WeekNumber weekNumber)
    {
        switch (weekNumber)
        {
            case WeekNumber.First: return Resources.strWeekNumberFirst;
            case WeekNumber.Second: return Resources.strWeekNumberSecond;
            case WeekNumber.Third: return Resources.strWeekNumberThird;
            case WeekNumber.Fourth: return Resources.strWeekNumberFourth;
            case WeekNumber.Penultimate: return Resources.strWeekNumberPenultimate;
            default: return Resources.strWeekNumberLast;
        }
    }

    public static string ToLocalizedString(DayOfWeek dayOfWeek)
    {
        switch (dayOfWeek)
        {
            case DayOfWeek.Monday: return Resources.strMonday;
            case DayOfWeek.Tuesday: return Resources.strTuesday;
            case DayOfWeek.Wednesday: return Resources.strWednesday;
            case DayOfWeek.Thursday: return Resources.strThursday;
            case DayOfWeek.Friday: return Resources.strFriday;
            case DayOfWeek.Saturday: return Resources.strSaturday;
            default: return Resources.strSunday;
        }
    }

    public static string ToLocalizedString(ProcessPriorityClass priority)
    {
        switch (priority)
        {
            case ProcessPriorityClass.Idle: return Resources.strProcessPriorityLow;
            case ProcessPriorityClass.BelowNormal: return Resources.strProcessPriorityBelowNormal;
            case ProcessPriorityClass.AboveNormal: return Resources.strProcessPriorityAboveNormal;
            case ProcessPriorityClass.High: return Resources.strProcessPriorityHigh;
            case ProcessPriorityClass.RealTime: return Resources.strProcessPriorityRealtime;
            default: return Resources.strProcessPriorityNormal;
        }
    }

    /// <summary>State of the virtual disk driver: its own name.</summary>
    public static string ToLocalString(DriverStatus status)
    {
        return status.ToString();
    }

    /// <summary>The choice's own name (the console has no texts for these choices).</summary>
    public static string GetDeletePlanName(DeletePlan deletePlan)
    {
        return deletePlan.ToString();
    }

    public static string FromBoolToEnableDisable(this bool value) => LocalizeBoolean(value);
}

/// <summary>Texts of backup kinds, filters and sizes (wizard summaries, database lists).</summary>
public static class BackupTypeNames
{
    public static string FormatSize(long bytes)
    {
        return SizeFormatter.FormatSize(bytes);
    }

    public static string BytesToString(long bytes)
    {
        return SizeFormatter.FormatSize(bytes);
    }

    /// <summary>The masks joined as the filter box shows them ("*.tmp; *.bak").</summary>
    public static string FormatFilters(List<string> filters)
    {
        return filters == null ? string.Empty : string.Join("; ", filters.ToArray());
    }

    public static string GetName(BackupType backupType)
    {
        return backupType.ToString();
    }

    public static bool TryParseGuid(string text, out Guid guid)
    {
        return Guid.TryParse(text, out guid);
    }

    /// <summary>The filter masks joined as the compression step's summary shows them (BackupConvert.JoinList).</summary>
    public static string JoinFilters(this List<string> filters) => BackupConvert.JoinList(filters);
}
