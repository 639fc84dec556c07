/*
 * Gives the rest of the program one static set of branding, feature-flag, image and text values,
 * all read from the assembly's generated Properties.Resources class. Values are fetched in two
 * ways. Most properties read the generated strongly typed members directly, so those resources
 * must exist. Values in the extended region are looked up by name through
 * ResourceManager.GetObject and fall back to a hard-coded default when the entry is absent, so a
 * build may leave them out. Nothing is cached here: every getter goes back to the resources each
 * time it is read.
 */
using System;
using TorbeRo.Backup.Product.Properties;
using System.Drawing;

namespace TorbeRo.Backup.Product
{
    /// <summary>
    /// Class simplified lookup of assembly resources
    /// </summary>
    public static class Resources
    {
        /// <summary>
        /// Generic method for getting resource with default value
        /// </summary>
        /// <typeparam name="T">Type of the resource</typeparam>
        /// <param name="resourceName">Name of the reurce</param>
        /// <param name="defaultValue">Defauld value of the resource if it doesn't exists</param>
        /// <returns>Resource value or default</returns>
        private static T GetResourceValue<T>(string resourceName, T defaultValue)
        {
            //The only most reliable way to resource value is to use ResourceManager. All attempts to use reflection
            //causing error if value of resource can't be casted to the type of property it being assigned to
            if (TorbeRo.Backup.Product.Properties.Resources.ResourceManager.GetObject(resourceName) == null)
            {
                // GetObject returned null, meaning no entry with this name exists in the
                // resources, so the caller's default is used. The entry is fetched a second time
                // below rather than kept in a local.
                return defaultValue;
            }

            // This is an unboxing or reference cast of whatever object the resource holds. It only
            // succeeds when the stored object really is a T; for example, a string entry "5" read
            // with T = int throws InvalidCastException rather than being parsed.
            return (T)TorbeRo.Backup.Product.Properties.Resources.ResourceManager.GetObject(resourceName);
        }
        #region extended resources

        /// <summary>
        /// If no entry named CustomCode exists, the result is string.Empty, never null.
        /// </summary>
        public static string CustomCode { get { return GetResourceValue("CustomCode", string.Empty); } }
        /// <summary>
        /// This follows the same check-then-cast pattern as GetResourceValue, written inline. The
        /// fallback is null, so callers must handle a missing image.
        /// </summary>
        public static Bitmap CheckForUpdateImage
        {
            get
            {
                // A missing entry is detected by GetObject returning null before any cast is
                // tried.
                if(TorbeRo.Backup.Product.Properties.Resources.ResourceManager.GetObject("CheckForUpdateImage") == null)
                {
                    return null;
                }
                return (Bitmap)TorbeRo.Backup.Product.Properties.Resources.ResourceManager.GetObject("CheckForUpdateImage");
            }
        }

        /// <summary>
        /// If the ShareCount entry is absent, the result is 1.
        /// </summary>
        public static int ShareCount { get { return GetResourceValue("ShareCount", 1); } }
        /// <summary>
        /// The hard-coded fallback is 5 when the entry is missing.
        /// </summary>
        public static int ShareCountNetwork5 { get { return GetResourceValue("ShareCountNetwork5", 5); } }
        /// <summary>
        /// The hard-coded fallback is 20 when the entry is missing.
        /// </summary>
        public static int ShareCountNetwork20 { get { return GetResourceValue("ShareCountNetwork20", 20); } }

        /// <summary>
        /// A missing entry means false, so the restriction is off unless the resources turn it on.
        /// </summary>
        public static bool OnlyS3AndAzure { get { return GetResourceValue("OnlyS3AndAzure", false); } }
        /// <summary>
        /// The default is false when no VLicensing entry is present.
        /// </summary>
        public static bool VLicensing { get { return GetResourceValue("VLicensing", false); } }

