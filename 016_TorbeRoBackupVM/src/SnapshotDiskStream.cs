using System;
using System.IO;
using System.Net;
using TorbeRo.Base.StreamImpl;

namespace TorbeRo.Backup.VM
{
    /// <summary>
    /// A disk of a machine's snapshot, read from the host as a stream: forward only, its length the
    /// disk's size. The host is asked on the disk port of the plan (its NFC port). Reading stops
    /// with OperationCanceledException once cancelable is cancelled; progress of the read goes to
    /// cancelable when it is an IBackupCancellation.
    /// </summary>
    public class SnapshotDiskStream : Stream
    {
        private readonly ICancelable cancelable;
        private readonly int bufferSize;
        private HttpWebResponse response;
        private Stream source;
        private readonly long length;
        private long position;

        public SnapshotDiskStream(string host, string login, string password, int port, string vmId, string datastorePath, int bufferSize, ICancelable cancelable)
        {
            this.cancelable = cancelable;
            this.bufferSize = bufferSize;
            var client = new HostClient(host, login, password, port);
            response = client.Send("GET", "disk" + HostClient.Query("vm", vmId, "path", datastorePath), false);
            length = response.ContentLength;
            source = new BufferedStream(response.GetResponseStream(), bufferSize > 0 ? bufferSize : 4096);
        }

        public override bool CanRead { get { return true; } }
        public override bool CanSeek { get { return false; } }
        public override bool CanWrite { get { return false; } }
        public override long Length { get { return length; } }

        public override long Position
        {
            get { return position; }
            set { throw new NotSupportedException(); }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            HostClient.ThrowIfCancelled(cancelable);
            int read = source.Read(buffer, offset, count);
            position += read;
            var progress = cancelable as IBackupCancellation;
            if (progress != null && length > 0)
                progress.ReportProgress((int)(position * 100 / length), 100);
            return read;
        }

        public override void Flush()
        {
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && response != null)
            {
                source.Dispose();
                response.Close();
                response = null;
            }
            base.Dispose(disposing);
        }
    }
}
