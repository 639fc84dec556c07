using System;
using System.IO;

/// <summary>
/// The content of a stored file as it is read back: the store client has already decrypted (and
/// decompressed) it with the configured password; this stream tells the file's content length,
/// which the stream of a chunked or encoded object does not know.
/// </summary>
public class DecryptingStream : Stream
{
    private readonly Stream source;
    private readonly long length;
    private long position;

    public DecryptingStream(Stream source, long length)
    {
        this.source = source;
        this.length = length;
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        int read = source.Read(buffer, offset, count);
        position += read;
        return read;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
            source.Dispose();
        base.Dispose(disposing);
    }

    public override bool CanRead { get { return true; } }
    public override bool CanSeek { get { return false; } }
    public override bool CanWrite { get { return false; } }
    public override long Length { get { return length; } }
    public override long Position { get { return position; } set { throw new NotSupportedException(); } }
    public override void Flush() { }
    public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
    public override void SetLength(long value) { throw new NotSupportedException(); }
    public override void Write(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
}