        /// <summary>
        /// This reads the generated member directly, unlike its neighbours, so there is no fallback
        /// and the resource must be defined.
        /// </summary>
        public static bool SignUpEnabled { get { return TorbeRo.Backup.Product.Properties.Resources.SignUpEnabled; } }
        /// <summary>
        /// The lookup key is "strProductPublisher", not the property name. Renaming the resource
        /// entry without changing this string silently yields string.Empty.
        /// </summary>
        public static string ProductPublisher { get { return GetResourceValue("strProductPublisher", string.Empty); } }

        /// <summary>
        /// This is a direct generated-member read with no default, while the matching DefaultUseRRS
        /// below is a name lookup that falls back to false.
        /// </summary>
        public static bool AllowRRS { get { return TorbeRo.Backup.Product.Properties.Resources.AllowRRS; } }
        /// <summary>
        /// When absent, the result is false, so the option starts off.
        /// </summary>
        public static bool DefaultUseRRS { get { return GetResourceValue("DefaultUseRRS", false); } }

        public static bool AllowBlockLevel { get { 
            // GetObject is called twice, once for the null test and once for the value. The (bool)
            // cast requires the stored object to be a boolean, not a string such as "true".
            return TorbeRo.Backup.Product.Properties.Resources.ResourceManager.GetObject("AllowBlockLevel") == null
                       ? true : (bool)TorbeRo.Backup.Product.Properties.Resources.ResourceManager.GetObject("AllowBlockLevel"); 
        } }

        /// <summary>
        /// Falls back to false when the entry is missing. Otherwise the stored boolean is returned
        /// unchanged.
        /// </summary>
        public static bool DefaultUseBlockLevel
        {
            get
            {
                // The conditional returns false before any cast, so a missing entry never reaches
                // the unboxing.
                return TorbeRo.Backup.Product.Properties.Resources.ResourceManager.GetObject("DefaultUseBlockLevel") == null
                           ? false
                           : (bool)TorbeRo.Backup.Product.Properties.Resources.ResourceManager.GetObject("DefaultUseBlockLevel");
            }
        }

        /// <summary>
        /// Falls back to true when absent, matching the other Allow* properties.
        /// </summary>
        public static bool AllowVSS
        {
            get
            {
                // A present entry whose value is false turns the feature off. Only absence gives
                // true.
                return TorbeRo.Backup.Product.Properties.Resources.ResourceManager.GetObject("AllowVSS") == null
                           ? true
                           : (bool)TorbeRo.Backup.Product.Properties.Resources.ResourceManager.GetObject("AllowVSS");
            }
        }

        /// <summary>
        /// Falls back to false, so VSS is only on by default when the resources say so.
        /// </summary>
        public static bool DefaultUseVSS
        {
            get
            {
                return TorbeRo.Backup.Product.Properties.Resources.ResourceManager.GetObject("DefaultUseVSS") == null
                           ? false
                           : (bool)TorbeRo.Backup.Product.Properties.Resources.ResourceManager.GetObject("DefaultUseVSS");
            }
        }

        /// <summary>
        /// Falls back to true when absent: compression is permitted unless the resources forbid it.
        /// </summary>
        public static bool AllowCompression
        {
            get
            {
                return TorbeRo.Backup.Product.Properties.Resources.ResourceManager.GetObject("AllowCompression") == null
                           ? true
                           : (bool)TorbeRo.Backup.Product.Properties.Resources.ResourceManager.GetObject("AllowCompression");
            }
        }

        /// <summary>
        /// Falls back to false, so compression is off by default unless enabled in the resources.
        /// </summary>
        public static bool DefaultUseCompression
        {
            get
            {
                return TorbeRo.Backup.Product.Properties.Resources.ResourceManager.GetObject("DefaultUseCompression") == null
                           ? false
                           : (bool)TorbeRo.Backup.Product.Properties.Resources.ResourceManager.GetObject("DefaultUseCompression");
            }
        }

        /// <summary>
        /// Falls back to true when no AllowSSE entry exists.
        /// </summary>
        public static bool AllowSSE
        {
            get
            {
                return TorbeRo.Backup.Product.Properties.Resources.ResourceManager.GetObject("AllowSSE") == null
                           ? true
                           : (bool)TorbeRo.Backup.Product.Properties.Resources.ResourceManager.GetObject("AllowSSE");
            }
        }

