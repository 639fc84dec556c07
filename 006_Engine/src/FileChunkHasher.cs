/*
 * Fingerprints data in fixed-size chunks with MD5, reading at most ChunksPerPass chunks per pass;
 * the next pass resumes where the last one stopped. Subclasses provide ReadChunks, which hands a
 * stream to ComputeChunkHashes, and currentChunkIndex is the cursor shared between passes. The
 * constructor derives chunk size and count from the total length. A cancel token, RequestCancel,
 * or a progress handler that sets IsCompleted ends a pass with an empty list. Static helpers
 * compare fingerprint lists and merge fingerprint maps by chunk index.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using TorbeRo.Base.StreamImpl;
using Obfuscated.Strings;

public abstract class FileChunkHasher : IDisposable
{
    /// <summary>
    /// Static, so SetChunksPerPass changes the pass size of every hasher.
    /// </summary>
    private static uint chunksPerPass = 64000u;

    private readonly long totalLength;
    private readonly string name;
    /// <summary>
    /// Index of the next chunk to read; it advances only when a pass ends without cancellation.
    /// </summary>
    private uint currentChunkIndex;
    private int chunkSize;
    private uint chunkCount;
    private ICancelable cancelToken;
    private bool cancelRequested;

    private readonly MD5 md5 = MD5.Create();
    private readonly DateTime startTime = DateTime.Now;
    private DateTime lastReportTime = DateTime.Now;

    public event EventHandler<ProgressEventArgs> Progress;

    public FileChunkHasher(string name, long totalLength, int chunkSize = 0)
    {
        this.name = name;
        this.totalLength = totalLength;
        SetChunkSize(chunkSize);
        cancelRequested = false;
        Log2.InfoFormat3(StringTable.bI(), name, BackupConvert.FormatByteSize(totalLength));
    }

    public abstract List<FileFingerprint> ReadChunks();

    public int ChunkSize
    {
        get { return chunkSize; }
    }

    /// <summary>
    /// Zero picks a size from the length. The count rounds up: 300,000 bytes at 131072 gives
    /// ceil(2.29) = 3 chunks. A count beyond the uint range throws OverflowException.
    /// </summary>
    public void SetChunkSize(int size)
    {
        chunkSize = size;
        if (chunkSize == 0)
        {
            chunkSize = ChooseChunkSize(totalLength);
        }
        ChunkCount = checked((uint)Math.Ceiling((double)totalLength / chunkSize));
    }

    /// <summary>
    /// Below 512 GiB this gives 128 KiB chunks, below 1 TiB it gives 256 KiB, and anything larger
    /// gets 512 KiB.
    /// </summary>
    public static int ChooseChunkSize(long length)
    {
        if (length < 549755813888L)
        {
            return 131072;
        }
        if (length < 1099511627776L)
        {
            return 262144;
        }
        return 524288;
    }

    public static uint ChunksPerPass
    {
        get { return chunksPerPass; }
    }

    public static void SetChunksPerPass(uint value)
    {
        chunksPerPass = value;
    }

    public uint CurrentChunkIndex
    {
        get { return currentChunkIndex; }
    }

    public uint ChunkCount
    {
        get { return chunkCount; }
        private set { chunkCount = value; }
    }

    /// <summary>
    /// Seeks to currentChunkIndex times ChunkSize, so the stream must be seekable. Hashes chunks
    /// until ChunksPerPass are done or the stream ends. Each 16-byte MD5 is split into two longs,
    /// from bytes 0-7 and 8-15, and stored with the chunk's absolute index.
    /// </summary>
    protected List<FileFingerprint> ComputeChunkHashes(Stream stream)
    {
        byte[] buffer = new byte[ChunkSize];
        List<FileFingerprint> result = new List<FileFingerprint>();
        uint index = currentChunkIndex;
        stream.Seek(checked((long)currentChunkIndex * ChunkSize), SeekOrigin.Begin);
        int read;
        while (index < checked(currentChunkIndex + ChunksPerPass) && (read = stream.Read(buffer, 0, ChunkSize)) > 0)
        {
            // Checked after each read. Cancelling zeroes ChunkCount and leaves the cursor where it
            // was.
            if (cancelRequested)
            {
                Log2.WarnFormat5(StringTable.bi(), name);
                ChunkCount = 0u;
                return new List<FileFingerprint>();
            }
            byte[] hash = md5.ComputeHash(buffer, 0, read);
            long low = BitConverter.ToInt64(hash, 0);
            long high = BitConverter.ToInt64(hash, 8);
            result.Add(new FileFingerprint(index, low, high));
            index = checked(index + 1u);

            double sinceLastReport = DateTime.Now.Subtract(lastReportTime).TotalSeconds;
            // Raised at most once a second. Percent is 100 * index / ChunkCount, so 500 of 2000
            // chunks gives 25. Speed is bytes per second since construction.
            if (Progress != null && sinceLastReport > 1d)
            {
                lastReportTime = DateTime.Now;
                double elapsed = DateTime.Now.Subtract(startTime).TotalSeconds;
                if (elapsed > 0d)
                {
                    long processed = checked((long)index * ChunkSize);
                    int speed = checked((int)((long)index * ChunkSize / elapsed));
                    ProgressEventArgs args = new ProgressEventArgs(name, 100d * index / ChunkCount, speed, ChunkCount, processed);
                    Progress(this, args);
                    if (args.IsCompleted)
                    {
                        cancelRequested = true;
                    }
                }
            }
            // Logs every 5 GiB processed; with 128 KiB chunks that is every 40960 chunks.
            if (index > 0u && index % (5368709120L / ChunkSize) == 0L)
            {
                Log2.InfoFormat4(StringTable.bJ(), BackupConvert.FormatByteSize(checked((long)index * ChunkSize)));
            }
        }
        currentChunkIndex = index;
        Log2.DebugFormat5(StringTable.bj(), name);
        return result;
    }

    public ICancelable GetCancelToken()
    {
        return cancelToken;
    }

    public void SetCancelToken(ICancelable token)
    {
        cancelToken = token;
        if (token != null)
        {
            cancelToken.WasCancelled += OnCancelled;
        }
    }

    private void OnCancelled(object sender, EventArgs e)
    {
        RequestCancel();
    }

    public void RequestCancel()
    {
        cancelRequested = true;
    }

    /// <summary>
    /// Compares by list position, not by chunk index. Returns the new entries that differ plus all
    /// extra trailing ones; old entries beyond the end of the new list are ignored. Example: old
    /// [a,b] and new [a,x,c] give [x,c].
    /// </summary>
    public static List<FileFingerprint> DiffChunks(List<FileFingerprint> oldChunks, List<FileFingerprint> newChunks)
    {
        List<FileFingerprint> changed = new List<FileFingerprint>();
        for (int i = 0; i < newChunks.Count; i++)
        {
            if (oldChunks.Count == i)
            {
                changed.AddRange(newChunks.GetRange(i, newChunks.Count - i));
                break;
            }
            if (!oldChunks[i].Equals(newChunks[i]))
            {
                changed.Add(newChunks[i]);
            }
        }
        return changed;
    }

    /// <summary>
    /// Changes and returns target. Keys above lastIndex are dropped, then source entries overwrite
    /// existing ones or are added. Keys are collected first because removing entries while
    /// enumerating Keys would throw.
    /// </summary>
    public static Dictionary<uint, FileFingerprint> MergeChunks(Dictionary<uint, FileFingerprint> target, Dictionary<uint, FileFingerprint> source, uint lastIndex)
    {
        List<uint> removed = new List<uint>();
        foreach (uint key in target.Keys)
        {
            if (key > lastIndex)
            {
                removed.Add(key);
            }
        }
        foreach (uint key in removed)
        {
            target.Remove(key);
        }
        foreach (uint key in source.Keys)
        {
            target[key] = source[key];
        }
        return target;
    }

    /// <summary>
    /// Detaches OnCancelled from the token, so the token no longer refers to this hasher.
    /// </summary>
    public virtual void Dispose()
    {
        if (GetCancelToken() != null)
        {
            cancelToken.WasCancelled -= OnCancelled;
            cancelToken = null;
        }
    }

    public void AddProgressHandler(EventHandler<ProgressEventArgs> handler) { Progress += handler; }
}
