namespace TorbeRo.Backup.Console.Properties {
    using System;
    
    
    internal partial class Resources {
        
        internal static string strRunningPreBackupAction {
            get {
                return ResourceManager.GetString("strRunningPreBackupAction", resourceCulture);
            }
        }
        
        internal static string strRunPlan {
            get {
                return ResourceManager.GetString("strRunPlan", resourceCulture);
            }
        }
        
        internal static string strRunRestoreNow {
            get {
                return ResourceManager.GetString("strRunRestoreNow", resourceCulture);
            }
        }
        
        internal static string strRunRestoreOnce {
            get {
                return ResourceManager.GetString("strRunRestoreOnce", resourceCulture);
            }
        }
        
        internal static string strS3 {
            get {
                return ResourceManager.GetString("strS3", resourceCulture);
            }
        }
        
        internal static string strS3Account {
            get {
                return ResourceManager.GetString("strS3Account", resourceCulture);
            }
        }
        
        internal static string strS3Accounts {
            get {
                return ResourceManager.GetString("strS3Accounts", resourceCulture);
            }
        }
        
        internal static string strS3AccountTitle {
            get {
                return ResourceManager.GetString("strS3AccountTitle", resourceCulture);
            }
        }
        
        internal static string strS3DescriptionText {
            get {
                return ResourceManager.GetString("strS3DescriptionText", resourceCulture);
            }
        }
        
        internal static string strSaturday {
            get {
                return ResourceManager.GetString("strSaturday", resourceCulture);
            }
        }
        
        internal static string strScalityAccount {
            get {
                return ResourceManager.GetString("strScalityAccount", resourceCulture);
            }
        }
        
        internal static string strScalityAccounts {
            get {
                return ResourceManager.GetString("strScalityAccounts", resourceCulture);
            }
        }
        
        internal static string strScalityStorage {
            get {
                return ResourceManager.GetString("strScalityStorage", resourceCulture);
            }
        }
        
        internal static string strScalityStorageAccount {
            get {
                return ResourceManager.GetString("strScalityStorageAccount", resourceCulture);
            }
        }
        
        internal static string strSchedule {
            get {
                return ResourceManager.GetString("strSchedule", resourceCulture);
            }
        }
        
        internal static string strScheduleBackup {
            get {
                return ResourceManager.GetString("strScheduleBackup", resourceCulture);
            }
        }
        
        internal static string strScheduledDateInPast {
            get {
                return ResourceManager.GetString("strScheduledDateInPast", resourceCulture);
            }
        }
        
        internal static string strScheduleDescription {
            get {
                return ResourceManager.GetString("strScheduleDescription", resourceCulture);
            }
        }
        
        internal static string strScheduleRestore {
            get {
                return ResourceManager.GetString("strScheduleRestore", resourceCulture);
            }
        }
        
        internal static string strScheduleTitle {
            get {
                return ResourceManager.GetString("strScheduleTitle", resourceCulture);
            }
        }
        
        internal static string strSearchingPleaseWait {
            get {
                return ResourceManager.GetString("strSearchingPleaseWait", resourceCulture);
            }
        }
        
        internal static string strSearchUpdatedFiles {
            get {
                return ResourceManager.GetString("strSearchUpdatedFiles", resourceCulture);
            }
        }
        
        internal static string strSecond {
            get {
                return ResourceManager.GetString("strSecond", resourceCulture);
            }
        }
        
        internal static string strSeconds {
            get {
                return ResourceManager.GetString("strSeconds", resourceCulture);
            }
        }
        
        internal static string strSecretKeyIsNotSpecified {
            get {
                return ResourceManager.GetString("strSecretKeyIsNotSpecified", resourceCulture);
            }
        }
        
        internal static string strSeewebAccount {
            get {
                return ResourceManager.GetString("strSeewebAccount", resourceCulture);
            }
        }
        
        internal static string strSeewebAccounts {
            get {
                return ResourceManager.GetString("strSeewebAccounts", resourceCulture);
            }
        }
        
        internal static string strSeewebStorage {
            get {
                return ResourceManager.GetString("strSeewebStorage", resourceCulture);
            }
        }
        
        internal static string strSeewebStorageAccount {
            get {
                return ResourceManager.GetString("strSeewebStorageAccount", resourceCulture);
            }
        }
        
