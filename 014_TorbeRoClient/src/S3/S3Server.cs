using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Amazon;
using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.Model;
using TorbeRo.Client.Options;
using TorbeRo.S3Client.Options;

namespace TorbeRo.Client.S3
{
    /// <summary>
    /// An S3 or S3-style account, through AWSSDK.S3. Paths are "bucket/key"; "" is the list of
    /// buckets; a folder is a key prefix ending with "/". Large objects go up as multipart uploads.
    /// </summary>
    public class S3Server : CloudClient
    {
        /// <summary>
        /// 5 MiB (5,242,880 bytes), the smallest part S3 accepts for any part but the last.
        /// </summary>
        private const long MinPartSize = 5L * 1024 * 1024;
        private readonly AmazonS3Client client;
        private readonly S3SettingsBase s3Settings;

        public S3Server(Settings settings)
            : this(settings, settings as S3SettingsBase)
        {
        }

        /// <summary>An account of another kind (settings) reached through the S3 protocol with s3.</summary>
        protected S3Server(Settings settings, S3SettingsBase s3)
            : this(settings, s3, (credentials, config) => new AmazonS3Client(credentials, config))
        {
        }

        /// <summary>As above, with the SDK client made by createClient (one that signs its own way).</summary>
        protected S3Server(Settings settings, S3SettingsBase s3, Func<AWSCredentials, AmazonS3Config, AmazonS3Client> createClient)
            : base(settings)
        {
            if (s3 == null)
            {
                throw new ArgumentException("S3 settings expected", "settings");
            }
            s3Settings = s3;
            var config = new AmazonS3Config
            {
                ServiceURL = s3.GetServiceUrl(),
                ForcePathStyle = s3.UsePathStyle,
                AuthenticationRegion = string.IsNullOrEmpty(s3.Region) ? "us-east-1" : s3.Region,
                MaxErrorRetry = Math.Max(0, AppConfiguration.Instance.Options.GeneralOptions.RetryAttempts),
                UseHttp = !s3.UseSSL
            };
            // A missing key or secret becomes an empty string.
            client = createClient(new BasicAWSCredentials(s3.AWSKey ?? string.Empty, s3.AWSSecret ?? string.Empty), config);
        }

        public S3SettingsBase S3Settings
        {
            get { return s3Settings; }
        }

        /// <summary>The SDK client, for requests the object model has no member for.</summary>
        public AmazonS3Client Client
        {
            get { return client; }
        }

        public override string NormalizePath(string path)
        {
            // "\bucket\dir\a.txt" becomes "bucket/dir/a.txt"; null becomes "".
            return (path ?? string.Empty).Replace('\\', '/').TrimStart('/');
        }

        protected internal override CloudFolder CreateFolderObject(string folderPath)
        {
            string path = EnsureFolderPath(folderPath);
            return new S3Folder(this, path);
        }

        public static void SplitPath(string path, out string bucket, out string key)
        {
            // "bucket" gives key ""; "bucket/" also gives key ""; "bucket/a/b" gives key "a/b".
            // The path must not be null.
            int index = path.IndexOf('/');
            if (index < 0)
            {
                bucket = path;
                key = string.Empty;
            }
            else
            {
                bucket = path.Substring(0, index);
                key = path.Substring(index + 1);
            }
        }

        private static bool IsNotFound(AmazonS3Exception ex)
        {
            return ex.StatusCode == System.Net.HttpStatusCode.NotFound;
        }

