namespace TorbeRo.Client.IO
{
    /// <summary>Region a bucket is created in.</summary>
    public enum BucketLocation
    {
        Default,
        US,
        EU,
        US_WEST_1,
        USWestNCalifornia,
        USWestOregon,
        TokyoJapan,
        SingaporeAsia,
        SAOPauloBrazil,
        SydneyAUS
    }

    /// <summary>Kind of link to an object.</summary>
    public enum UrlType
    {
        Regular,
        Secure,
        Download,
        Direct
    }

    /// <summary>Kind of a storage object.</summary>
    public enum ObjectType
    {
        File,
        Folder,
        RootFolder,
        Bucket,
        /// <summary>A network share mapped as a drive.</summary>
        MappedBucket,
        /// <summary>A file (blob) of a bucket.</summary>
        Blob,
        BucketDoesNotExists,
        BucketNotExistsInNtfs,
        /// <summary>A bucket of another account that it shares with this one.</summary>
        ExternalBucket,
        /// <summary>The root of a drive of this computer ("C:\").</summary>
        Drive,
        /// <summary>A network share ("\\server\share").</summary>
        Share,
        /// <summary>A server that holds shares ("\\server").</summary>
        ShareGroup,
        // The Walrus client's names for the same values.
        file = File,
        folder = Folder,
        root = RootFolder,
        bucket = Bucket,
        hybrid = ExternalBucket
    }

    public static class BucketLocationNames
    {
        /// <summary>The S3 region name of a location ("" for the default region).</summary>
        public static string ToRegion(BucketLocation location)
        {
            switch (location)
            {
                case BucketLocation.EU: return "eu-west-1";
                case BucketLocation.US_WEST_1:
                case BucketLocation.USWestNCalifornia: return "us-west-1";
                case BucketLocation.USWestOregon: return "us-west-2";
                case BucketLocation.TokyoJapan: return "ap-northeast-1";
                case BucketLocation.SingaporeAsia: return "ap-southeast-1";
                case BucketLocation.SAOPauloBrazil: return "sa-east-1";
                case BucketLocation.SydneyAUS: return "ap-southeast-2";
                default: return string.Empty;
            }
        }
    }
}