        /// <summary>
        /// Falls back to false when no DefaultUseSSE entry exists.
        /// </summary>
        public static bool DefaultUseSSE
        {
            get
            {
                return TorbeRo.Backup.Product.Properties.Resources.ResourceManager.GetObject("DefaultUseSSE") == null
                           ? false
                           : (bool)TorbeRo.Backup.Product.Properties.Resources.ResourceManager.GetObject("DefaultUseSSE");
            }
        }

        /// <summary>
        /// Falls back to true when absent. Among the properties shown here, this Allow* flag has no
        /// DefaultUse* partner.
        /// </summary>
        public static bool AllowEncryption
        {
            get
            {
                return TorbeRo.Backup.Product.Properties.Resources.ResourceManager.GetObject("AllowEncryption") == null
                           ? true
                           : (bool)TorbeRo.Backup.Product.Properties.Resources.ResourceManager.GetObject("AllowEncryption");
            }
        }

        #endregion extended resources

        /// <summary>
        /// From here on, properties pass through the generated members with no name lookup and no
        /// default. A missing resource is a build-time matter, not a runtime fallback.
        /// </summary>
        public static string CopyrightText { get { return TorbeRo.Backup.Product.Properties.Resources.CopyrightText; } }
        public static string SupportEmail { get { return TorbeRo.Backup.Product.Properties.Resources.SupportEmail; } }
        public static string WebSite { get { return TorbeRo.Backup.Product.Properties.Resources.WebSite; } }
        public static string SGAccountID { get { return TorbeRo.Backup.Product.Properties.Resources.SGAccountID; } }
        public static string RebrandedServicesEndpoint { get { return TorbeRo.Backup.Product.Properties.Resources.RebrandedServicesEndpoint; } }
        public static string ServiceName { get { return TorbeRo.Backup.Product.Properties.Resources.ServiceName; } }
        public static string ApplicationDataFolder { get { return TorbeRo.Backup.Product.Properties.Resources.ApplicationDataFolder; } }
        public static string ApplicationDataFolderSE { get { return TorbeRo.Backup.Product.Properties.Resources.ApplicationDataFolderSE; } }
        public static string LogFileName { get { return TorbeRo.Backup.Product.Properties.Resources.LogFileName; } }
        public static string LogFileNameSE { get { return TorbeRo.Backup.Product.Properties.Resources.LogFileNameSE; } }
        public static string mnuFileAccount { get { return TorbeRo.Backup.Product.Properties.Resources.mnuFileAccount; } }
        public static string strProductName { get { return TorbeRo.Backup.Product.Properties.Resources.strProductName; } }
        public static string strProductNameDE { get { return TorbeRo.Backup.Product.Properties.Resources.strProductNameDE; } }
        public static string strProductNameSE { get { return TorbeRo.Backup.Product.Properties.Resources.strProductNameSE; } }
        public static string strProductNameSBS { get { return TorbeRo.Backup.Product.Properties.Resources.strProductNameSBS; } }
        public static string strProductNameWHS { get { return TorbeRo.Backup.Product.Properties.Resources.strProductNameWHS; } }
        public static string DefaultLanguage { get { return TorbeRo.Backup.Product.Properties.Resources.DefaultLanguage; } }
        public static string strWelcomeDescriptionText { get { return TorbeRo.Backup.Product.Properties.Resources.strWelcomeDescriptionText; } }
        public static string strWhsTabText { get { return TorbeRo.Backup.Product.Properties.Resources.strWhsTabText; } }
        public static string strWhsSettingsText { get { return TorbeRo.Backup.Product.Properties.Resources.strWhsSettingsText; } }
        public static string ProductIDDE { get { return TorbeRo.Backup.Product.Properties.Resources.ProductIDDE; } }
        public static string ProductIDSE { get { return TorbeRo.Backup.Product.Properties.Resources.ProductIDSE; } }
        public static string ProductIDSBS { get { return TorbeRo.Backup.Product.Properties.Resources.ProductIDSBS; } }
        public static string ProductIDWHS { get { return TorbeRo.Backup.Product.Properties.Resources.ProductIDWHS; } }