        internal static string strSelectAccount {
            get {
                return ResourceManager.GetString("strSelectAccount", resourceCulture);
            }
        }
        
        internal static string strSelectBackupFolderDescription {
            get {
                return ResourceManager.GetString("strSelectBackupFolderDescription", resourceCulture);
            }
        }
        
        internal static string strSelectCloudStorageStepDescription {
            get {
                return ResourceManager.GetString("strSelectCloudStorageStepDescription", resourceCulture);
            }
        }
        
        internal static string strSelectDataFileDescription {
            get {
                return ResourceManager.GetString("strSelectDataFileDescription", resourceCulture);
            }
        }
        
        internal static string strSelectDestinationForRestore {
            get {
                return ResourceManager.GetString("strSelectDestinationForRestore", resourceCulture);
            }
        }
        
        internal static string strSelectLocalStorageStepDescription {
            get {
                return ResourceManager.GetString("strSelectLocalStorageStepDescription", resourceCulture);
            }
        }
        
        internal static string strSelectLocalStorageStepTitle {
            get {
                return ResourceManager.GetString("strSelectLocalStorageStepTitle", resourceCulture);
            }
        }
        
        internal static string strSelectLogFileDescription {
            get {
                return ResourceManager.GetString("strSelectLogFileDescription", resourceCulture);
            }
        }
        
        internal static string strSelectServerStepDescriptionForBackup {
            get {
                return ResourceManager.GetString("strSelectServerStepDescriptionForBackup", resourceCulture);
            }
        }
        
        internal static string strSelectServerStepDescriptionForRestore {
            get {
                return ResourceManager.GetString("strSelectServerStepDescriptionForRestore", resourceCulture);
            }
        }
        
        internal static string strSelectTargetCloudStorageStepDescription {
            get {
                return ResourceManager.GetString("strSelectTargetCloudStorageStepDescription", resourceCulture);
            }
        }
        
        internal static string strSelectVMHostStepDescriptionForBackup {
            get {
                return ResourceManager.GetString("strSelectVMHostStepDescriptionForBackup", resourceCulture);
            }
        }
        
        internal static string strSelectVMHostStepDescriptionForRestore {
            get {
                return ResourceManager.GetString("strSelectVMHostStepDescriptionForRestore", resourceCulture);
            }
        }
        
        internal static string strSending {
            get {
                return ResourceManager.GetString("strSending", resourceCulture);
            }
        }
        
        internal static string strSendingMessageFailed {
            get {
                return ResourceManager.GetString("strSendingMessageFailed", resourceCulture);
            }
        }
        
        internal static string strSendingTestMessage {
            get {
                return ResourceManager.GetString("strSendingTestMessage", resourceCulture);
            }
        }
        
        internal static string strSendNotificationTo {
            get {
                return ResourceManager.GetString("strSendNotificationTo", resourceCulture);
            }
        }
        
        internal static string strSendToSupport {
            get {
                return ResourceManager.GetString("strSendToSupport", resourceCulture);
            }
        }
        
        internal static string strServiceAddressIsNotSpecified {
            get {
                return ResourceManager.GetString("strServiceAddressIsNotSpecified", resourceCulture);
            }
        }
        
        internal static string strServicePointIsNotSpecified {
            get {
                return ResourceManager.GetString("strServicePointIsNotSpecified", resourceCulture);
            }
        }
        
        internal static string strSFTPAccount {
            get {
                return ResourceManager.GetString("strSFTPAccount", resourceCulture);
            }
        }
        
        internal static string strSFTPAccounts {
            get {
                return ResourceManager.GetString("strSFTPAccounts", resourceCulture);
            }
        }
        
        internal static string strSFTPRegisteredAccounts {
            get {
                return ResourceManager.GetString("strSFTPRegisteredAccounts", resourceCulture);
            }
        }
        
        internal static string strSFTPStorage {
            get {
                return ResourceManager.GetString("strSFTPStorage", resourceCulture);
            }
        }
        
        internal static string strSFTPStorageAccount {
            get {
                return ResourceManager.GetString("strSFTPStorageAccount", resourceCulture);
            }
        }
        
        internal static string strSGAccount {
            get {
                return ResourceManager.GetString("strSGAccount", resourceCulture);
            }
        }
        
