using System;

namespace TorbeRo.S3Client.Options
{
    /// <summary>How fast archived (Glacier) data may be retrieved.</summary>
    public enum GlacierRetrievalRateLimits
    {
        Free,
        Peak
    }

    /// <summary>Transfer options of the engine's jobs.</summary>
    public class TransferOptions
    {
        private static readonly TransferOptions instance = new TransferOptions();

        public static TransferOptions Instance
        {
            get { return instance; }
        }

        public TransferOptions()
        {
            ChunkSize = 10L * 1024 * 1024;
        }

        public bool FlatMode { get; set; }

        public bool UseParallelUpload { get; set; }

        /// <summary>Part size of a multipart upload in bytes.</summary>
        public long ChunkSize { get; set; }

        public TimeSpan EstimatedJobDuration { get; set; }

        public TimeSpan JobPollInterval { get; set; }

        public TimeSpan S3ArchivedToGlacierPollInterval { get; set; }

        public int MaxAbsoluteJobPollIntervalDispersion { get; set; }

        public GlacierRetrievalRateLimits RetrievalRateLimitType { get; set; }

        /// <summary>MB per hour.</summary>
        public double PeakRetrievalRateLimit { get; set; }
    }
}