        public static string ProductAliasDE { get { return TorbeRo.Backup.Product.Properties.Resources.ProductAliasDE; } }
        public static string ProductAliasSE { get { return TorbeRo.Backup.Product.Properties.Resources.ProductAliasSE; } }
        public static string ProductAliasSBS { get { return TorbeRo.Backup.Product.Properties.Resources.ProductAliasSBS; } }
        public static string ProductAliasWHS { get { return TorbeRo.Backup.Product.Properties.Resources.ProductAliasWHS; } }
        public static string ProductAliasWHSVail { get { return TorbeRo.Backup.Product.Properties.Resources.ProductAliasWHSVail; } }
        /// <summary>
        /// Banner and splash images for several variants are typed as Bitmap here. Later ones are
        /// typed as Image, following the types of the generated members they return.
        /// </summary>
        public static Bitmap DialogTopBanner { get { return TorbeRo.Backup.Product.Properties.Resources.DialogTopBanner; } }
        public static Bitmap DialogTopBannerSE { get { return TorbeRo.Backup.Product.Properties.Resources.DialogTopBannerSE; } }
        public static Bitmap DialogTopBannerSBS { get { return TorbeRo.Backup.Product.Properties.Resources.DialogTopBannerSBS; } }
        public static Bitmap Splash { get { return TorbeRo.Backup.Product.Properties.Resources.Splash; } }
        public static Bitmap SplashSE { get { return TorbeRo.Backup.Product.Properties.Resources.SplashSE; } }
        public static Bitmap WizardBannerRightImage { get { return TorbeRo.Backup.Product.Properties.Resources.WizardBannerRightImage; } }
        public static Bitmap WizardLeftPanel { get { return TorbeRo.Backup.Product.Properties.Resources.WizardLeftPanel; } }
        public static Bitmap NewVersion { get { return TorbeRo.Backup.Product.Properties.Resources.NewVersion; } }
        public static Bitmap AccountImage { get { return TorbeRo.Backup.Product.Properties.Resources.AccountImage; } }
        public static Bitmap WhsTabImage { get { return TorbeRo.Backup.Product.Properties.Resources.WhsTabImage; } }
        public static Bitmap WhsBanner { get { return TorbeRo.Backup.Product.Properties.Resources.WhsBanner; } }
        public static Bitmap VirtualDriveAnnouncement { get { return TorbeRo.Backup.Product.Properties.Resources.VirtualDriveAnnouncement; } }
        /// <summary>
        /// Icons are returned as System.Drawing.Icon exactly as the generated class exposes them.
        /// </summary>
        public static Icon MainIcon { get { return TorbeRo.Backup.Product.Properties.Resources.MainIcon; } }
        public static Icon TrayIcon { get { return TorbeRo.Backup.Product.Properties.Resources.TrayIcon; } }
        /// <summary>
        /// This is typed as Image rather than Bitmap, so callers needing Bitmap-specific members
        /// must cast.
        /// </summary>
        public static Image SplashEE { get { return TorbeRo.Backup.Product.Properties.Resources.SplashEE; } }
        public static Image DialogTopBannerEE { get { return TorbeRo.Backup.Product.Properties.Resources.DialogTopBannerEE; } }
        public static string ProductIDEE { get { return TorbeRo.Backup.Product.Properties.Resources.ProductIDEE; } }
        public static string ProductAliasEE { get { return TorbeRo.Backup.Product.Properties.Resources.ProductAliasEE; } }
        public static string strProductNameEE { get { return TorbeRo.Backup.Product.Properties.Resources.strProductNameEE; } }
        public static string LogFileNameEE { get { return TorbeRo.Backup.Product.Properties.Resources.LogFileNameEE; } }
        public static string ApplicationDataFolderEE { get { return TorbeRo.Backup.Product.Properties.Resources.ApplicationDataFolderEE; } }

