// Properties of strings the console reads from Resources.resx that no Designer slice declares.
// Same form as the generated slices (Resources.Designer.cs and the Resources.<first>To<last>.Designer.cs files).
namespace TorbeRo.Backup.Console.Properties {
    
    
    internal partial class Resources {
        
        internal static string CAV_31_Error__PLAN_HAS_NOT_IMPORT_SETTINGS_ {
            get {
                return ResourceManager.GetString("CAV_31_Error__PLAN_HAS_NOT_IMPORT_SETTINGS_", resourceCulture);
            }
        }
        
        internal static string CommonPhraseAt {
            get {
                return ResourceManager.GetString("CommonPhraseAt", resourceCulture);
            }
        }
        
        internal static string couldNotOpenUserGuide {
            get {
                return ResourceManager.GetString("couldNotOpenUserGuide", resourceCulture);
            }
        }
        
        internal static string extensionId {
            get {
                return ResourceManager.GetString("extensionId", resourceCulture);
            }
        }
        
        internal static string strAccountNameRequired {
            get {
                return ResourceManager.GetString("strAccountNameRequired", resourceCulture);
            }
        }
        
        internal static string strAmazonAccountURL {
            get {
                return ResourceManager.GetString("strAmazonAccountURL", resourceCulture);
            }
        }
        
        internal static string strArubaCloudAccountURL {
            get {
                return ResourceManager.GetString("strArubaCloudAccountURL", resourceCulture);
            }
        }
        
        internal static string strBackupWasNotRun {
            get {
                return ResourceManager.GetString("strBackupWasNotRun", resourceCulture);
            }
        }
        
        internal static string strCannotFTPImport {
            get {
                return ResourceManager.GetString("strCannotFTPImport", resourceCulture);
            }
        }
        
        internal static string strCannotImportSettings {
            get {
                return ResourceManager.GetString("strCannotImportSettings", resourceCulture);
            }
        }
        
        internal static string strCannotOpenFileWithLocalDBMsg {
            get {
                return ResourceManager.GetString("strCannotOpenFileWithLocalDBMsg", resourceCulture);
            }
        }
        
        internal static string strCannotUseFTPImport {
            get {
                return ResourceManager.GetString("strCannotUseFTPImport", resourceCulture);
            }
        }
        
        internal static string strCloudianAccountURL {
            get {
                return ResourceManager.GetString("strCloudianAccountURL", resourceCulture);
            }
        }
        
        internal static string strCouldNotFindAccount {
            get {
                return ResourceManager.GetString("strCouldNotFindAccount", resourceCulture);
            }
        }
        
        internal static string strDriverPackageX64 {
            get {
                return ResourceManager.GetString("strDriverPackageX64", resourceCulture);
            }
        }
        
        internal static string strDriverPackageX86 {
            get {
                return ResourceManager.GetString("strDriverPackageX86", resourceCulture);
            }
        }
        
        internal static string strDunkelAccountURL {
            get {
                return ResourceManager.GetString("strDunkelAccountURL", resourceCulture);
            }
        }
        
        internal static string strEmptyResult {
            get {
                return ResourceManager.GetString("strEmptyResult", resourceCulture);
            }
        }
        
        internal static string strErrorChangingServiceAccount {
            get {
                return ResourceManager.GetString("strErrorChangingServiceAccount", resourceCulture);
            }
        }
        
        internal static string strErrorConfiguringServiceLogon {
            get {
                return ResourceManager.GetString("strErrorConfiguringServiceLogon", resourceCulture);
            }
        }
        
        internal static string strErrorDisplayTabPage {
            get {
                return ResourceManager.GetString("strErrorDisplayTabPage", resourceCulture);
            }
        }
        
        internal static string strErrorInAccountManagement {
            get {
                return ResourceManager.GetString("strErrorInAccountManagement", resourceCulture);
            }
        }
        
        internal static string strErrorInArchivingToGlacierWizard {
            get {
                return ResourceManager.GetString("strErrorInArchivingToGlacierWizard", resourceCulture);
            }
        }
        
        internal static string strErrorInRestoreWizard {
            get {
                return ResourceManager.GetString("strErrorInRestoreWizard", resourceCulture);
            }
        }
        
        internal static string strErrorOnCheckTask {
            get {
                return ResourceManager.GetString("strErrorOnCheckTask", resourceCulture);
            }
        }
        
        internal static string strErrorOnStartTray {
            get {
                return ResourceManager.GetString("strErrorOnStartTray", resourceCulture);
            }
        }
        
        internal static string strErrorOnUninstallService {
            get {
                return ResourceManager.GetString("strErrorOnUninstallService", resourceCulture);
            }
        }
        
        internal static string strExceptionDuringImport {
            get {
                return ResourceManager.GetString("strExceptionDuringImport", resourceCulture);
            }
        }
        
        internal static string strFailedToReadDeletedFileList {
            get {
                return ResourceManager.GetString("strFailedToReadDeletedFileList", resourceCulture);
            }
        }
        
        internal static string strFailedToWaitAppInit {
            get {
                return ResourceManager.GetString("strFailedToWaitAppInit", resourceCulture);
            }
        }
        
        internal static string strIOErrorOccured {
            get {
                return ResourceManager.GetString("strIOErrorOccured", resourceCulture);
            }
        }
        
        internal static string strKeyEqValue {
            get {
                return ResourceManager.GetString("strKeyEqValue", resourceCulture);
            }
        }
        
        internal static string strLangChineseSimplified {
            get {
                return ResourceManager.GetString("strLangChineseSimplified", resourceCulture);
            }
        }
        
        internal static string strLangDutch {
            get {
                return ResourceManager.GetString("strLangDutch", resourceCulture);
            }
        }
        
