// Stand-in for the product's virtual disk driver and its installer (Windows only): the driver is
// not installed on this machine and cannot be installed; asking for its state answers
// "uninstalled", installing throws NotSupportedException, removing does nothing.
using System;

namespace TorbeRo.Backup.Engine.Driver
{
    public enum DriverStatus
    {
        NotInstalled,
        UnInstalled,
        Stopped,
        Running
    }

    public static class DriverManager
    {
        /// <summary>The driver's time limit; past it the console locks the virtual disk page. Never set here.</summary>
        public static DateTime GetExpirationTime()
        {
            return DateTime.MinValue;
        }

        public static DriverStatus GetInstalledDriverInfo(string productName, out Version version)
        {
            version = null;
            return DriverStatus.UnInstalled;
        }

        public static void InstallDriver(string productName, out bool restartRequired)
        {
            restartRequired = false;
            throw new NotSupportedException("The virtual disk driver cannot be installed on this machine.");
        }

        public static void UninstallDriver(string productName, out bool restartRequired)
        {
            restartRequired = false;
        }

        /// <summary>Refreshes the desktop's icons; there is no driver icon to refresh here.</summary>
        public static void ForceProcessDesktopIcons(string desktopFolder, ref bool isApplied)
        {
            isApplied = false;
        }

        /// <summary>Sets the virtual disk's icon on the desktop; there is no virtual disk here.</summary>
        public static void SetDesktopIcon(string iconPath, string desktopFolder, ref bool isApplied)
        {
            isApplied = false;
        }
    }
}
