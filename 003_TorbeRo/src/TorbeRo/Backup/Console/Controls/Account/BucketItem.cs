using System;
using TorbeRo.Client;
using TorbeRo.Client.Glacier;
using TorbeRo.Client.OpenStack;

namespace TorbeRo.Backup.Console.Controls.Account
{
    /// <summary>
    /// A bucket (container, vault) in SelectBucketAndPath's list: shows its name; a() gives the
    /// region it lies in, null where the storage has none.
    /// </summary>
    public class BucketItem : IComparable<BucketItem>
    {
        private readonly string name;
        private readonly string region;

        public BucketItem(CloudFolder bucket)
        {
            name = bucket.FolderName.TrimEnd('/', '\\');
            if (bucket is GlacierVault)
            {
                region = ((GlacierVault)bucket).Region.ToString();
            }
            else if (bucket is ContainerRootFolder)
            {
                region = ((ContainerRootFolder)bucket).Region;
            }
        }

        public BucketItem(string name, string region)
        {
            this.name = name;
            this.region = region;
        }

        /// <summary>The region of the bucket.</summary>
        public string GetRegion()
        {
            return region;
        }

        /// <summary>By name, ignoring case.</summary>
        public int CompareTo(BucketItem other)
        {
            return string.Compare(name, other == null ? null : other.name, StringComparison.OrdinalIgnoreCase);
        }

        public override string ToString()
        {
            return name;
        }
    }
}
