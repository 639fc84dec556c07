using System;
using System.Collections.Generic;
using TorbeRo.Client.Command;
using TorbeRo.Client.Options;

namespace TorbeRo.Client.Glacier
{
    /// <summary>Endpoint of one region.</summary>
    public class RegionInfo
    {
        public RegionInfo(string endpoint)
        {
            Endpoint = endpoint;
        }

        public string Endpoint { get; private set; }
    }

    /// <summary>An account with one endpoint per region.</summary>
    public abstract class CloudServer : PendingClient
    {
        protected CloudServer(Settings settings) : base(settings) { }

        public abstract IDictionary<GlacierRegion, RegionInfo> Regions { get; }
    }

    /// <summary>Amazon Glacier account (not written yet, see PendingClient).</summary>
    public class GlacierServer : CloudServer
    {
        private static readonly Dictionary<GlacierRegion, RegionInfo> regions = new Dictionary<GlacierRegion, RegionInfo>
        {
            { GlacierRegion.USEast, new RegionInfo("glacier.us-east-1.amazonaws.com") },
            { GlacierRegion.USWestNCalifornia, new RegionInfo("glacier.us-west-1.amazonaws.com") },
            { GlacierRegion.USWestOregon, new RegionInfo("glacier.us-west-2.amazonaws.com") },
            { GlacierRegion.EUIreland, new RegionInfo("glacier.eu-west-1.amazonaws.com") },
            { GlacierRegion.AsiaPacificTokyo, new RegionInfo("glacier.ap-northeast-1.amazonaws.com") },
            { GlacierRegion.AsiaPacificSydney, new RegionInfo("glacier.ap-southeast-2.amazonaws.com") }
        };

        public GlacierServer(GlacierSettings settings) : base(settings) { }

        public override IDictionary<GlacierRegion, RegionInfo> Regions
        {
            get { return regions; }
        }
    }

    /// <summary>A vault of a region.</summary>
    public class GlacierVault : CloudFolder
    {
        public GlacierVault(CloudServer server, GlacierRegion region, string name)
            : base(server, server.EnsureFolderPath(region + "/" + name))
        {
            Region = region;
            VaultName = name;
        }

        public GlacierRegion Region { get; private set; }

        public string VaultName { get; private set; }

        /// <summary>Settings of the account the vault belongs to.</summary>
        public Settings Settings
        {
            get { return Server.Settings; }
        }
    }

    /// <summary>An archive of a vault with its versions.</summary>
    public class CloudFileVersion : CloudFile2
    {
        public CloudFileVersion(CloudClient server, string path) : base(server, path) { }

        /// <summary>Description stored with the archive.</summary>
        public FileVersionInfo Extra { get; set; }
    }

    [Flags]
    public enum FileVersionFlags
    {
        None = 0,
        Encrypted = 1,
        Compressed = 2
    }

    /// <summary>What an archive holds: which version of which file.</summary>
    public class FileVersionInfo
    {
        public FileVersionInfo(string historyPath, DateTime modifyDateUtc, FileVersionFlags flags, long originalSize)
        {
            HistoryPath = historyPath;
            ModifyDateUtc = modifyDateUtc;
            Flags = flags;
            OriginalSize = originalSize;
        }

        public string HistoryPath { get; private set; }
        public DateTime ModifyDateUtc { get; private set; }
        public FileVersionFlags Flags { get; private set; }
        public long OriginalSize { get; private set; }
    }
}

namespace TorbeRo.Client
{
    /// <summary>A connection whose storage is reached through one endpoint per region.</summary>
    public interface IRegionalEndpoint
    {
        string Region { get; set; }
    }
}
