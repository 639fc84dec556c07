using System;

/// <summary>
/// Where per-user data lives inside a user profile folder.
/// </summary>
public static class ScheduleHelper
{
    /// <summary>
    /// The local application data folder relative to a profile folder, with a leading and no
    /// trailing backslash: "\AppData\Local" since Windows Vista, "\Local Settings\Application Data"
    /// before.
    /// </summary>
    public static string GetDataSubFolder()
    {
        if (Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major < 6)
            return @"\Local Settings\Application Data";
        return @"\AppData\Local";
    }
}
