// Stand-in: the product's disk driver (time interception of the licence library), which is not
// installed on this machine. 003 asks the same through DriverManager.GetInstalledDriverInfo.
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

    public static class DriverInfo
    {
        public static DriverStatus GetStatus(string productName, out Version version)
        {
            version = null;
            return DriverStatus.NotInstalled;
        }

        public static DateTime GetExpirationDate()
        {
            return DateTime.MinValue;
        }
    }
}
