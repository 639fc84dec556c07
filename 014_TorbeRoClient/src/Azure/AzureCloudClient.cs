using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.Auth;
using Microsoft.Azure.Storage.Blob;
using TorbeRo.AzureClient.Security;
using TorbeRo.Client.Command;
using TorbeRo.Client.IO;
using TorbeRo.Client.Options;

namespace TorbeRo.AzureClient.Security
{
    /// <summary>Public access of an Azure container.</summary>
    public enum ContainerPublicAccessType
    {
        Private,
        Container,
        Blob
    }
}

namespace TorbeRo.Client
{
    /// <summary>
    /// An Azure blob storage account, through Microsoft.Azure.Storage.Blob. Paths are
    /// "container/blob"; "" is the list of containers; a folder is a name prefix ending with "/"
    /// (an empty folder is kept by a zero-length blob of that name).
    /// </summary>
    public class AzureCloudClient : CloudClient
    {
        private readonly CloudBlobClient client;

        public AzureCloudClient(Settings settings)
            : base(settings)
        {
            var azure = settings as AzureSettings;
            if (azure == null)
            {
                throw new ArgumentException("Azure settings expected", "settings");
            }
            CloudStorageAccount account;
            if (!string.IsNullOrEmpty(azure.ServicePoint))
            {
                string url = azure.ServicePoint.Contains("://") ? azure.ServicePoint : (azure.UseSSL ? "https://" : "http://") + azure.ServicePoint;
                account = new CloudStorageAccount(new StorageCredentials(azure.AccountName, azure.SharedKey), new Uri(url.TrimEnd('/')), null, null, null);
            }
            else if (azure.UseDevelopmentStorage)
            {
                account = CloudStorageAccount.DevelopmentStorageAccount;
            }
            else
            {
                account = new CloudStorageAccount(new StorageCredentials(azure.AccountName, azure.SharedKey), azure.UseSSL);
            }
            client = account.CreateCloudBlobClient();
            client.DefaultRequestOptions.RetryPolicy = new Microsoft.Azure.Storage.RetryPolicies.LinearRetry(
                TimeSpan.FromMilliseconds(Math.Max(0, AppConfiguration.Instance.Options.GeneralOptions.RetryInterval)),
                Math.Max(0, AppConfiguration.Instance.Options.GeneralOptions.RetryAttempts));
        }

        /// <summary>The SDK client, for requests the object model has no member for.</summary>
        public CloudBlobClient Client
        {
            get { return client; }
        }

        public override string NormalizePath(string path)
        {
            return (path ?? string.Empty).Replace('\\', '/').TrimStart('/');
        }

        protected internal override CloudFolder CreateFolderObject(string folderPath)
        {
            return new AzureFolder(this, EnsureFolderPath(folderPath));
        }

        private static void SplitPath(string path, out string container, out string name)
        {
            int index = path.IndexOf('/');
            container = index < 0 ? path : path.Substring(0, index);
            name = index < 0 ? string.Empty : path.Substring(index + 1);
        }

        private static DateTime Modified(BlobProperties properties)
        {
            return properties.LastModified.HasValue ? properties.LastModified.Value.UtcDateTime : DateTime.MinValue;
        }

        protected internal override CloudItemInfo GetInfo(string path)
        {
            path = NormalizePath(path);
            if (path.Length == 0)
            {
                return new CloudItemInfo(string.Empty, true, 0, DateTime.MinValue);
            }
            string containerName, name;
            SplitPath(path, out containerName, out name);
            CloudBlobContainer container = client.GetContainerReference(containerName);
            if (name.Length == 0)
            {
                return container.Exists() ? new CloudItemInfo(containerName + "/", true, 0, DateTime.MinValue) : null;
            }
            if (!name.EndsWith("/", StringComparison.Ordinal))
            {
                CloudBlockBlob blob = container.GetBlockBlobReference(name);
                try
                {
                    blob.FetchAttributes();
                    return new CloudItemInfo(path, false, blob.Properties.Length, Modified(blob.Properties)) { ETag = blob.Properties.ETag };
                }
                catch (StorageException ex)
                {
                    if (ex.RequestInformation == null || ex.RequestInformation.HttpStatusCode != 404)
                    {
                        throw;
                    }
                }
                name += "/";
            }
            try
            {
                if (container.ListBlobsSegmented(name, true, BlobListingDetails.None, 1, null, null, null).Results.Any())
                {
                    return new CloudItemInfo(containerName + "/" + name, true, 0, DateTime.MinValue);
                }
            }
            catch (StorageException ex)
            {
                if (ex.RequestInformation == null || ex.RequestInformation.HttpStatusCode != 404)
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
                foreach (CloudBlobContainer container in client.ListContainers())
                {
                    result.Add(new CloudItemInfo(container.Name + "/", true, 0, container.Properties.LastModified.HasValue ? container.Properties.LastModified.Value.UtcDateTime : DateTime.MinValue));
                }
                return result;
            }
            string containerName, prefix;
            SplitPath(EnsureFolderPath(folderPath), out containerName, out prefix);
            foreach (IListBlobItem item in client.GetContainerReference(containerName).ListBlobs(prefix, false))
            {
                var directory = item as CloudBlobDirectory;
                if (directory != null)
                {
                    result.Add(new CloudItemInfo(containerName + "/" + directory.Prefix, true, 0, DateTime.MinValue));
                    continue;
                }
                var blob = item as CloudBlob;
                if (blob != null && blob.Name != prefix)
                {
                    result.Add(new CloudItemInfo(containerName + "/" + blob.Name, false, blob.Properties.Length, Modified(blob.Properties)) { ETag = blob.Properties.ETag });
                }
            }
            return result;
        }