        /// <summary>
        /// The SQL set repeats the same group of values as the EE set: splash, banner, ID, alias,
        /// name, log file and data folder.
        /// </summary>
        public static Image SplashSQL { get { return TorbeRo.Backup.Product.Properties.Resources.SplashSQL; } }
        public static Image DialogTopBannerSQL { get { return TorbeRo.Backup.Product.Properties.Resources.DialogTopBannerSQL; } }
        public static string ProductIDSQL { get { return TorbeRo.Backup.Product.Properties.Resources.ProductIDSQL; } }
        public static string ProductAliasSQL { get { return TorbeRo.Backup.Product.Properties.Resources.ProductAliasSQL; } }
        public static string strProductNameSQL { get { return TorbeRo.Backup.Product.Properties.Resources.strProductNameSQL; } }
        public static string LogFileNameSQL { get { return TorbeRo.Backup.Product.Properties.Resources.LogFileNameSQL; } }
        public static string ApplicationDataFolderSQL { get { return TorbeRo.Backup.Product.Properties.Resources.ApplicationDataFolderSQL; } }

        /// <summary>
        /// The Exchange set follows the same shape, but its combined name below is built at runtime
        /// when no resource supplies it.
        /// </summary>
        public static Image SplashExchange { get { return TorbeRo.Backup.Product.Properties.Resources.SplashExchange; } }
        public static Image DialogTopBannerExchange { get { return TorbeRo.Backup.Product.Properties.Resources.DialogTopBannerExchange; } }
        public static string ProductIDExchange { get { return TorbeRo.Backup.Product.Properties.Resources.ProductIDExchange; } }
        public static string ProductAliasExchange { get { return TorbeRo.Backup.Product.Properties.Resources.ProductAliasExchange; } }
        /// <summary>
        /// The only property here that composes its value from another resource instead of
        /// returning one as stored.
        /// </summary>
        public static string strProductNameExchangeSQL
        {
            get
            {
                // A missing entry gives string.Empty here, which then triggers the composed
                // fallback.
                var backupName = GetResourceValue("strProductNameExchangeSQL", string.Empty);
                // IsNullOrEmpty also treats an entry that exists but holds "" as missing. This
                // differs from GetResourceValue, which returns the stored empty string as-is.
                if(string.IsNullOrEmpty(backupName))
                {
                    // strProductName is read through this class's own pass-through property. For
                    // example, a product name "P" yields "P" followed by the fixed suffix in the
                    // format string.
                    backupName = string.Format("{0} for MS Exchange Server and SQL Server", strProductName);
                }

                return backupName;
            }
        }
        /// <summary>
        /// Unlike the combined name above, the Exchange-only name has no fallback and is read
        /// directly.
        /// </summary>
        public static string strProductNameExchange { get { return TorbeRo.Backup.Product.Properties.Resources.strProductNameExchange; } }
        public static string LogFileNameExchange { get { return TorbeRo.Backup.Product.Properties.Resources.LogFileNameExchange; } }
        public static string ApplicationDataFolderExchange { get { return TorbeRo.Backup.Product.Properties.Resources.ApplicationDataFolderExchange; } }
        /// <summary>
        /// The SystemImage variant exposes the same seven kinds of values as the SQL and Exchange
        /// variants.
        /// </summary>
        public static Image SplashSystemImage { get { return TorbeRo.Backup.Product.Properties.Resources.SplashSystemImage; } }
        public static Image DialogTopBannerSystemImage { get { return TorbeRo.Backup.Product.Properties.Resources.DialogTopBannerSystemImage; } }
        public static string ProductIDSystemImage { get { return TorbeRo.Backup.Product.Properties.Resources.ProductIDSystemImage; } }
        public static string ProductAliasSystemImage { get { return TorbeRo.Backup.Product.Properties.Resources.ProductAliasSystemImage; } }
        public static string strProductNameSystemImage { get { return TorbeRo.Backup.Product.Properties.Resources.strProductNameSystemImage; } }
        public static string LogFileNameSystemImage { get { return TorbeRo.Backup.Product.Properties.Resources.LogFileNameSystemImage; } }
        public static string ApplicationDataFolderSystemImage { get { return TorbeRo.Backup.Product.Properties.Resources.ApplicationDataFolderSystemImage; } }

