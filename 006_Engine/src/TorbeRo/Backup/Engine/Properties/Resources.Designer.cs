//------------------------------------------------------------------------------
// Designer-style class over Resources.resx: the engine's resource class. Each string holds its own key, with " {0}".." {n}" where callers format values; the report templates are XSLT that render what the report XML holds.
//------------------------------------------------------------------------------

namespace TorbeRo.Backup.Engine.Properties {
    using System;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("TorbeRo.Backup.Engine.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static string Account_Type_GoogleCloud {
            get { return ResourceManager.GetString("Account_Type_GoogleCloud", resourceCulture); }
        }

        public static string BackupStorage_CustomPathNode {
            get { return ResourceManager.GetString("BackupStorage_CustomPathNode", resourceCulture); }
        }

        public static string BaseCopyQueueCreator_MD5_Progress {
            get { return ResourceManager.GetString("BaseCopyQueueCreator_MD5_Progress", resourceCulture); }
        }

        public static string BaseVersionIs {
            get { return ResourceManager.GetString("BaseVersionIs", resourceCulture); }
        }

        public static string CreatingVSSSnapshotStatus {
            get { return ResourceManager.GetString("CreatingVSSSnapshotStatus", resourceCulture); }
        }

        public static string DeleteVersionInfo {
            get { return ResourceManager.GetString("DeleteVersionInfo", resourceCulture); }
        }

        public static string Error_VaultNotExist {
            get { return ResourceManager.GetString("Error_VaultNotExist", resourceCulture); }
        }

        public static string RestoreFileInfo {
            get { return ResourceManager.GetString("RestoreFileInfo", resourceCulture); }
        }

        public static string RestoreFileInfoNoHistory {
            get { return ResourceManager.GetString("RestoreFileInfoNoHistory", resourceCulture); }
        }

        public static string StatusFileExtension {
            get { return ResourceManager.GetString("StatusFileExtension", resourceCulture); }
        }

        public static string VSSSnapshotTimestampError {
            get { return ResourceManager.GetString("VSSSnapshotTimestampError", resourceCulture); }
        }

        public static string VSS_NotSupported {
            get { return ResourceManager.GetString("VSS_NotSupported", resourceCulture); }
        }

        public static string backup_detailed_report {
            get { return ResourceManager.GetString("backup_detailed_report", resourceCulture); }
        }

        public static string backup_notification_common {
            get { return ResourceManager.GetString("backup_notification_common", resourceCulture); }
        }

        public static string backup_notification_exchange {
            get { return ResourceManager.GetString("backup_notification_exchange", resourceCulture); }
        }

        public static string backup_notification_files {
            get { return ResourceManager.GetString("backup_notification_files", resourceCulture); }
        }

        public static string backup_notification_sql {
            get { return ResourceManager.GetString("backup_notification_sql", resourceCulture); }
        }

        public static string backup_notification_system {
            get { return ResourceManager.GetString("backup_notification_system", resourceCulture); }
        }

        public static string backup_notification_vmware {
            get { return ResourceManager.GetString("backup_notification_vmware", resourceCulture); }
        }

        public static string driveIsEmptyError {
            get { return ResourceManager.GetString("driveIsEmptyError", resourceCulture); }
        }

        public static string enumDBFilesStarted {
            get { return ResourceManager.GetString("enumDBFilesStarted", resourceCulture); }
        }

        public static string errPlanNotFound {
            get { return ResourceManager.GetString("errPlanNotFound", resourceCulture); }
        }

        public static string errorAnotherSystemImageBackupPlanIsRunning {
            get { return ResourceManager.GetString("errorAnotherSystemImageBackupPlanIsRunning", resourceCulture); }
        }

        public static string errorBackupServiceInavailable {
            get { return ResourceManager.GetString("errorBackupServiceInavailable", resourceCulture); }
        }

        public static string errorCannoChangeDirectoryPermissions {
            get { return ResourceManager.GetString("errorCannoChangeDirectoryPermissions", resourceCulture); }
        }

        public static string errorDatabaseKeyNotFound {
            get { return ResourceManager.GetString("errorDatabaseKeyNotFound", resourceCulture); }
        }

        public static string errorEmptyPath {
            get { return ResourceManager.GetString("errorEmptyPath", resourceCulture); }
        }

        public static string errorMessageFileExistsAndWillBeSkipped {
            get { return ResourceManager.GetString("errorMessageFileExistsAndWillBeSkipped", resourceCulture); }
        }

