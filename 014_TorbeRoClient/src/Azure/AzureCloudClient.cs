using System;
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
    /// <summary>Azure blob storage account (not written yet, see PendingClient).</summary>
    public class AzureCloudClient : PendingClient
    {
        public AzureCloudClient(Settings settings) : base(settings) { }
    }

    /// <summary>A container of Azure blob storage or a folder of it.</summary>
    public class AzureFolder : CloudFolder
    {
        public AzureFolder(Settings settings, string container, string path)
            : this(new AzureCloudClient(settings), container, path)
        {
        }

        private AzureFolder(AzureCloudClient server, string container, string path)
            : base(server, server.EnsureFolderPath(string.IsNullOrEmpty(path) ? container : container + "/" + path))
        {
        }

        public AzureFolder CreateContainer(string name, ContainerPublicAccessType access, object options)
        {
            CreateFolder(name);
            return this;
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
            throw new NotSupportedException("AzureCloudClient: this storage client is not written yet");
        }
    }
}
