namespace TorbeRo.Client.Command
{
    /// <summary>What a CommandEventArgs asks the command factory for.</summary>
    public enum CommandType
    {
        /// <summary>Copy the objects into the destination folder (upload or download by the clients involved).</summary>
        Copy,
        DeleteObjects,
        /// <summary>Create the destination folder (one folder of a backup).</summary>
        UploadFolder,
        /// <summary>Copy a folder with everything below it into the destination folder.</summary>
        UploadDirectory,
        UploadStream,
        DownloadStream,
        DifferentialUpload,
        DifferentialUploadAdvanced,
        RestoreDifferential,
        CancelCloudCommand,
        DeleteMultipartUpload,
        Search,
        Zip,
        Custom3
    }

    public enum TransferDirection
    {
        Upload,
        Download,
        Both
    }
}
