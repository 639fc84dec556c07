namespace TorbeRo.Backup.Console.Properties {
    using System;
    
    
    internal partial class Resources {
        
        internal static string strLeft {
            get {
                return ResourceManager.GetString("strLeft", resourceCulture);
            }
        }
        
        internal static string strLicensed {
            get {
                return ResourceManager.GetString("strLicensed", resourceCulture);
            }
        }
        
        internal static string strLocalStorageSummaryText {
            get {
                return ResourceManager.GetString("strLocalStorageSummaryText", resourceCulture);
            }
        }
        
        internal static string strLogApplyLoggingSettings {
            get {
                return ResourceManager.GetString("strLogApplyLoggingSettings", resourceCulture);
            }
        }
        
        internal static string strLogFileIsNotSpecified {
            get {
                return ResourceManager.GetString("strLogFileIsNotSpecified", resourceCulture);
            }
        }
        
        internal static string strLoginShouldBeSysadmin {
            get {
                return ResourceManager.GetString("strLoginShouldBeSysadmin", resourceCulture);
            }
        }
        
        internal static string strLowLevel {
            get {
                return ResourceManager.GetString("strLowLevel", resourceCulture);
            }
        }
        
        internal static string strMaskCannotBeEmpty {
            get {
                return ResourceManager.GetString("strMaskCannotBeEmpty", resourceCulture);
            }
        }
        
        internal static string strMaskIsAlreadyExist {
            get {
                return ResourceManager.GetString("strMaskIsAlreadyExist", resourceCulture);
            }
        }
        
        internal static string strMaximumSpeedGreaterThanZero {
            get {
                return ResourceManager.GetString("strMaximumSpeedGreaterThanZero", resourceCulture);
            }
        }
        
        internal static string strMaximumSpeedInvalidFormat {
            get {
                return ResourceManager.GetString("strMaximumSpeedInvalidFormat", resourceCulture);
            }
        }
        
        internal static string strMaximumSpeedNotSpecified {
            get {
                return ResourceManager.GetString("strMaximumSpeedNotSpecified", resourceCulture);
            }
        }
        
        internal static string strMByte {
            get {
                return ResourceManager.GetString("strMByte", resourceCulture);
            }
        }
        
        internal static string strMessageBucketBelongsToYou {
            get {
                return ResourceManager.GetString("strMessageBucketBelongsToYou", resourceCulture);
            }
        }
        
        internal static string strMessageSent {
            get {
                return ResourceManager.GetString("strMessageSent", resourceCulture);
            }
        }
        
        internal static string strMessageServerLimit {
            get {
                return ResourceManager.GetString("strMessageServerLimit", resourceCulture);
            }
        }
        
        internal static string strMezeoAccount {
            get {
                return ResourceManager.GetString("strMezeoAccount", resourceCulture);
            }
        }
        
        internal static string strMezeoAccounts {
            get {
                return ResourceManager.GetString("strMezeoAccounts", resourceCulture);
            }
        }
        
        internal static string strMezeoStorage {
            get {
                return ResourceManager.GetString("strMezeoStorage", resourceCulture);
            }
        }
        
        internal static string strMezeoStorageAccount {
            get {
                return ResourceManager.GetString("strMezeoStorageAccount", resourceCulture);
            }
        }
        
        internal static string strMinute {
            get {
                return ResourceManager.GetString("strMinute", resourceCulture);
            }
        }
        
        internal static string strMinutes {
            get {
                return ResourceManager.GetString("strMinutes", resourceCulture);
            }
        }
        
        internal static string strMonday {
            get {
                return ResourceManager.GetString("strMonday", resourceCulture);
            }
        }
        
        internal static string strMonth {
            get {
                return ResourceManager.GetString("strMonth", resourceCulture);
            }
        }
        
        internal static string strMonths {
            get {
                return ResourceManager.GetString("strMonths", resourceCulture);
            }
        }
        
        internal static string strMSec {
            get {
                return ResourceManager.GetString("strMSec", resourceCulture);
            }
        }
        
        internal static string strMsgPleaseContactYourStorageProvider {
            get {
                return ResourceManager.GetString("strMsgPleaseContactYourStorageProvider", resourceCulture);
            }
        }
        
        internal static string strMSSQL2000AndHigherSupported {
            get {
                return ResourceManager.GetString("strMSSQL2000AndHigherSupported", resourceCulture);
            }
        }
        
        internal static string strMSSQLServerInstances {
            get {
                return ResourceManager.GetString("strMSSQLServerInstances", resourceCulture);
            }
        }
        
        internal static string strNA {
            get {
                return ResourceManager.GetString("strNA", resourceCulture);
            }
        }
        
        internal static string strNABackupStorage {
            get {
                return ResourceManager.GetString("strNABackupStorage", resourceCulture);
            }
        }
        
        internal static string strName {
            get {
                return ResourceManager.GetString("strName", resourceCulture);
            }
        }
        
        internal static string strName1 {
            get {
                return ResourceManager.GetString("strName1", resourceCulture);
            }
        }
        
        internal static string strNetworkPathDeleteConfirmation {
            get {
                return ResourceManager.GetString("strNetworkPathDeleteConfirmation", resourceCulture);
            }
        }
        
        internal static string strNetworkPathExists {
            get {
                return ResourceManager.GetString("strNetworkPathExists", resourceCulture);
            }
        }
        
        internal static string strNever {
            get {
                return ResourceManager.GetString("strNever", resourceCulture);
            }
        }
        
        internal static string strNeverPurgeVersions {
            get {
                return ResourceManager.GetString("strNeverPurgeVersions", resourceCulture);
            }
        }
        
        internal static string strNewAccount {
            get {
                return ResourceManager.GetString("strNewAccount", resourceCulture);
            }
        }
        
        internal static string strNewPasswordGenerated {
            get {
                return ResourceManager.GetString("strNewPasswordGenerated", resourceCulture);
            }
        }
        
        internal static string strNewVersionIsAvailable {
            get {
                return ResourceManager.GetString("strNewVersionIsAvailable", resourceCulture);
            }
        }
        
        internal static string strNewVersionToolTip {
            get {
                return ResourceManager.GetString("strNewVersionToolTip", resourceCulture);
            }
        }
        
        internal static string strNextRunTime {
            get {
                return ResourceManager.GetString("strNextRunTime", resourceCulture);
            }
        }
        
        internal static string strNirvanixAccount {
            get {
                return ResourceManager.GetString("strNirvanixAccount", resourceCulture);
            }
        }
        
        internal static string strNirvanixAccounts {
            get {
                return ResourceManager.GetString("strNirvanixAccounts", resourceCulture);
            }
        }
        
        internal static string strNirvanixStorage {
            get {
                return ResourceManager.GetString("strNirvanixStorage", resourceCulture);
            }
        }
        
        internal static string strNirvanixStorageAccount {
            get {
                return ResourceManager.GetString("strNirvanixStorageAccount", resourceCulture);
            }
        }
        
        internal static string strNo {
            get {
                return ResourceManager.GetString("strNo", resourceCulture);
            }
        }
        
        internal static string strNoFilesWereBackup {
            get {
                return ResourceManager.GetString("strNoFilesWereBackup", resourceCulture);
            }
        }
        
        internal static string strNoFilesWereFound {
            get {
                return ResourceManager.GetString("strNoFilesWereFound", resourceCulture);
            }
        }
        
        internal static string strNoItemsSelected {
            get {
                return ResourceManager.GetString("strNoItemsSelected", resourceCulture);
            }
        }
        
        internal static string strNoLocalDisks {
            get {
                return ResourceManager.GetString("strNoLocalDisks", resourceCulture);
            }
        }
        
        internal static string strNoLocalSqlServerInstances {
            get {
                return ResourceManager.GetString("strNoLocalSqlServerInstances", resourceCulture);
            }
        }
        
        internal static string strNoLog {
            get {
                return ResourceManager.GetString("strNoLog", resourceCulture);
            }
        }
        
        internal static string strNoNewVersions {
            get {
                return ResourceManager.GetString("strNoNewVersions", resourceCulture);
            }
        }
        
        internal static string strNotATrustedCertificateAuthority {
            get {
                return ResourceManager.GetString("strNotATrustedCertificateAuthority", resourceCulture);
            }
        }
        
        internal static string strNotEnoughFreeSpace {
            get {
                return ResourceManager.GetString("strNotEnoughFreeSpace", resourceCulture);
            }
        }
        
        internal static string strNoteRegistationKey {
            get {
                return ResourceManager.GetString("strNoteRegistationKey", resourceCulture);
            }
        }
        
        internal static string strNotification {
            get {
                return ResourceManager.GetString("strNotification", resourceCulture);
            }
        }
        
        internal static string strNotificationDescription {
            get {
                return ResourceManager.GetString("strNotificationDescription", resourceCulture);
            }
        }
        
        internal static string strNotificationOptions {
            get {
                return ResourceManager.GetString("strNotificationOptions", resourceCulture);
            }
        }
        
        internal static string strNotificationSummaryAddToWinEventLogIfFails {
            get {
                return ResourceManager.GetString("strNotificationSummaryAddToWinEventLogIfFails", resourceCulture);
            }
        }
        
        internal static string strNotificationSummaryAddToWinEventLogWhenCompletes {
            get {
                return ResourceManager.GetString("strNotificationSummaryAddToWinEventLogWhenCompletes", resourceCulture);
            }
        }
        
        internal static string strNotificationUpgradeMessageIfUpdateTo20 {
            get {
                return ResourceManager.GetString("strNotificationUpgradeMessageIfUpdateTo20", resourceCulture);
            }
        }
        
        internal static string strNotInstalled {
            get {
                return ResourceManager.GetString("strNotInstalled", resourceCulture);
            }
        }
        
        internal static string strNotSendNotification {
            get {
                return ResourceManager.GetString("strNotSendNotification", resourceCulture);
            }
        }
        
        internal static string strOk {
            get {
                return ResourceManager.GetString("strOk", resourceCulture);
            }
        }
        
        internal static string strOpenStackAccount {
            get {
                return ResourceManager.GetString("strOpenStackAccount", resourceCulture);
            }
        }
        
        internal static string strOpenStackAccounts {
            get {
                return ResourceManager.GetString("strOpenStackAccounts", resourceCulture);
            }
        }
        
        internal static string strOpenStackStorage {
            get {
                return ResourceManager.GetString("strOpenStackStorage", resourceCulture);
            }
        }
        
        internal static string strOpenStackStorageAccount {
            get {
                return ResourceManager.GetString("strOpenStackStorageAccount", resourceCulture);
            }
        }
        
        internal static string strOperationCompletedSuccessfully {
            get {
                return ResourceManager.GetString("strOperationCompletedSuccessfully", resourceCulture);
            }
        }
        
        internal static string strOperationWasCancelled {
            get {
                return ResourceManager.GetString("strOperationWasCancelled", resourceCulture);
            }
        }
        
        internal static string strOprerationCancelledByUser {
            get {
                return ResourceManager.GetString("strOprerationCancelledByUser", resourceCulture);
            }
        }
        
        internal static string strOriginalLocation {
            get {
                return ResourceManager.GetString("strOriginalLocation", resourceCulture);
            }
        }
        
        internal static string strOrigonAccount {
            get {
                return ResourceManager.GetString("strOrigonAccount", resourceCulture);
            }
        }
        
        internal static string strOrigonAccounts {
            get {
                return ResourceManager.GetString("strOrigonAccounts", resourceCulture);
            }
        }
        
        internal static string strOrigonDescriptionText {
            get {
                return ResourceManager.GetString("strOrigonDescriptionText", resourceCulture);
            }
        }
        
        internal static string strOrigonStorage {
            get {
                return ResourceManager.GetString("strOrigonStorage", resourceCulture);
            }
        }
        
        internal static string strOrigonStorageAccount {
            get {
                return ResourceManager.GetString("strOrigonStorageAccount", resourceCulture);
            }
        }
        
        internal static string strPasswordChangedSuccessfully {
            get {
                return ResourceManager.GetString("strPasswordChangedSuccessfully", resourceCulture);
            }
        }
        
        internal static string strPasswordConfirmationNotMatch {
            get {
                return ResourceManager.GetString("strPasswordConfirmationNotMatch", resourceCulture);
            }
        }
        
        internal static string strPasswordIsInvalid {
            get {
                return ResourceManager.GetString("strPasswordIsInvalid", resourceCulture);
            }
        }
        
        internal static string strPause {
            get {
                return ResourceManager.GetString("strPause", resourceCulture);
            }
        }
        
        internal static string strPaused {
            get {
                return ResourceManager.GetString("strPaused", resourceCulture);
            }
        }
        
        internal static string strPausePending {
            get {
                return ResourceManager.GetString("strPausePending", resourceCulture);
            }
        }
        
        internal static string strPeriodLastRun {
            get {
                return ResourceManager.GetString("strPeriodLastRun", resourceCulture);
            }
        }
        
        internal static string strPlanHasNeverBeenStarted {
            get {
                return ResourceManager.GetString("strPlanHasNeverBeenStarted", resourceCulture);
            }
        }
        
        internal static string strPlanName {
            get {
                return ResourceManager.GetString("strPlanName", resourceCulture);
            }
        }
        
        internal static string strPointInTime {
            get {
                return ResourceManager.GetString("strPointInTime", resourceCulture);
            }
        }
        
        internal static string strPostAction {
            get {
                return ResourceManager.GetString("strPostAction", resourceCulture);
            }
        }
        
        internal static string strPreAction {
            get {
                return ResourceManager.GetString("strPreAction", resourceCulture);
            }
        }
        
        internal static string strPrePostActionsSummaryActions_are_not_available_for_real_time_backup {
            get {
                return ResourceManager.GetString("strPrePostActionsSummaryActions_are_not_available_for_real_time_backup", resourceCulture);
            }
        }
        
        internal static string strPrePostActionsSummaryContinueifActionFailed {
            get {
                return ResourceManager.GetString("strPrePostActionsSummaryContinueifActionFailed", resourceCulture);
            }
        }
        
        internal static string strPrePostActionsSummaryExecuteAfter {
            get {
                return ResourceManager.GetString("strPrePostActionsSummaryExecuteAfter", resourceCulture);
            }
        }
        
        internal static string strPrePostActionsSummaryExecuteBefore {
            get {
                return ResourceManager.GetString("strPrePostActionsSummaryExecuteBefore", resourceCulture);
            }
        }
        
        internal static string strPrePostActionsSummaryExecuteIfBackupCompleted {
            get {
                return ResourceManager.GetString("strPrePostActionsSummaryExecuteIfBackupCompleted", resourceCulture);
            }
        }
        
        internal static string strPrePostActionsSummaryExecuteInAnyCase {
            get {
                return ResourceManager.GetString("strPrePostActionsSummaryExecuteInAnyCase", resourceCulture);
            }
        }
        
        internal static string strPrePostActionsSummaryExitIfActionFailed {
            get {
                return ResourceManager.GetString("strPrePostActionsSummaryExitIfActionFailed", resourceCulture);
            }
        }
        
        internal static string strProcessPriorityAboveNormal {
            get {
                return ResourceManager.GetString("strProcessPriorityAboveNormal", resourceCulture);
            }
        }
        
        internal static string strProcessPriorityBelowNormal {
            get {
                return ResourceManager.GetString("strProcessPriorityBelowNormal", resourceCulture);
            }
        }
        
        internal static string strProcessPriorityHigh {
            get {
                return ResourceManager.GetString("strProcessPriorityHigh", resourceCulture);
            }
        }
        
        internal static string strProcessPriorityLow {
            get {
                return ResourceManager.GetString("strProcessPriorityLow", resourceCulture);
            }
        }
        
        internal static string strProcessPriorityNormal {
            get {
                return ResourceManager.GetString("strProcessPriorityNormal", resourceCulture);
            }
        }
        
        internal static string strProcessPriorityRealtime {
            get {
                return ResourceManager.GetString("strProcessPriorityRealtime", resourceCulture);
            }
        }
        
        internal static string strProductRegisteredSuccessfully {
            get {
                return ResourceManager.GetString("strProductRegisteredSuccessfully", resourceCulture);
            }
        }
        
        internal static string strProxyAddressIsNotSpecified {
            get {
                return ResourceManager.GetString("strProxyAddressIsNotSpecified", resourceCulture);
            }
        }
        
        internal static string strProxyPortHasInvalidFormat {
            get {
                return ResourceManager.GetString("strProxyPortHasInvalidFormat", resourceCulture);
            }
        }
        
        internal static string strProxyPortIsNotSpecified {
            get {
                return ResourceManager.GetString("strProxyPortIsNotSpecified", resourceCulture);
            }
        }
        
        internal static string strPurge {
            get {
                return ResourceManager.GetString("strPurge", resourceCulture);
            }
        }
        
        internal static string strPurgeDescription {
            get {
                return ResourceManager.GetString("strPurgeDescription", resourceCulture);
            }
        }
        
        internal static string strPurgeOptions {
            get {
                return ResourceManager.GetString("strPurgeOptions", resourceCulture);
            }
        }
        
        internal static string strPurgeStepChkDeleteFilesText {
            get {
                return ResourceManager.GetString("strPurgeStepChkDeleteFilesText", resourceCulture);
            }
        }
        
        internal static string strPurgeStepWarningPromptText {
            get {
                return ResourceManager.GetString("strPurgeStepWarningPromptText", resourceCulture);
            }
        }
        
        internal static string strPurgeTitle {
            get {
                return ResourceManager.GetString("strPurgeTitle", resourceCulture);
            }
        }
        
        internal static string strPurgeVersionsOlderThan {
            get {
                return ResourceManager.GetString("strPurgeVersionsOlderThan", resourceCulture);
            }
        }
        
        internal static string strPurgingFiles {
            get {
                return ResourceManager.GetString("strPurgingFiles", resourceCulture);
            }
        }
        
        internal static string strRackspaceAccount {
            get {
                return ResourceManager.GetString("strRackspaceAccount", resourceCulture);
            }
        }
        
        internal static string strRackspaceAccounts {
            get {
                return ResourceManager.GetString("strRackspaceAccounts", resourceCulture);
            }
        }
        
        internal static string strRackspaceStorage {
            get {
                return ResourceManager.GetString("strRackspaceStorage", resourceCulture);
            }
        }
        
        internal static string strRackspaceStorageAccount {
            get {
                return ResourceManager.GetString("strRackspaceStorageAccount", resourceCulture);
            }
        }
        
        internal static string strRC2 {
            get {
                return ResourceManager.GetString("strRC2", resourceCulture);
            }
        }
        
        internal static string strRecurrenceTypeDaily {
            get {
                return ResourceManager.GetString("strRecurrenceTypeDaily", resourceCulture);
            }
        }
        
        internal static string strRecurrenceTypeDayOfMonth {
            get {
                return ResourceManager.GetString("strRecurrenceTypeDayOfMonth", resourceCulture);
            }
        }
        
        internal static string strRecurrenceTypeHourly {
            get {
                return ResourceManager.GetString("strRecurrenceTypeHourly", resourceCulture);
            }
        }
        
        internal static string strRecurrenceTypeManual {
            get {
                return ResourceManager.GetString("strRecurrenceTypeManual", resourceCulture);
            }
        }
        
        internal static string strRecurrenceTypeMonthly {
            get {
                return ResourceManager.GetString("strRecurrenceTypeMonthly", resourceCulture);
            }
        }
        
        internal static string strRecurrenceTypeOnce {
            get {
                return ResourceManager.GetString("strRecurrenceTypeOnce", resourceCulture);
            }
        }
        
        internal static string strRecurrenceTypeWeekly {
            get {
                return ResourceManager.GetString("strRecurrenceTypeWeekly", resourceCulture);
            }
        }
        
        internal static string strRefreshing {
            get {
                return ResourceManager.GetString("strRefreshing", resourceCulture);
            }
        }
        
        internal static string strRegisteredAzureAccounts {
            get {
                return ResourceManager.GetString("strRegisteredAzureAccounts", resourceCulture);
            }
        }
        
        internal static string strRegisteredClodoAccounts {
            get {
                return ResourceManager.GetString("strRegisteredClodoAccounts", resourceCulture);
            }
        }
        
        internal static string strRegisteredConnectriaAccounts {
            get {
                return ResourceManager.GetString("strRegisteredConnectriaAccounts", resourceCulture);
            }
        }
        
        internal static string strRegisteredDunkelAccounts {
            get {
                return ResourceManager.GetString("strRegisteredDunkelAccounts", resourceCulture);
            }
        }
        
        internal static string strRegisteredFileSystemAccounts {
            get {
                return ResourceManager.GetString("strRegisteredFileSystemAccounts", resourceCulture);
            }
        }
        
        internal static string strRegisteredGoogleAccounts {
            get {
                return ResourceManager.GetString("strRegisteredGoogleAccounts", resourceCulture);
            }
        }
        
        internal static string strRegisteredHostEuropeAccounts {
            get {
                return ResourceManager.GetString("strRegisteredHostEuropeAccounts", resourceCulture);
            }
        }
        
        internal static string strRegisteredHPCloudAccounts {
            get {
                return ResourceManager.GetString("strRegisteredHPCloudAccounts", resourceCulture);
            }
        }
        
        internal static string strRegisteredKeyIsNotValid {
            get {
                return ResourceManager.GetString("strRegisteredKeyIsNotValid", resourceCulture);
            }
        }
        
        internal static string strRegisteredMezeoStorageAccounts {
            get {
                return ResourceManager.GetString("strRegisteredMezeoStorageAccounts", resourceCulture);
            }
        }
        
        internal static string strRegisteredNirvanixAccounts {
            get {
                return ResourceManager.GetString("strRegisteredNirvanixAccounts", resourceCulture);
            }
        }
        
        internal static string strRegisteredOpenStackAccounts {
            get {
                return ResourceManager.GetString("strRegisteredOpenStackAccounts", resourceCulture);
            }
        }
        
        internal static string strRegisteredOrigonAccounts {
            get {
                return ResourceManager.GetString("strRegisteredOrigonAccounts", resourceCulture);
            }
        }
        
        internal static string strRegisteredRackspaceAccounts {
            get {
                return ResourceManager.GetString("strRegisteredRackspaceAccounts", resourceCulture);
            }
        }
        
        internal static string strRegisteredS3Accounts {
            get {
                return ResourceManager.GetString("strRegisteredS3Accounts", resourceCulture);
            }
        }
        
        internal static string strRegisteredS3Accounts2 {
            get {
                return ResourceManager.GetString("strRegisteredS3Accounts2", resourceCulture);
            }
        }
        
        internal static string strRegisteredScalityAccounts {
            get {
                return ResourceManager.GetString("strRegisteredScalityAccounts", resourceCulture);
            }
        }
        
        internal static string strRegisteredSeewebAccounts {
            get {
                return ResourceManager.GetString("strRegisteredSeewebAccounts", resourceCulture);
            }
        }
        
        internal static string strRegisteredStorageAccounts {
            get {
                return ResourceManager.GetString("strRegisteredStorageAccounts", resourceCulture);
            }
        }
        
        internal static string strRegisteredTiscaliAccounts {
            get {
                return ResourceManager.GetString("strRegisteredTiscaliAccounts", resourceCulture);
            }
        }
        
        internal static string strRegisteredTo {
            get {
                return ResourceManager.GetString("strRegisteredTo", resourceCulture);
            }
        }
        
        internal static string strRegisteredWalrusAccounts {
            get {
                return ResourceManager.GetString("strRegisteredWalrusAccounts", resourceCulture);
            }
        }
        
        internal static string strRegisterProductRegisterLater {
            get {
                return ResourceManager.GetString("strRegisterProductRegisterLater", resourceCulture);
            }
        }
        
        internal static string strReleaseLicenseMessage {
            get {
                return ResourceManager.GetString("strReleaseLicenseMessage", resourceCulture);
            }
        }
        
        internal static string strReleaseLicenseMessage2 {
            get {
                return ResourceManager.GetString("strReleaseLicenseMessage2", resourceCulture);
            }
        }
        
        internal static string strReleasingLicenseCaption {
            get {
                return ResourceManager.GetString("strReleasingLicenseCaption", resourceCulture);
            }
        }
        
        internal static string strReleasingLicenseError {
            get {
                return ResourceManager.GetString("strReleasingLicenseError", resourceCulture);
            }
        }
        
        internal static string strReportAnIssue {
            get {
                return ResourceManager.GetString("strReportAnIssue", resourceCulture);
            }
        }
        
        internal static string strRepositoryWasNeverSynched {
            get {
                return ResourceManager.GetString("strRepositoryWasNeverSynched", resourceCulture);
            }
        }
        
        internal static string strRequestingTrial {
            get {
                return ResourceManager.GetString("strRequestingTrial", resourceCulture);
            }
        }
        
        internal static string strResetPasswordConfirmation {
            get {
                return ResourceManager.GetString("strResetPasswordConfirmation", resourceCulture);
            }
        }
        
        internal static string strRestore {
            get {
                return ResourceManager.GetString("strRestore", resourceCulture);
            }
        }
        
        internal static string strRestore2 {
            get {
                return ResourceManager.GetString("strRestore2", resourceCulture);
            }
        }
        
        internal static string strRestoreBackupPlan {
            get {
                return ResourceManager.GetString("strRestoreBackupPlan", resourceCulture);
            }
        }
        
        internal static string strRestoreDatabasesSummary {
            get {
                return ResourceManager.GetString("strRestoreDatabasesSummary", resourceCulture);
            }
        }
        
        internal static string strRestoreDatabasesSummary2 {
            get {
                return ResourceManager.GetString("strRestoreDatabasesSummary2", resourceCulture);
            }
        }
        
        internal static string strRestoreDesctinationDescription {
            get {
                return ResourceManager.GetString("strRestoreDesctinationDescription", resourceCulture);
            }
        }
        
        internal static string strRestoreDesctinationTitle {
            get {
                return ResourceManager.GetString("strRestoreDesctinationTitle", resourceCulture);
            }
        }
        
        internal static string strRestoreDestinationSummaryText {
            get {
                return ResourceManager.GetString("strRestoreDestinationSummaryText", resourceCulture);
            }
        }
        
        internal static string strRestoredFilesCount {
            get {
                return ResourceManager.GetString("strRestoredFilesCount", resourceCulture);
            }
        }
        
        internal static string strRestoreEncryptionCheckboxText {
            get {
                return ResourceManager.GetString("strRestoreEncryptionCheckboxText", resourceCulture);
            }
        }
        
        internal static string strRestoreEncryptionDescription {
            get {
                return ResourceManager.GetString("strRestoreEncryptionDescription", resourceCulture);
            }
        }
        
        internal static string strRestoreEncryptionTitle {
            get {
                return ResourceManager.GetString("strRestoreEncryptionTitle", resourceCulture);
            }
        }
        
        internal static string strRestoreFailed {
            get {
                return ResourceManager.GetString("strRestoreFailed", resourceCulture);
            }
        }
        
        internal static string strRestoreFiles {
            get {
                return ResourceManager.GetString("strRestoreFiles", resourceCulture);
            }
        }
        
        internal static string strRestoreFinishDescription {
            get {
                return ResourceManager.GetString("strRestoreFinishDescription", resourceCulture);
            }
        }
        
        internal static string strRestoreFinishTitle {
            get {
                return ResourceManager.GetString("strRestoreFinishTitle", resourceCulture);
            }
        }
        
        internal static string strRestoreFromSummary {
            get {
                return ResourceManager.GetString("strRestoreFromSummary", resourceCulture);
            }
        }
        
        internal static string strRestoreIsNotScheduled {
            get {
                return ResourceManager.GetString("strRestoreIsNotScheduled", resourceCulture);
            }
        }
        
        internal static string strRestoreMSSQLDatabase {
            get {
                return ResourceManager.GetString("strRestoreMSSQLDatabase", resourceCulture);
            }
        }
        
        internal static string strRestoreMSSQLDatabaseFiles {
            get {
                return ResourceManager.GetString("strRestoreMSSQLDatabaseFiles", resourceCulture);
            }
        }
        
        internal static string strRestoreMsSqlServerDatabase {
            get {
                return ResourceManager.GetString("strRestoreMsSqlServerDatabase", resourceCulture);
            }
        }
        
        internal static string strRestorePlanCreated {
            get {
                return ResourceManager.GetString("strRestorePlanCreated", resourceCulture);
            }
        }
        
        internal static string strRestorePlanName {
            get {
                return ResourceManager.GetString("strRestorePlanName", resourceCulture);
            }
        }
        
        internal static string strRestoreProgressDescription {
            get {
                return ResourceManager.GetString("strRestoreProgressDescription", resourceCulture);
            }
        }
        
        internal static string strRestoreProgressTitle {
            get {
                return ResourceManager.GetString("strRestoreProgressTitle", resourceCulture);
            }
        }
        
        internal static string strRestoreSelectStorageDescription {
            get {
                return ResourceManager.GetString("strRestoreSelectStorageDescription", resourceCulture);
            }
        }
        
        internal static string strRestoreSourceDescription {
            get {
                return ResourceManager.GetString("strRestoreSourceDescription", resourceCulture);
            }
        }
        
        internal static string strRestoreSourceTitle {
            get {
                return ResourceManager.GetString("strRestoreSourceTitle", resourceCulture);
            }
        }
        
        internal static string strRestoreSuccess {
            get {
                return ResourceManager.GetString("strRestoreSuccess", resourceCulture);
            }
        }
        
        internal static string strRestoreType {
            get {
                return ResourceManager.GetString("strRestoreType", resourceCulture);
            }
        }
        
        internal static string strRestoreTypeDescription {
            get {
                return ResourceManager.GetString("strRestoreTypeDescription", resourceCulture);
            }
        }
        
        internal static string strRestoreTypeTitle {
            get {
                return ResourceManager.GetString("strRestoreTypeTitle", resourceCulture);
            }
        }
        
        internal static string strRestoreVirtualMachines {
            get {
                return ResourceManager.GetString("strRestoreVirtualMachines", resourceCulture);
            }
        }
        
        internal static string strRestoreVMwareOptionsBehaviorSummary {
            get {
                return ResourceManager.GetString("strRestoreVMwareOptionsBehaviorSummary", resourceCulture);
            }
        }
        
        internal static string strRestoreVMwareOptionsSummary {
            get {
                return ResourceManager.GetString("strRestoreVMwareOptionsSummary", resourceCulture);
            }
        }
        
        internal static string strRestoreVMwareSummary {
            get {
                return ResourceManager.GetString("strRestoreVMwareSummary", resourceCulture);
            }
        }
        
        internal static string strRestoreWelcomeDescription {
            get {
                return ResourceManager.GetString("strRestoreWelcomeDescription", resourceCulture);
            }
        }
        
        internal static string strRestoreWelcomeTitle {
            get {
                return ResourceManager.GetString("strRestoreWelcomeTitle", resourceCulture);
            }
        }
        
        internal static string strRestoreWizard {
            get {
                return ResourceManager.GetString("strRestoreWizard", resourceCulture);
            }
        }
        
        internal static string strRestoreWizardS3AccountStepDescriptionLabel {
            get {
                return ResourceManager.GetString("strRestoreWizardS3AccountStepDescriptionLabel", resourceCulture);
            }
        }
        
        internal static string strRestoreWizardTitleFailure {
            get {
                return ResourceManager.GetString("strRestoreWizardTitleFailure", resourceCulture);
            }
        }
        
        internal static string strRestoryToOriginalLocation {
            get {
                return ResourceManager.GetString("strRestoryToOriginalLocation", resourceCulture);
            }
        }
        
        internal static string strResume {
            get {
                return ResourceManager.GetString("strResume", resourceCulture);
            }
        }
        
        internal static string strRetrievingData {
            get {
                return ResourceManager.GetString("strRetrievingData", resourceCulture);
            }
        }
        
        internal static string strRetrievingLocalHardDiskData {
            get {
                return ResourceManager.GetString("strRetrievingLocalHardDiskData", resourceCulture);
            }
        }
        
        internal static string strRetrievingStorageGroups {
            get {
                return ResourceManager.GetString("strRetrievingStorageGroups", resourceCulture);
            }
        }
        
        internal static string strRetrievingVirtualMachines {
            get {
                return ResourceManager.GetString("strRetrievingVirtualMachines", resourceCulture);
            }
        }
        
        internal static string strRootName {
            get {
                return ResourceManager.GetString("strRootName", resourceCulture);
            }
        }
        
        internal static string strRootNameIsNotSpecified {
            get {
                return ResourceManager.GetString("strRootNameIsNotSpecified", resourceCulture);
            }
        }
        
        internal static string strRunBackupNow {
            get {
                return ResourceManager.GetString("strRunBackupNow", resourceCulture);
            }
        }
        
        internal static string strRunBackupNow2 {
            get {
                return ResourceManager.GetString("strRunBackupNow2", resourceCulture);
            }
        }
        
        internal static string strRunning {
            get {
                return ResourceManager.GetString("strRunning", resourceCulture);
            }
        }
        
        internal static string strRunningPostBackupAction {
            get {
                return ResourceManager.GetString("strRunningPostBackupAction", resourceCulture);
            }
        }
    }
}
