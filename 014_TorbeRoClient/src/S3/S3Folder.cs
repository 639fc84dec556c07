using System;
using System.Collections.Generic;
using System.IO;
using TorbeRo.Client.Command;
using TorbeRo.Client.IO;

namespace TorbeRo.Client.S3
{
    /// <summary>A bucket or a folder (key prefix) of an S3 account.</summary>
    public class S3Folder : CloudFolder
    {
        internal S3Folder(S3Server server, string path)
            : base(server, path)
        {
        }

        /// <param name="server">The account.</param>
        /// <param name="bucket">Bucket name.</param>
        /// <param name="path">Folder inside the bucket ("" or null for the bucket itself).</param>
        public S3Folder(S3Server server, string bucket, string path)
            : base(server, server.EnsureFolderPath(string.IsNullOrEmpty(path) ? bucket : bucket + "/" + server.NormalizePath(path)))
        {
        }

        public S3Server S3Server
        {
            get { return (S3Server)Server; }
        }

        public string BucketName
        {
            get
            {
                string bucket, key;
                S3Server.SplitPath(Path, out bucket, out key);
                return bucket;
            }
        }

        /// <summary>Key prefix of this folder inside its bucket ("" for the bucket).</summary>
        public string Prefix
        {
            get
            {
                string bucket, key;
                S3Server.SplitPath(Path, out bucket, out key);
                return key;
            }
        }

        /// <summary>Creates a bucket in the given region.</summary>
        public S3Folder CreateBucket(string name, BucketLocation location, object options)
        {
            S3Server.CreateBucket(name, BucketLocationNames.ToRegion(location));
            return new S3Folder(S3Server, name, null);
        }
    }

    /// <summary>A bucket of an S3 account.</summary>
    public class S3BucketFolder : S3Folder
    {
        public S3BucketFolder(CloudClient server, string bucket, bool create)
            : base((S3Server)server, bucket, null)
        {
            if (create && server.GetInfo(Path) == null)
            {
                ((S3Server)server).CreateBucket(bucket, null);
            }
        }
    }

    /// <summary>S3 options of one upload: metadata sent with the object, the upload id of a multipart upload.</summary>
    public class S3UploadOptions
    {
        private readonly Dictionary<string, string> metaTags = new Dictionary<string, string>();

        public IDictionary<string, string> MetaTags
        {
            get { return metaTags; }
        }

        /// <summary>Id of the multipart upload of the last write (set by the server).</summary>
        public string UploadId { get; set; }

        /// <summary>Sends the id of an earlier upload with the object.</summary>
        public void SetMetaTags(string uploadId)
        {
            if (!string.IsNullOrEmpty(uploadId))
            {
                metaTags["x-amz-meta-upload-id"] = uploadId;
            }
        }

        /// <summary>Sends whether the object is a simple differential.</summary>
        public void SetMetaTags(bool isSimple)
        {
            metaTags["x-amz-meta-simple"] = isSimple ? "true" : "false";
        }
    }

    /// <summary>Commands of S3 accounts: uploads carry S3UploadOptions.</summary>
    public class S3CommandFactory : CommandFactory
    {
        private static readonly S3CommandFactory instance = new S3CommandFactory();

        public static S3CommandFactory Create()
        {
            return instance;
        }

        public override UploadCommand CreateUploadOperation()
        {
            return new UploadCommand(new S3UploadOptions());
        }

        public override UploadCommand CreateUploadStreamOperation(Stream stream)
        {
            return new UploadCommand(new S3UploadOptions(), stream);
        }
    }

    /// <summary>The abort of an unfinished multipart upload.</summary>
    public class S3MultipartDelete : ICommandAction
    {
        private readonly S3Server server;
        private readonly string bucket;
        private readonly string key;
        private readonly string uploadId;

        public S3MultipartDelete(S3Server server, string bucket, string key, string uploadId)
        {
            this.server = server;
            this.bucket = bucket;
            this.key = key;
            this.uploadId = uploadId;
        }

        public void Execute(TransferContext context)
        {
            server.AbortMultipartUpload(bucket, key, uploadId);
        }
    }

    public static class S3FileCommand
    {
        /// <summary>A link that downloads bucket/key without credentials until expires (UTC).</summary>
        public static string GetSignedUrl(S3Server server, string bucket, string key, string versionId, UrlType type, DateTime expires, object options, string contentDisposition)
        {
            return server.GetPreSignedUrl(bucket, server.NormalizePath(key), type == UrlType.Secure, expires, contentDisposition);
        }
    }
}
