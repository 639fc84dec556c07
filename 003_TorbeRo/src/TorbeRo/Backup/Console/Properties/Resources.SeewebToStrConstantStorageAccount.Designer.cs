namespace TorbeRo.Backup.Console.Properties {
    using System;
    
    
    internal partial class Resources {
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Seeweb_Cloud {
            get {
                object obj = ResourceManager.GetObject("Seeweb_Cloud", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap seeweb16 {
            get {
                object obj = ResourceManager.GetObject("seeweb16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap seeweb32 {
            get {
                object obj = ResourceManager.GetObject("seeweb32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap seeweb32_add {
            get {
                object obj = ResourceManager.GetObject("seeweb32_add", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap send_feedback {
            get {
                object obj = ResourceManager.GetObject("send_feedback", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap separator_overview {
            get {
                object obj = ResourceManager.GetObject("separator_overview", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap server_group {
            get {
                object obj = ResourceManager.GetObject("server_group", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap server_group_32 {
            get {
                object obj = ResourceManager.GetObject("server_group_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap server16 {
            get {
                object obj = ResourceManager.GetObject("server16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap sftp_add32 {
            get {
                object obj = ResourceManager.GetObject("sftp_add32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap sftp16 {
            get {
                object obj = ResourceManager.GetObject("sftp16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap sftp32 {
            get {
                object obj = ResourceManager.GetObject("sftp32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap shared_folder {
            get {
                object obj = ResourceManager.GetObject("shared_folder", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap shared_folder_32 {
            get {
                object obj = ResourceManager.GetObject("shared_folder_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap shiled {
            get {
                object obj = ResourceManager.GetObject("shiled", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap skyback16 {
            get {
                object obj = ResourceManager.GetObject("skyback16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap SoftLayer_Cloud {
            get {
                object obj = ResourceManager.GetObject("SoftLayer_Cloud", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap SoftLayer16 {
            get {
                object obj = ResourceManager.GetObject("SoftLayer16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap SoftLayer32 {
            get {
                object obj = ResourceManager.GetObject("SoftLayer32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap SoftLayer32_add {
            get {
                object obj = ResourceManager.GetObject("SoftLayer32_add", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap SSL {
            get {
                object obj = ResourceManager.GetObject("SSL", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap stack16 {
            get {
                object obj = ResourceManager.GetObject("stack16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap stack32 {
            get {
                object obj = ResourceManager.GetObject("stack32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap stack32_add {
            get {
                object obj = ResourceManager.GetObject("stack32_add", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap start_backup_plan {
            get {
                object obj = ResourceManager.GetObject("start_backup_plan", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap stop_backup_plan {
            get {
                object obj = ResourceManager.GetObject("stop_backup_plan", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap stop_button {
            get {
                object obj = ResourceManager.GetObject("stop_button", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap stop_button_disabled {
            get {
                object obj = ResourceManager.GetObject("stop_button_disabled", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap stop_button_over {
            get {
                object obj = ResourceManager.GetObject("stop_button_over", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap stop_button_pressed {
            get {
                object obj = ResourceManager.GetObject("stop_button_pressed", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap storage_group {
            get {
                object obj = ResourceManager.GetObject("storage_group", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap storage_group_collection {
            get {
                object obj = ResourceManager.GetObject("storage_group_collection", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string strAbout {
            get {
                return ResourceManager.GetString("strAbout", resourceCulture);
            }
        }
        
        internal static string strAboutEmailField {
            get {
                return ResourceManager.GetString("strAboutEmailField", resourceCulture);
            }
        }
        
        internal static string strAccessKeyIsNotSpecified {
            get {
                return ResourceManager.GetString("strAccessKeyIsNotSpecified", resourceCulture);
            }
        }
        
        internal static string strAccount {
            get {
                return ResourceManager.GetString("strAccount", resourceCulture);
            }
        }
        
        internal static string strAccount2 {
            get {
                return ResourceManager.GetString("strAccount2", resourceCulture);
            }
        }
        
        internal static string strAccountCreatedSuccessfully {
            get {
                return ResourceManager.GetString("strAccountCreatedSuccessfully", resourceCulture);
            }
        }
        
        internal static string strAccountForPlanIsNotSpecified {
            get {
                return ResourceManager.GetString("strAccountForPlanIsNotSpecified", resourceCulture);
            }
        }
        
        internal static string strAccountIsAlreadyRegistered {
            get {
                return ResourceManager.GetString("strAccountIsAlreadyRegistered", resourceCulture);
            }
        }
        
        internal static string strAccountIsNotDefined {
            get {
                return ResourceManager.GetString("strAccountIsNotDefined", resourceCulture);
            }
        }
        
        internal static string strAccountIsNotSpecified {
            get {
                return ResourceManager.GetString("strAccountIsNotSpecified", resourceCulture);
            }
        }
        
        internal static string strAccountNotSetted {
            get {
                return ResourceManager.GetString("strAccountNotSetted", resourceCulture);
            }
        }
        
        internal static string strActivate {
            get {
                return ResourceManager.GetString("strActivate", resourceCulture);
            }
        }
        
        internal static string strActivating {
            get {
                return ResourceManager.GetString("strActivating", resourceCulture);
            }
        }
        
        internal static string strAdvanced {
            get {
                return ResourceManager.GetString("strAdvanced", resourceCulture);
            }
        }
        
        internal static string strAES {
            get {
                return ResourceManager.GetString("strAES", resourceCulture);
            }
        }
        
        internal static string strAll {
            get {
                return ResourceManager.GetString("strAll", resourceCulture);
            }
        }
        
        internal static string strAllAccounts {
            get {
                return ResourceManager.GetString("strAllAccounts", resourceCulture);
            }
        }
        
        internal static string strAllPlans {
            get {
                return ResourceManager.GetString("strAllPlans", resourceCulture);
            }
        }
        
        internal static string strAlwaysUseVSS {
            get {
                return ResourceManager.GetString("strAlwaysUseVSS", resourceCulture);
            }
        }
        
        internal static string strAmazon {
            get {
                return ResourceManager.GetString("strAmazon", resourceCulture);
            }
        }
        
        internal static string strAmazonBucketLocationEU {
            get {
                return ResourceManager.GetString("strAmazonBucketLocationEU", resourceCulture);
            }
        }
        
        internal static string strAmazonBucketLocationGovCloud {
            get {
                return ResourceManager.GetString("strAmazonBucketLocationGovCloud", resourceCulture);
            }
        }
        
        internal static string strAmazonBucketLocationSaoPaulo {
            get {
                return ResourceManager.GetString("strAmazonBucketLocationSaoPaulo", resourceCulture);
            }
        }
        
        internal static string strAmazonBucketLocationSingapore {
            get {
                return ResourceManager.GetString("strAmazonBucketLocationSingapore", resourceCulture);
            }
        }
        
        internal static string strAmazonBucketLocationSydney {
            get {
                return ResourceManager.GetString("strAmazonBucketLocationSydney", resourceCulture);
            }
        }
        
        internal static string strAmazonBucketLocationTokyo {
            get {
                return ResourceManager.GetString("strAmazonBucketLocationTokyo", resourceCulture);
            }
        }
        
        internal static string strAmazonBucketLocationUS {
            get {
                return ResourceManager.GetString("strAmazonBucketLocationUS", resourceCulture);
            }
        }
        
        internal static string strAmazonBucketLocationUSWestCA {
            get {
                return ResourceManager.GetString("strAmazonBucketLocationUSWestCA", resourceCulture);
            }
        }
        
        internal static string strAmazonBucketLocationUSWestOR {
            get {
                return ResourceManager.GetString("strAmazonBucketLocationUSWestOR", resourceCulture);
            }
        }
        
        internal static string strAmazonS3Storage {
            get {
                return ResourceManager.GetString("strAmazonS3Storage", resourceCulture);
            }
        }
        
        internal static string strAnalyzingVolumes {
            get {
                return ResourceManager.GetString("strAnalyzingVolumes", resourceCulture);
            }
        }
        
        internal static string strApiKeyIsNotSpecified {
            get {
                return ResourceManager.GetString("strApiKeyIsNotSpecified", resourceCulture);
            }
        }
        
        internal static string strApplicationKeyIsNotSpecified {
            get {
                return ResourceManager.GetString("strApplicationKeyIsNotSpecified", resourceCulture);
            }
        }
        
        internal static string strAttemp {
            get {
                return ResourceManager.GetString("strAttemp", resourceCulture);
            }
        }
        
        internal static string strAttemptToConnect {
            get {
                return ResourceManager.GetString("strAttemptToConnect", resourceCulture);
            }
        }
        
        internal static string strAWSImportJobWillBeCancelled {
            get {
                return ResourceManager.GetString("strAWSImportJobWillBeCancelled", resourceCulture);
            }
        }
        
        internal static string strAWSImportNotAllFilesCopied {
            get {
                return ResourceManager.GetString("strAWSImportNotAllFilesCopied", resourceCulture);
            }
        }
        
        internal static string strAWSImportWasRemovedForPlan {
            get {
                return ResourceManager.GetString("strAWSImportWasRemovedForPlan", resourceCulture);
            }
        }
        
        internal static string strAzureAccount {
            get {
                return ResourceManager.GetString("strAzureAccount", resourceCulture);
            }
        }
        
        internal static string strAzureAccount2 {
            get {
                return ResourceManager.GetString("strAzureAccount2", resourceCulture);
            }
        }
        
        internal static string strAzureAccounts {
            get {
                return ResourceManager.GetString("strAzureAccounts", resourceCulture);
            }
        }
        
        internal static string strAzureStorage {
            get {
                return ResourceManager.GetString("strAzureStorage", resourceCulture);
            }
        }
        
        internal static string strAzureStorageAccount {
            get {
                return ResourceManager.GetString("strAzureStorageAccount", resourceCulture);
            }
        }
        
        internal static string strBackup {
            get {
                return ResourceManager.GetString("strBackup", resourceCulture);
            }
        }
        
        internal static string strBackupAfterDaysSummaryText {
            get {
                return ResourceManager.GetString("strBackupAfterDaysSummaryText", resourceCulture);
            }
        }
        
        internal static string strBackupAllFiles {
            get {
                return ResourceManager.GetString("strBackupAllFiles", resourceCulture);
            }
        }
        
        internal static string strBackupAllFilesExceptSystem {
            get {
                return ResourceManager.GetString("strBackupAllFilesExceptSystem", resourceCulture);
            }
        }
        
        internal static string strBackupDatabasePlanName {
            get {
                return ResourceManager.GetString("strBackupDatabasePlanName", resourceCulture);
            }
        }
        
        internal static string strBackupDatabaseWizardDescription {
            get {
                return ResourceManager.GetString("strBackupDatabaseWizardDescription", resourceCulture);
            }
        }
        
        internal static string strBackupDatabaseWizardTitle {
            get {
                return ResourceManager.GetString("strBackupDatabaseWizardTitle", resourceCulture);
            }
        }
        
        internal static string strBackupExchangePlanName {
            get {
                return ResourceManager.GetString("strBackupExchangePlanName", resourceCulture);
            }
        }
        
        internal static string strBackupExchangeWizardDescription {
            get {
                return ResourceManager.GetString("strBackupExchangeWizardDescription", resourceCulture);
            }
        }
        
        internal static string strBackupExchangeWizardTitle {
            get {
                return ResourceManager.GetString("strBackupExchangeWizardTitle", resourceCulture);
            }
        }
        
        internal static string strBackupFeatureInstallationFailed {
            get {
                return ResourceManager.GetString("strBackupFeatureInstallationFailed", resourceCulture);
            }
        }
        
        internal static string strBackupFiles {
            get {
                return ResourceManager.GetString("strBackupFiles", resourceCulture);
            }
        }
        
        internal static string strBackupFinishDescription {
            get {
                return ResourceManager.GetString("strBackupFinishDescription", resourceCulture);
            }
        }
        
        internal static string strBackupFinishTitle {
            get {
                return ResourceManager.GetString("strBackupFinishTitle", resourceCulture);
            }
        }
        
        internal static string strBackupIsNotScheduled {
            get {
                return ResourceManager.GetString("strBackupIsNotScheduled", resourceCulture);
            }
        }
        
        internal static string strBackupMode {
            get {
                return ResourceManager.GetString("strBackupMode", resourceCulture);
            }
        }
        
        internal static string strBackupOnlyAfterSummaryText {
            get {
                return ResourceManager.GetString("strBackupOnlyAfterSummaryText", resourceCulture);
            }
        }
        
        internal static string strBackupOpenFilesFailed {
            get {
                return ResourceManager.GetString("strBackupOpenFilesFailed", resourceCulture);
            }
        }
        
        internal static string strBackupPlanExist {
            get {
                return ResourceManager.GetString("strBackupPlanExist", resourceCulture);
            }
        }
        
        internal static string strBackupPlanIsAlreadyExist {
            get {
                return ResourceManager.GetString("strBackupPlanIsAlreadyExist", resourceCulture);
            }
        }
        
        internal static string strBackupPlanName {
            get {
                return ResourceManager.GetString("strBackupPlanName", resourceCulture);
            }
        }
        
        internal static string strBackupPlanOverviewGenerateDetailedReport {
            get {
                return ResourceManager.GetString("strBackupPlanOverviewGenerateDetailedReport", resourceCulture);
            }
        }
        
        internal static string strBackupPlanRestored {
            get {
                return ResourceManager.GetString("strBackupPlanRestored", resourceCulture);
            }
        }
        
        internal static string strBackupPrefix {
            get {
                return ResourceManager.GetString("strBackupPrefix", resourceCulture);
            }
        }
        
        internal static string strBackupPrefixCannotContainCharacters {
            get {
                return ResourceManager.GetString("strBackupPrefixCannotContainCharacters", resourceCulture);
            }
        }
        
        internal static string strBackupPrefixIsNotSpecified {
            get {
                return ResourceManager.GetString("strBackupPrefixIsNotSpecified", resourceCulture);
            }
        }
        
        internal static string strBackupSourceDescription {
            get {
                return ResourceManager.GetString("strBackupSourceDescription", resourceCulture);
            }
        }
        
        internal static string strBackupSources {
            get {
                return ResourceManager.GetString("strBackupSources", resourceCulture);
            }
        }
        
        internal static string strBackupSourcesExcluded {
            get {
                return ResourceManager.GetString("strBackupSourcesExcluded", resourceCulture);
            }
        }
        
        internal static string strBackupSourcesSize {
            get {
                return ResourceManager.GetString("strBackupSourcesSize", resourceCulture);
            }
        }
        
        internal static string strBackupSourceTitle {
            get {
                return ResourceManager.GetString("strBackupSourceTitle", resourceCulture);
            }
        }
        
        internal static string strBackupSystemImagePlanName {
            get {
                return ResourceManager.GetString("strBackupSystemImagePlanName", resourceCulture);
            }
        }
        
        internal static string strBackupSystemImageWizardDescription {
            get {
                return ResourceManager.GetString("strBackupSystemImageWizardDescription", resourceCulture);
            }
        }
        
        internal static string strBackupSystemImageWizardTitle {
            get {
                return ResourceManager.GetString("strBackupSystemImageWizardTitle", resourceCulture);
            }
        }
        
        internal static string strBackupTypeSummary {
            get {
                return ResourceManager.GetString("strBackupTypeSummary", resourceCulture);
            }
        }
        
        internal static string strBackupVMwarePlanName {
            get {
                return ResourceManager.GetString("strBackupVMwarePlanName", resourceCulture);
            }
        }
        
        internal static string strBackupVMwareWizardDescription {
            get {
                return ResourceManager.GetString("strBackupVMwareWizardDescription", resourceCulture);
            }
        }
        
        internal static string strBackupVMwareWizardTitle {
            get {
                return ResourceManager.GetString("strBackupVMwareWizardTitle", resourceCulture);
            }
        }
        
        internal static string strBackupWelcomeDescription {
            get {
                return ResourceManager.GetString("strBackupWelcomeDescription", resourceCulture);
            }
        }
        
        internal static string strBackupWelcomeTitle {
            get {
                return ResourceManager.GetString("strBackupWelcomeTitle", resourceCulture);
            }
        }
        
        internal static string strBackupWithAwsImport {
            get {
                return ResourceManager.GetString("strBackupWithAwsImport", resourceCulture);
            }
        }
        
        internal static string strBackupWizardAdvantageBlockLevelBackup {
            get {
                return ResourceManager.GetString("strBackupWizardAdvantageBlockLevelBackup", resourceCulture);
            }
        }
        
        internal static string strBackupWizardAdvantageEasyAccess {
            get {
                return ResourceManager.GetString("strBackupWizardAdvantageEasyAccess", resourceCulture);
            }
        }
        
        internal static string strBackupWizardAdvantageEasyAccessFilesystem {
            get {
                return ResourceManager.GetString("strBackupWizardAdvantageEasyAccessFilesystem", resourceCulture);
            }
        }
        
        internal static string strBackupWizardAdvantageEasyAccessS3 {
            get {
                return ResourceManager.GetString("strBackupWizardAdvantageEasyAccessS3", resourceCulture);
            }
        }
        
        internal static string strBackupWizardAdvantageEncryption {
            get {
                return ResourceManager.GetString("strBackupWizardAdvantageEncryption", resourceCulture);
            }
        }
        
        internal static string strBackupWizardAdvantageSimplifiedFileStructure {
            get {
                return ResourceManager.GetString("strBackupWizardAdvantageSimplifiedFileStructure", resourceCulture);
            }
        }
        
        internal static string strBackupWizardAdvantageVersions {
            get {
                return ResourceManager.GetString("strBackupWizardAdvantageVersions", resourceCulture);
            }
        }
        
        internal static string strBackupWizardDisadvantageBlockLevelBackup {
            get {
                return ResourceManager.GetString("strBackupWizardDisadvantageBlockLevelBackup", resourceCulture);
            }
        }
        
        internal static string strBackupWizardDisadvantageBlockLevelBackup5GbLimit {
            get {
                return ResourceManager.GetString("strBackupWizardDisadvantageBlockLevelBackup5GbLimit", resourceCulture);
            }
        }
        
        internal static string strBackupWizardDisadvantageComplicateFileStructure {
            get {
                return ResourceManager.GetString("strBackupWizardDisadvantageComplicateFileStructure", resourceCulture);
            }
        }
        
        internal static string strBackupWizardDisadvantageEasyAccess {
            get {
                return ResourceManager.GetString("strBackupWizardDisadvantageEasyAccess", resourceCulture);
            }
        }
        
        internal static string strBackupWizardDisadvantageEasyAccessFilesystem {
            get {
                return ResourceManager.GetString("strBackupWizardDisadvantageEasyAccessFilesystem", resourceCulture);
            }
        }
        
        internal static string strBackupWizardDisadvantageEncryption {
            get {
                return ResourceManager.GetString("strBackupWizardDisadvantageEncryption", resourceCulture);
            }
        }
        
        internal static string strBackupWizardDisadvantageEncryptionS3 {
            get {
                return ResourceManager.GetString("strBackupWizardDisadvantageEncryptionS3", resourceCulture);
            }
        }
        
        internal static string strBackupWizardDisadvantageVersions {
            get {
                return ResourceManager.GetString("strBackupWizardDisadvantageVersions", resourceCulture);
            }
        }
        
        internal static string strBareMetalBackup {
            get {
                return ResourceManager.GetString("strBareMetalBackup", resourceCulture);
            }
        }
        
        internal static string strBeta {
            get {
                return ResourceManager.GetString("strBeta", resourceCulture);
            }
        }
        
        internal static string strBit {
            get {
                return ResourceManager.GetString("strBit", resourceCulture);
            }
        }
        
        internal static string strBucket {
            get {
                return ResourceManager.GetString("strBucket", resourceCulture);
            }
        }
        
        internal static string strBucketName {
            get {
                return ResourceManager.GetString("strBucketName", resourceCulture);
            }
        }
        
        internal static string strBucketNameIncorectWithTwoDots {
            get {
                return ResourceManager.GetString("strBucketNameIncorectWithTwoDots", resourceCulture);
            }
        }
        
        internal static string strBucketNameIsNotSpecified {
            get {
                return ResourceManager.GetString("strBucketNameIsNotSpecified", resourceCulture);
            }
        }
        
        internal static string strBuild {
            get {
                return ResourceManager.GetString("strBuild", resourceCulture);
            }
        }
        
        internal static string strByte {
            get {
                return ResourceManager.GetString("strByte", resourceCulture);
            }
        }
        
        internal static string strCancel {
            get {
                return ResourceManager.GetString("strCancel", resourceCulture);
            }
        }
        
        internal static string strCancelling {
            get {
                return ResourceManager.GetString("strCancelling", resourceCulture);
            }
        }
        
        internal static string strCannotGetServiceAccount {
            get {
                return ResourceManager.GetString("strCannotGetServiceAccount", resourceCulture);
            }
        }
        
        internal static string strCannotRunDesktopVersionOnServerOS {
            get {
                return ResourceManager.GetString("strCannotRunDesktopVersionOnServerOS", resourceCulture);
            }
        }
        
        internal static string strCBPasswordIsNotSpecified {
            get {
                return ResourceManager.GetString("strCBPasswordIsNotSpecified", resourceCulture);
            }
        }
        
        internal static string strChangeLanguageRestartConsole {
            get {
                return ResourceManager.GetString("strChangeLanguageRestartConsole", resourceCulture);
            }
        }
        
        internal static string strChangeLanguageRestartManually {
            get {
                return ResourceManager.GetString("strChangeLanguageRestartManually", resourceCulture);
            }
        }
        
        internal static string strCheckBoxUseBlocklevelBackupAdvanced {
            get {
                return ResourceManager.GetString("strCheckBoxUseBlocklevelBackupAdvanced", resourceCulture);
            }
        }
        
        internal static string strCheckBoxUseBlocklevelBackupSimple {
            get {
                return ResourceManager.GetString("strCheckBoxUseBlocklevelBackupSimple", resourceCulture);
            }
        }
        
        internal static string strCheckingForUpdate {
            get {
                return ResourceManager.GetString("strCheckingForUpdate", resourceCulture);
            }
        }
        
        internal static string strClickNextToCreateRestorePlan {
            get {
                return ResourceManager.GetString("strClickNextToCreateRestorePlan", resourceCulture);
            }
        }
        
        internal static string strClickNextToRestoring {
            get {
                return ResourceManager.GetString("strClickNextToRestoring", resourceCulture);
            }
        }
        
        internal static string strClodoAccount {
            get {
                return ResourceManager.GetString("strClodoAccount", resourceCulture);
            }
        }
        
        internal static string strClodoAccounts {
            get {
                return ResourceManager.GetString("strClodoAccounts", resourceCulture);
            }
        }
        
        internal static string strClodoStorage {
            get {
                return ResourceManager.GetString("strClodoStorage", resourceCulture);
            }
        }
        
        internal static string strClodoStorageAccount {
            get {
                return ResourceManager.GetString("strClodoStorageAccount", resourceCulture);
            }
        }
        
        internal static string strClose {
            get {
                return ResourceManager.GetString("strClose", resourceCulture);
            }
        }
        
        internal static string strCloud2CloudBackupNode {
            get {
                return ResourceManager.GetString("strCloud2CloudBackupNode", resourceCulture);
            }
        }
        
        internal static string strCloudBackupNode {
            get {
                return ResourceManager.GetString("strCloudBackupNode", resourceCulture);
            }
        }
        
        internal static string strCloudianAccount {
            get {
                return ResourceManager.GetString("strCloudianAccount", resourceCulture);
            }
        }
        
        internal static string strCloudianAccounts {
            get {
                return ResourceManager.GetString("strCloudianAccounts", resourceCulture);
            }
        }
        
        internal static string strCloudianRegisteredAccounts {
            get {
                return ResourceManager.GetString("strCloudianRegisteredAccounts", resourceCulture);
            }
        }
        
        internal static string strCloudianStorage {
            get {
                return ResourceManager.GetString("strCloudianStorage", resourceCulture);
            }
        }
        
        internal static string strCloudianStorageAccount {
            get {
                return ResourceManager.GetString("strCloudianStorageAccount", resourceCulture);
            }
        }
        
        internal static string strCloudItAccount {
            get {
                return ResourceManager.GetString("strCloudItAccount", resourceCulture);
            }
        }
        
        internal static string strCloudItAccounts {
            get {
                return ResourceManager.GetString("strCloudItAccounts", resourceCulture);
            }
        }
        
        internal static string strCloudItRegisteredAccounts {
            get {
                return ResourceManager.GetString("strCloudItRegisteredAccounts", resourceCulture);
            }
        }
        
        internal static string strCloudItStorage {
            get {
                return ResourceManager.GetString("strCloudItStorage", resourceCulture);
            }
        }
        
        internal static string strCloudItStorageAccount {
            get {
                return ResourceManager.GetString("strCloudItStorageAccount", resourceCulture);
            }
        }
        
        internal static string strCloudStorageSummaryText {
            get {
                return ResourceManager.GetString("strCloudStorageSummaryText", resourceCulture);
            }
        }
        
        internal static string strColumnBackupType {
            get {
                return ResourceManager.GetString("strColumnBackupType", resourceCulture);
            }
        }
        
        internal static string strColumnCompressed {
            get {
                return ResourceManager.GetString("strColumnCompressed", resourceCulture);
            }
        }
        
        internal static string strColumnEncrypted {
            get {
                return ResourceManager.GetString("strColumnEncrypted", resourceCulture);
            }
        }
        
        internal static string strColumnLastCompressedSize {
            get {
                return ResourceManager.GetString("strColumnLastCompressedSize", resourceCulture);
            }
        }
        
        internal static string strColumnLastModifyDate {
            get {
                return ResourceManager.GetString("strColumnLastModifyDate", resourceCulture);
            }
        }
        
        internal static string strColumnLastSize {
            get {
                return ResourceManager.GetString("strColumnLastSize", resourceCulture);
            }
        }
        
        internal static string strColumnName {
            get {
                return ResourceManager.GetString("strColumnName", resourceCulture);
            }
        }
        
        internal static string strColumnSelectedVirtualMachine {
            get {
                return ResourceManager.GetString("strColumnSelectedVirtualMachine", resourceCulture);
            }
        }
        
        internal static string strCompressAllFiles {
            get {
                return ResourceManager.GetString("strCompressAllFiles", resourceCulture);
            }
        }
        
        internal static string strCompressFileTypes {
            get {
                return ResourceManager.GetString("strCompressFileTypes", resourceCulture);
            }
        }
        
        internal static string strCompressionEncryptionSummary {
            get {
                return ResourceManager.GetString("strCompressionEncryptionSummary", resourceCulture);
            }
        }
        
        internal static string strCompressionOptions {
            get {
                return ResourceManager.GetString("strCompressionOptions", resourceCulture);
            }
        }
        
        internal static string strCompressionSummary {
            get {
                return ResourceManager.GetString("strCompressionSummary", resourceCulture);
            }
        }
        
        internal static string strConfigFileFilter {
            get {
                return ResourceManager.GetString("strConfigFileFilter", resourceCulture);
            }
        }
        
        internal static string strConfirmationEmailNotConfirmed {
            get {
                return ResourceManager.GetString("strConfirmationEmailNotConfirmed", resourceCulture);
            }
        }
        
        internal static string strConfirmationNotification {
            get {
                return ResourceManager.GetString("strConfirmationNotification", resourceCulture);
            }
        }
        
        internal static string strConnectingToMSSQLServer {
            get {
                return ResourceManager.GetString("strConnectingToMSSQLServer", resourceCulture);
            }
        }
        
        internal static string strConnectingToVMwareHost {
            get {
                return ResourceManager.GetString("strConnectingToVMwareHost", resourceCulture);
            }
        }
        
        internal static string strConnectionFailed {
            get {
                return ResourceManager.GetString("strConnectionFailed", resourceCulture);
            }
        }
        
        internal static string strConnectionFailedCheckCredentials {
            get {
                return ResourceManager.GetString("strConnectionFailedCheckCredentials", resourceCulture);
            }
        }
        
        internal static string strConnectionSuccess {
            get {
                return ResourceManager.GetString("strConnectionSuccess", resourceCulture);
            }
        }
        
        internal static string strConnectriaAccount {
            get {
                return ResourceManager.GetString("strConnectriaAccount", resourceCulture);
            }
        }
        
        internal static string strConnectriaAccounts {
            get {
                return ResourceManager.GetString("strConnectriaAccounts", resourceCulture);
            }
        }
        
        internal static string strConnectriaStorage {
            get {
                return ResourceManager.GetString("strConnectriaStorage", resourceCulture);
            }
        }
        
        internal static string strConnectriaStorageAccount {
            get {
                return ResourceManager.GetString("strConnectriaStorageAccount", resourceCulture);
            }
        }
        
        internal static string strConstantAccount {
            get {
                return ResourceManager.GetString("strConstantAccount", resourceCulture);
            }
        }
        
        internal static string strConstantAccounts {
            get {
                return ResourceManager.GetString("strConstantAccounts", resourceCulture);
            }
        }
        
        internal static string strConstantRegisteredAccounts {
            get {
                return ResourceManager.GetString("strConstantRegisteredAccounts", resourceCulture);
            }
        }
        
        internal static string strConstantStorage {
            get {
                return ResourceManager.GetString("strConstantStorage", resourceCulture);
            }
        }
        
        internal static string strConstantStorageAccount {
            get {
                return ResourceManager.GetString("strConstantStorageAccount", resourceCulture);
            }
        }
    }
}
