using System;
using TorbeRo.Client.Command;
using TorbeRo.Client.Options;

namespace TorbeRo.Client.OpenStack
{
    /// <summary>OpenStack Swift account (not written yet, see PendingClient).</summary>
    public class StorageClient : PendingClient
    {
        public StorageClient(OpenStackSettings settings)
            : base(settings)
        {
        }

        public OpenStackSettings OpenStackSettings
        {
            get { return (OpenStackSettings)Settings; }
        }

        /// <summary>Regions that hold the container.</summary>
        public string[] GetContainerRegions(string container, object options, bool refresh)
        {
            throw new NotSupportedException("StorageClient: this storage client is not written yet");
        }

        /// <summary>Regions of the account.</summary>
        public string[] GetRegions(object options)
        {
            throw new NotSupportedException("StorageClient: this storage client is not written yet");
        }

        /// <summary>Storage URL of a region.</summary>
        public string GetUrl(string region)
        {
            throw new NotSupportedException("StorageClient: this storage client is not written yet");
        }
    }

    public class RackspaceServer : StorageClient
    {
        public RackspaceServer(RackSpaceSettings settings) : base(settings) { }
    }

    public class HPCloudServer : StorageClient
    {
        public HPCloudServer(HPCloudSettings settings) : base(settings) { }
    }

    /// <summary>A container (in a region) or a folder of it.</summary>
    public class ContainerRootFolder : CloudFolder
    {
        public ContainerRootFolder(StorageClient server, object parent, string region, string container, string path)
            : base(server, server.EnsureFolderPath((string.IsNullOrEmpty(region) ? string.Empty : region + server.OpenStackSettings.RegionSeparator)
                + container + (string.IsNullOrEmpty(path) ? string.Empty : "/" + path)))
        {
            Region = region;
            Container = container;
        }

        public string Region { get; private set; }

        public string Container { get; private set; }
    }

    public class OpenStackCommandFactory : CommandFactory
    {
        private static readonly OpenStackCommandFactory instance = new OpenStackCommandFactory();

        public static OpenStackCommandFactory Create() { return instance; }
    }
}