        internal static string strSGAccounts {
            get {
                return ResourceManager.GetString("strSGAccounts", resourceCulture);
            }
        }
        
        internal static string strSGStorage {
            get {
                return ResourceManager.GetString("strSGStorage", resourceCulture);
            }
        }
        
        internal static string strSignUpForProduct {
            get {
                return ResourceManager.GetString("strSignUpForProduct", resourceCulture);
            }
        }
        
        internal static string strSimple {
            get {
                return ResourceManager.GetString("strSimple", resourceCulture);
            }
        }
        
        internal static string strSimpleSheduleDiff {
            get {
                return ResourceManager.GetString("strSimpleSheduleDiff", resourceCulture);
            }
        }
        
        internal static string strSimpleSheduleFull {
            get {
                return ResourceManager.GetString("strSimpleSheduleFull", resourceCulture);
            }
        }
        
        internal static string strSimpleSheduleTLog {
            get {
                return ResourceManager.GetString("strSimpleSheduleTLog", resourceCulture);
            }
        }
        
        internal static string strSize {
            get {
                return ResourceManager.GetString("strSize", resourceCulture);
            }
        }
        
        internal static string strSkipFoldersSummary {
            get {
                return ResourceManager.GetString("strSkipFoldersSummary", resourceCulture);
            }
        }
        
        internal static string strSmallPlanControlWarningFilesWillBeDeletedIn {
            get {
                return ResourceManager.GetString("strSmallPlanControlWarningFilesWillBeDeletedIn", resourceCulture);
            }
        }
        
        internal static string strSmallPlanControlWarningFilesWillBeDeletedInNDays {
            get {
                return ResourceManager.GetString("strSmallPlanControlWarningFilesWillBeDeletedInNDays", resourceCulture);
            }
        }
        
        internal static string strSmallPlanControlWarningFilesWillBeDeletedOnNextRun {
            get {
                return ResourceManager.GetString("strSmallPlanControlWarningFilesWillBeDeletedOnNextRun", resourceCulture);
            }
        }
        
        internal static string strSmallPlanControlWarningFileWillBeDeletedIn {
            get {
                return ResourceManager.GetString("strSmallPlanControlWarningFileWillBeDeletedIn", resourceCulture);
            }
        }
        
        internal static string strSpaceUsedToolTipTitle {
            get {
                return ResourceManager.GetString("strSpaceUsedToolTipTitle", resourceCulture);
            }
        }
        
        internal static string strSpaceUsedToolTipUpgradeTitle {
            get {
                return ResourceManager.GetString("strSpaceUsedToolTipUpgradeTitle", resourceCulture);
            }
        }
        
        internal static string strSpecifyBackupPlan {
            get {
                return ResourceManager.GetString("strSpecifyBackupPlan", resourceCulture);
            }
        }
        
        internal static string strSpecifyBackupPrefix {
            get {
                return ResourceManager.GetString("strSpecifyBackupPrefix", resourceCulture);
            }
        }
        
        internal static string strSpecifyBackupRoot {
            get {
                return ResourceManager.GetString("strSpecifyBackupRoot", resourceCulture);
            }
        }
        
        internal static string strSpecifyBucket {
            get {
                return ResourceManager.GetString("strSpecifyBucket", resourceCulture);
            }
        }
        
        internal static string strSpecifyCBAccount {
            get {
                return ResourceManager.GetString("strSpecifyCBAccount", resourceCulture);
            }
        }
        
        internal static string strSpecifyNewDatabaseName {
            get {
                return ResourceManager.GetString("strSpecifyNewDatabaseName", resourceCulture);
            }
        }
        
        internal static string strSpecifyRegion {
            get {
                return ResourceManager.GetString("strSpecifyRegion", resourceCulture);
            }
        }
        
        internal static string strSpecifyStorageAccount {
            get {
                return ResourceManager.GetString("strSpecifyStorageAccount", resourceCulture);
            }
        }
        
        internal static string strSpecifyValidEmail {
            get {
                return ResourceManager.GetString("strSpecifyValidEmail", resourceCulture);
            }
        }
        
        internal static string strSpecifyVMwareServer {
            get {
                return ResourceManager.GetString("strSpecifyVMwareServer", resourceCulture);
            }
        }
        
