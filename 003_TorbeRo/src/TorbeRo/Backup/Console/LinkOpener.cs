using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using TorbeRo.Backup.Console.Properties;

namespace TorbeRo.Backup.Console
{
    /// <summary>
    /// Opens web links in the default browser, tells whether the code runs in the forms designer
    /// (the forms keep their designer values there) and gives the picture of the "connecting"
    /// progress windows. The console's files call these under several names.
    /// </summary>
    public static class LinkOpener
    {
        /// <summary>Opens the link in the default browser; a failure to start the browser is ignored.</summary>
        public static void Open(string url)
        {
            if (string.IsNullOrEmpty(url))
                return;
            try
            {
                Process.Start(url);
            }
            catch (Exception)
            {
            }
        }

        public static void OpenUrl(string url)
        {
            Open(url);
        }

        public static void NavigateTo(string url)
        {
            Open(url);
        }

        public static void ShowUrlInDefaultBrowser(string url)
        {
            Open(url);
        }

        private static bool IsDesignTime()
        {
            return System.ComponentModel.LicenseManager.UsageMode == LicenseUsageMode.Designtime;
        }

        public static bool IsDialog()
        {
            return IsDesignTime();
        }

        public static bool UseStandardProductName()
        {
            return IsDesignTime();
        }

        public static bool IsRestrictedEnvironment()
        {
            return IsDesignTime();
        }

        public static bool IsDisabled()
        {
            return IsDesignTime();
        }

        public static bool IsThemeActive()
        {
            return IsDesignTime();
        }

        /// <summary>Picture of a progress window that connects to a server.</summary>
        public static Image ClientForum
        {
            get { return Resources.progress32; }
        }

        public static void OpenURL(string url) => OpenUrl(url);
    }
}
