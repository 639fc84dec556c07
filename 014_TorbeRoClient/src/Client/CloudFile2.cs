using System;
using System.IO;
using TorbeRo.Base.StreamImpl;

namespace TorbeRo.Client
{
    /// <summary>
    /// A file of a storage, or (through a subclass) any other source of bytes: the members below
    /// are all a copy needs, so a subclass that overrides them can be uploaded like a file.
    /// </summary>
    public class CloudFile2 : CloudFile
    {
        protected CloudFile2()
        {
        }

        public CloudFile2(CloudClient server, string path)
            : base(server, path)
        {
        }

        private long compressedSize = -1;
        private StoredDataHeader header;

        /// <summary>Sets the stored (compressed) size the engine recorded for the file.</summary>
        public void SetCompressedSize(long storedSize)
        {
            compressedSize = storedSize;
        }

        private StoredDataHeader Header
        {
            get
            {
                if (header == null)
                {
                    header = StoredDataHeader.Read(this);
                }
                return header;
            }
        }

        /// <summary>Size of the data before compression and encryption.</summary>
        public long GetOriginalSize()
        {
            return Header.Compressed || Header.Encrypted ? Header.OriginalSize : (compressedSize >= 0 ? compressedSize : Size);
        }

        /// <summary>The stored data is compressed.</summary>
        public bool isCompressed()
        {
            return Header.Compressed;
        }

        /// <summary>The stored data is encrypted.</summary>
        public bool isEncrypted()
        {
            return Header.Encrypted;
        }

        /// <summary>True when the file is an unfinished upload (no data stored yet).</summary>
        public bool IsIncomplete()
        {
            return !Exists();
        }

        /// <summary>Same as IsIncomplete(): the file's data is incomplete.</summary>
        public bool FileSizeForDiff
        {
            get { return IsIncomplete(); }
        }

        /// <summary>Reads the file's size and date again.</summary>
        public void Reload()
        {
            header = null;
            Load();
        }

        /// <summary>Path of the folder that holds the file.</summary>
        public string FolderPath
        {
            get { return ParentFolder == null ? string.Empty : ParentFolder.Path; }
        }

        /// <summary>Stored size the engine expects for the upload of this file.</summary>
        public long ExpectedSize { get; private set; }

        public void SetEncryptionPassword(long storedSize)
        {
            ExpectedSize = storedSize;
        }

        /// <summary>Stored size the engine expects for the download of this file.</summary>
        public void SetRestoreOptions(long storedSize)
        {
            ExpectedSize = storedSize;
        }

        public Stream GetStream()
        {
            return Server.OpenRead(Path);
        }
    }
}