        public static string errorMissedDatabaseBackup {
            get { return ResourceManager.GetString("errorMissedDatabaseBackup", resourceCulture); }
        }

        public static string errorRemoteObjectExpired {
            get { return ResourceManager.GetString("errorRemoteObjectExpired", resourceCulture); }
        }

        public static string errorVSSWipeArtifacts {
            get { return ResourceManager.GetString("errorVSSWipeArtifacts", resourceCulture); }
        }

        public static string eventSinkExistsMessage {
            get { return ResourceManager.GetString("eventSinkExistsMessage", resourceCulture); }
        }

        public static string importCancelled {
            get { return ResourceManager.GetString("importCancelled", resourceCulture); }
        }

        public static string importDeviceError {
            get { return ResourceManager.GetString("importDeviceError", resourceCulture); }
        }

        public static string importDeviceReturned {
            get { return ResourceManager.GetString("importDeviceReturned", resourceCulture); }
        }

        public static string importExpired {
            get { return ResourceManager.GetString("importExpired", resourceCulture); }
        }

        public static string importInProgress {
            get { return ResourceManager.GetString("importInProgress", resourceCulture); }
        }

        public static string importInvalidSignature {
            get { return ResourceManager.GetString("importInvalidSignature", resourceCulture); }
        }

        public static string importJobIsReadyBackupShouldBeDone {
            get { return ResourceManager.GetString("importJobIsReadyBackupShouldBeDone", resourceCulture); }
        }

        public static string importMissingDevice {
            get { return ResourceManager.GetString("importMissingDevice", resourceCulture); }
        }

        public static string importMissingSignature {
            get { return ResourceManager.GetString("importMissingSignature", resourceCulture); }
        }

        public static string importPending {
            get { return ResourceManager.GetString("importPending", resourceCulture); }
        }

        public static string importSuccess {
            get { return ResourceManager.GetString("importSuccess", resourceCulture); }
        }

        public static string importSuccessWithErrors {
            get { return ResourceManager.GetString("importSuccessWithErrors", resourceCulture); }
        }

        public static string importUnsupportedDeviceType {
            get { return ResourceManager.GetString("importUnsupportedDeviceType", resourceCulture); }
        }

        public static string importUnsupportedFileFormat {
            get { return ResourceManager.GetString("importUnsupportedFileFormat", resourceCulture); }
        }

        public static string importUnsupportedPowerSupply {
            get { return ResourceManager.GetString("importUnsupportedPowerSupply", resourceCulture); }
        }

        public static string importYouCanSendDiskToAWS {
            get { return ResourceManager.GetString("importYouCanSendDiskToAWS", resourceCulture); }
        }

        public static string messageAccountIsNotDefined {
            get { return ResourceManager.GetString("messageAccountIsNotDefined", resourceCulture); }
        }

        public static string myBookmarksBackupPlan {
            get { return ResourceManager.GetString("myBookmarksBackupPlan", resourceCulture); }
        }

        public static string myDocumentsBackupPlan {
            get { return ResourceManager.GetString("myDocumentsBackupPlan", resourceCulture); }
        }

        public static string myPicturesBackupPlan {
            get { return ResourceManager.GetString("myPicturesBackupPlan", resourceCulture); }
        }

        public static string noSnapshotError {
            get { return ResourceManager.GetString("noSnapshotError", resourceCulture); }
        }

        public static string noVSSDriveError {
            get { return ResourceManager.GetString("noVSSDriveError", resourceCulture); }
        }

        public static string planStatusDescription_InterruptedByStopAfter {
            get { return ResourceManager.GetString("planStatusDescription_InterruptedByStopAfter", resourceCulture); }
        }

        public static string shrinkDatabase_clearing {
            get { return ResourceManager.GetString("shrinkDatabase_clearing", resourceCulture); }
        }

        public static string shrinkDatabase_completed {
            get { return ResourceManager.GetString("shrinkDatabase_completed", resourceCulture); }
        }

        public static string shrinkDatabase_removingAccountData {
            get { return ResourceManager.GetString("shrinkDatabase_removingAccountData", resourceCulture); }
        }

        public static string shrinkDatabase_starting {
            get { return ResourceManager.GetString("shrinkDatabase_starting", resourceCulture); }
        }

        public static string snapshotDriveMessage {
            get { return ResourceManager.GetString("snapshotDriveMessage", resourceCulture); }
        }