        // Process lookup (engine ProcessHelper) and default plans (engine DefaultPlans).
        public static string strProcessKillError { get { return TorbeRo.Backup.Product.Properties.Resources.strProcessKillError; } }
        /// <summary>
        /// Error and status texts are resource strings, so the wording can change without touching
        /// the code that shows them.
        /// </summary>
        public static string strProcessNotKilled { get { return TorbeRo.Backup.Product.Properties.Resources.strProcessNotKilled; } }
        /// <summary>
        /// The WMI class, condition, token and namespace strings are all supplied by resources. Any
        /// query built from them depends on these values matching each other.
        /// </summary>
        public static string wmiClass { get { return TorbeRo.Backup.Product.Properties.Resources.wmiClass; } }
        public static string wmiCondition { get { return TorbeRo.Backup.Product.Properties.Resources.wmiCondition; } }
        public static string wmiProcessIdToken { get { return TorbeRo.Backup.Product.Properties.Resources.wmiProcessIdToken; } }
        public static string wmiCommandLineToken { get { return TorbeRo.Backup.Product.Properties.Resources.wmiCommandLineToken; } }
        public static string wmiName { get { return TorbeRo.Backup.Product.Properties.Resources.wmiName; } }
        /// <summary>
        /// Returned verbatim, with no check that it names a valid WMI namespace.
        /// </summary>
        public static string cimv2Namespace { get { return TorbeRo.Backup.Product.Properties.Resources.cimv2Namespace; } }
        /// <summary>
        /// A plain resource string, returned unchanged like the other texts in this group.
        /// </summary>
        public static string strGettingProcessByPlanId { get { return TorbeRo.Backup.Product.Properties.Resources.strGettingProcessByPlanId; } }
        public static string bookmarksFileName { get { return TorbeRo.Backup.Product.Properties.Resources.bookmarksFileName; } }
        public static string cantCreateDefaultPlans { get { return TorbeRo.Backup.Product.Properties.Resources.cantCreateDefaultPlans; } }
        /// <summary>
        /// The installer file name comes from resources, so a rebranded build can change it without
        /// code changes.
        /// </summary>
        public static string InstallerNameX64 { get { return TorbeRo.Backup.Product.Properties.Resources.InstallerNameX64; } }
        public static string StrDefaultSetupPlan { get { return TorbeRo.Backup.Product.Properties.Resources.StrDefaultSetupPlan; } }
        /// <summary>
        /// This is a command string held in resources and passed through unchanged. Callers decide
        /// how it is run.
        /// </summary>
        public static string psShutdownCommand { get { return TorbeRo.Backup.Product.Properties.Resources.psShutdownCommand; } }
        /// <summary>
        /// Bookmark folder and file names are stored as resource strings and returned as-is. No
        /// path joining or existence check happens here.
        /// </summary>
        public static string FFBookmarksFolder { get { return TorbeRo.Backup.Product.Properties.Resources.FFBookmarksFolder; } }
        public static string places3FileName { get { return TorbeRo.Backup.Product.Properties.Resources.places3FileName; } }
        public static string placesFileName { get { return TorbeRo.Backup.Product.Properties.Resources.placesFileName; } }
        public static string OperaBookmarksFolder { get { return TorbeRo.Backup.Product.Properties.Resources.OperaBookmarksFolder; } }
        /// <summary>
        /// Like every property after the extended region, this throws no default handling of its
        /// own and simply mirrors the generated member.
        /// </summary>
        public static string ChromeBookmarksFolder { get { return TorbeRo.Backup.Product.Properties.Resources.ChromeBookmarksFolder; } }
    }
}