        internal static string strLangEnglishWorldWide {
            get {
                return ResourceManager.GetString("strLangEnglishWorldWide", resourceCulture);
            }
        }
        
        internal static string strLangFrench {
            get {
                return ResourceManager.GetString("strLangFrench", resourceCulture);
            }
        }
        
        internal static string strLangGerman {
            get {
                return ResourceManager.GetString("strLangGerman", resourceCulture);
            }
        }
        
        internal static string strLangItalian {
            get {
                return ResourceManager.GetString("strLangItalian", resourceCulture);
            }
        }
        
        internal static string strLangJapanese {
            get {
                return ResourceManager.GetString("strLangJapanese", resourceCulture);
            }
        }
        
        internal static string strLangKorean {
            get {
                return ResourceManager.GetString("strLangKorean", resourceCulture);
            }
        }
        
        internal static string strLangPortugeseBrazilian {
            get {
                return ResourceManager.GetString("strLangPortugeseBrazilian", resourceCulture);
            }
        }
        
        internal static string strLangRussian {
            get {
                return ResourceManager.GetString("strLangRussian", resourceCulture);
            }
        }
        
        internal static string strLangSpanish {
            get {
                return ResourceManager.GetString("strLangSpanish", resourceCulture);
            }
        }
        
        internal static string strLicenseDataPointsToSameMachine {
            get {
                return ResourceManager.GetString("strLicenseDataPointsToSameMachine", resourceCulture);
            }
        }
        
        internal static string strLicenseKeyActivationFailed {
            get {
                return ResourceManager.GetString("strLicenseKeyActivationFailed", resourceCulture);
            }
        }
        
        internal static string strLicenseKeyActivationSucceed {
            get {
                return ResourceManager.GetString("strLicenseKeyActivationSucceed", resourceCulture);
            }
        }
        
        internal static string strLicenseModulesCount {
            get {
                return ResourceManager.GetString("strLicenseModulesCount", resourceCulture);
            }
        }
        
        internal static string strLicenseRequestFailed {
            get {
                return ResourceManager.GetString("strLicenseRequestFailed", resourceCulture);
            }
        }
        
        internal static string strLoginPasswordNotMatchWithConfirmation {
            get {
                return ResourceManager.GetString("strLoginPasswordNotMatchWithConfirmation", resourceCulture);
            }
        }
        
        internal static string strMessageBoxReleasingLicense {
            get {
                return ResourceManager.GetString("strMessageBoxReleasingLicense", resourceCulture);
            }
        }
        
        internal static string strNoInportInformation {
            get {
                return ResourceManager.GetString("strNoInportInformation", resourceCulture);
            }
        }
        
        internal static string strOnLinkClicked {
            get {
                return ResourceManager.GetString("strOnLinkClicked", resourceCulture);
            }
        }
        
        internal static string strOpeningSupport {
            get {
                return ResourceManager.GetString("strOpeningSupport", resourceCulture);
            }
        }
        
        internal static string strPasswordsDoNotMatch {
            get {
                return ResourceManager.GetString("strPasswordsDoNotMatch", resourceCulture);
            }
        }
        
        internal static string strPurgeStepFileVersionAgeLabelText {
            get {
                return ResourceManager.GetString("strPurgeStepFileVersionAgeLabelText", resourceCulture);
            }
        }
        
        internal static string strPurgeStepImageResourceGetObjectName {
            get {
                return ResourceManager.GetString("strPurgeStepImageResourceGetObjectName", resourceCulture);
            }
        }
        
        internal static string strPurgeStepImageResourceGetObjectName1 {
            get {
                return ResourceManager.GetString("strPurgeStepImageResourceGetObjectName1", resourceCulture);
            }
        }
        
        internal static string strPurgeStepName1 {
            get {
                return ResourceManager.GetString("strPurgeStepName1", resourceCulture);
            }
        }
        
        internal static string strPurgeStepResourceString {
            get {
                return ResourceManager.GetString("strPurgeStepResourceString", resourceCulture);
            }
        }
        
        internal static string strPurgeStepTimeSpanParseString {
            get {
                return ResourceManager.GetString("strPurgeStepTimeSpanParseString", resourceCulture);
            }
        }
        
        internal static string strShellExtensionLicenseErrorWhileGetExpirationDate {
            get {
                return ResourceManager.GetString("strShellExtensionLicenseErrorWhileGetExpirationDate", resourceCulture);
            }
        }
        
        internal static string strSupportPageName {
            get {
                return ResourceManager.GetString("strSupportPageName", resourceCulture);
            }
        }
        
        internal static string strTrialLicenseExpired {
            get {
                return ResourceManager.GetString("strTrialLicenseExpired", resourceCulture);
            }
        }
        
        internal static string strTrialLicenseNotEntered {
            get {
                return ResourceManager.GetString("strTrialLicenseNotEntered", resourceCulture);
            }
        }
        
        internal static string strTrialVersionReleaseMessage {
            get {
                return ResourceManager.GetString("strTrialVersionReleaseMessage", resourceCulture);
            }
        }
        
        internal static string strUnexpectedError {
            get {
                return ResourceManager.GetString("strUnexpectedError", resourceCulture);
            }
        }
        
        internal static string strUnhandledException {
            get {
                return ResourceManager.GetString("strUnhandledException", resourceCulture);
            }
        }
        
        internal static string strUrlS3Accounts {
            get {
                return ResourceManager.GetString("strUrlS3Accounts", resourceCulture);
            }
        }
        
        internal static string TError {
            get {
                return ResourceManager.GetString("TError", resourceCulture);
            }
        }
        
        internal static string urlEasyStorageCredentials {
            get {
                return ResourceManager.GetString("urlEasyStorageCredentials", resourceCulture);
            }
        }
        
    }
}