        private CloudBlockBlob GetBlob(string path)
        {
            string containerName, name;
            SplitPath(NormalizePath(path), out containerName, out name);
            return client.GetContainerReference(containerName).GetBlockBlobReference(name);
        }

        protected internal override Stream OpenRead(string path)
        {
            return GetBlob(path).OpenRead();
        }

        protected internal override void WriteObject(string path, Stream content, long length, TransferContext context)
        {
            CloudBlockBlob blob = GetBlob(path);
            blob.StreamWriteSizeInBytes = (int)Math.Min(Math.Max(TorbeRo.S3Client.Options.TransferOptions.Instance.ChunkSize, 16 * 1024), 100L * 1024 * 1024);
            using (CloudBlobStream output = blob.OpenWrite())
            {
                context.Copy(content, output);
                output.Commit();
            }
        }

        protected internal override void DeleteObject(string path)
        {
            GetBlob(path).DeleteIfExists();
        }

        protected internal override void DeleteFolder(string path)
        {
            string containerName, prefix;
            SplitPath(EnsureFolderPath(path), out containerName, out prefix);
            CloudBlobContainer container = client.GetContainerReference(containerName);
            if (prefix.Length == 0)
            {
                container.DeleteIfExists();
                return;
            }
            foreach (CloudBlob blob in container.ListBlobs(prefix, true).OfType<CloudBlob>().ToList())
            {
                blob.DeleteIfExists();
            }
        }

        protected internal override void CreateFolderAt(string path)
        {
            string containerName, name;
            SplitPath(EnsureFolderPath(path), out containerName, out name);
            if (name.Length == 0)
            {
                CreateContainer(containerName, ContainerPublicAccessType.Private);
                return;
            }
            client.GetContainerReference(containerName).GetBlockBlobReference(name).UploadFromByteArray(new byte[0], 0, 0);
        }

        public void CreateContainer(string name, ContainerPublicAccessType access)
        {
            BlobContainerPublicAccessType type = access == ContainerPublicAccessType.Container ? BlobContainerPublicAccessType.Container
                : access == ContainerPublicAccessType.Blob ? BlobContainerPublicAccessType.Blob : BlobContainerPublicAccessType.Off;
            client.GetContainerReference(name).CreateIfNotExists(type, null, null);
        }

        /// <summary>A link that reads container/path without credentials until expiresUtc.</summary>
        public string GetSignedUrl(string container, string path, DateTime expiresUtc, string contentDisposition)
        {
            CloudBlockBlob blob = client.GetContainerReference(container).GetBlockBlobReference(NormalizePath(path));
            var policy = new SharedAccessBlobPolicy { Permissions = SharedAccessBlobPermissions.Read, SharedAccessExpiryTime = new DateTimeOffset(DateTime.SpecifyKind(expiresUtc, DateTimeKind.Utc)) };
            var headers = string.IsNullOrEmpty(contentDisposition) ? null : new SharedAccessBlobHeaders { ContentDisposition = contentDisposition };
            return blob.Uri.AbsoluteUri + blob.GetSharedAccessSignature(policy, headers);
        }
    }

    /// <summary>A container of Azure blob storage or a folder of it.</summary>
    public class AzureFolder : CloudFolder
    {
        internal AzureFolder(AzureCloudClient server, string path)
            : base(server, path)
        {
        }

        public AzureFolder(Settings settings, string container, string path)
            : this(new AzureCloudClient(settings), container, path)
        {
        }

        private AzureFolder(AzureCloudClient server, string container, string path)
            : base(server, server.EnsureFolderPath(string.IsNullOrEmpty(path) ? container : container + "/" + server.NormalizePath(path)))
        {
        }

        /// <summary>Creates a container with the given public access.</summary>
        public AzureFolder CreateContainer(string name, ContainerPublicAccessType access, object options)
        {
            ((AzureCloudClient)Server).CreateContainer(name, access);
            return new AzureFolder((AzureCloudClient)Server, name, null);
        }
    }

    public class AzureCommandFactory : CommandFactory
    {
        private static readonly AzureCommandFactory instance = new AzureCommandFactory();

        public static AzureCommandFactory GetInstance() { return instance; }
    }

    public static class AzureFileCommand
    {
        public static string GetSignedUrl(Settings settings, string container, string path, object versionId, UrlType type, DateTime expires, string contentDisposition = null)
        {
            return new AzureCloudClient(settings).GetSignedUrl(container, path, expires, contentDisposition);
        }
    }
}