        internal static string strSpeed {
            get {
                return ResourceManager.GetString("strSpeed", resourceCulture);
            }
        }
        
        internal static string strSpeed2 {
            get {
                return ResourceManager.GetString("strSpeed2", resourceCulture);
            }
        }
        
        internal static string strSplashLabelExpiresIn {
            get {
                return ResourceManager.GetString("strSplashLabelExpiresIn", resourceCulture);
            }
        }
        
        internal static string strSQLServerAuthentication {
            get {
                return ResourceManager.GetString("strSQLServerAuthentication", resourceCulture);
            }
        }
        
        internal static string strStartingPleaseWait {
            get {
                return ResourceManager.GetString("strStartingPleaseWait", resourceCulture);
            }
        }
        
        internal static string strStartingRestorePleaseWait {
            get {
                return ResourceManager.GetString("strStartingRestorePleaseWait", resourceCulture);
            }
        }
        
        internal static string strStartPending {
            get {
                return ResourceManager.GetString("strStartPending", resourceCulture);
            }
        }
        
        internal static string strStartTrial {
            get {
                return ResourceManager.GetString("strStartTrial", resourceCulture);
            }
        }
        
        internal static string strStatusBarServiceStarted {
            get {
                return ResourceManager.GetString("strStatusBarServiceStarted", resourceCulture);
            }
        }
        
        internal static string strStatusBarServiceStopped {
            get {
                return ResourceManager.GetString("strStatusBarServiceStopped", resourceCulture);
            }
        }
        
        internal static string strStopBackup {
            get {
                return ResourceManager.GetString("strStopBackup", resourceCulture);
            }
        }
        
        internal static string strStopped {
            get {
                return ResourceManager.GetString("strStopped", resourceCulture);
            }
        }
        
        internal static string strStopPending {
            get {
                return ResourceManager.GetString("strStopPending", resourceCulture);
            }
        }
        
        internal static string strStoppingPleaseWait {
            get {
                return ResourceManager.GetString("strStoppingPleaseWait", resourceCulture);
            }
        }
        
        internal static string strStopRestore {
            get {
                return ResourceManager.GetString("strStopRestore", resourceCulture);
            }
        }
        
        internal static string strStopThePlan {
            get {
                return ResourceManager.GetString("strStopThePlan", resourceCulture);
            }
        }
        
        internal static string strStorage {
            get {
                return ResourceManager.GetString("strStorage", resourceCulture);
            }
        }
        
        internal static string strStorageAccount {
            get {
                return ResourceManager.GetString("strStorageAccount", resourceCulture);
            }
        }
        
        internal static string strStoredBackupPlans {
            get {
                return ResourceManager.GetString("strStoredBackupPlans", resourceCulture);
            }
        }
        
        internal static string strSuccess {
            get {
                return ResourceManager.GetString("strSuccess", resourceCulture);
            }
        }
        
        internal static string strSummaryBackupEmptyFolders {
            get {
                return ResourceManager.GetString("strSummaryBackupEmptyFolders", resourceCulture);
            }
        }
        
        internal static string strSummaryDescription {
            get {
                return ResourceManager.GetString("strSummaryDescription", resourceCulture);
            }
        }
        
        internal static string strSummaryFullBackupDifferentialSizeCondition {
            get {
                return ResourceManager.GetString("strSummaryFullBackupDifferentialSizeCondition", resourceCulture);
            }
        }
        
        internal static string strSummaryFullBackupIsNotScheduled {
            get {
                return ResourceManager.GetString("strSummaryFullBackupIsNotScheduled", resourceCulture);
            }
        }
        
        internal static string strSummaryFullBackupSchedule {
            get {
                return ResourceManager.GetString("strSummaryFullBackupSchedule", resourceCulture);
            }
        }
        
        internal static string strSummaryRunDiffBackup {
            get {
                return ResourceManager.GetString("strSummaryRunDiffBackup", resourceCulture);
            }
        }
        
        internal static string strSummaryRunFullBackup {
            get {
                return ResourceManager.GetString("strSummaryRunFullBackup", resourceCulture);
            }
        }
        
        internal static string strSummaryRunTLogBackup {
            get {
                return ResourceManager.GetString("strSummaryRunTLogBackup", resourceCulture);
            }
        }
        