        public static string snapshotFailedMessage {
            get { return ResourceManager.GetString("snapshotFailedMessage", resourceCulture); }
        }

        public static string strActivationFailed {
            get { return ResourceManager.GetString("strActivationFailed", resourceCulture); }
        }

        public static string strActivationFailed2 {
            get { return ResourceManager.GetString("strActivationFailed2", resourceCulture); }
        }

        public static string strActivationFailed3 {
            get { return ResourceManager.GetString("strActivationFailed3", resourceCulture); }
        }

        public static string strActivationFailedResetLimit {
            get { return ResourceManager.GetString("strActivationFailedResetLimit", resourceCulture); }
        }

        public static string strActivationFailed_InvalidEmail {
            get { return ResourceManager.GetString("strActivationFailed_InvalidEmail", resourceCulture); }
        }

        public static string strBackupDatabase {
            get { return ResourceManager.GetString("strBackupDatabase", resourceCulture); }
        }

        public static string strBytes {
            get { return ResourceManager.GetString("strBytes", resourceCulture); }
        }

        public static string strConnectingTo {
            get { return ResourceManager.GetString("strConnectingTo", resourceCulture); }
        }

        public static string strCreatingSnapshotVM {
            get { return ResourceManager.GetString("strCreatingSnapshotVM", resourceCulture); }
        }

        public static string strCurrentStatusSearch {
            get { return ResourceManager.GetString("strCurrentStatusSearch", resourceCulture); }
        }

        public static string strDatabaseBackupTypeDiff {
            get { return ResourceManager.GetString("strDatabaseBackupTypeDiff", resourceCulture); }
        }

        public static string strDatabaseBackupTypeFull {
            get { return ResourceManager.GetString("strDatabaseBackupTypeFull", resourceCulture); }
        }

        public static string strDatabaseBackupTypeLog {
            get { return ResourceManager.GetString("strDatabaseBackupTypeLog", resourceCulture); }
        }

        public static string strDefaultPlanMyDocs {
            get { return ResourceManager.GetString("strDefaultPlanMyDocs", resourceCulture); }
        }

        public static string strDefaultPlanMyPics {
            get { return ResourceManager.GetString("strDefaultPlanMyPics", resourceCulture); }
        }

        public static string strDefaultRestoreMessageSubject {
            get { return ResourceManager.GetString("strDefaultRestoreMessageSubject", resourceCulture); }
        }

        public static string strDeletingSnapshot {
            get { return ResourceManager.GetString("strDeletingSnapshot", resourceCulture); }
        }

        public static string strErrorDatabaseNotFound {
            get { return ResourceManager.GetString("strErrorDatabaseNotFound", resourceCulture); }
        }

        public static string strErrorFileDoesNotExistOnStorage {
            get { return ResourceManager.GetString("strErrorFileDoesNotExistOnStorage", resourceCulture); }
        }

        public static string strErrorOneOrMoreDatabaseNotFound {
            get { return ResourceManager.GetString("strErrorOneOrMoreDatabaseNotFound", resourceCulture); }
        }

        public static string strErrorOneOrMoreVMwareNotFound {
            get { return ResourceManager.GetString("strErrorOneOrMoreVMwareNotFound", resourceCulture); }
        }

        public static string strErrorRestoreDatabaseError {
            get { return ResourceManager.GetString("strErrorRestoreDatabaseError", resourceCulture); }
        }

        public static string strErrorVMwareNotFound {
            get { return ResourceManager.GetString("strErrorVMwareNotFound", resourceCulture); }
        }

        public static string strGB {
            get { return ResourceManager.GetString("strGB", resourceCulture); }
        }

        public static string strInstantBackupStartsIn {
            get { return ResourceManager.GetString("strInstantBackupStartsIn", resourceCulture); }
        }

        public static string strKB {
            get { return ResourceManager.GetString("strKB", resourceCulture); }
        }

        public static string strKbps {
            get { return ResourceManager.GetString("strKbps", resourceCulture); }
        }

        public static string strMB {
            get { return ResourceManager.GetString("strMB", resourceCulture); }
        }

        public static string strMbps {
            get { return ResourceManager.GetString("strMbps", resourceCulture); }
        }

        public static string strMessageCopyFile2 {
            get { return ResourceManager.GetString("strMessageCopyFile2", resourceCulture); }
        }

        public static string strMessageCopyFilePluralDifferentialSimple {
            get { return ResourceManager.GetString("strMessageCopyFilePluralDifferentialSimple", resourceCulture); }
        }

