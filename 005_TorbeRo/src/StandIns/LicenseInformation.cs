// The licence gate of the scheduler. IsLicenseValid is the engine's check (LicenseManager.CheckLicense),
// which stays in force: without an activated key it refuses. The time-interception part belongs to
// an outside licence integration library that this machine does not have (stand-in): it answers as
// for an unlicensed product, interception disabled with the reason TrialPeriodExpired.
using System;
using Microsoft.Win32;

internal enum TimeInterceptionDisabledReason
{
    None,
    TrialPeriodExpired,
    NtpSyncFailed
}

internal static class LicenseInformation
{
    public static bool IsLicenseValid(out string reason, out bool trial)
    {
        return LicenseManager.CheckLicense(out reason, out trial);
    }

    /// <summary>HKLM key of the product; the machine's UId lies under its Computer subkey.</summary>
    public static string GetRegistryPath()
    {
        return "SOFTWARE\\" + TorbeRo.Backup.Engine.EngineSettings.ProductName;
    }

    public static string GetInstalledServiceUid()
    {
        using (RegistryKey key = Registry.LocalMachine.OpenSubKey(GetRegistryPath() + "\\Computer"))
        {
            return key == null ? null : key.GetValue("UId") as string;
        }
    }

    public static bool TimeInterceptionEnabled
    {
        get { return false; }
    }

    public static bool HasTimeInterceptionDisabledReason
    {
        get { return true; }
    }

    public static TimeInterceptionDisabledReason TimeInterceptionDisabledReason
    {
        get { return TimeInterceptionDisabledReason.TrialPeriodExpired; }
    }

    public static DateTime TimeHookExpiration
    {
        get { return DateTime.MinValue; }
    }
}
