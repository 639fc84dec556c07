using TorbeRo.Client.Command;
using TorbeRo.Client.IO;
using TorbeRo.Client.Options;
using TorbeRo.Client.S3;

namespace TorbeRo.Client
{
    /// <summary>
    /// Google Cloud Storage account with interoperable (HMAC) access keys: its XML API speaks the
    /// S3 protocol, so the account is an S3Server on GoogleSettings.ServicePoint. Paths are
    /// "bucket/object" as for S3.
    /// </summary>
    public class GoogleCloudServer : S3Server
    {
        public GoogleCloudServer(Settings settings)
            : base(settings, ToS3Settings(settings as GoogleSettings))
        {
        }

        private static S3SettingsBase ToS3Settings(GoogleSettings google)
        {
            if (google == null)
            {
                return null;
            }
            return new S3CompatibleSettings
            {
                AWSKey = google.AccessKey,
                AWSSecret = google.SecretKey,
                UseSSL = google.UseSSL,
                ServicePoint = string.IsNullOrEmpty(google.ServicePoint) ? "storage.googleapis.com" : google.ServicePoint
            };
        }

        protected internal override CloudFolder CreateFolderObject(string folderPath)
        {
            return new GoogleCloudBucket(this, EnsureFolderPath(folderPath));
        }
    }

    /// <summary>A bucket of Google Cloud Storage or a folder of it ("" is the account's list of buckets).</summary>
    public class GoogleCloudBucket : S3Folder
    {
        public GoogleCloudBucket(Settings settings, string bucket, string path)
            : this(new GoogleCloudServer(settings), bucket, path)
        {
        }

        private GoogleCloudBucket(GoogleCloudServer server, string bucket, string path)
            : base(server, bucket, path)
        {
        }

        internal GoogleCloudBucket(GoogleCloudServer server, string path)
            : base(server, path)
        {
        }

        /// <summary>Creates a bucket in the given location.</summary>
        public new GoogleCloudBucket CreateBucket(string name, BucketLocation location, object options)
        {
            S3Server.CreateBucket(name, location == BucketLocation.Default ? null : BucketLocationNames.ToRegion(location));
            return new GoogleCloudBucket((GoogleCloudServer)Server, name, null);
        }
    }

    public class GoogleCommandFactory : S3CommandFactory
    {
        private static readonly GoogleCommandFactory instance = new GoogleCommandFactory();

        public static GoogleCommandFactory Instance { get { return instance; } }
    }
}
