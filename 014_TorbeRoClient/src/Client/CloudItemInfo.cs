using System;

namespace TorbeRo.Client
{
    /// <summary>What a storage reports about one object or folder.</summary>
    public class CloudItemInfo
    {
        public CloudItemInfo(string path, bool isFolder, long size, DateTime lastModifiedUtc)
        {
            Path = path;
            IsFolder = isFolder;
            Size = size;
            LastModifiedUtc = lastModifiedUtc;
        }

        /// <summary>Full path in the storage's own form; a folder path ends with the delimiter.</summary>
        public string Path { get; private set; }

        public bool IsFolder { get; private set; }

        public long Size { get; private set; }

        public DateTime LastModifiedUtc { get; private set; }

        public string ETag { get; set; }
    }
}
