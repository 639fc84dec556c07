// Stand-in: the time guard of an outside licence integration library that this machine does not
// have. It answers as for an unlicensed product, interception disabled with the reason
// TrialPeriodExpired. The scheduler's LicenseInformation (005) extends it with the licence gate,
// the engine's check.
using System;
using Microsoft.Win32;

public enum TimeInterceptionDisabledReason
{
    None,
    TrialPeriodExpired,
    NtpSyncFailed
}

public class LicenseIntegration
{
    protected LicenseIntegration()
    {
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
