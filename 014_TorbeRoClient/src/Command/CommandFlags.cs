using System;
using System.IO;

namespace TorbeRo.Client.Command
{
    /// <summary>Options of a transfer.</summary>
    public class CommandFlags
    {
        public CommandFlags()
        {
            OverWriteOnExist = true;
        }

        /// <summary>Replace an existing object in the destination.</summary>
        public bool OverWriteOnExist { get; private set; }

        /// <summary>Without overwrite, an existing object is left as it is (no copy).</summary>
        public bool SkipExisting { get; set; }

        public void SetOverWriteOnExist(bool value)
        {
            OverWriteOnExist = value;
        }
    }

    /// <summary>
    /// An upload operation that a command factory makes: its flags, the storage-specific upload
    /// options (GetUploadImpl), and for an upload of a stream, the stream.
    /// </summary>
    public class UploadCommand : CommandFlags
    {
        private readonly object uploadImpl;

        public UploadCommand(object uploadImpl)
        {
            this.uploadImpl = uploadImpl;
        }

        public UploadCommand(object uploadImpl, Stream stream)
            : this(uploadImpl)
        {
            Stream = stream;
        }

        /// <summary>Storage-specific upload options (S3UploadOptions for S3), or null.</summary>
        public object GetUploadImpl()
        {
            return uploadImpl;
        }

        public Stream Stream { get; private set; }

        private readonly CommandParameters parameters = new CommandParameters();

        /// <summary>Parameters of the upload (target path, state of an earlier upload).</summary>
        public CommandParameters Parameters
        {
            get { return parameters; }
        }

        /// <summary>Name of the object a stream upload writes.</summary>
        public string Name { get; set; }
    }
}

namespace TorbeRo.Client.Command
{
    /// <summary>Parameters of an upload.</summary>
    public class CommandParameters
    {
        /// <summary>Path of the object in the storage, when it differs from the destination folder + name.</summary>
        public string TargetPath { get; set; }

        /// <summary>Id of an earlier, unfinished upload to continue.</summary>
        public string BlockSignaturePath { get; set; }

        /// <summary>The earlier upload was a simple differential.</summary>
        public bool OriginalSigPath { get; set; }

        /// <summary>Key derivation salt of the earlier upload.</summary>
        public byte[] LargeFileSize { get; set; }
    }

    /// <summary>Options of a differential upload.</summary>
    public class DifferentialUploadOptions
    {
        public DifferentialUploadOptions(TorbeRo.Base.Encryption.EncryptionSettings encryption, System.DateTime endTime, object[] connections, object tag, long storedSize)
        {
            Encryption = encryption;
            EndTime = endTime;
            Connections = connections;
            Tag = tag;
            StoredSize = storedSize;
            var changed = new System.Collections.Generic.List<uint>();
            foreach (object index in connections ?? new object[0])
            {
                changed.Add(System.Convert.ToUInt32(index, System.Globalization.CultureInfo.InvariantCulture));
            }
            ChangedChunks = changed.ToArray();
        }

        /// <param name="changedChunks">Indexes of the chunks that changed since the full version.</param>
        public DifferentialUploadOptions(TorbeRo.Base.Encryption.EncryptionSettings encryption, System.DateTime endTime, uint[] changedChunks, object tag, long storedSize)
            : this(encryption, endTime, (object[])null, tag, storedSize)
        {
            ChangedChunks = changedChunks ?? new uint[0];
            Connections = System.Array.ConvertAll(ChangedChunks, i => (object)i);
        }

        /// <summary>Indexes of the chunks (of PageSize bytes) that changed since the full version.</summary>
        public uint[] ChangedChunks { get; private set; }

        /// <summary>Chunk size the changes were found with; 0 takes the tag when it is a size, else the engine's size for the file length.</summary>
        public int PageSize { get; set; }

        /// <summary>The chunk size for a file of the given length.</summary>
        public int GetPageSize(long length)
        {
            if (PageSize > 0)
            {
                return PageSize;
            }
            if (Tag is int && (int)Tag > 0)
            {
                return (int)Tag;
            }
            // The engine's FileChunkHasher.ChooseChunkSize.
            if (length < 549755813888L)
            {
                return 131072;
            }
            return length < 1099511627776L ? 262144 : 524288;
        }

        public TorbeRo.Base.Encryption.EncryptionSettings Encryption { get; private set; }

        public System.DateTime EndTime { get; private set; }

        public object[] Connections { get; private set; }

        public object Tag { get; private set; }

        public long StoredSize { get; private set; }

        public bool Chunking { get; private set; }

        /// <summary>Send the data in chunks (after a failed try).</summary>
        public void UseChunking(bool value)
        {
            Chunking = value;
        }
    }

    /// <summary>Options of the restore of a full file with its differentials.</summary>
    public class DifferentialDownloadArgs
    {
        /// <summary>Folder of the full version.</summary>
        public string ParentFolder { get; set; }

        /// <summary>Cloud paths of the differential versions, in order.</summary>
        public System.Collections.Generic.List<string> FilesToAdd { get; set; }

        public long StoredSize { get; private set; }

        public string DestinationFolderPath { get; private set; }

        public void SetRestoreOptions(long storedSize)
        {
            StoredSize = storedSize;
        }

        public void SetDestinationFolderPath(string path)
        {
            DestinationFolderPath = path;
        }
    }

    /// <summary>The download of an object into a stream the engine reads.</summary>
    public class StreamDownloadState
    {
        public StreamDownloadState(object target)
        {
            Target = target;
        }

        /// <summary>What the engine reads the data into.</summary>
        public object Target { get; private set; }
    }
}
