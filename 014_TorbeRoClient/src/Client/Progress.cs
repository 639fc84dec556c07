using System;
using System.IO;
using System.Text;

namespace TorbeRo.Client
{
    /// <summary>Progress of a listing: entries and bytes seen; a handler may ask to stop.</summary>
    public class OperationProgress
    {
        private int count;
        private long size;

        public bool IsCancelled { get; private set; }

        internal void Add(long bytes)
        {
            count++;
            size += bytes;
        }

        /// <summary>Entries seen.</summary>
        public int GetEntryCount()
        {
            return count;
        }

        /// <summary>Bytes seen.</summary>
        public long GetByteCount()
        {
            return size;
        }

        /// <summary>Asks the operation to stop.</summary>
        public void SetCancelled(bool cancel)
        {
            IsCancelled = cancel;
        }
    }

    public delegate void ProgressCallback(object sender, OperationProgress progress);
}
