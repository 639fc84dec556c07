using System;
using TorbeRo.Base.Encryption;
using TorbeRo.Base.Options;

namespace TorbeRo.Client.Options
{
    public enum OverwriteAction
    {
        Ask,
        Overwrite,
        Skip,
        OverwriteIfNewer
    }

    /// <summary>Process-wide options of the storage clients, set by the engine before it builds a client.</summary>
    public class AppConfiguration
    {
        private static readonly AppConfiguration instance = new AppConfiguration();
        private readonly ClientOptions options = new ClientOptions();

        public static AppConfiguration Instance
        {
            get { return instance; }
        }

        public static AppConfiguration GetInstance()
        {
            return instance;
        }

        public static AppConfiguration GetEngineSettings()
        {
            return instance;
        }

        public ClientOptions Options
        {
            get { return options; }
        }

        /// <summary>The same options as Options.</summary>
        public ClientOptions Settings
        {
            get { return options; }
        }

        public ClientOptions GetOptions()
        {
            return options;
        }

        /// <summary>The same options as Options.</summary>
        public ClientOptions GetConfiguration()
        {
            return options;
        }

        public ClientOptions GetSettings() { return options; }
    }

    public class ClientOptions
    {
        private readonly GeneralOptions general = new GeneralOptions();
        private readonly CopyMoveOptions copyMove = new CopyMoveOptions();
        private readonly AdvancedOptions advanced = new AdvancedOptions();

        public GeneralOptions GeneralOptions { get { return general; } }

        public CopyMoveOptions CopyMoveOptions { get { return copyMove; } }

        public AdvancedOptions AdvancedOptions { get { return advanced; } }

        /// <summary>Which HTTP headers of a stored object the service sets itself.</summary>
        public HttpHeaderSettings HttpHeaders { get { return httpHeaders; } }

        private readonly HttpHeaderSettings httpHeaders = new HttpHeaderSettings();
    }

    public class GeneralOptions
    {
        public GeneralOptions()
        {
            RetryAttempts = 3;
            RetryInterval = 100;
            TransferBufferSize = 81920;
        }

        /// <summary>Tries of a failed request.</summary>
        public int RetryAttempts { get; set; }

        /// <summary>Milliseconds between tries (the console's connection options set it in steps of 100).</summary>
        public int RetryInterval { get; set; }

        public bool TransferBufferUseCustomSize { get; private set; }

        public int TransferBufferSize { get; private set; }

        public bool CheckFileConsistency { get; private set; }

        public void SetTransferBufferUseCustomSize(bool value) { TransferBufferUseCustomSize = value; }

        public void SetTransferBufferSize(int value) { TransferBufferSize = value; }

        public void SetTransferBufferSize(long value) { TransferBufferSize = (int)Math.Min(int.MaxValue, value); }

        public void SetCheckFileConsistency(bool value) { CheckFileConsistency = value; }
    }

    public class CopyMoveOptions
    {
        public OverwriteAction OverwriteAction { get; private set; }

        public PermissionsInheritance PermissionsInheritance { get; private set; }

        public bool SuppressMoves { get; private set; }

        public bool UnixIncrementalPath { get; private set; }

        public bool ShareReadWriteModeOnError { get; private set; }

        public void SetOverwriteAction(OverwriteAction value) { OverwriteAction = value; }

        public void SetPermissionsInheritance(PermissionsInheritance value) { PermissionsInheritance = value; }

        public void SetSuppressMoves(bool value) { SuppressMoves = value; }

        public void SetUnixIncrementalPath(bool value) { UnixIncrementalPath = value; }

        public void SetShareReadWriteModeOnError(bool value) { ShareReadWriteModeOnError = value; }

        /// <summary>Largest upload in GB; 0 means none.</summary>
        public long GetUploadLimitGb() { return 0; }

        /// <summary>A copied file takes the access list of its source.</summary>
        public bool CopySourceAcl { get; set; }

        /// <summary>A file that overwrites another keeps the access list of the one it replaces.</summary>
        public bool KeepDestinationAcl { get; set; }

        /// <summary>A copy keeps both the destination's headers and its own (else its own replace them).</summary>
        public bool KeepBothHeaders { get; set; }

        /// <summary>Copies within one storage are made by the server, not read and written back.</summary>
        public bool ServerSideCopy { get; set; }

        /// <summary>A server-side copy takes the headers of its source.</summary>
        public bool CopyHeaders { get; set; }




        public bool IsServerSideCopy() { return ServerSideCopy; }

        public bool ShouldCopyHeaders() { return CopyHeaders; }
    }

    public class AdvancedOptions
    {
        public AdvancedOptions()
        {
            ThreadCount = 1;
            ChunkSizeKB = 10 * 1024;
            CommandQueueSizeLimit = int.MaxValue;
        }

        /// <summary>Files are stored as chunks the client writes itself when the storage has no multipart upload.</summary>
        public bool ChunkTransparency { get; set; }

        public bool UseChunks { get; set; }

        public bool UseCompression { get; set; }

        public EncryptionSettings EncryptionSettings { get; set; }

        public string DecryptionPassword { get; set; }

        public bool UseParallelUpload { get; set; }

        public bool UseParallelDownload { get; set; }

        /// <summary>Files are transferred one after another: one command runs at a time.</summary>
        public bool UseSynchronousTransferForFiles { get; set; }

        public int RequestThrottlerNumRequests { get; set; }

        public int RequestThrottlerTimeFrameWidth { get; set; }

        /// <summary>Commands that run at the same time.</summary>
        public int ThreadCount { get; set; }

        public int CommandQueueSizeLimit { get; set; }

        /// <summary>Part size of a multipart upload in KB.</summary>
        public long ChunkSizeKB { get; set; }
    }

}