        public static string strMessageFileAccessDenied {
            get { return ResourceManager.GetString("strMessageFileAccessDenied", resourceCulture); }
        }

        public static string strMessageFileSizeLimitExceeded {
            get { return ResourceManager.GetString("strMessageFileSizeLimitExceeded", resourceCulture); }
        }

        public static string strMessageFolderAccessDenied {
            get { return ResourceManager.GetString("strMessageFolderAccessDenied", resourceCulture); }
        }

        public static string strMessageIgnoringDatabaseFile {
            get { return ResourceManager.GetString("strMessageIgnoringDatabaseFile", resourceCulture); }
        }

        public static string strMessagePathNotFound {
            get { return ResourceManager.GetString("strMessagePathNotFound", resourceCulture); }
        }

        public static string strMessageWarning {
            get { return ResourceManager.GetString("strMessageWarning", resourceCulture); }
        }

        public static string strMyBookmarksBackupPlan {
            get { return ResourceManager.GetString("strMyBookmarksBackupPlan", resourceCulture); }
        }

        public static string strPluralWord {
            get { return ResourceManager.GetString("strPluralWord", resourceCulture); }
        }

        public static string strRestartingInSecMessage {
            get { return ResourceManager.GetString("strRestartingInSecMessage", resourceCulture); }
        }

        public static string strRestoreError {
            get { return ResourceManager.GetString("strRestoreError", resourceCulture); }
        }

        public static string strRestoringDatabase {
            get { return ResourceManager.GetString("strRestoringDatabase", resourceCulture); }
        }

        public static string strRetryingOperationIn {
            get { return ResourceManager.GetString("strRetryingOperationIn", resourceCulture); }
        }

        public static string strTB {
            get { return ResourceManager.GetString("strTB", resourceCulture); }
        }

        public static string strTrialKeyHasBeenAlreadyRequested {
            get { return ResourceManager.GetString("strTrialKeyHasBeenAlreadyRequested", resourceCulture); }
        }

        public static string strTrialRequestFailed {
            get { return ResourceManager.GetString("strTrialRequestFailed", resourceCulture); }
        }

        public static string strWeEncounteredAnError {
            get { return ResourceManager.GetString("strWeEncounteredAnError", resourceCulture); }
        }

        public static string strYouSuccessfullyActivatedProduct {
            get { return ResourceManager.GetString("strYouSuccessfullyActivatedProduct", resourceCulture); }
        }

        public static string stringSMTPMessageResultCompleted {
            get { return ResourceManager.GetString("stringSMTPMessageResultCompleted", resourceCulture); }
        }

        public static string stringSMTPMessageResultWithWarnings {
            get { return ResourceManager.GetString("stringSMTPMessageResultWithWarnings", resourceCulture); }
        }

        public static string stringSMTPTestMessageBody {
            get { return ResourceManager.GetString("stringSMTPTestMessageBody", resourceCulture); }
        }

        public static string stringSMTPTestMessageSubject {
            get { return ResourceManager.GetString("stringSMTPTestMessageSubject", resourceCulture); }
        }

        public static string unableToGetDriveInfoErrorMessage {
            get { return ResourceManager.GetString("unableToGetDriveInfoErrorMessage", resourceCulture); }
        }

        public static string unableToGetDriveLetterErrorMessage {
            get { return ResourceManager.GetString("unableToGetDriveLetterErrorMessage", resourceCulture); }
        }

        public static string vss_redistributable_missed_log {
            get { return ResourceManager.GetString("vss_redistributable_missed_log", resourceCulture); }
        }

        public static string vss_redistributable_missed_x64_args {
            get { return ResourceManager.GetString("vss_redistributable_missed_x64_args", resourceCulture); }
        }

        public static string vss_redistributable_missed_x64_link {
            get { return ResourceManager.GetString("vss_redistributable_missed_x64_link", resourceCulture); }
        }

        public static string vss_redistributable_missed_x86_args {
            get { return ResourceManager.GetString("vss_redistributable_missed_x86_args", resourceCulture); }
        }

        public static string vss_redistributable_missed_x86_link {
            get { return ResourceManager.GetString("vss_redistributable_missed_x86_link", resourceCulture); }
        }

        public static string vss_requestedWrongDriveSnapshot {
            get { return ResourceManager.GetString("vss_requestedWrongDriveSnapshot", resourceCulture); }
        }