        protected internal override CloudItemInfo GetInfo(string path)
        {
            path = NormalizePath(path);
            // The empty path is the list of buckets and is always a folder.
            if (path.Length == 0)
            {
                return new CloudItemInfo(string.Empty, true, 0, DateTime.MinValue);
            }
            string bucket, key;
            SplitPath(path, out bucket, out key);
            if (key.Length == 0)
            {
                try
                {
                    // A bucket is probed by listing at most one key; a 404 means it does not
                    // exist, and any other error such as 403 is passed on.
                    client.ListObjectsV2(new ListObjectsV2Request { BucketName = bucket, MaxKeys = 1 });
                    return new CloudItemInfo(bucket + "/", true, 0, DateTime.MinValue);
                }
                catch (AmazonS3Exception ex)
                {
                    if (IsNotFound(ex))
                    {
                        return null;
                    }
                    throw;
                }
            }
            // A key without a trailing "/" is tried as an object first; on a 404 it is tried again
            // as a folder prefix.
            if (!key.EndsWith("/", StringComparison.Ordinal))
            {
                try
                {
                    GetObjectMetadataResponse meta = client.GetObjectMetadata(new GetObjectMetadataRequest { BucketName = bucket, Key = key });
                    return new CloudItemInfo(path, false, meta.ContentLength, meta.LastModified.ToUniversalTime()) { ETag = meta.ETag };
                }
                catch (AmazonS3Exception ex)
                {
                    if (!IsNotFound(ex))
                    {
                        throw;
                    }
                }
                key += "/";
            }
            try
            {
                // S3 has no real folders; the prefix counts as a folder if any key starts with it,
                // including the folder's own empty marker.
                ListObjectsV2Response list = client.ListObjectsV2(new ListObjectsV2Request { BucketName = bucket, Prefix = key, MaxKeys = 1 });
                if (list.S3Objects != null && list.S3Objects.Count > 0)
                {
                    return new CloudItemInfo(bucket + "/" + key, true, 0, DateTime.MinValue);
                }
            }
            catch (AmazonS3Exception ex)
            {
                if (!IsNotFound(ex))
                {
                    throw;
                }
            }
            return null;
        }

        protected internal override IEnumerable<CloudItemInfo> ListFolder(string folderPath)
        {
            folderPath = NormalizePath(folderPath);
            var result = new List<CloudItemInfo>();
            if (folderPath.Length == 0)
            {
                foreach (S3Bucket bucket in client.ListBuckets().Buckets ?? new List<S3Bucket>())
                {
                    result.Add(new CloudItemInfo(bucket.BucketName + "/", true, 0, bucket.CreationDate.ToUniversalTime()));
                }
                return result;
            }
            string bucketName, prefix;
            SplitPath(EnsureFolderPath(folderPath), out bucketName, out prefix);
            // The "/" delimiter returns only direct children: deeper keys come back grouped as
            // CommonPrefixes, which stand for subfolders.
            var request = new ListObjectsV2Request { BucketName = bucketName, Prefix = prefix, Delimiter = "/" };
            ListObjectsV2Response response;
            do
            {
                response = client.ListObjectsV2(request);
                foreach (string common in response.CommonPrefixes ?? new List<string>())
                {
                    result.Add(new CloudItemInfo(bucketName + "/" + common, true, 0, DateTime.MinValue));
                }
                foreach (S3Object obj in response.S3Objects ?? new List<S3Object>())
                {
                    if (obj.Key == prefix)
                    {
                        continue; // the folder's own marker
                    }
                    result.Add(new CloudItemInfo(bucketName + "/" + obj.Key, false, obj.Size, obj.LastModified.ToUniversalTime()) { ETag = obj.ETag });
                }
                // Listings come in pages; the loop follows the continuation token until the
                // response is no longer truncated.
                request.ContinuationToken = response.NextContinuationToken;
            }
            while (response.IsTruncated);
            return result;
        }

        protected internal override Stream OpenRead(string path)
        {
            string bucket, key;
            SplitPath(NormalizePath(path), out bucket, out key);
            GetObjectResponse response = client.GetObject(new GetObjectRequest { BucketName = bucket, Key = key });
            return new OwningStream(response.ResponseStream, response, response.ContentLength);
        }

        /// <summary>Part size of a multipart upload: the configured chunk size within the account's limits.</summary>
        public long PartSize
        {
            get
            {
                // ChunkSize 1 MiB with no account minimum gives 5 MiB. The maximum is applied
                // last, so it wins over a minimum above it.
                long size = TransferOptions.Instance.ChunkSize;
                size = Math.Max(size, Math.Max(MinPartSize, Settings.MinUploadPartSize));
                return Math.Min(size, Settings.MaxUploadPartSize);
            }
        }

        private S3StorageClass GetStorageClass(string bucket)
        {
            var cs = Settings.GetContainerSettings(bucket) as S3ContainerSettings;
            // Reduced redundancy is used only when the bucket's own settings ask for it.
            if (cs != null && cs.StorageClass == StorageClassType.ReducedRedundancyStorage)
            {
                return S3StorageClass.ReducedRedundancy;
            }
            return S3StorageClass.Standard;
        }

