using System;
using System.Collections.Generic;
using System.IO;
using TorbeRo.Base.StreamImpl;

namespace TorbeRo.Client
{
    /// <summary>
    /// An object or a folder of a storage, by path. Size and dates come from the last listing or
    /// Load.
    /// </summary>
    public abstract class CloudFile
    {
        private string path;
        private bool loaded;
        private long size;
        private DateTime modifiedUtc;

        protected CloudFile()
        {
            path = string.Empty;
        }

        protected CloudFile(CloudClient server, string path)
        {
            Server = server;
            this.path = path ?? string.Empty;
        }

        /// <summary>The storage client this object belongs to (null for a plain data source).</summary>
        public CloudClient Server { get; protected set; }

        /// <summary>Full path in the storage's own form.</summary>
        public virtual string Path
        {
            get { return path; }
        }

        public string FullPath
        {
            get { return Path; }
        }

        public string FullName
        {
            get { return Path; }
        }

        public string Fullname
        {
            get { return Path; }
        }

        /// <summary>Kind of the object.</summary>
        public virtual TorbeRo.Client.IO.ObjectType ObjectType
        {
            get
            {
                if (!IsFolder)
                {
                    return TorbeRo.Client.IO.ObjectType.Blob;
                }
                return Server != null && Server.GetParentPath(Path).Length == 0 ? TorbeRo.Client.IO.ObjectType.Bucket : TorbeRo.Client.IO.ObjectType.Folder;
            }
        }

        /// <summary>Kind of the object as a local file tree shows it: a drive root, a network share,
        /// a server of shares, else ObjectType.</summary>
        public virtual TorbeRo.Client.IO.ObjectType GetFileSystemObjectType()
        {
            string path = Path.TrimEnd('\\', '/');
            if (IsFolder && path.Length == 2 && path[1] == ':')
            {
                return TorbeRo.Client.IO.ObjectType.Drive;
            }
            if (IsFolder && path.StartsWith("\\\\", StringComparison.Ordinal))
            {
                int parts = path.Substring(2).Split('\\').Length;
                if (parts == 1)
                {
                    return TorbeRo.Client.IO.ObjectType.ShareGroup;
                }
                if (parts == 2)
                {
                    return TorbeRo.Client.IO.ObjectType.Share;
                }
            }
            return ObjectType;
        }

        /// <summary>Marked as changed by the user (e.g. selected in a tree).</summary>
        public bool IsModified { get; set; }

        /// <summary>The path as the server itself names it (a local path for a file system).</summary>
        public virtual string ServerPath
        {
            get { return Server == null ? Path : Server.ServerPathOf(Path); }
        }

        public virtual string Name
        {
            get { return Server == null ? Path : Server.GetName(Path); }
        }

        public virtual bool IsFolder
        {
            get { return false; }
        }

        public bool IsFile
        {
            get { return !IsFolder; }
        }

        public virtual long Size
        {
            get
            {
                EnsureLoaded();
                return size;
            }
            set { size = value; }
        }

        /// <summary>Last modification (UTC).</summary>
        public DateTime ModifyDate
        {
            get
            {
                EnsureLoaded();
                return modifiedUtc;
            }
            set { modifiedUtc = value; }
        }

        public DateTime LastModifiedDateUTC
        {
            get { return ModifyDate; }
        }

        /// <summary>Last modification in local time.</summary>
        public DateTime DateTime
        {
            get { return ModifyDate == DateTime.MinValue ? DateTime.MinValue : ModifyDate.ToLocalTime(); }
        }

        /// <summary>The folder that holds this object.</summary>
        public CloudFolder ParentFolder
        {
            get { return Server == null ? null : Server.CreateFolderObject(Server.GetParentPath(Path)); }
        }

        public CloudFolder Parent
        {
            get { return ParentFolder; }
        }

        public CloudFolder Folder
        {
            get { return ParentFolder; }
        }

        private bool exists;

        /// <summary>True when the object is on the server (asks the server unless a listing or Load told).</summary>
        public bool Exists()
        {
            EnsureLoaded();
            return exists;
        }

        /// <summary>The key of the object inside its container (the path without the bucket for S3).</summary>
        public virtual string GetStorageKey()
        {
            return Path;
        }

        internal void SetInfo(CloudItemInfo info)
        {
            loaded = true;
            exists = info != null;
            if (info != null)
            {
                size = info.Size;
                modifiedUtc = info.LastModifiedUtc;
            }
        }

        private void EnsureLoaded()
        {
            if (!loaded && Server != null)
            {
                Load();
            }
        }

        /// <summary>Reads the object's size and date from the server. False when it does not exist.</summary>
        public virtual bool Load()
        {
            if (Server == null)
            {
                loaded = true;
                return true;
            }
            CloudItemInfo info = Server.GetInfo(Path);
            SetInfo(info);
            return info != null;
        }

        /// <summary>Removes the object (a folder with its content) from the server.</summary>
        public virtual void Deleted()
        {
            if (IsFolder)
            {
                Server.DeleteFolder(Path);
            }
            else
            {
                Server.DeleteObject(Path);
            }
            exists = false;
        }

        /// <summary>Name of the data (the file name).</summary>
        public virtual string GetDataName()
        {
            return Name;
        }

        /// <summary>Name of the item as its folder lists it (the engine's history nodes and the console's
        /// tree name items by it).</summary>
        public virtual string GetListedName()
        {
            return Name;
        }

        /// <summary>Identity of the data: its full path.</summary>
        public virtual string GetDataId()
        {
            return FullPath;
        }

        /// <summary>True when the item is on the server (the engine checks a found file or a listed
        /// folder with it).</summary>
        public virtual bool DataExists()
        {
            return Server == null || Server.GetInfo(Path) != null;
        }

        /// <summary>Opens the data for reading (a subclass that is a data source overrides OpenData(ScanOptions)).</summary>
        public Stream OpenData()
        {
            return OpenData(null);
        }

        /// <summary>Opens the data for reading.</summary>
        public virtual Stream OpenData(ScanOptions options)
        {
            if (IsFolder)
            {
                throw new InvalidOperationException(Path + " is a folder");
            }
            return Server.OpenRead(Path);
        }

        /// <summary>Length of the data in bytes.</summary>
        public virtual long GetDataLength()
        {
            return Size;
        }

        public override string ToString()
        {
            return Path;
        }
    }
}
