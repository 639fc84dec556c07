using System.Drawing;
using TorbeRo.Backup.Console.Properties;

namespace TorbeRo.Backup.Console
{
    /// <summary>
    /// The overview page's "what's new" tile: the first feature of this release that the edition
    /// offers, with its description and picture.
    /// </summary>
    public static class WhatsNewHelper
    {
        /// <summary>
        /// The order of the checks is the priority: the first feature this edition offers wins, and
        /// -1 means none. Glacier counts only when the edition is not limited to B2 alone or to GCS
        /// alone.
        /// </summary>
        private static int GetFeature()
        {
            if (FeatureFlags.IsCloudBackupEnabled())
                return 0;
            if (FeatureFlags.IsSystemImageEnabled())
                return 1;
            if (FeatureFlags.IsGlacierAvailable() && !FeatureFlags.IsOnlyB2() && !FeatureFlags.IsOnlyGcs())
                return 2;
            if (!FeatureFlags.IsSimpleMode)
                return 3;
            return -1;
        }

        public static bool IsWhatsNewAvailable()
        {
            return GetFeature() >= 0;
        }

        public static string GetWhatsNewDescription()
        {
            // These cases and those in GetWhatsNewImage must keep the same numbers as GetFeature,
            // so that text and picture describe one feature.
            switch (GetFeature())
            {
                case 0: return Resources.strWhatsNewCloudBackup;
                case 1: return Resources.strWhatsNewSystemImage;
                case 2: return Resources.strWhatsNewBackupGlacier;
                case 3: return Resources.strWhatsNewBackupInRealTime;
                default: return string.Empty;
            }
        }

        public static Image GetWhatsNewImage()
        {
            switch (GetFeature())
            {
                case 0: return Resources.whatsnew_cloudBackup;
                case 1: return Resources.WhatsNew_SystemImage;
                case 2: return Resources.WhatsNew_Glacier;
                case 3: return Resources.WhatsNew_RealTimeBackup;
                default: return null;
            }
        }
    }
}