        private bool UseSse(string bucket)
        {
            var cs = Settings.GetContainerSettings(bucket) as S3ContainerSettings;
            var s3 = Settings as TorbeRo.Client.Options.S3Settings;
            // Encryption is on if either the bucket's settings or the account's settings ask for
            // it.
            return (cs != null && cs.UseServerSideEncryption) || (s3 != null && s3.UseServerSideEncryption);
        }

        protected internal override void WriteObject(string path, Stream content, long length, TransferContext context)
        {
            WriteObject(path, content, length, context, (S3UploadOptions)null);
        }

        protected internal override void WriteObject(string path, Stream content, long length, TransferContext context, object uploadOptions)
        {
            WriteObject(path, content, length, context, uploadOptions as S3UploadOptions);
        }

        /// <summary>Writes an object; options carry metadata of the upload (see S3UploadOptions).</summary>
        public void WriteObject(string path, Stream content, long length, TransferContext context, S3UploadOptions options)
        {
            string bucket, key;
            SplitPath(NormalizePath(path), out bucket, out key);
            long partSize = PartSize;
            // The first block decides the method: anything shorter than one part goes as a single
            // PUT. Content of exactly partSize bytes takes the multipart path with one part.
            byte[] first = ReadBlock(content, partSize, context);
            if (first.Length < partSize)
            {
                var put = new PutObjectRequest
                {
                    BucketName = bucket,
                    Key = key,
                    InputStream = new MemoryStream(first),
                    StorageClass = GetStorageClass(bucket),
                    AutoCloseStream = true,
                    UseChunkEncoding = false // signed whole: S3-kind servers were seen to read an aws-chunked body short
                };
                if (UseSse(bucket))
                {
                    put.ServerSideEncryptionMethod = ServerSideEncryptionMethod.AES256;
                }
                ApplyMeta(put.Metadata, options);
                client.PutObject(put);
                context.AddBytes(first.Length);
                return;
            }
            var init = new InitiateMultipartUploadRequest { BucketName = bucket, Key = key, StorageClass = GetStorageClass(bucket) };
            if (UseSse(bucket))
            {
                init.ServerSideEncryptionMethod = ServerSideEncryptionMethod.AES256;
            }
            ApplyMeta(init.Metadata, options);
            // The upload id is handed back through options so the caller can later abort this
            // upload with AbortMultipartUpload.
            string uploadId = client.InitiateMultipartUpload(init).UploadId;
            if (options != null)
            {
                options.UploadId = uploadId;
            }
            try
            {
                var parts = new List<PartETag>();
                byte[] block = first;
                int number = 1;
                // The first block here always holds at least partSize bytes, so the loop sends at
                // least one part.
                while (block.Length > 0)
                {
                    context.ThrowIfCancelled();
                    UploadPartResponse part = client.UploadPart(new UploadPartRequest
                    {
                        BucketName = bucket,
                        Key = key,
                        UploadId = uploadId,
                        PartNumber = number,
                        PartSize = block.Length,
                        InputStream = new MemoryStream(block),
                        UseChunkEncoding = false
                    });
                    parts.Add(new PartETag(number, part.ETag));
                    context.AddBytes(block.Length);
                    number++;
                    // A short block was the end of the stream, so nothing more is read. A full
                    // block forces another read, which may return zero bytes and end the loop.
                    block = block.Length < partSize ? new byte[0] : ReadBlock(content, partSize, context);
                }
                client.CompleteMultipartUpload(new CompleteMultipartUploadRequest { BucketName = bucket, Key = key, UploadId = uploadId, PartETags = parts });
            }
            catch
            {
                // Any failure, cancellation included, aborts the upload so its stored parts are
                // not left behind. An error from the abort is dropped so the original exception is
                // rethrown.
                try
                {
                    client.AbortMultipartUpload(new AbortMultipartUploadRequest { BucketName = bucket, Key = key, UploadId = uploadId });
                }
                catch (AmazonServiceException)
                {
                }
                throw;
            }
        }

