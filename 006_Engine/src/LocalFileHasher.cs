/*
 * Hashes a file on disk. Its length is read through DatabaseFile at construction, and each
 * ReadChunks call reopens the file for one pass and closes it afterwards.
 */
using System.Collections.Generic;
using System.IO;

public class LocalFileHasher : FileChunkHasher
{
    private readonly string filePath;

    public LocalFileHasher(string filePath, string name, int chunkSize = 0)
        : base(name, new DatabaseFile(filePath).GetLength(), chunkSize)
    {
        this.filePath = filePath;
    }

    public override List<FileFingerprint> ReadChunks()
    {
        using (FileStream stream = FileHelper.OpenRead(filePath))
        {
            return ComputeChunkHashes(stream);
        }
    }
}