        internal static string strSummaryScheduleBackupDatabase {
            get {
                return ResourceManager.GetString("strSummaryScheduleBackupDatabase", resourceCulture);
            }
        }
        
        internal static string strSummaryTitle {
            get {
                return ResourceManager.GetString("strSummaryTitle", resourceCulture);
            }
        }
        
        internal static string strSunday {
            get {
                return ResourceManager.GetString("strSunday", resourceCulture);
            }
        }
        
        internal static string strSupport {
            get {
                return ResourceManager.GetString("strSupport", resourceCulture);
            }
        }
        
        internal static string strSynchronizeRepositoryBeforeRestore {
            get {
                return ResourceManager.GetString("strSynchronizeRepositoryBeforeRestore", resourceCulture);
            }
        }
        
        internal static string strSynchronizingCompleted {
            get {
                return ResourceManager.GetString("strSynchronizingCompleted", resourceCulture);
            }
        }
        
        internal static string strSystemImageBackupNode {
            get {
                return ResourceManager.GetString("strSystemImageBackupNode", resourceCulture);
            }
        }
        
        internal static string strSystemImageBackupTypeBareMetal {
            get {
                return ResourceManager.GetString("strSystemImageBackupTypeBareMetal", resourceCulture);
            }
        }
        
        internal static string strSystemImageBackupTypeSystemState {
            get {
                return ResourceManager.GetString("strSystemImageBackupTypeSystemState", resourceCulture);
            }
        }
        
        internal static string strSystemImageState {
            get {
                return ResourceManager.GetString("strSystemImageState", resourceCulture);
            }
        }
        
        internal static string strTaskNotScheduled {
            get {
                return ResourceManager.GetString("strTaskNotScheduled", resourceCulture);
            }
        }
        
        internal static string strTemplateItem_Custom {
            get {
                return ResourceManager.GetString("strTemplateItem_Custom", resourceCulture);
            }
        }
        
        internal static string strTemplateItem_FullEveryDay {
            get {
                return ResourceManager.GetString("strTemplateItem_FullEveryDay", resourceCulture);
            }
        }
        
        internal static string strTemplateItem_FullEveryDay_DiffEvery4Hours_TLogEveryHour {
            get {
                return ResourceManager.GetString("strTemplateItem_FullEveryDay_DiffEvery4Hours_TLogEveryHour", resourceCulture);
            }
        }
        
        internal static string strTemplateItem_FullEveryDay_DiffEveryHour {
            get {
                return ResourceManager.GetString("strTemplateItem_FullEveryDay_DiffEveryHour", resourceCulture);
            }
        }
        
        internal static string strTemplateItem_FullEveryDay_DiffEveryHour_TLogEvery15Min {
            get {
                return ResourceManager.GetString("strTemplateItem_FullEveryDay_DiffEveryHour_TLogEvery15Min", resourceCulture);
            }
        }
        
        internal static string strTemplateItem_FullEveryWeek_DiffEveryDay {
            get {
                return ResourceManager.GetString("strTemplateItem_FullEveryWeek_DiffEveryDay", resourceCulture);
            }
        }
        
        internal static string strTestConnection {
            get {
                return ResourceManager.GetString("strTestConnection", resourceCulture);
            }
        }
        
        internal static string strTestSMTPSettings {
            get {
                return ResourceManager.GetString("strTestSMTPSettings", resourceCulture);
            }
        }
        
        internal static string strThankForRegistering {
            get {
                return ResourceManager.GetString("strThankForRegistering", resourceCulture);
            }
        }
        
        internal static string strThankYouForFeedback {
            get {
                return ResourceManager.GetString("strThankYouForFeedback", resourceCulture);
            }
        }
        
        internal static string strThankYouForRegistration {
            get {
                return ResourceManager.GetString("strThankYouForRegistration", resourceCulture);
            }
        }
        
        internal static string strThereIsNoStorageAccount {
            get {
                return ResourceManager.GetString("strThereIsNoStorageAccount", resourceCulture);
            }
        }
        
        internal static string strThursday {
            get {
                return ResourceManager.GetString("strThursday", resourceCulture);
            }
        }
        
        internal static string strTimeBetweenAttemps {
            get {
                return ResourceManager.GetString("strTimeBetweenAttemps", resourceCulture);
            }
        }
        