        private static void ApplyMeta(MetadataCollection metadata, S3UploadOptions options)
        {
            if (options == null)
            {
                return;
            }
            foreach (KeyValuePair<string, string> tag in options.MetaTags)
            {
                metadata[tag.Key] = tag.Value;
            }
        }

        private static byte[] ReadBlock(Stream content, long size, TransferContext context)
        {
            // The whole part is buffered. The size must fit in a byte array.
            var buffer = new byte[size];
            int total = 0;
            while (total < size)
            {
                context.ThrowIfCancelled();
                // Reads take at most 1 MiB at a time, which keeps the int cast in range and lets
                // cancellation be checked between reads.
                int read = content.Read(buffer, total, (int)Math.Min(size - total, 1 << 20));
                if (read <= 0)
                {
                    break;
                }
                total += read;
            }
            if (total < size)
            {
                // At end of stream the buffer is cut to the bytes actually read, so a shorter
                // result means the stream has ended.
                Array.Resize(ref buffer, total);
            }
            return buffer;
        }

        protected internal override void DeleteObject(string path)
        {
            string bucket, key;
            SplitPath(NormalizePath(path), out bucket, out key);
            client.DeleteObject(new DeleteObjectRequest { BucketName = bucket, Key = key });
        }

        protected internal override void DeleteFolder(string path)
        {
            string bucket, prefix;
            SplitPath(EnsureFolderPath(path), out bucket, out prefix);
            var request = new ListObjectsV2Request { BucketName = bucket, Prefix = prefix };
            ListObjectsV2Response response;
            do
            {
                response = client.ListObjectsV2(request);
                // Deletes every key under the prefix, nested ones included. A listing page holds
                // at most 1000 keys, the most DeleteObjects accepts in one request.
                List<S3Object> objects = response.S3Objects ?? new List<S3Object>();
                if (objects.Count > 0)
                {
                    client.DeleteObjects(new DeleteObjectsRequest
                    {
                        BucketName = bucket,
                        Objects = objects.Select(o => new KeyVersion { Key = o.Key }).ToList()
                    });
                }
                request.ContinuationToken = response.NextContinuationToken;
            }
            while (response.IsTruncated);
            // An empty prefix means the bucket itself; it is deleted only after all its objects
            // are gone.
            if (prefix.Length == 0)
            {
                client.DeleteBucket(new DeleteBucketRequest { BucketName = bucket });
            }
        }

        protected internal override void CreateFolderAt(string path)
        {
            string bucket, key;
            SplitPath(EnsureFolderPath(path), out bucket, out key);
            if (key.Length == 0)
            {
                CreateBucket(bucket, null);
                return;
            }
            // A folder is a zero-length marker object whose key ends with "/".
            client.PutObject(new PutObjectRequest { BucketName = bucket, Key = key, InputStream = new MemoryStream(new byte[0]), UseChunkEncoding = false });
        }

        public void CreateBucket(string name, string region)
        {
            // With no region given, the bucket is created in the SDK client's own region.
            var request = new PutBucketRequest { BucketName = name, UseClientRegion = string.IsNullOrEmpty(region) };
            if (!string.IsNullOrEmpty(region))
            {
                request.BucketRegionName = region;
            }
            client.PutBucket(request);
        }

        /// <summary>Aborts an unfinished multipart upload.</summary>
        public void AbortMultipartUpload(string bucket, string key, string uploadId)
        {
            client.AbortMultipartUpload(new AbortMultipartUploadRequest { BucketName = bucket, Key = key, UploadId = uploadId });
        }

        /// <summary>A presigned GET URL.</summary>
        public string GetPreSignedUrl(string bucket, string key, bool secure, DateTime expiresUtc, string contentDisposition)
        {
            var request = new GetPreSignedUrlRequest
            {
                BucketName = bucket,
                Key = key,
                Expires = expiresUtc,
                Verb = HttpVerb.GET,
                Protocol = secure ? Protocol.HTTPS : Protocol.HTTP
            };
            if (!string.IsNullOrEmpty(contentDisposition))
            {
                // The header override becomes part of the signed URL, so the download carries this
                // Content-Disposition.
                request.ResponseHeaderOverrides.ContentDisposition = contentDisposition;
            }
            return client.GetPreSignedURL(request);
        }
    }
}