        public static string strErrorAccountIsNotDefined {
            get { return ResourceManager.GetString("strErrorAccountIsNotDefined", resourceCulture); }
        }

        public static string strBandwidthScheduleCloudDescription {
            get { return ResourceManager.GetString("strBandwidthScheduleCloudDescription", resourceCulture); }
        }

        public static string strBandwidthScheduleLocalDescription {
            get { return ResourceManager.GetString("strBandwidthScheduleLocalDescription", resourceCulture); }
        }

        public static string strSpeedFromSizeString {
            get { return ResourceManager.GetString("strSpeedFromSizeString", resourceCulture); }
        }

        public static string strUnlimited {
            get { return ResourceManager.GetString("strUnlimited", resourceCulture); }
        }

        public static string VSSWriterStatusExceptionMessage {
            get { return ResourceManager.GetString("VSSWriterStatusExceptionMessage", resourceCulture); }
        }
    

        public static string SystemFilePathFilter {
            get { return ResourceManager.GetString("SystemFilePathFilter", resourceCulture); }
        }

        public static string SystemPlanPath {
            get { return ResourceManager.GetString("SystemPlanPath", resourceCulture); }
        }

        public static string SystemLogFilePath {
            get { return ResourceManager.GetString("SystemLogFilePath", resourceCulture); }
        }

        public static string DotDelim {
            get { return ResourceManager.GetString("DotDelim", resourceCulture); }
        }

        public static string NewPlanFileName {
            get { return ResourceManager.GetString("NewPlanFileName", resourceCulture); }
        }

        public static string MergedPlanNameFormat {
            get { return ResourceManager.GetString("MergedPlanNameFormat", resourceCulture); }
        }

        public static string ErrCantRetriveProcInfo {
            get { return ResourceManager.GetString("ErrCantRetriveProcInfo", resourceCulture); }
        }

        public static string ErrChangingPlanStatus {
            get { return ResourceManager.GetString("ErrChangingPlanStatus", resourceCulture); }
        }

        public static string ErrDeleteFileFailed {
            get { return ResourceManager.GetString("ErrDeleteFileFailed", resourceCulture); }
        }

        public static string ErrDeletePlanFailed {
            get { return ResourceManager.GetString("ErrDeletePlanFailed", resourceCulture); }
        }

        public static string ErrLoadPlanFileFailedFormat {
            get { return ResourceManager.GetString("ErrLoadPlanFileFailedFormat", resourceCulture); }
        }

        public static string ErrNullStatus {
            get { return ResourceManager.GetString("ErrNullStatus", resourceCulture); }
        }

        public static string ErrOutOfMemory {
            get { return ResourceManager.GetString("ErrOutOfMemory", resourceCulture); }
        }

        public static string ErrPlanAlreadyPresent {
            get { return ResourceManager.GetString("ErrPlanAlreadyPresent", resourceCulture); }
        }

        public static string ErrPlanNotFound {
            get { return ResourceManager.GetString("ErrPlanNotFound", resourceCulture); }
        }

        public static string ErrPlanNotFoundDelete {
            get { return ResourceManager.GetString("ErrPlanNotFoundDelete", resourceCulture); }
        }

        public static string ErrPlanNullWhenRefreshing {
            get { return ResourceManager.GetString("ErrPlanNullWhenRefreshing", resourceCulture); }
        }

        public static string ErrWrongConfigWatcherChangeType {
            get { return ResourceManager.GetString("ErrWrongConfigWatcherChangeType", resourceCulture); }
        }

        public static string ErrWrongConfigWatcherChangeTypeGeneric {
            get { return ResourceManager.GetString("ErrWrongConfigWatcherChangeTypeGeneric", resourceCulture); }
        }

        public static string SuccessWrongConfigWatcherChangeType {
            get { return ResourceManager.GetString("SuccessWrongConfigWatcherChangeType", resourceCulture); }
        }

        public static string TraceCreateWatcher {
            get { return ResourceManager.GetString("TraceCreateWatcher", resourceCulture); }
        }

        public static string strNextRestoreStatusCheck {
            get { return ResourceManager.GetString("strNextRestoreStatusCheck", resourceCulture); }
        }

        public static string strCantSaveHistory {
            get { return ResourceManager.GetString("strCantSaveHistory", resourceCulture); }
        }

        public static string myProcessNotFound {
            get { return ResourceManager.GetString("myProcessNotFound", resourceCulture); }
        }
    }
}