        internal static string strTimeLeft {
            get {
                return ResourceManager.GetString("strTimeLeft", resourceCulture);
            }
        }
        
        internal static string strTiscaliAccount {
            get {
                return ResourceManager.GetString("strTiscaliAccount", resourceCulture);
            }
        }
        
        internal static string strTiscaliAccounts {
            get {
                return ResourceManager.GetString("strTiscaliAccounts", resourceCulture);
            }
        }
        
        internal static string strTiscaliStorage {
            get {
                return ResourceManager.GetString("strTiscaliStorage", resourceCulture);
            }
        }
        
        internal static string strTiscaliStorageAccount {
            get {
                return ResourceManager.GetString("strTiscaliStorageAccount", resourceCulture);
            }
        }
        
        internal static string strTrayShortTextPlanRunning {
            get {
                return ResourceManager.GetString("strTrayShortTextPlanRunning", resourceCulture);
            }
        }
        
        internal static string strTrayShortTextPlansAreRunning {
            get {
                return ResourceManager.GetString("strTrayShortTextPlansAreRunning", resourceCulture);
            }
        }
        
        internal static string strTrayTextNoRunningPlans {
            get {
                return ResourceManager.GetString("strTrayTextNoRunningPlans", resourceCulture);
            }
        }
        
        internal static string strTrayTextPlanRunning {
            get {
                return ResourceManager.GetString("strTrayTextPlanRunning", resourceCulture);
            }
        }
        
        internal static string strTrialKeyHasBeenAlreadyRequested {
            get {
                return ResourceManager.GetString("strTrialKeyHasBeenAlreadyRequested", resourceCulture);
            }
        }
        
        internal static string strTrialLicenseActivated {
            get {
                return ResourceManager.GetString("strTrialLicenseActivated", resourceCulture);
            }
        }
        
        internal static string strTrialLicenseExpiredOn {
            get {
                return ResourceManager.GetString("strTrialLicenseExpiredOn", resourceCulture);
            }
        }
        
        internal static string strTrialPeriodExpired {
            get {
                return ResourceManager.GetString("strTrialPeriodExpired", resourceCulture);
            }
        }
        
        internal static string strTrialRequestFailed {
            get {
                return ResourceManager.GetString("strTrialRequestFailed", resourceCulture);
            }
        }
        
        internal static string strTripleDES {
            get {
                return ResourceManager.GetString("strTripleDES", resourceCulture);
            }
        }
        
        internal static string strTryingToConnectTo {
            get {
                return ResourceManager.GetString("strTryingToConnectTo", resourceCulture);
            }
        }
        
        internal static string strTuesday {
            get {
                return ResourceManager.GetString("strTuesday", resourceCulture);
            }
        }
        
        internal static string strTweetMessageSummary {
            get {
                return ResourceManager.GetString("strTweetMessageSummary", resourceCulture);
            }
        }
        
        internal static string strUKbased {
            get {
                return ResourceManager.GetString("strUKbased", resourceCulture);
            }
        }
        
        internal static string strUninstallDiskDriver {
            get {
                return ResourceManager.GetString("strUninstallDiskDriver", resourceCulture);
            }
        }
        
        internal static string strUninstallDriverButton {
            get {
                return ResourceManager.GetString("strUninstallDriverButton", resourceCulture);
            }
        }
        
        internal static string strUninstallDriverWarning {
            get {
                return ResourceManager.GetString("strUninstallDriverWarning", resourceCulture);
            }
        }
        
        internal static string strUnknown {
            get {
                return ResourceManager.GetString("strUnknown", resourceCulture);
            }
        }
        
        internal static string strUnlimited {
            get {
                return ResourceManager.GetString("strUnlimited", resourceCulture);
            }
        }
        
        internal static string strUpdatingFileVersionsDataFromCloud {
            get {
                return ResourceManager.GetString("strUpdatingFileVersionsDataFromCloud", resourceCulture);
            }
        }
        
        internal static string strUpdatingIsCompleted {
            get {
                return ResourceManager.GetString("strUpdatingIsCompleted", resourceCulture);
            }
        }
        
        internal static string strUpdatingWillStopped {
            get {
                return ResourceManager.GetString("strUpdatingWillStopped", resourceCulture);
            }
        }
        
        internal static string strUSbased {
            get {
                return ResourceManager.GetString("strUSbased", resourceCulture);
            }
        }
        
