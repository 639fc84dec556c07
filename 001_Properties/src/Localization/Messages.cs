// Hidden strings of the command line (Localization.Messages), a class the first commit names but does not hold.
// Each member returns its own name (shared/PLAN.md, "Hidden strings and missing resources"),
// except where a comment names the value another file of the first commit states in plain.
namespace Localization
{
    internal static class Messages
    {
        public static string AccountNotFound() { return "AccountNotFound"; }
        public static string AccountNotSpecified() { return "AccountNotSpecified"; }
        public static string AccountOptionAlias() { return "AccountOptionAlias"; }
        public static string AccountOptionDescription() { return "AccountOptionDescription"; }
        public static string AccountOptionName() { return "AccountOptionName"; }
        public static string ArgumentErrorsFound() { return "ArgumentErrorsFound"; }
        public static string BackupCommandAlias() { return "BackupCommandAlias"; }
        public static string BackupCommandDescription() { return "BackupCommandDescription"; }
        public static string BackupCommandName() { return "BackupCommandName"; }
        public static string BackupCommandShortAlias() { return "BackupCommandShortAlias"; }
        public static string BackupCompleted() { return "BackupCompleted"; }
        public static string BackupExample() { return "BackupExample"; }
        public static string BackupExampleDescription() { return "BackupExampleDescription"; }
        public static string BackupFolderExample() { return "BackupFolderExample"; }
        public static string BackupFolderExampleDescription() { return "BackupFolderExampleDescription"; }
        public static string BackupHelpDescription() { return "BackupHelpDescription"; }
        public static string BackupSize() { return "BackupSize"; }
        public static string BackupSpeed() { return "BackupSpeed"; }
        public static string BackupUsage() { return "BackupUsage"; }
        public static string CannotCreateDestination() { return "CannotCreateDestination"; }
        public static string CommandLineWas() { return "CommandLineWas"; }
        public static string CopyFailed() { return "CopyFailed"; }
        public static string DefaultKeyword() { return "DefaultKeyword"; }
        public static string DestinationDefault() { return "DestinationDefault"; }
        public static string DestinationDefaultKeyword() { return "DestinationDefaultKeyword"; }
        public static string DestinationOptionAlias() { return "DestinationOptionAlias"; }
        public static string DestinationOptionDescription() { return "DestinationOptionDescription"; }
        public static string DestinationOptionName() { return "DestinationOptionName"; }
        public static string ErrorWithDetails() { return "ErrorWithDetails"; }
        public static string ErrorWithMessage() { return "ErrorWithMessage"; }
        public static string FailedFiles() { return "FailedFiles"; }
        public static string FileAdded() { return "FileAdded"; }
        public static string FileMaskApplied() { return "FileMaskApplied"; }
        public static string FileMaskOptionDescription() { return "FileMaskOptionDescription"; }
        public static string FileMaskOptionName() { return "FileMaskOptionName"; }
        public static string FileNotFound() { return "FileNotFound"; }
        public static string FilesOptionAlias() { return "FilesOptionAlias"; }
        public static string FilesOptionDescription() { return "FilesOptionDescription"; }
        public static string FilesOptionName() { return "FilesOptionName"; }
        public static string FolderAdded() { return "FolderAdded"; }
        public static string FolderNotFound() { return "FolderNotFound"; }
        public static string FoldersOptionAlias() { return "FoldersOptionAlias"; }
        public static string FoldersOptionDescription() { return "FoldersOptionDescription"; }
        public static string FoldersOptionName() { return "FoldersOptionName"; }
        public static string ForceCopyEnabled() { return "ForceCopyEnabled"; }
        public static string ForceCopyOptionAlias() { return "ForceCopyOptionAlias"; }
        public static string ForceCopyOptionDescription() { return "ForceCopyOptionDescription"; }
        public static string ForceCopyOptionName() { return "ForceCopyOptionName"; }
        public static string FullCopyEnabled() { return "FullCopyEnabled"; }
        public static string FullCopyOptionAlias() { return "FullCopyOptionAlias"; }
        public static string FullCopyOptionDescription() { return "FullCopyOptionDescription"; }
        public static string FullCopyOptionName() { return "FullCopyOptionName"; }
        public static string GeneralHelpDescription() { return "GeneralHelpDescription"; }
        public static string HelpAliasLong() { return "HelpAliasLong"; }
        public static string HelpAliasQuestion() { return "HelpAliasQuestion"; }
        public static string HelpAliasShort() { return "HelpAliasShort"; }
        public static string HelpAliasSlash() { return "HelpAliasSlash"; }
        public static string HelpOptionName() { return "HelpOptionName"; }
        public static string InvalidArgument() { return "InvalidArgument"; }
        public static string InvalidTimestamp() { return "InvalidTimestamp"; }
        public static string LatestKeyword() { return "LatestKeyword"; }
        public static string ProcessingFile() { return "ProcessingFile"; }
        public static string QuietCommandMarker() { return "QuietCommandMarker"; }
        public static string SkippedFiles() { return "SkippedFiles"; }
        public static string SourcePathOptionDescription() { return "SourcePathOptionDescription"; }
        public static string SourcePathOptionName() { return "SourcePathOptionName"; }
        public static string StartupMessage() { return "StartupMessage"; }
        public static string StartupTrace() { return "StartupTrace"; }
        public static string StorageIsValid() { return "StorageIsValid"; }
        public static string SupportContact() { return "SupportContact"; }
        public static string TimestampDefaultFormat() { return "TimestampDefaultFormat"; }
        public static string TimestampOptionAlias() { return "TimestampOptionAlias"; }
        public static string TimestampOptionDescription() { return "TimestampOptionDescription"; }
        public static string TimestampOptionName() { return "TimestampOptionName"; }
        public static string UnhandledError() { return "UnhandledError"; }
        public static string UploadedFiles() { return "UploadedFiles"; }
        public static string UsingAccount() { return "UsingAccount"; }
        public static string UsingDefaultDestination() { return "UsingDefaultDestination"; }
        public static string UsingDestination() { return "UsingDestination"; }
    }
}
