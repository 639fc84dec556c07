using System;
using System.Collections.Generic;
using System.IO;
using TorbeRo.Client.Options;

namespace TorbeRo.Client
{
    /// <summary>
    /// One storage account. Paths are strings in the storage's own form (its Delimiter between
    /// names; a folder path ends with the delimiter; "" is the root). Subclasses give the
    /// primitives (info, list, read, write, delete, create folder); the object model
    /// (CloudFolder, CloudFile, CloudFile2) and the commands are built on them.
    /// </summary>
    public abstract class CloudClient
    {
        private CloudHome home;

        protected CloudClient(Settings settings)
        {
            Settings = settings;
        }

        public Settings Settings { get; protected set; }

        /// <summary>Delimiter between names in a path of this storage.</summary>
        public virtual string Delimiter
        {
            get { return "/"; }
        }

        #region Primitives

        /// <summary>Object or folder at path, or null when there is none.</summary>
        protected internal abstract CloudItemInfo GetInfo(string path);

        /// <summary>Direct children of the folder at folderPath.</summary>
        protected internal abstract IEnumerable<CloudItemInfo> ListFolder(string folderPath);

        protected internal abstract Stream OpenRead(string path);

        /// <summary>Writes content as the object at path (replacing it). length is -1 when unknown.</summary>
        protected internal abstract void WriteObject(string path, Stream content, long length, TransferContext context);

        /// <summary>Writes content with storage-specific upload options (S3UploadOptions, ...).</summary>
        protected internal virtual void WriteObject(string path, Stream content, long length, TransferContext context, object uploadOptions)
        {
            WriteObject(path, content, length, context);
        }

        protected internal abstract void DeleteObject(string path);

        /// <summary>Deletes the folder at path with everything below it.</summary>
        protected internal abstract void DeleteFolder(string path);

        protected internal abstract void CreateFolderAt(string path);

        #endregion

        #region Paths