        internal static string strUseDifferential {
            get {
                return ResourceManager.GetString("strUseDifferential", resourceCulture);
            }
        }
        
        internal static string strUseMySMTPServer {
            get {
                return ResourceManager.GetString("strUseMySMTPServer", resourceCulture);
            }
        }
        
        internal static string strUseOverwrite {
            get {
                return ResourceManager.GetString("strUseOverwrite", resourceCulture);
            }
        }
        
        internal static string strUseReducedRedundancyStorage {
            get {
                return ResourceManager.GetString("strUseReducedRedundancyStorage", resourceCulture);
            }
        }
        
        internal static string strUserIsNotSpecified {
            get {
                return ResourceManager.GetString("strUserIsNotSpecified", resourceCulture);
            }
        }
        
        internal static string strUserNameIsNotSpecified {
            get {
                return ResourceManager.GetString("strUserNameIsNotSpecified", resourceCulture);
            }
        }
        
        internal static string strValidBucketBetween3and255 {
            get {
                return ResourceManager.GetString("strValidBucketBetween3and255", resourceCulture);
            }
        }
        
        internal static string strValidBucketBetween3and63 {
            get {
                return ResourceManager.GetString("strValidBucketBetween3and63", resourceCulture);
            }
        }
        
        internal static string strValidBucketDashesNextPeriods {
            get {
                return ResourceManager.GetString("strValidBucketDashesNextPeriods", resourceCulture);
            }
        }
        
        internal static string strValidBucketEndWithDash {
            get {
                return ResourceManager.GetString("strValidBucketEndWithDash", resourceCulture);
            }
        }
        
        internal static string strValidBucketEuropeanBucket {
            get {
                return ResourceManager.GetString("strValidBucketEuropeanBucket", resourceCulture);
            }
        }
        
        internal static string strValidBucketIpStyle {
            get {
                return ResourceManager.GetString("strValidBucketIpStyle", resourceCulture);
            }
        }
        
        internal static string strValidBucketLowercase {
            get {
                return ResourceManager.GetString("strValidBucketLowercase", resourceCulture);
            }
        }
        
        internal static string strValidBucketMustContain {
            get {
                return ResourceManager.GetString("strValidBucketMustContain", resourceCulture);
            }
        }
        
        internal static string strValidBucketStartWithNumberOrLetter {
            get {
                return ResourceManager.GetString("strValidBucketStartWithNumberOrLetter", resourceCulture);
            }
        }
        
        internal static string strValidBucketUnderscores {
            get {
                return ResourceManager.GetString("strValidBucketUnderscores", resourceCulture);
            }
        }
        
        internal static string strValidVaultNameBetween1and255 {
            get {
                return ResourceManager.GetString("strValidVaultNameBetween1and255", resourceCulture);
            }
        }
        
        internal static string strVault {
            get {
                return ResourceManager.GetString("strVault", resourceCulture);
            }
        }
        
        internal static string strVaultNameIsNotSpecified {
            get {
                return ResourceManager.GetString("strVaultNameIsNotSpecified", resourceCulture);
            }
        }
        
        internal static string strVersion {
            get {
                return ResourceManager.GetString("strVersion", resourceCulture);
            }
        }
        
        internal static string strViewDiagnosticInfo {
            get {
                return ResourceManager.GetString("strViewDiagnosticInfo", resourceCulture);
            }
        }
        
        internal static string strVMwareHosts {
            get {
                return ResourceManager.GetString("strVMwareHosts", resourceCulture);
            }
        }
        
        internal static string strWalrusAccount {
            get {
                return ResourceManager.GetString("strWalrusAccount", resourceCulture);
            }
        }
        
        internal static string strWalrusAccounts {
            get {
                return ResourceManager.GetString("strWalrusAccounts", resourceCulture);
            }
        }
        
        internal static string strWalrusStorage {
            get {
                return ResourceManager.GetString("strWalrusStorage", resourceCulture);
            }
        }
        
        internal static string strWalrusStorageAccount {
            get {
                return ResourceManager.GetString("strWalrusStorageAccount", resourceCulture);
            }
        }
        
        internal static string strWarningBackupPathDontExist {
            get {
                return ResourceManager.GetString("strWarningBackupPathDontExist", resourceCulture);
            }
        }
        
