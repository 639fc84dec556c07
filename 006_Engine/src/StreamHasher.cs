/*
 * Hashes a caller-supplied stream in chunks. Dispose rewinds the stream to position zero instead
 * of closing it, so the caller can read it again.
 */
using System.Collections.Generic;
using System.IO;

public class StreamHasher : FileChunkHasher
{
    private Stream stream;

    public StreamHasher(Stream stream, string name, int chunkSize = 0)
        : base(name, stream.Length, chunkSize)
    {
        this.stream = stream;
    }

    public override List<FileFingerprint> ReadChunks()
    {
        return ComputeChunkHashes(stream);
    }

    public override void Dispose()
    {
        stream.Position = 0L;
        base.Dispose();
    }
}
