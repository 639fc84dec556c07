using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Windows.Forms;
using TorbeRo.Base;

/// <summary>
/// Runs an administrator action in an elevated copy of this program (Windows UAC, verb "runas")
/// when the console itself is not elevated (ButtonStyler.IsElevationRequired): the copy gets the
/// switch Launcher.Main handles for the action, with /mainwindow and the owner's handle so its
/// messages open over the console, and its exit code tells the result (Launcher.ExitCodeSuccess
/// for the disk driver, Launcher.ExitCodeReboot for the service actions). A refused elevation
/// prompt counts as a failure.
/// </summary>
public static class UacElevation
{
    /// <summary>Exit codes of Launcher.Main: ExitCodeSuccess and ExitCodeReboot.</summary>
    private const int DriverDone = 1000;
    private const int ServiceDone = 2000;

    /// <summary>Installs the virtual disk driver (/installdiskdriver).</summary>
    public static bool Install(IWin32Window owner)
    {
        return Run(owner, DriverDone, Localization.ResourceKeys.Ow());
    }

    /// <summary>Removes the virtual disk driver (/removediskdriver).</summary>
    public static bool Uninstall(IWin32Window owner)
    {
        return Run(owner, DriverDone, Localization.ResourceKeys.OV());
    }

    /// <summary>Edits the service's logon account (/editaccountname, saving all settings when the service was just installed).</summary>
    public static bool ConfigureServiceLogon(IWin32Window owner, bool serviceNowInstalled)
    {
        return Run(owner, ServiceDone, Localization.ResourceKeys.oB(), Localization.ResourceKeys.oc(), serviceNowInstalled ? "1" : "0");
    }

    /// <summary>Registers the service with its account again (/serviceaccount).</summary>
    public static bool CheckServiceRegistered(IntPtr owner)
    {
        return Run(OwnerOf(owner), ServiceDone, Localization.ResourceKeys.OY());
    }

    /// <summary>Starts the service when it is not running (/startservice).</summary>
    public static bool CheckAndStartTrayIfClosed(IntPtr owner)
    {
        return Run(OwnerOf(owner), ServiceDone, Localization.ResourceKeys.oA());
    }

    /// <summary>
    /// Launcher.Main has no switch that removes the service, so an elevated copy cannot do it:
    /// the request is logged and reported as not done.
    /// </summary>
    public static bool UninstallService(IntPtr owner)
    {
        Log.Error2("UninstallService: no elevated switch");
        return false;
    }

    private static bool Run(IWin32Window owner, int expectedExitCode, params string[] switches)
    {
        string[] args = new string[switches.Length + 2];
        switches.CopyTo(args, 0);
        args[switches.Length] = Localization.ResourceKeys.Ot();
        args[switches.Length + 1] = (owner != null ? owner.Handle : IntPtr.Zero).ToInt64().ToString(CultureInfo.InvariantCulture);

        ProcessStartInfo info = new ProcessStartInfo(Application.ExecutablePath, string.Join(" ", Array.ConvertAll(args, Quote)));
        info.UseShellExecute = true;
        info.Verb = "runas";
        try
        {
            using (Process process = Process.Start(info))
            {
                process.WaitForExit();
                return process.ExitCode == expectedExitCode;
            }
        }
        catch (Win32Exception ex)
        {
            // The user refused the elevation prompt (or it could not be shown).
            Log.WarnWithException("UacElevation", ex);
            return false;
        }
    }

    private static string Quote(string arg)
    {
        return arg.IndexOf(' ') >= 0 ? "\"" + arg + "\"" : arg;
    }

    private static IWin32Window OwnerOf(IntPtr handle)
    {
        TorbeRo.Backup.Console.OwnerWindow window = new TorbeRo.Backup.Console.OwnerWindow();
        window.SetHandle(handle);
        return window;
    }
}