        internal static string strWarningDailyIntervalIncorrect {
            get {
                return ResourceManager.GetString("strWarningDailyIntervalIncorrect", resourceCulture);
            }
        }
        
        internal static string strWarningDoNotKeepLastVersion {
            get {
                return ResourceManager.GetString("strWarningDoNotKeepLastVersion", resourceCulture);
            }
        }
        
        internal static string strWarningOneWeekDayShouldBeSelected {
            get {
                return ResourceManager.GetString("strWarningOneWeekDayShouldBeSelected", resourceCulture);
            }
        }
        
        internal static string strWarningYouHaveToRestrictCloudOrLocalBandwidth {
            get {
                return ResourceManager.GetString("strWarningYouHaveToRestrictCloudOrLocalBandwidth", resourceCulture);
            }
        }
        
        internal static string strWednesday {
            get {
                return ResourceManager.GetString("strWednesday", resourceCulture);
            }
        }
        
        internal static string strWeek {
            get {
                return ResourceManager.GetString("strWeek", resourceCulture);
            }
        }
        
        internal static string strWeekNumberFirst {
            get {
                return ResourceManager.GetString("strWeekNumberFirst", resourceCulture);
            }
        }
        
        internal static string strWeekNumberFourth {
            get {
                return ResourceManager.GetString("strWeekNumberFourth", resourceCulture);
            }
        }
        
        internal static string strWeekNumberLast {
            get {
                return ResourceManager.GetString("strWeekNumberLast", resourceCulture);
            }
        }
        
        internal static string strWeekNumberPenultimate {
            get {
                return ResourceManager.GetString("strWeekNumberPenultimate", resourceCulture);
            }
        }
        
        internal static string strWeekNumberSecond {
            get {
                return ResourceManager.GetString("strWeekNumberSecond", resourceCulture);
            }
        }
        
        internal static string strWeekNumberThird {
            get {
                return ResourceManager.GetString("strWeekNumberThird", resourceCulture);
            }
        }
        
        internal static string strWeeks {
            get {
                return ResourceManager.GetString("strWeeks", resourceCulture);
            }
        }
        
        internal static string strWeEncounteredAnError {
            get {
                return ResourceManager.GetString("strWeEncounteredAnError", resourceCulture);
            }
        }
        
        internal static string strWelcomeDescriptionTextAzure {
            get {
                return ResourceManager.GetString("strWelcomeDescriptionTextAzure", resourceCulture);
            }
        }
        
        internal static string strWelcomeDescriptionTextNirvanix {
            get {
                return ResourceManager.GetString("strWelcomeDescriptionTextNirvanix", resourceCulture);
            }
        }
        
        internal static string strWhatsNewBackupGlacier {
            get {
                return ResourceManager.GetString("strWhatsNewBackupGlacier", resourceCulture);
            }
        }
        
        internal static string strWhatsNewBackupInRealTime {
            get {
                return ResourceManager.GetString("strWhatsNewBackupInRealTime", resourceCulture);
            }
        }
        
        internal static string strWhatsNewCloudBackup {
            get {
                return ResourceManager.GetString("strWhatsNewCloudBackup", resourceCulture);
            }
        }
        
        internal static string strWhatsNewSystemImage {
            get {
                return ResourceManager.GetString("strWhatsNewSystemImage", resourceCulture);
            }
        }
        
        internal static string strWhatsNewVirtualDisk {
            get {
                return ResourceManager.GetString("strWhatsNewVirtualDisk", resourceCulture);
            }
        }
        
        internal static string strWhenRestoreCompletes {
            get {
                return ResourceManager.GetString("strWhenRestoreCompletes", resourceCulture);
            }
        }
        
        internal static string strWhenRestoreFails {
            get {
                return ResourceManager.GetString("strWhenRestoreFails", resourceCulture);
            }
        }
        
        internal static string strWhenRestoreSucceeds {
            get {
                return ResourceManager.GetString("strWhenRestoreSucceeds", resourceCulture);
            }
        }
        
        internal static string strWindowsAuthentication {
            get {
                return ResourceManager.GetString("strWindowsAuthentication", resourceCulture);
            }
        }
        
        internal static string strYear {
            get {
                return ResourceManager.GetString("strYear", resourceCulture);
            }
        }
    }
}
