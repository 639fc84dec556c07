using TorbeRo.Client.Command;
using TorbeRo.Client.IO;
using TorbeRo.Client.Options;

namespace TorbeRo.Client
{
    /// <summary>Google Cloud Storage account (not written yet, see PendingClient).</summary>
    public class GoogleCloudServer : PendingClient
    {
        public GoogleCloudServer(Settings settings) : base(settings) { }
    }

    /// <summary>A bucket of Google Cloud Storage or a folder of it.</summary>
    public class GoogleCloudBucket : CloudFolder
    {
        public GoogleCloudBucket(Settings settings, string bucket, string path)
            : this(new GoogleCloudServer(settings), bucket, path)
        {
        }

        private GoogleCloudBucket(GoogleCloudServer server, string bucket, string path)
            : base(server, server.EnsureFolderPath(string.IsNullOrEmpty(path) ? bucket : bucket + "/" + path))
        {
        }

        public GoogleCloudBucket CreateBucket(string name, BucketLocation location, object options)
        {
            CreateFolder(name);
            return this;
        }
    }

    public class GoogleCommandFactory : CommandFactory
    {
        private static readonly GoogleCommandFactory instance = new GoogleCommandFactory();

        public static GoogleCommandFactory Instance { get { return instance; } }
    }
}