        public string EnsureFolderPath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return string.Empty;
            }
            path = NormalizePath(path);
            return path.EndsWith(Delimiter, StringComparison.Ordinal) ? path : path + Delimiter;
        }

        /// <summary>Brings a path to this storage's form (e.g. the delimiter).</summary>
        public virtual string NormalizePath(string path)
        {
            return path ?? string.Empty;
        }

        public string GetParentPath(string path)
        {
            path = NormalizePath(path);
            string trimmed = path.EndsWith(Delimiter, StringComparison.Ordinal) ? path.Substring(0, path.Length - Delimiter.Length) : path;
            int index = trimmed.LastIndexOf(Delimiter, StringComparison.Ordinal);
            if (index < 0)
            {
                return string.Empty;
            }
            return trimmed.Substring(0, index + Delimiter.Length);
        }

        public string GetName(string path)
        {
            path = NormalizePath(path);
            string trimmed = path.EndsWith(Delimiter, StringComparison.Ordinal) ? path.Substring(0, path.Length - Delimiter.Length) : path;
            int index = trimmed.LastIndexOf(Delimiter, StringComparison.Ordinal);
            return index < 0 ? trimmed : trimmed.Substring(index + Delimiter.Length);
        }

        /// <summary>The path as the server itself names it.</summary>
        public virtual string ServerPathOf(string path)
        {
            return NormalizePath(path);
        }

        public string Combine(string folderPath, string name)
        {
            return EnsureFolderPath(folderPath) + name;
        }

        #endregion

        #region Object model

        protected internal virtual CloudFolder CreateFolderObject(string folderPath)
        {
            return new CloudFolder(this, EnsureFolderPath(folderPath));
        }

        protected internal virtual CloudFile2 CreateFileObject(string path)
        {
            return new CloudFile2(this, NormalizePath(path));
        }

        protected internal CloudFile CreateObject(CloudItemInfo info)
        {
            CloudFile item = info.IsFolder ? (CloudFile)CreateFolderObject(info.Path) : CreateFileObject(info.Path);
            item.SetInfo(info);
            return item;
        }

        /// <summary>The storage's root: the drives/base of a file system, the buckets of S3.</summary>
        public virtual CloudFolder GetRootFolder()
        {
            return CreateFolderObject(string.Empty);
        }

        public CloudFolder GetRoot()
        {
            return GetRootFolder();
        }

        /// <summary>The storage's top level (buckets, containers, drives), cached.</summary>
        public CloudHome GetHome()
        {
            if (home == null)
            {
                home = new CloudHome(this);
            }
            return home;
        }

        /// <summary>The folder at path (a path that does not end with the delimiter is taken as a folder).</summary>
        public virtual CloudFolder GetFolder(string path, bool create)
        {
            CloudFolder folder = CreateFolderObject(path);
            if (create && folder.Path.Length > 0 && GetInfo(folder.Path) == null)
            {
                CreateFolderAt(folder.Path);
            }
            return folder;
        }

        public CloudFolder GetFullPath(string path, bool create)
        {
            return GetFolder(path, create);
        }

        /// <summary>The folder at path.</summary>
        public CloudFolder GetCloudFolder(string path)
        {
            return GetFolder(path, false);
        }

        /// <summary>The folder that holds the object at path.</summary>
        public virtual CloudFolder GetBaseFolder(string path, bool create = false)
        {
            return GetFolder(GetParentPath(path), create);
        }

        /// <summary>
        /// The object at path: a folder when the path ends with the delimiter or names an existing
        /// folder, otherwise a file (which need not exist yet; Load tells).
        /// </summary>
        public virtual CloudFile GetFileOrDirectory(string path, bool fullPath)
        {
            path = NormalizePath(path);
            if (path.Length == 0 || path.EndsWith(Delimiter, StringComparison.Ordinal))
            {
                return CreateFolderObject(path);
            }
            CloudItemInfo info = GetInfo(path);
            if (info != null)
            {
                return CreateObject(info);
            }
            return CreateFileObject(path);
        }

        public CloudFile GetItem(string path)
        {
            return GetFileOrDirectory(path, true);
        }

        /// <summary>The folder at path, for walking its content.</summary>
        public virtual CloudFolder GetObjectFromCloudPath(string path, bool fullPath)
        {
            return CreateFolderObject(path);
        }

        /// <summary>The file at path, or null when there is none.</summary>
        public virtual CloudFile2 FindFirstByPath(string path, bool fullPath)
        {
            CloudItemInfo info = GetInfo(NormalizePath(path));
            if (info == null || info.IsFolder)
            {
                return null;
            }
            return (CloudFile2)CreateObject(info);
        }

        /// <summary>Size and date of the object at path (the header of a differential file), or null.</summary>
        public virtual CloudFileInfo GetDifferentialFileHeader(string path)
        {
            CloudItemInfo info = GetInfo(NormalizePath(path));
            if (info == null)
            {
                return null;
            }
            return new CloudFileInfo(info.Path, info.Size, info.LastModifiedUtc);
        }

        #endregion

        /// <summary>The storage's root (GetRootFolder).</summary>
        public CloudHome GetRootBuckets() => GetHome();
    }

    /// <summary>The top level of a storage (buckets, containers, drives).</summary>
    public class CloudHome
    {
        private readonly CloudClient client;
        private CloudFolder[] root;

        internal CloudHome(CloudClient client)
        {
            this.client = client;
        }

        public CloudFolder[] Root
        {
            get
            {
                if (root == null)
                {
                    RefreshAll();
                }
                return root;
            }
        }

        public void RefreshAll()
        {
            CloudFolder top = client.GetRootFolder();
            top.Load();
            root = top.Folders;
        }

        public CloudFolder[] GetItems() => Root;
        public void RefreshNode() => RefreshAll();
    }

    /// <summary>Path, size and date of one stored object.</summary>
    public class CloudFileInfo
    {
        public CloudFileInfo(string path, long size, DateTime modifiedUtc)
        {
            Path = path;
            Size = size;
            ModifyDate = modifiedUtc;
        }

        public string Path { get; set; }

        public long Size { get; set; }

        public DateTime ModifyDate { get; set; }

        /// <summary>From a differential file's header: its data is compressed (the engine's FileVersionNode.Verify).</summary>
        public bool? IsCompressed { get; set; }

        /// <summary>From a differential file's header: its data is encrypted.</summary>
        public bool? IsEncrypted { get; set; }

        /// <summary>From a differential file's header: the size before compression and encryption.</summary>
        public long? OriginalSize { get; set; }
    }
}
