using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Windows.Forms;

/// <summary>
/// Elevation (UAC) state of the console and the shield marks of the buttons and menu items whose
/// action needs an administrator (service account, disk driver, settings folder). On Windows
/// Vista and later a process that is not elevated must hand these actions to an elevated copy of
/// itself (UacElevation); elsewhere, and for an elevated process, the console does them itself.
/// </summary>
public static class ButtonStyler
{
    private const int BCM_SETSHIELD = 0x160C;

    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

    private static bool IsWindowsWithUac()
    {
        return Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major >= 6;
    }

    /// <summary>Whether administrator actions must go through an elevated process.</summary>
    public static bool IsElevationRequired()
    {
        if (!IsWindowsWithUac())
            return false;
        using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
            return !new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
    }

    /// <summary>The console runs without administrator rights (see IsElevationRequired).</summary>
    public static bool IsUserMode()
    {
        return IsElevationRequired();
    }

    /// <summary>Shows or hides the UAC shield on a button (FlatStyle.System) when elevation is required.</summary>
    public static void SendFlatStyle(Button button, bool showShield)
    {
        if (!IsWindowsWithUac())
            return;
        button.FlatStyle = FlatStyle.System;
        SendMessage(button.Handle, BCM_SETSHIELD, IntPtr.Zero, (showShield && IsElevationRequired()) ? new IntPtr(1) : IntPtr.Zero);
    }

    /// <summary>The shield on the button while the console runs in user mode.</summary>
    public static void SetFont(Button button, bool isUserMode)
    {
        SendFlatStyle(button, isUserMode);
    }

    /// <summary>The shield as the image of a menu item whose action needs elevation.</summary>
    public static void SetWhiteBringPanel(ToolStripMenuItem item)
    {
        if (IsElevationRequired())
            item.Image = SystemIcons.Shield.ToBitmap();
    }
}
