namespace TorbeRo.Backup.Console.Properties {
    using System;
    
    
    internal partial class Resources {
        
        /// <summary>
        ///   Looks up a localized string similar to years.
        /// </summary>
        internal static string strYears {
            get {
                return ResourceManager.GetString("strYears", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Yes.
        /// </summary>
        internal static string strYes {
            get {
                return ResourceManager.GetString("strYes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You will have to use files from hard disk..
        /// </summary>
        internal static string strYouHaveFilesFromHardDisk {
            get {
                return ResourceManager.GetString("strYouHaveFilesFromHardDisk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to To see all Virtual Machines you will have to install VMware vCenter Server or TordaFen Backup for VMware on your workstation..
        /// </summary>
        internal static string strYouHaveToInstallDriver {
            get {
                return ResourceManager.GetString("strYouHaveToInstallDriver", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} will require a restart in order to fully remove the disk image driver. System disk backup and restore CANNOT be started until a restart is performed!..
        /// </summary>
        internal static string strYouHaveToRestartComputer {
            get {
                return ResourceManager.GetString("strYouHaveToRestartComputer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} will require a restart in order to start the disk image driver. System disk backup and restore CANNOT be started until a restart is performed!.
        /// </summary>
        internal static string strYouHaveToRestartComputerToUninstallDriver {
            get {
                return ResourceManager.GetString("strYouHaveToRestartComputerToUninstallDriver", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You need to restart the backup service to enable VSS writers backup..
        /// </summary>
        internal static string strYouNeedRestartBackupService {
            get {
                return ResourceManager.GetString("strYouNeedRestartBackupService", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You should specify email..
        /// </summary>
        internal static string strYouShouldSpecifyEmail {
            get {
                return ResourceManager.GetString("strYouShouldSpecifyEmail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap success {
            get {
                object obj = ResourceManager.GetObject("success", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All databases in {0} instance.
        /// </summary>
        internal static string summaryAllDatabases {
            get {
                return ResourceManager.GetString("summaryAllDatabases", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All powered on virtual machines.
        /// </summary>
        internal static string summaryAllRunningVirtualMachines {
            get {
                return ResourceManager.GetString("summaryAllRunningVirtualMachines", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All user databases in {0} instance.
        /// </summary>
        internal static string summaryAllUserDatabases {
            get {
                return ResourceManager.GetString("summaryAllUserDatabases", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All virtual machines.
        /// </summary>
        internal static string summaryAllVirtualMachines {
            get {
                return ResourceManager.GetString("summaryAllVirtualMachines", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Authentication:.
        /// </summary>
        internal static string summaryAuthentication {
            get {
                return ResourceManager.GetString("summaryAuthentication", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Databases to backup:.
        /// </summary>
        internal static string summaryBackupDatabases {
            get {
                return ResourceManager.GetString("summaryBackupDatabases", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Virtual machines to backup:.
        /// </summary>
        internal static string summaryBackupVirtualMachines {
            get {
                return ResourceManager.GetString("summaryBackupVirtualMachines", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enable Database Compression:.
        /// </summary>
        internal static string summaryEnableDatabaseCompression {
            get {
                return ResourceManager.GetString("summaryEnableDatabaseCompression", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Username:.
        /// </summary>
        internal static string summaryLogin {
            get {
                return ResourceManager.GetString("summaryLogin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Instance:.
        /// </summary>
        internal static string summarySqlServerInstance {
            get {
                return ResourceManager.GetString("summarySqlServerInstance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If backup is missed, run it once backup service is started.
        /// </summary>
        internal static string summaryText_RunMissedBackupOnStart {
            get {
                return ResourceManager.GetString("summaryText_RunMissedBackupOnStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If restore is missed, run it once restore service is started.
        /// </summary>
        internal static string summaryText_RunMissedRestoreOnStart {
            get {
                return ResourceManager.GetString("summaryText_RunMissedRestoreOnStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save backup plan configuration to the cloud.
        /// </summary>
        internal static string summaryText_SaveBackupPlanConfiguraionToTheCloud {
            get {
                return ResourceManager.GetString("summaryText_SaveBackupPlanConfiguraionToTheCloud", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save restore plan configuration to the cloud.
        /// </summary>
        internal static string summaryText_SaveRestorePlanConfiguraionToTheCloud {
            get {
                return ResourceManager.GetString("summaryText_SaveRestorePlanConfiguraionToTheCloud", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Server-side encryption:.
        /// </summary>
        internal static string summaryUseServerSideEncryption {
            get {
                return ResourceManager.GetString("summaryUseServerSideEncryption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Host or VMware vCenter name:.
        /// </summary>
        internal static string summaryVMwareHost {
            get {
                return ResourceManager.GetString("summaryVMwareHost", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap SystemImage {
            get {
                object obj = ResourceManager.GetObject("SystemImage", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap SystemImageBanner {
            get {
                object obj = ResourceManager.GetObject("SystemImageBanner", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap SystemImagePlanMenu {
            get {
                object obj = ResourceManager.GetObject("SystemImagePlanMenu", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap SystemImagePlanStatusFail {
            get {
                object obj = ResourceManager.GetObject("SystemImagePlanStatusFail", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap SystemImagePlanStatusRunning {
            get {
                object obj = ResourceManager.GetObject("SystemImagePlanStatusRunning", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap SystemImagePlanStatusSuccess {
            get {
                object obj = ResourceManager.GetObject("SystemImagePlanStatusSuccess", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap SystemImagePlanStatusUnknown {
            get {
                object obj = ResourceManager.GetObject("SystemImagePlanStatusUnknown", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap SystemImagePlanStatusWarning {
            get {
                object obj = ResourceManager.GetObject("SystemImagePlanStatusWarning", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap SystemImageWizardWelcome {
            get {
                object obj = ResourceManager.GetObject("SystemImageWizardWelcome", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap think_on16 {
            get {
                object obj = ResourceManager.GetObject("think_on16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap think_on32 {
            get {
                object obj = ResourceManager.GetObject("think_on32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap thinkon_add32 {
            get {
                object obj = ResourceManager.GetObject("thinkon_add32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap ThinkOn_cloud {
            get {
                object obj = ResourceManager.GetObject("ThinkOn_cloud", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap tiscali_16 {
            get {
                object obj = ResourceManager.GetObject("tiscali_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap tiscali_32 {
            get {
                object obj = ResourceManager.GetObject("tiscali_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap tiscali_32_add {
            get {
                object obj = ResourceManager.GetObject("tiscali_32_add", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap tiscali_32_s {
            get {
                object obj = ResourceManager.GetObject("tiscali_32_s", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap tooltip {
            get {
                object obj = ResourceManager.GetObject("tooltip", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap tooltip_disabled {
            get {
                object obj = ResourceManager.GetObject("tooltip_disabled", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap twitter_32 {
            get {
                object obj = ResourceManager.GetObject("twitter_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap uncheck {
            get {
                object obj = ResourceManager.GetObject("uncheck", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap uncheck_grey {
            get {
                object obj = ResourceManager.GetObject("uncheck_grey", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap update_arrow {
            get {
                object obj = ResourceManager.GetObject("update_arrow", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap update_In_progress {
            get {
                object obj = ResourceManager.GetObject("update_In_progress", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap user_32 {
            get {
                object obj = ResourceManager.GetObject("user_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap user_group32 {
            get {
                object obj = ResourceManager.GetObject("user_group32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap VirtualDisk {
            get {
                object obj = ResourceManager.GetObject("VirtualDisk", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap vmware_announcement {
            get {
                object obj = ResourceManager.GetObject("vmware_announcement", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap vmware_empty {
            get {
                object obj = ResourceManager.GetObject("vmware_empty", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap vmware_error {
            get {
                object obj = ResourceManager.GetObject("vmware_error", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your license limit is surpassed. Please go into the registration screen and update your license..
        /// </summary>
        internal static string VMware_LicenseLimit_Error {
            get {
                return ResourceManager.GetString("VMware_LicenseLimit_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap vmware_ok {
            get {
                object obj = ResourceManager.GetObject("vmware_ok", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap vmware_pause {
            get {
                object obj = ResourceManager.GetObject("vmware_pause", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap vmware_start {
            get {
                object obj = ResourceManager.GetObject("vmware_start", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap vmware_warn {
            get {
                object obj = ResourceManager.GetObject("vmware_warn", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap vmware_whatsnew {
            get {
                object obj = ResourceManager.GetObject("vmware_whatsnew", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap vmwareBackup_16 {
            get {
                object obj = ResourceManager.GetObject("vmwareBackup_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap vmwareBackup_32 {
            get {
                object obj = ResourceManager.GetObject("vmwareBackup_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap vmwareservergroup16 {
            get {
                object obj = ResourceManager.GetObject("vmwareservergroup16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap vmwareservergroup32 {
            get {
                object obj = ResourceManager.GetObject("vmwareservergroup32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap vmwareWizardWelcome {
            get {
                object obj = ResourceManager.GetObject("vmwareWizardWelcome", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Walrus_Cloud {
            get {
                object obj = ResourceManager.GetObject("Walrus_Cloud", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap warn {
            get {
                object obj = ResourceManager.GetObject("warn", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap warn_red {
            get {
                object obj = ResourceManager.GetObject("warn_red", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Warning_32x32 {
            get {
                object obj = ResourceManager.GetObject("Warning_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap web_access {
            get {
                object obj = ResourceManager.GetObject("web_access", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap welcome2 {
            get {
                object obj = ResourceManager.GetObject("welcome2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap welcome2_left {
            get {
                object obj = ResourceManager.GetObject("welcome2_left", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap welcome2_rigth {
            get {
                object obj = ResourceManager.GetObject("welcome2_rigth", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap whatsnew_cloudBackup {
            get {
                object obj = ResourceManager.GetObject("whatsnew_cloudBackup", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap WhatsNew_Glacier {
            get {
                object obj = ResourceManager.GetObject("WhatsNew_Glacier", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap WhatsNew_RealTimeBackup {
            get {
                object obj = ResourceManager.GetObject("WhatsNew_RealTimeBackup", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap WhatsNew_SystemImage {
            get {
                object obj = ResourceManager.GetObject("WhatsNew_SystemImage", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap WizardBannerRightImage {
            get {
                object obj = ResourceManager.GetObject("WizardBannerRightImage", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap WizardLeftPanel {
            get {
                object obj = ResourceManager.GetObject("WizardLeftPanel", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap WZ_Cloud {
            get {
                object obj = ResourceManager.GetObject("WZ_Cloud", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap wz16 {
            get {
                object obj = ResourceManager.GetObject("wz16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap wz32 {
            get {
                object obj = ResourceManager.GetObject("wz32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap wz32_add {
            get {
                object obj = ResourceManager.GetObject("wz32_add", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
