// Stand-in: the product's disk driver (time interception of the licence library), which is not
// installed on this machine, as the scheduler (005) asks it. 003 asks the same through
// DriverManager.GetInstalledDriverInfo; DriverStatus is declared beside DriverManager.
using System;

namespace TorbeRo.Backup.Engine.Driver
{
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
