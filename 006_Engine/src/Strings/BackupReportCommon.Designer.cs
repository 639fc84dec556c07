//------------------------------------------------------------------------------
// Designer-style class over BackupReportCommon.resx: each string holds its own key, with " {0}".." {n}" where callers format values.
//------------------------------------------------------------------------------

namespace ResourcesEngine {
    using System;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class BackupReportCommon {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal BackupReportCommon() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("ResourcesEngine.BackupReportCommon", typeof(BackupReportCommon).Assembly);
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static string ActiveDirectorySync {
            get { return ResourceManager.GetString("ActiveDirectorySync", resourceCulture); }
        }

        public static string AlwaysUseVSS {
            get { return ResourceManager.GetString("AlwaysUseVSS", resourceCulture); }
        }

        public static string AppSettings {
            get { return ResourceManager.GetString("AppSettings", resourceCulture); }
        }

        public static string AuthEndpoint {
            get { return ResourceManager.GetString("AuthEndpoint", resourceCulture); }
        }

        public static string AuthorizationStatusBlockedByServer {
            get { return ResourceManager.GetString("AuthorizationStatusBlockedByServer", resourceCulture); }
        }

        public static string AuthorizationStatusNotRegistered {
            get { return ResourceManager.GetString("AuthorizationStatusNotRegistered", resourceCulture); }
        }

        public static string AuthorizationStatusRegistered {
            get { return ResourceManager.GetString("AuthorizationStatusRegistered", resourceCulture); }
        }

        public static string AuthorizationStatusTrial {
            get { return ResourceManager.GetString("AuthorizationStatusTrial", resourceCulture); }
        }

        public static string AuthorizationStatusTrialExpired {
            get { return ResourceManager.GetString("AuthorizationStatusTrialExpired", resourceCulture); }
        }

        public static string Backslash {
            get { return ResourceManager.GetString("Backslash", resourceCulture); }
        }

        public static string Backup {
            get { return ResourceManager.GetString("Backup", resourceCulture); }
        }

        public static string BackupDatabase {
            get { return ResourceManager.GetString("BackupDatabase", resourceCulture); }
        }

        public static string BackupHistory {
            get { return ResourceManager.GetString("BackupHistory", resourceCulture); }
        }

        public static string BackupPlanRestoreFromCustomPath {
            get { return ResourceManager.GetString("BackupPlanRestoreFromCustomPath", resourceCulture); }
        }

        public static string BackupSystemImage {
            get { return ResourceManager.GetString("BackupSystemImage", resourceCulture); }
        }

        public static string BandwidthLimit {
            get { return ResourceManager.GetString("BandwidthLimit", resourceCulture); }
        }

        public static string BandwidthLocalLimit {
            get { return ResourceManager.GetString("BandwidthLocalLimit", resourceCulture); }
        }

        public static string BandwidthScheduleLimit {
            get { return ResourceManager.GetString("BandwidthScheduleLimit", resourceCulture); }
        }

        public static string BandwidthScheduleMin {
            get { return ResourceManager.GetString("BandwidthScheduleMin", resourceCulture); }
        }

        public static string BandwidthScheduleMinLocal {
            get { return ResourceManager.GetString("BandwidthScheduleMinLocal", resourceCulture); }
        }

        public static string BandwidthScheduleUnlimited {
            get { return ResourceManager.GetString("BandwidthScheduleUnlimited", resourceCulture); }
        }

        public static string BlockSize {
            get { return ResourceManager.GetString("BlockSize", resourceCulture); }
        }

        public static string BlockedConnection {
            get { return ResourceManager.GetString("BlockedConnection", resourceCulture); }
        }

        public static string BufferSizeCustom {
            get { return ResourceManager.GetString("BufferSizeCustom", resourceCulture); }
        }

        public static string ClientDBVersion {
            get { return ResourceManager.GetString("ClientDBVersion", resourceCulture); }
        }

        public static string CloudExceptionError {
            get { return ResourceManager.GetString("CloudExceptionError", resourceCulture); }
        }

        public static string Conections {
            get { return ResourceManager.GetString("Conections", resourceCulture); }
        }

        public static string Connection {
            get { return ResourceManager.GetString("Connection", resourceCulture); }
        }

        public static string ConnectionExceptionError {
            get { return ResourceManager.GetString("ConnectionExceptionError", resourceCulture); }
        }

        public static string ConnectionFormatDisplayName {
            get { return ResourceManager.GetString("ConnectionFormatDisplayName", resourceCulture); }
        }

        public static string ConnectionTimeout {
            get { return ResourceManager.GetString("ConnectionTimeout", resourceCulture); }
        }

        public static string CreateLogFileException {
            get { return ResourceManager.GetString("CreateLogFileException", resourceCulture); }
        }

        public static string DBCreationDateTime {
            get { return ResourceManager.GetString("DBCreationDateTime", resourceCulture); }
        }

        public static string DBException {
            get { return ResourceManager.GetString("DBException", resourceCulture); }
        }

        public static string DBPath {
            get { return ResourceManager.GetString("DBPath", resourceCulture); }
        }

        public static string DBSchemaVersion {
            get { return ResourceManager.GetString("DBSchemaVersion", resourceCulture); }
        }

        public static string DBSize {
            get { return ResourceManager.GetString("DBSize", resourceCulture); }
        }

        public static string DBTablePath {
            get { return ResourceManager.GetString("DBTablePath", resourceCulture); }
        }

        public static string DetailsIgnored {
            get { return ResourceManager.GetString("DetailsIgnored", resourceCulture); }
        }

        public static string DoWorkException {
            get { return ResourceManager.GetString("DoWorkException", resourceCulture); }
        }

        public static string Duration {
            get { return ResourceManager.GetString("Duration", resourceCulture); }
        }

        public static string EncryptFilenames {
            get { return ResourceManager.GetString("EncryptFilenames", resourceCulture); }
        }

        public static string Endpoint {
            get { return ResourceManager.GetString("Endpoint", resourceCulture); }
        }

        public static string EngineVersion {
            get { return ResourceManager.GetString("EngineVersion", resourceCulture); }
        }

        public static string EnvironmentVariableFolderExists {
            get { return ResourceManager.GetString("EnvironmentVariableFolderExists", resourceCulture); }
        }

        public static string EnvironmentVariableFolderNotExists {
            get { return ResourceManager.GetString("EnvironmentVariableFolderNotExists", resourceCulture); }
        }

        public static string EnvironmentVariablePath {
            get { return ResourceManager.GetString("EnvironmentVariablePath", resourceCulture); }
        }

        public static string EnvironmentVariableSystem {
            get { return ResourceManager.GetString("EnvironmentVariableSystem", resourceCulture); }
        }

        public static string EnvironmentVariableUser {
            get { return ResourceManager.GetString("EnvironmentVariableUser", resourceCulture); }
        }

        public static string ExceptionIsElevated {
            get { return ResourceManager.GetString("ExceptionIsElevated", resourceCulture); }
        }

        public static string Exchange {
            get { return ResourceManager.GetString("Exchange", resourceCulture); }
        }

        public static string FailedToAttachFile {
            get { return ResourceManager.GetString("FailedToAttachFile", resourceCulture); }
        }

        public static string FilesAndSize {
            get { return ResourceManager.GetString("FilesAndSize", resourceCulture); }
        }

        public static string Folder {
            get { return ResourceManager.GetString("Folder", resourceCulture); }
        }

        public static string FolderSimple {
            get { return ResourceManager.GetString("FolderSimple", resourceCulture); }
        }

        public static string HistoryCopmressionInfo {
            get { return ResourceManager.GetString("HistoryCopmressionInfo", resourceCulture); }
        }

        public static string HistoryDatabase {
            get { return ResourceManager.GetString("HistoryDatabase", resourceCulture); }
        }

        public static string HistoryDiagnosticsInfo {
            get { return ResourceManager.GetString("HistoryDiagnosticsInfo", resourceCulture); }
        }

        public static string HistoryException {
            get { return ResourceManager.GetString("HistoryException", resourceCulture); }
        }

        public static string HistoryProcessInfo {
            get { return ResourceManager.GetString("HistoryProcessInfo", resourceCulture); }
        }

        public static string HistoryTransferInfo {
            get { return ResourceManager.GetString("HistoryTransferInfo", resourceCulture); }
        }

        public static string IncrementalBackup {
            get { return ResourceManager.GetString("IncrementalBackup", resourceCulture); }
        }

        public static string IsElevatedApp {
            get { return ResourceManager.GetString("IsElevatedApp", resourceCulture); }
        }

        public static string IsFullTrust {
            get { return ResourceManager.GetString("IsFullTrust", resourceCulture); }
        }

        public static string IsShared {
            get { return ResourceManager.GetString("IsShared", resourceCulture); }
        }

        public static string Language {
            get { return ResourceManager.GetString("Language", resourceCulture); }
        }

        public static string LastRun {
            get { return ResourceManager.GetString("LastRun", resourceCulture); }
        }

        public static string License {
            get { return ResourceManager.GetString("License", resourceCulture); }
        }

        public static string LogFilesException {
            get { return ResourceManager.GetString("LogFilesException", resourceCulture); }
        }

        public static string LoggingLevel {
            get { return ResourceManager.GetString("LoggingLevel", resourceCulture); }
        }

        public static string MachineID {
            get { return ResourceManager.GetString("MachineID", resourceCulture); }
        }

        public static string MachineName {
            get { return ResourceManager.GetString("MachineName", resourceCulture); }
        }

        public static string MaxRetryCount {
            get { return ResourceManager.GetString("MaxRetryCount", resourceCulture); }
        }

        public static string NetworkShareFormat {
            get { return ResourceManager.GetString("NetworkShareFormat", resourceCulture); }
        }

        public static string NetworkShares {
            get { return ResourceManager.GetString("NetworkShares", resourceCulture); }
        }

        public static string NoNetworkShares {
            get { return ResourceManager.GetString("NoNetworkShares", resourceCulture); }
        }

        public static string NotRecommended {
            get { return ResourceManager.GetString("NotRecommended", resourceCulture); }
        }

        public static string PerSecond {
            get { return ResourceManager.GetString("PerSecond", resourceCulture); }
        }

        public static string PlanException {
            get { return ResourceManager.GetString("PlanException", resourceCulture); }
        }

        public static string Plans {
            get { return ResourceManager.GetString("Plans", resourceCulture); }
        }

        public static string ProcessPriority {
            get { return ResourceManager.GetString("ProcessPriority", resourceCulture); }
        }

        public static string ProductName {
            get { return ResourceManager.GetString("ProductName", resourceCulture); }
        }

        public static string ProductType {
            get { return ResourceManager.GetString("ProductType", resourceCulture); }
        }

        public static string Restore {
            get { return ResourceManager.GetString("Restore", resourceCulture); }
        }

        public static string ScheduleInstantly {
            get { return ResourceManager.GetString("ScheduleInstantly", resourceCulture); }
        }

        public static string SettingsFolder {
            get { return ResourceManager.GetString("SettingsFolder", resourceCulture); }
        }

        public static string SimultaneousTransfers {
            get { return ResourceManager.GetString("SimultaneousTransfers", resourceCulture); }
        }

        public static string Summary {
            get { return ResourceManager.GetString("Summary", resourceCulture); }
        }

        public static string SupportsFolders {
            get { return ResourceManager.GetString("SupportsFolders", resourceCulture); }
        }

        public static string SupportsMultipart {
            get { return ResourceManager.GetString("SupportsMultipart", resourceCulture); }
        }

        public static string TempFileDeleteException {
            get { return ResourceManager.GetString("TempFileDeleteException", resourceCulture); }
        }

        public static string TimeFormat {
            get { return ResourceManager.GetString("TimeFormat", resourceCulture); }
        }

        public static string TimeFormatForOneDay {
            get { return ResourceManager.GetString("TimeFormatForOneDay", resourceCulture); }
        }

        public static string TimeFormatForSeveralDays {
            get { return ResourceManager.GetString("TimeFormatForSeveralDays", resourceCulture); }
        }

        public static string TrialSince {
            get { return ResourceManager.GetString("TrialSince", resourceCulture); }
        }

        public static string UnknownPlan {
            get { return ResourceManager.GetString("UnknownPlan", resourceCulture); }
        }

        public static string Unlimited {
            get { return ResourceManager.GetString("Unlimited", resourceCulture); }
        }

        public static string UseCompression {
            get { return ResourceManager.GetString("UseCompression", resourceCulture); }
        }

        public static string UseEncryption {
            get { return ResourceManager.GetString("UseEncryption", resourceCulture); }
        }

        public static string UseSSL {
            get { return ResourceManager.GetString("UseSSL", resourceCulture); }
        }

        public static string VACEmail {
            get { return ResourceManager.GetString("VACEmail", resourceCulture); }
        }

        public static string VACId {
            get { return ResourceManager.GetString("VACId", resourceCulture); }
        }

        public static string VersionInfo {
            get { return ResourceManager.GetString("VersionInfo", resourceCulture); }
        }

        public static string VolumeException {
            get { return ResourceManager.GetString("VolumeException", resourceCulture); }
        }

        public static string VolumeFormat {
            get { return ResourceManager.GetString("VolumeFormat", resourceCulture); }
        }

        public static string VolumeNetwork {
            get { return ResourceManager.GetString("VolumeNetwork", resourceCulture); }
        }

        public static string Volumes {
            get { return ResourceManager.GetString("Volumes", resourceCulture); }
        }

        public static string WebServiceSubmitError {
            get { return ResourceManager.GetString("WebServiceSubmitError", resourceCulture); }
        }
    }
}
