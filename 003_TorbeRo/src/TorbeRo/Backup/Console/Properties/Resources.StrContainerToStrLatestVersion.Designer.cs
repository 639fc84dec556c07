namespace TorbeRo.Backup.Console.Properties {
    using System;
    
    
    internal partial class Resources {
        
        internal static string strContainer {
            get {
                return ResourceManager.GetString("strContainer", resourceCulture);
            }
        }
        
        internal static string strContainerName {
            get {
                return ResourceManager.GetString("strContainerName", resourceCulture);
            }
        }
        
        internal static string strContinuePending {
            get {
                return ResourceManager.GetString("strContinuePending", resourceCulture);
            }
        }
        
        internal static string strContinueTrialDaysLeft {
            get {
                return ResourceManager.GetString("strContinueTrialDaysLeft", resourceCulture);
            }
        }
        
        internal static string strContinueWithRestoreOnly {
            get {
                return ResourceManager.GetString("strContinueWithRestoreOnly", resourceCulture);
            }
        }
        
        internal static string strCreateBackupDatabasePlan {
            get {
                return ResourceManager.GetString("strCreateBackupDatabasePlan", resourceCulture);
            }
        }
        
        internal static string strCreateBackupExchangePlan {
            get {
                return ResourceManager.GetString("strCreateBackupExchangePlan", resourceCulture);
            }
        }
        
        internal static string strCreateBackupPlanWizard {
            get {
                return ResourceManager.GetString("strCreateBackupPlanWizard", resourceCulture);
            }
        }
        
        internal static string strCreateBackupSystemImagePlan {
            get {
                return ResourceManager.GetString("strCreateBackupSystemImagePlan", resourceCulture);
            }
        }
        
        internal static string strCreateFolder {
            get {
                return ResourceManager.GetString("strCreateFolder", resourceCulture);
            }
        }
        
        internal static string strCreateNewBucket {
            get {
                return ResourceManager.GetString("strCreateNewBucket", resourceCulture);
            }
        }
        
        internal static string strCreateVMwareBackupPlan {
            get {
                return ResourceManager.GetString("strCreateVMwareBackupPlan", resourceCulture);
            }
        }
        
        internal static string strCustom {
            get {
                return ResourceManager.GetString("strCustom", resourceCulture);
            }
        }
        
        internal static string strDataAmount {
            get {
                return ResourceManager.GetString("strDataAmount", resourceCulture);
            }
        }
        
        internal static string strDatabaseRestoreOptionsSummary {
            get {
                return ResourceManager.GetString("strDatabaseRestoreOptionsSummary", resourceCulture);
            }
        }
        
        internal static string strDataCopied {
            get {
                return ResourceManager.GetString("strDataCopied", resourceCulture);
            }
        }
        
        internal static string strDate {
            get {
                return ResourceManager.GetString("strDate", resourceCulture);
            }
        }
        
        internal static string strDay {
            get {
                return ResourceManager.GetString("strDay", resourceCulture);
            }
        }
        
        internal static string strDays {
            get {
                return ResourceManager.GetString("strDays", resourceCulture);
            }
        }
        
        internal static string strDebugLevel {
            get {
                return ResourceManager.GetString("strDebugLevel", resourceCulture);
            }
        }
        
        internal static string strDefaultPurgeOptions {
            get {
                return ResourceManager.GetString("strDefaultPurgeOptions", resourceCulture);
            }
        }
        
        internal static string strDeleteBackupPlan {
            get {
                return ResourceManager.GetString("strDeleteBackupPlan", resourceCulture);
            }
        }
        
        internal static string strDeleteBackupPlan2 {
            get {
                return ResourceManager.GetString("strDeleteBackupPlan2", resourceCulture);
            }
        }
        
        internal static string strDeleteFilesThatHaveBeenDeletedLocally {
            get {
                return ResourceManager.GetString("strDeleteFilesThatHaveBeenDeletedLocally", resourceCulture);
            }
        }
        
        internal static string strDeletePlan {
            get {
                return ResourceManager.GetString("strDeletePlan", resourceCulture);
            }
        }
        
        internal static string strDeleteRestorePlan {
            get {
                return ResourceManager.GetString("strDeleteRestorePlan", resourceCulture);
            }
        }
        
        internal static string strDeleteRestorePlan2 {
            get {
                return ResourceManager.GetString("strDeleteRestorePlan2", resourceCulture);
            }
        }
        
        internal static string strDeleteSettings {
            get {
                return ResourceManager.GetString("strDeleteSettings", resourceCulture);
            }
        }
        
        internal static string strDeletingFilesAndVersions {
            get {
                return ResourceManager.GetString("strDeletingFilesAndVersions", resourceCulture);
            }
        }
        
        internal static string strDeletingFilesAndVersionsWithProgress {
            get {
                return ResourceManager.GetString("strDeletingFilesAndVersionsWithProgress", resourceCulture);
            }
        }
        
        internal static string strDES {
            get {
                return ResourceManager.GetString("strDES", resourceCulture);
            }
        }
        
        internal static string strDestinationFolder {
            get {
                return ResourceManager.GetString("strDestinationFolder", resourceCulture);
            }
        }
        
        internal static string strDestinationPathCannotContainsCharacters {
            get {
                return ResourceManager.GetString("strDestinationPathCannotContainsCharacters", resourceCulture);
            }
        }
        
        internal static string strDetailsClose {
            get {
                return ResourceManager.GetString("strDetailsClose", resourceCulture);
            }
        }
        
        internal static string strDetailsOpen {
            get {
                return ResourceManager.GetString("strDetailsOpen", resourceCulture);
            }
        }
        
        internal static string strDiagnosticInfo {
            get {
                return ResourceManager.GetString("strDiagnosticInfo", resourceCulture);
            }
        }
        
        internal static string strDifferentAddressCertificate {
            get {
                return ResourceManager.GetString("strDifferentAddressCertificate", resourceCulture);
            }
        }
        
        internal static string strDisabled {
            get {
                return ResourceManager.GetString("strDisabled", resourceCulture);
            }
        }
        
        internal static string strDisplayNameIsNotSpecified {
            get {
                return ResourceManager.GetString("strDisplayNameIsNotSpecified", resourceCulture);
            }
        }
        
        internal static string strDoesntAllowedForSimpleMode {
            get {
                return ResourceManager.GetString("strDoesntAllowedForSimpleMode", resourceCulture);
            }
        }
        
        internal static string strDollarsPerMonth {
            get {
                return ResourceManager.GetString("strDollarsPerMonth", resourceCulture);
            }
        }
        
        internal static string strDoNotBackupFiles {
            get {
                return ResourceManager.GetString("strDoNotBackupFiles", resourceCulture);
            }
        }
        
        internal static string strDoNotBackupFilesLargerThan {
            get {
                return ResourceManager.GetString("strDoNotBackupFilesLargerThan", resourceCulture);
            }
        }
        
        internal static string strDoNotBackupSystemFiles {
            get {
                return ResourceManager.GetString("strDoNotBackupSystemFiles", resourceCulture);
            }
        }
        
        internal static string strDoNotCompressFiles {
            get {
                return ResourceManager.GetString("strDoNotCompressFiles", resourceCulture);
            }
        }
        
        internal static string strDoNotCompressFilesOfType {
            get {
                return ResourceManager.GetString("strDoNotCompressFilesOfType", resourceCulture);
            }
        }
        
        internal static string strDoYouReallyWantToCloseDialog {
            get {
                return ResourceManager.GetString("strDoYouReallyWantToCloseDialog", resourceCulture);
            }
        }
        
        internal static string strDoYouWantStopCheckingShares {
            get {
                return ResourceManager.GetString("strDoYouWantStopCheckingShares", resourceCulture);
            }
        }
        
        internal static string strDoYouWantStopRestoring {
            get {
                return ResourceManager.GetString("strDoYouWantStopRestoring", resourceCulture);
            }
        }
        
        internal static string strDoYouWantToDeleteAllItems {
            get {
                return ResourceManager.GetString("strDoYouWantToDeleteAllItems", resourceCulture);
            }
        }
        
        internal static string strDoYouWantToDeleteVersionWithDependants {
            get {
                return ResourceManager.GetString("strDoYouWantToDeleteVersionWithDependants", resourceCulture);
            }
        }
        
        internal static string strDoYouWantToImportSettingsFromPreviousVersion {
            get {
                return ResourceManager.GetString("strDoYouWantToImportSettingsFromPreviousVersion", resourceCulture);
            }
        }
        
        internal static string strDreamObjectsAccount {
            get {
                return ResourceManager.GetString("strDreamObjectsAccount", resourceCulture);
            }
        }
        
        internal static string strDreamObjectsAccounts {
            get {
                return ResourceManager.GetString("strDreamObjectsAccounts", resourceCulture);
            }
        }
        
        internal static string strDreamObjectsRegisteredAccounts {
            get {
                return ResourceManager.GetString("strDreamObjectsRegisteredAccounts", resourceCulture);
            }
        }
        
        internal static string strDreamObjectsStorage {
            get {
                return ResourceManager.GetString("strDreamObjectsStorage", resourceCulture);
            }
        }
        
        internal static string strDreamObjectsStorageAccount {
            get {
                return ResourceManager.GetString("strDreamObjectsStorageAccount", resourceCulture);
            }
        }
        
        internal static string strDriverInstallationWasCancelledByUser {
            get {
                return ResourceManager.GetString("strDriverInstallationWasCancelledByUser", resourceCulture);
            }
        }
        
        internal static string strDriverStatus {
            get {
                return ResourceManager.GetString("strDriverStatus", resourceCulture);
            }
        }
        
        internal static string strDriverVersion {
            get {
                return ResourceManager.GetString("strDriverVersion", resourceCulture);
            }
        }
        
        internal static string strDunkelAccount {
            get {
                return ResourceManager.GetString("strDunkelAccount", resourceCulture);
            }
        }
        
        internal static string strDunkelAccounts {
            get {
                return ResourceManager.GetString("strDunkelAccounts", resourceCulture);
            }
        }
        
        internal static string strDunkelStorage {
            get {
                return ResourceManager.GetString("strDunkelStorage", resourceCulture);
            }
        }
        
        internal static string strDunkelStorageAccount {
            get {
                return ResourceManager.GetString("strDunkelStorageAccount", resourceCulture);
            }
        }
        
        internal static string strEasyStorageAccount {
            get {
                return ResourceManager.GetString("strEasyStorageAccount", resourceCulture);
            }
        }
        
        internal static string strEasyStorageAccounts {
            get {
                return ResourceManager.GetString("strEasyStorageAccounts", resourceCulture);
            }
        }
        
        internal static string strEasyStorageRegisteredAccounts {
            get {
                return ResourceManager.GetString("strEasyStorageRegisteredAccounts", resourceCulture);
            }
        }
        
        internal static string strEasyStorageStorage {
            get {
                return ResourceManager.GetString("strEasyStorageStorage", resourceCulture);
            }
        }
        
        internal static string strEasyStorageStorageAccount {
            get {
                return ResourceManager.GetString("strEasyStorageStorageAccount", resourceCulture);
            }
        }
        
        internal static string strEditBackupDatabasePlanWelcomeDescription {
            get {
                return ResourceManager.GetString("strEditBackupDatabasePlanWelcomeDescription", resourceCulture);
            }
        }
        
        internal static string strEditBackupDatabasePlanWelcomeTitle {
            get {
                return ResourceManager.GetString("strEditBackupDatabasePlanWelcomeTitle", resourceCulture);
            }
        }
        
        internal static string strEditBackupDatabasePlanWizard {
            get {
                return ResourceManager.GetString("strEditBackupDatabasePlanWizard", resourceCulture);
            }
        }
        
        internal static string strEditBackupExchangePlanWelcomeDescription {
            get {
                return ResourceManager.GetString("strEditBackupExchangePlanWelcomeDescription", resourceCulture);
            }
        }
        
        internal static string strEditBackupExchangePlanWelcomeTitle {
            get {
                return ResourceManager.GetString("strEditBackupExchangePlanWelcomeTitle", resourceCulture);
            }
        }
        
        internal static string strEditBackupExchangePlanWizard {
            get {
                return ResourceManager.GetString("strEditBackupExchangePlanWizard", resourceCulture);
            }
        }
        
        internal static string strEditBackupFinishTitle {
            get {
                return ResourceManager.GetString("strEditBackupFinishTitle", resourceCulture);
            }
        }
        
        internal static string strEditBackupPlanWizard {
            get {
                return ResourceManager.GetString("strEditBackupPlanWizard", resourceCulture);
            }
        }
        
        internal static string strEditBackupSystemImagePlanWelcomeDescription {
            get {
                return ResourceManager.GetString("strEditBackupSystemImagePlanWelcomeDescription", resourceCulture);
            }
        }
        
        internal static string strEditBackupSystemImagePlanWelcomeTitle {
            get {
                return ResourceManager.GetString("strEditBackupSystemImagePlanWelcomeTitle", resourceCulture);
            }
        }
        
        internal static string strEditBackupSystemImagePlanWizard {
            get {
                return ResourceManager.GetString("strEditBackupSystemImagePlanWizard", resourceCulture);
            }
        }
        
        internal static string strEditBackupWelcomeDescription {
            get {
                return ResourceManager.GetString("strEditBackupWelcomeDescription", resourceCulture);
            }
        }
        
        internal static string strEditBackupWelcomeTitle {
            get {
                return ResourceManager.GetString("strEditBackupWelcomeTitle", resourceCulture);
            }
        }
        
        internal static string strEditVMwareBackupPlan {
            get {
                return ResourceManager.GetString("strEditVMwareBackupPlan", resourceCulture);
            }
        }
        
        internal static string strEditVMwareWizardDescription {
            get {
                return ResourceManager.GetString("strEditVMwareWizardDescription", resourceCulture);
            }
        }
        
        internal static string strEditVMwareWizardTitle {
            get {
                return ResourceManager.GetString("strEditVMwareWizardTitle", resourceCulture);
            }
        }
        
        internal static string strElapsed {
            get {
                return ResourceManager.GetString("strElapsed", resourceCulture);
            }
        }
        
        internal static string strElapsedTime {
            get {
                return ResourceManager.GetString("strElapsedTime", resourceCulture);
            }
        }
        
        internal static string strEmailAlreadyTaken {
            get {
                return ResourceManager.GetString("strEmailAlreadyTaken", resourceCulture);
            }
        }
        
        internal static string strEmailIsRequered {
            get {
                return ResourceManager.GetString("strEmailIsRequered", resourceCulture);
            }
        }
        
        internal static string strEmailNotSetted {
            get {
                return ResourceManager.GetString("strEmailNotSetted", resourceCulture);
            }
        }
        
        internal static string strEmailOk {
            get {
                return ResourceManager.GetString("strEmailOk", resourceCulture);
            }
        }
        
        internal static string strEmailOrPasswordInvalid {
            get {
                return ResourceManager.GetString("strEmailOrPasswordInvalid", resourceCulture);
            }
        }
        
        internal static string strEnabled {
            get {
                return ResourceManager.GetString("strEnabled", resourceCulture);
            }
        }
        
        internal static string strEncryption {
            get {
                return ResourceManager.GetString("strEncryption", resourceCulture);
            }
        }
        
        internal static string strEncryptionAlgorithm {
            get {
                return ResourceManager.GetString("strEncryptionAlgorithm", resourceCulture);
            }
        }
        
        internal static string strEncryptionAndCompressionAreNotSupportedWithAwsImportExport {
            get {
                return ResourceManager.GetString("strEncryptionAndCompressionAreNotSupportedWithAwsImportExport", resourceCulture);
            }
        }
        
        internal static string strEnterErrorDescription {
            get {
                return ResourceManager.GetString("strEnterErrorDescription", resourceCulture);
            }
        }
        
        internal static string strEnterValidEmailAddress {
            get {
                return ResourceManager.GetString("strEnterValidEmailAddress", resourceCulture);
            }
        }
        
        internal static string strErrorCheckEmail {
            get {
                return ResourceManager.GetString("strErrorCheckEmail", resourceCulture);
            }
        }
        
        internal static string strErrorCheckEmailAndPassword {
            get {
                return ResourceManager.GetString("strErrorCheckEmailAndPassword", resourceCulture);
            }
        }
        
        internal static string strErrorConnectingToTheService {
            get {
                return ResourceManager.GetString("strErrorConnectingToTheService", resourceCulture);
            }
        }
        
        internal static string strErrorDuringUpdating {
            get {
                return ResourceManager.GetString("strErrorDuringUpdating", resourceCulture);
            }
        }
        
        internal static string strErrorIsOccurred {
            get {
                return ResourceManager.GetString("strErrorIsOccurred", resourceCulture);
            }
        }
        
        internal static string strErrorNotEnoughPermissions {
            get {
                return ResourceManager.GetString("strErrorNotEnoughPermissions", resourceCulture);
            }
        }
        
        internal static string strErrorOccurredOnGettingLicense {
            get {
                return ResourceManager.GetString("strErrorOccurredOnGettingLicense", resourceCulture);
            }
        }
        
        internal static string strErrorOnFillingHistoryList {
            get {
                return ResourceManager.GetString("strErrorOnFillingHistoryList", resourceCulture);
            }
        }
        
        internal static string strErrorOnGettingEnvironmentDetails {
            get {
                return ResourceManager.GetString("strErrorOnGettingEnvironmentDetails", resourceCulture);
            }
        }
        
        internal static string strErrorWhileRestoringFiles {
            get {
                return ResourceManager.GetString("strErrorWhileRestoringFiles", resourceCulture);
            }
        }
        
        internal static string strEstimatedBackupSize {
            get {
                return ResourceManager.GetString("strEstimatedBackupSize", resourceCulture);
            }
        }
        
        internal static string strExchangeServerInstances {
            get {
                return ResourceManager.GetString("strExchangeServerInstances", resourceCulture);
            }
        }
        
        internal static string strExchangeStorageGroups {
            get {
                return ResourceManager.GetString("strExchangeStorageGroups", resourceCulture);
            }
        }
        
        internal static string strExistingFilesSkipCount {
            get {
                return ResourceManager.GetString("strExistingFilesSkipCount", resourceCulture);
            }
        }
        
        internal static string strExitMessage {
            get {
                return ResourceManager.GetString("strExitMessage", resourceCulture);
            }
        }
        
        internal static string strFailed {
            get {
                return ResourceManager.GetString("strFailed", resourceCulture);
            }
        }
        
        internal static string strFailedFilesCount {
            get {
                return ResourceManager.GetString("strFailedFilesCount", resourceCulture);
            }
        }
        
        internal static string strFailedToEditAccount {
            get {
                return ResourceManager.GetString("strFailedToEditAccount", resourceCulture);
            }
        }
        
        internal static string strFailedToRestorePlan {
            get {
                return ResourceManager.GetString("strFailedToRestorePlan", resourceCulture);
            }
        }
        
        internal static string strFailureOnly {
            get {
                return ResourceManager.GetString("strFailureOnly", resourceCulture);
            }
        }
        
        internal static string strFileDoesNotExist {
            get {
                return ResourceManager.GetString("strFileDoesNotExist", resourceCulture);
            }
        }
        
        internal static string strFileFilter {
            get {
                return ResourceManager.GetString("strFileFilter", resourceCulture);
            }
        }
        
        internal static string strFileIsNotValidConfig {
            get {
                return ResourceManager.GetString("strFileIsNotValidConfig", resourceCulture);
            }
        }
        
        internal static string strFilesCopied {
            get {
                return ResourceManager.GetString("strFilesCopied", resourceCulture);
            }
        }
        
        internal static string strFilesDownloaded {
            get {
                return ResourceManager.GetString("strFilesDownloaded", resourceCulture);
            }
        }
        
        internal static string strFilesForBackupDescription {
            get {
                return ResourceManager.GetString("strFilesForBackupDescription", resourceCulture);
            }
        }
        
        internal static string strFilesForBackupTitle {
            get {
                return ResourceManager.GetString("strFilesForBackupTitle", resourceCulture);
            }
        }
        
        internal static string strFilesForCompressDescription {
            get {
                return ResourceManager.GetString("strFilesForCompressDescription", resourceCulture);
            }
        }
        
        internal static string strFilesForCompressTitle {
            get {
                return ResourceManager.GetString("strFilesForCompressTitle", resourceCulture);
            }
        }
        
        internal static string strFilesInProgressString {
            get {
                return ResourceManager.GetString("strFilesInProgressString", resourceCulture);
            }
        }
        
        internal static string strFilesRemovedFromS3 {
            get {
                return ResourceManager.GetString("strFilesRemovedFromS3", resourceCulture);
            }
        }
        
        internal static string strFilesRemovedFromStorage {
            get {
                return ResourceManager.GetString("strFilesRemovedFromStorage", resourceCulture);
            }
        }
        
        internal static string strFilesToRestore {
            get {
                return ResourceManager.GetString("strFilesToRestore", resourceCulture);
            }
        }
        
        internal static string strFilesWereNotRestored {
            get {
                return ResourceManager.GetString("strFilesWereNotRestored", resourceCulture);
            }
        }
        
        internal static string strFilesWereRestoredTo {
            get {
                return ResourceManager.GetString("strFilesWereRestoredTo", resourceCulture);
            }
        }
        
        internal static string strFilesWereSuccessfullyRestoredTo {
            get {
                return ResourceManager.GetString("strFilesWereSuccessfullyRestoredTo", resourceCulture);
            }
        }
        
        internal static string strFileSystemAccount {
            get {
                return ResourceManager.GetString("strFileSystemAccount", resourceCulture);
            }
        }
        
        internal static string strFileSystemAccounts {
            get {
                return ResourceManager.GetString("strFileSystemAccounts", resourceCulture);
            }
        }
        
        internal static string strFileSystemStorage {
            get {
                return ResourceManager.GetString("strFileSystemStorage", resourceCulture);
            }
        }
        
        internal static string strFileSystemStorageAccount {
            get {
                return ResourceManager.GetString("strFileSystemStorageAccount", resourceCulture);
            }
        }
        
        internal static string strFinish {
            get {
                return ResourceManager.GetString("strFinish", resourceCulture);
            }
        }
        
        internal static string strFolder {
            get {
                return ResourceManager.GetString("strFolder", resourceCulture);
            }
        }
        
        internal static string strFolderDoesNotExist {
            get {
                return ResourceManager.GetString("strFolderDoesNotExist", resourceCulture);
            }
        }
        
        internal static string strFoldersToRestore {
            get {
                return ResourceManager.GetString("strFoldersToRestore", resourceCulture);
            }
        }
        
        internal static string strFriday {
            get {
                return ResourceManager.GetString("strFriday", resourceCulture);
            }
        }
        
        internal static string strFTPAccount {
            get {
                return ResourceManager.GetString("strFTPAccount", resourceCulture);
            }
        }
        
        internal static string strFTPAccounts {
            get {
                return ResourceManager.GetString("strFTPAccounts", resourceCulture);
            }
        }
        
        internal static string strFTPRegisteredAccounts {
            get {
                return ResourceManager.GetString("strFTPRegisteredAccounts", resourceCulture);
            }
        }
        
        internal static string strFTPStorage {
            get {
                return ResourceManager.GetString("strFTPStorage", resourceCulture);
            }
        }
        
        internal static string strFTPStorageAccount {
            get {
                return ResourceManager.GetString("strFTPStorageAccount", resourceCulture);
            }
        }
        
        internal static string strFullBackupScheduleDescription {
            get {
                return ResourceManager.GetString("strFullBackupScheduleDescription", resourceCulture);
            }
        }
        
        internal static string strFullBackupScheduleTitle {
            get {
                return ResourceManager.GetString("strFullBackupScheduleTitle", resourceCulture);
            }
        }
        
        internal static string strGByte {
            get {
                return ResourceManager.GetString("strGByte", resourceCulture);
            }
        }
        
        internal static string strGettingDatabases {
            get {
                return ResourceManager.GetString("strGettingDatabases", resourceCulture);
            }
        }
        
        internal static string strGettingDatastores {
            get {
                return ResourceManager.GetString("strGettingDatastores", resourceCulture);
            }
        }
        
        internal static string strGettingMachines {
            get {
                return ResourceManager.GetString("strGettingMachines", resourceCulture);
            }
        }
        
        internal static string strGlacierAccount {
            get {
                return ResourceManager.GetString("strGlacierAccount", resourceCulture);
            }
        }
        
        internal static string strGlacierAccounts {
            get {
                return ResourceManager.GetString("strGlacierAccounts", resourceCulture);
            }
        }
        
        internal static string strGlacierRegisteredAccounts {
            get {
                return ResourceManager.GetString("strGlacierRegisteredAccounts", resourceCulture);
            }
        }
        
        internal static string strGlacierSmartRestoreOptions {
            get {
                return ResourceManager.GetString("strGlacierSmartRestoreOptions", resourceCulture);
            }
        }
        
        internal static string strGlacierStorage {
            get {
                return ResourceManager.GetString("strGlacierStorage", resourceCulture);
            }
        }
        
        internal static string strGlacierStorageAccount {
            get {
                return ResourceManager.GetString("strGlacierStorageAccount", resourceCulture);
            }
        }
        
        internal static string strGoogleAccount {
            get {
                return ResourceManager.GetString("strGoogleAccount", resourceCulture);
            }
        }
        
        internal static string strGoogleAccounts {
            get {
                return ResourceManager.GetString("strGoogleAccounts", resourceCulture);
            }
        }
        
        internal static string strGoogleStorage {
            get {
                return ResourceManager.GetString("strGoogleStorage", resourceCulture);
            }
        }
        
        internal static string strGoogleStorageAccount {
            get {
                return ResourceManager.GetString("strGoogleStorageAccount", resourceCulture);
            }
        }
        
        internal static string strGreenQloudAccount {
            get {
                return ResourceManager.GetString("strGreenQloudAccount", resourceCulture);
            }
        }
        
        internal static string strGreenQloudAccounts {
            get {
                return ResourceManager.GetString("strGreenQloudAccounts", resourceCulture);
            }
        }
        
        internal static string strGreenQloudRegisteredAccounts {
            get {
                return ResourceManager.GetString("strGreenQloudRegisteredAccounts", resourceCulture);
            }
        }
        
        internal static string strGreenQloudStorage {
            get {
                return ResourceManager.GetString("strGreenQloudStorage", resourceCulture);
            }
        }
        
        internal static string strGreenQloudStorageAccount {
            get {
                return ResourceManager.GetString("strGreenQloudStorageAccount", resourceCulture);
            }
        }
        
        internal static string strHaylixAccount {
            get {
                return ResourceManager.GetString("strHaylixAccount", resourceCulture);
            }
        }
        
        internal static string strHaylixAccounts {
            get {
                return ResourceManager.GetString("strHaylixAccounts", resourceCulture);
            }
        }
        
        internal static string strHaylixRegisteredAccounts {
            get {
                return ResourceManager.GetString("strHaylixRegisteredAccounts", resourceCulture);
            }
        }
        
        internal static string strHaylixStorage {
            get {
                return ResourceManager.GetString("strHaylixStorage", resourceCulture);
            }
        }
        
        internal static string strHaylixStorageAccount {
            get {
                return ResourceManager.GetString("strHaylixStorageAccount", resourceCulture);
            }
        }
        
        internal static string strHighLevel {
            get {
                return ResourceManager.GetString("strHighLevel", resourceCulture);
            }
        }
        
        internal static string strHistoryControl_CSVReportHasBeenGenerated {
            get {
                return ResourceManager.GetString("strHistoryControl_CSVReportHasBeenGenerated", resourceCulture);
            }
        }
        
        internal static string strHistoryControl_GenerationCSVProgress {
            get {
                return ResourceManager.GetString("strHistoryControl_GenerationCSVProgress", resourceCulture);
            }
        }
        
        internal static string strHostEuropeAccount {
            get {
                return ResourceManager.GetString("strHostEuropeAccount", resourceCulture);
            }
        }
        
        internal static string strHostEuropeAccounts {
            get {
                return ResourceManager.GetString("strHostEuropeAccounts", resourceCulture);
            }
        }
        
        internal static string strHostEuropeStorage {
            get {
                return ResourceManager.GetString("strHostEuropeStorage", resourceCulture);
            }
        }
        
        internal static string strHostEuropeStorageAccount {
            get {
                return ResourceManager.GetString("strHostEuropeStorageAccount", resourceCulture);
            }
        }
        
        internal static string strHostNotFound {
            get {
                return ResourceManager.GetString("strHostNotFound", resourceCulture);
            }
        }
        
        internal static string strHostNotFoundSelectNewOne {
            get {
                return ResourceManager.GetString("strHostNotFoundSelectNewOne", resourceCulture);
            }
        }
        
        internal static string strHour {
            get {
                return ResourceManager.GetString("strHour", resourceCulture);
            }
        }
        
        internal static string strHours {
            get {
                return ResourceManager.GetString("strHours", resourceCulture);
            }
        }
        
        internal static string strHPCloudAccount {
            get {
                return ResourceManager.GetString("strHPCloudAccount", resourceCulture);
            }
        }
        
        internal static string strHPCloudAccounts {
            get {
                return ResourceManager.GetString("strHPCloudAccounts", resourceCulture);
            }
        }
        
        internal static string strHPCloudStorage {
            get {
                return ResourceManager.GetString("strHPCloudStorage", resourceCulture);
            }
        }
        
        internal static string strHPCloudStorageAccount {
            get {
                return ResourceManager.GetString("strHPCloudStorageAccount", resourceCulture);
            }
        }
        
        internal static string strIgnore {
            get {
                return ResourceManager.GetString("strIgnore", resourceCulture);
            }
        }
        
        internal static string strInAllCases {
            get {
                return ResourceManager.GetString("strInAllCases", resourceCulture);
            }
        }
        
        internal static string strInitializing {
            get {
                return ResourceManager.GetString("strInitializing", resourceCulture);
            }
        }
        
        internal static string strInstallDriverButton {
            get {
                return ResourceManager.GetString("strInstallDriverButton", resourceCulture);
            }
        }
        
        internal static string strInstallServerEdition {
            get {
                return ResourceManager.GetString("strInstallServerEdition", resourceCulture);
            }
        }
        
        internal static string strIntermediateStoragePathSummary {
            get {
                return ResourceManager.GetString("strIntermediateStoragePathSummary", resourceCulture);
            }
        }
        
        internal static string strIntermediateStorageSummary {
            get {
                return ResourceManager.GetString("strIntermediateStorageSummary", resourceCulture);
            }
        }
        
        internal static string strIntermediateStorageTypeDiskSummary {
            get {
                return ResourceManager.GetString("strIntermediateStorageTypeDiskSummary", resourceCulture);
            }
        }
        
        internal static string strIntermediateStorageTypeShareSummary {
            get {
                return ResourceManager.GetString("strIntermediateStorageTypeShareSummary", resourceCulture);
            }
        }
        
        internal static string strIntermediateStorageTypeSummary {
            get {
                return ResourceManager.GetString("strIntermediateStorageTypeSummary", resourceCulture);
            }
        }
        
        internal static string strInterruptedByUser {
            get {
                return ResourceManager.GetString("strInterruptedByUser", resourceCulture);
            }
        }
        
        internal static string strIsNotAuthorizedToRun {
            get {
                return ResourceManager.GetString("strIsNotAuthorizedToRun", resourceCulture);
            }
        }
        
        internal static string strKByte {
            get {
                return ResourceManager.GetString("strKByte", resourceCulture);
            }
        }
        
        internal static string strKByteSec {
            get {
                return ResourceManager.GetString("strKByteSec", resourceCulture);
            }
        }
        
        internal static string strKeepAllVersions {
            get {
                return ResourceManager.GetString("strKeepAllVersions", resourceCulture);
            }
        }
        
        internal static string strKeepOnlyNVersions {
            get {
                return ResourceManager.GetString("strKeepOnlyNVersions", resourceCulture);
            }
        }
        
        internal static string strLabelTrialExpiresOn {
            get {
                return ResourceManager.GetString("strLabelTrialExpiresOn", resourceCulture);
            }
        }
        
        internal static string strLastDay {
            get {
                return ResourceManager.GetString("strLastDay", resourceCulture);
            }
        }
        
        internal static string strLastFile {
            get {
                return ResourceManager.GetString("strLastFile", resourceCulture);
            }
        }
        
        internal static string strLastMonth {
            get {
                return ResourceManager.GetString("strLastMonth", resourceCulture);
            }
        }
        
        internal static string strLastRefreshedAgo {
            get {
                return ResourceManager.GetString("strLastRefreshedAgo", resourceCulture);
            }
        }
        
        internal static string strLastRun {
            get {
                return ResourceManager.GetString("strLastRun", resourceCulture);
            }
        }
        
        internal static string strLastRunCannotBeConvertedToStartDateTime {
            get {
                return ResourceManager.GetString("strLastRunCannotBeConvertedToStartDateTime", resourceCulture);
            }
        }
        
        internal static string strLastSynchWasOn {
            get {
                return ResourceManager.GetString("strLastSynchWasOn", resourceCulture);
            }
        }
        
        internal static string strLastWeek {
            get {
                return ResourceManager.GetString("strLastWeek", resourceCulture);
            }
        }
        
        internal static string strLatestVersion {
            get {
                return ResourceManager.GetString("strLatestVersion", resourceCulture);
            }
        }
    }
}
