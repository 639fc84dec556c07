using System;
using System.Collections.Generic;
using System.IO;
using TorbeRo.Client.Options;

namespace TorbeRo.Client
{
    /// <summary>
    /// Base for a storage kind without a client: the object model is there, every request to the
    /// server fails with NotSupportedException naming the kind.
    /// </summary>
    public abstract class PendingClient : CloudClient
    {
        protected PendingClient(Settings settings)
            : base(settings)
        {
        }

        private NotSupportedException NotWritten()
        {
            return new NotSupportedException(GetType().Name + ": this storage client is not written yet");
        }

        protected internal override CloudItemInfo GetInfo(string path) { throw NotWritten(); }
        protected internal override IEnumerable<CloudItemInfo> ListFolder(string folderPath) { throw NotWritten(); }
        protected internal override Stream OpenRead(string path) { throw NotWritten(); }
        protected internal override void WriteObject(string path, Stream content, long length, TransferContext context) { throw NotWritten(); }
        protected internal override void DeleteObject(string path) { throw NotWritten(); }
        protected internal override void DeleteFolder(string path) { throw NotWritten(); }
        protected internal override void CreateFolderAt(string path) { throw NotWritten(); }
    }

    /// <summary>Access a new container gets.</summary>
    public enum SyncMode
    {
        Incremental,
        Full
    }
}
