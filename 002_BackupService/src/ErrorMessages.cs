// Hidden strings of the backup worker's error texts (ErrorMessages): each member returns its own name.
internal static class ErrorMessages
{
    /// <summary>
    /// Each value is the member's own name, so renaming a member without changing its string, or
    /// the reverse, breaks that match. None holds a placeholder; passed to a format call, they
    /// print as the bare name.
    /// </summary>
    public static string ActionFailed() { return "ActionFailed"; }
    public static string ComponentErrorDescription() { return "ComponentErrorDescription"; }
    public static string FileSizeLimitExceeded() { return "FileSizeLimitExceeded"; }
    public static string GetServerFileListFailed() { return "GetServerFileListFailed"; }
    public static string GetUploadFailedFilesWithDifferentTimestamp() { return "GetUploadFailedFilesWithDifferentTimestamp"; }
    public static string GetUploadFailedMessage() { return "GetUploadFailedMessage"; }
    public static string ImportError() { return "ImportError"; }
    public static string ImportingDataNotPerformed() { return "ImportingDataNotPerformed"; }
    public static string IncorrectAwsKey() { return "IncorrectAwsKey"; }
    public static string MissedBackups() { return "MissedBackups"; }
    public static string Process2NoScannedFiles() { return "Process2NoScannedFiles"; }
    public static string SmartMasksFailed() { return "SmartMasksFailed"; }
    public static string SomeFilesFailedScanning() { return "SomeFilesFailedScanning"; }
    public static string WarningErrorCopyingFile() { return "WarningErrorCopyingFile"; }
}
