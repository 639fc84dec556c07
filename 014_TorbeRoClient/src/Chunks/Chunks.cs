using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using TorbeRo.Base.Encryption;

namespace TorbeRo.Client.Chunks
{
    /// <summary>
    /// A store that keeps large objects as chunks of its own format (the Walrus client): numbered
    /// chunk objects and a manifest that lists them. A chunk is read back through OpenStreamSigned.
    /// </summary>
    public abstract class ChunkStoreClient
    {
        /// <summary>Opens the stored bytes of one chunk (token.Key), as they are.</summary>
        public abstract Stream OpenStreamSigned(string bucketName, string objectKey, ChunkToken token, RequestOptions options);
    }

    /// <summary>Whether uploads are cut into chunks, and the chunk size (in KB; Size in bytes).</summary>
    public class ChunkSettings
    {
        private const long DefaultSizeKbytes = 5 * 1024;

        public ChunkSettings()
            : this(false, DefaultSizeKbytes, false)
        {
        }

        public ChunkSettings(bool useChunks, long sizeKbytes, bool transparency)
        {
            UseChunks = useChunks;
            SizeKbytes = sizeKbytes;
            Transparency = transparency;
        }

        public bool UseChunks { get; set; }

        public long SizeKbytes { get; set; }

        /// <summary>Chunk sets are shown as one file when listed.</summary>
        public bool Transparency { get; set; }

        public long Size
        {
            get { return SizeKbytes * 1024L; }
        }
    }

    /// <summary>A reference to one stored chunk.</summary>
    public class ChunkToken
    {
        public ChunkToken(string key)
        {
            Key = key;
        }

        public string Key { get; private set; }
    }

    /// <summary>One chunk of a manifest: its object key and its stored length.</summary>
    public class ChunkNode
    {
        public ChunkNode(string name, long size)
        {
            Name = name;
            Size = size;
        }

        public string Name { get; set; }

        public long Size { get; set; }
    }

    /// <summary>How the chunks of an object are encrypted: algorithm, key size in bits, IV and the key's hash.</summary>
    public class ChunkEncryptionInfo
    {
        public ChunkEncryptionInfo(EncryptionAlgorithm algo)
        {
            Algo = algo;
        }

        public EncryptionAlgorithm Algo { get; set; }

        public int KeySize { get; set; }

        public byte[] IV { get; set; }

        /// <summary>Hash of the key (Crypto.ComputeHash), to refuse a wrong password early; null when not kept.</summary>
        public byte[] Hash { get; set; }
    }

    /// <summary>How the data of an object was compressed before it was cut into chunks.</summary>
    public class ChunkCompressionInfo
    {
        public enum CompressionAlgorithm
        {
            None,
            GZip,
        }

        public CompressionAlgorithm compressionAlgo;

        public ChunkCompressionInfo(CompressionAlgorithm algorithm)
        {
            compressionAlgo = algorithm;
        }

        /// <summary>Sum of the stored chunk lengths.</summary>
        public long CompressedSize { get; set; }
    }

    /// <summary>What is wrong with a stored chunk set (flags combine).</summary>
    [Flags]
    public enum BrokenState
    {
        None = 0,
        LegacyFormat = 1,
        HasDirObject = 2,
        ManifestMissed = 4,
        ManifestCorrupted = 8,
        Incomplete = 16,
        ChunksMissed = 32,
        SizeMismatch = 64,
        ExtraChunks = 128,
    }

    /// <summary>
    /// The manifest of a chunked object: its key and logical size, the chunks in order, whether the
    /// upload completed, and how the data was compressed and encrypted. Stored as XML
    /// (GetMapStream), read back by Parse.
    /// </summary>
    public class ChunkManifest
    {
        private const string RootElement = "ChunkManifest";
        private const string ChunkElement = "Chunk";

        private List<ChunkNode> chunks = new List<ChunkNode>();

        public string Key { get; set; }

        public long Size { get; set; }

        public uint ChunkCount { get; set; }

        public bool Completed { get; set; }

        public ChunkCompressionInfo CompressionInfo { get; set; }

        public ChunkEncryptionInfo EncryptionInfo { get; set; }

        public List<ChunkNode> Chunks
        {
            get { return chunks; }
            set { chunks = value ?? new List<ChunkNode>(); }
        }

        public void AddNode(ChunkNode node)
        {
            chunks.Add(node);
        }

        public List<string> GetChunkNameList()
        {
            return chunks.ConvertAll(node => node.Name);
        }

        /// <summary>The manifest as XML, at the start of a new stream.</summary>
        public MemoryStream GetMapStream()
        {
            MemoryStream stream = new MemoryStream();
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = new System.Text.UTF8Encoding(false);
            using (XmlWriter writer = XmlWriter.Create(stream, settings))
            {
                writer.WriteStartElement(RootElement);
                writer.WriteAttributeString("key", Key ?? string.Empty);
                writer.WriteAttributeString("size", Size.ToString(CultureInfo.InvariantCulture));
                writer.WriteAttributeString("count", ChunkCount.ToString(CultureInfo.InvariantCulture));
                writer.WriteAttributeString("completed", Completed ? "true" : "false");
                if (CompressionInfo != null)
                {
                    writer.WriteStartElement("Compression");
                    writer.WriteAttributeString("algorithm", CompressionInfo.compressionAlgo.ToString());
                    writer.WriteAttributeString("size", CompressionInfo.CompressedSize.ToString(CultureInfo.InvariantCulture));
                    writer.WriteEndElement();
                }
                if (EncryptionInfo != null)
                {
                    writer.WriteStartElement("Encryption");
                    writer.WriteAttributeString("algorithm", EncryptionInfo.Algo.ToString());
                    writer.WriteAttributeString("keySize", EncryptionInfo.KeySize.ToString(CultureInfo.InvariantCulture));
                    if (EncryptionInfo.IV != null)
                        writer.WriteAttributeString("iv", Convert.ToBase64String(EncryptionInfo.IV));
                    if (EncryptionInfo.Hash != null)
                        writer.WriteAttributeString("hash", Convert.ToBase64String(EncryptionInfo.Hash));
                    writer.WriteEndElement();
                }
                foreach (ChunkNode node in chunks)
                {
                    writer.WriteStartElement(ChunkElement);
                    writer.WriteAttributeString("name", node.Name);
                    writer.WriteAttributeString("size", node.Size.ToString(CultureInfo.InvariantCulture));
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            stream.Position = 0;
            return stream;
        }

        /// <summary>Reads a manifest written by GetMapStream.</summary>
        public static ChunkManifest Parse(Stream stream)
        {
            ChunkManifest manifest = new ChunkManifest();
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.DtdProcessing = DtdProcessing.Ignore;
            settings.XmlResolver = null;
            using (XmlReader reader = XmlReader.Create(stream, settings))
            {
                while (reader.Read())
                {
                    if (reader.NodeType != XmlNodeType.Element)
                        continue;
                    switch (reader.LocalName)
                    {
                        case RootElement:
                            manifest.Key = reader.GetAttribute("key");
                            manifest.Size = long.Parse(reader.GetAttribute("size"), CultureInfo.InvariantCulture);
                            manifest.ChunkCount = uint.Parse(reader.GetAttribute("count"), CultureInfo.InvariantCulture);
                            manifest.Completed = reader.GetAttribute("completed") == "true";
                            break;
                        case "Compression":
                            manifest.CompressionInfo = new ChunkCompressionInfo((ChunkCompressionInfo.CompressionAlgorithm)Enum.Parse(typeof(ChunkCompressionInfo.CompressionAlgorithm), reader.GetAttribute("algorithm")));
                            manifest.CompressionInfo.CompressedSize = long.Parse(reader.GetAttribute("size"), CultureInfo.InvariantCulture);
                            break;
                        case "Encryption":
                            manifest.EncryptionInfo = new ChunkEncryptionInfo((EncryptionAlgorithm)Enum.Parse(typeof(EncryptionAlgorithm), reader.GetAttribute("algorithm")));
                            manifest.EncryptionInfo.KeySize = int.Parse(reader.GetAttribute("keySize"), CultureInfo.InvariantCulture);
                            string iv = reader.GetAttribute("iv");
                            string hash = reader.GetAttribute("hash");
                            manifest.EncryptionInfo.IV = iv == null ? null : Convert.FromBase64String(iv);
                            manifest.EncryptionInfo.Hash = hash == null ? null : Convert.FromBase64String(hash);
                            break;
                        case ChunkElement:
                            manifest.AddNode(new ChunkNode(reader.GetAttribute("name"), long.Parse(reader.GetAttribute("size"), CultureInfo.InvariantCulture)));
                            break;
                    }
                }
            }
            return manifest;
        }
    }

    /// <summary>Reads the chunks of a manifest one after another as one stream.</summary>
    public class ChunkReadStream : Stream
    {
        private readonly ChunkStoreClient client;
        private readonly string bucketName;
        private readonly string objectKey;
        private readonly ChunkManifest manifest;
        private int next;
        private Stream current;
        private long position;

        public ChunkReadStream(ChunkStoreClient client, string bucketName, string objectKey, ChunkManifest manifest)
        {
            this.client = client;
            this.bucketName = bucketName;
            this.objectKey = objectKey;
            this.manifest = manifest;
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            while (true)
            {
                if (current == null)
                {
                    if (next >= manifest.Chunks.Count)
                        return 0;
                    current = client.OpenStreamSigned(bucketName, objectKey, new ChunkToken(manifest.Chunks[next++].Name), null);
                }
                int read = current.Read(buffer, offset, count);
                if (read > 0)
                {
                    position += read;
                    return read;
                }
                current.Dispose();
                current = null;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && current != null)
            {
                current.Dispose();
                current = null;
            }
            base.Dispose(disposing);
        }

        public override bool CanRead { get { return true; } }
        public override bool CanSeek { get { return false; } }
        public override bool CanWrite { get { return false; } }
        public override long Length { get { return manifest.CompressionInfo != null || manifest.EncryptionInfo != null ? SumOfChunks() : manifest.Size; } }
        public override long Position { get { return position; } set { throw new NotSupportedException(); } }
        public override void Flush() { }
        public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
        public override void SetLength(long value) { throw new NotSupportedException(); }
        public override void Write(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }

        private long SumOfChunks()
        {
            long size = 0;
            foreach (ChunkNode node in manifest.Chunks)
                size += node.Size;
            return size;
        }
    }

    /// <summary>
    /// Cuts what is written into its buffer into chunks of a fixed size. GetChunks (after
    /// Flush/Process) takes the full chunks written so far, each as its own stream;
    /// GetRemainder/GetTail takes what is left at the end. Reset/Rewind keeps the bytes not yet
    /// taken at the start of the buffer for the next pass; Complete empties it.
    /// </summary>
    public class ChunkWriter : IDisposable
    {
        private const int CopyBufferSize = 65536;

        private readonly MemoryStream buffer;
        private readonly long chunkSize;
        private readonly long length;
        private long taken;

        public ChunkWriter(MemoryStream buffer, long chunkSize, long length)
        {
            this.buffer = buffer;
            this.chunkSize = chunkSize;
            this.length = length;
        }

        /// <summary>Copies up to one chunk size of the remaining source bytes; returns the bytes read.</summary>
        public static long CopyChunk(Stream source, Stream target, long chunkSize, long remaining, RequestOptions progress)
        {
            return Copy(source, target, Math.Min(chunkSize, remaining), progress);
        }

        /// <summary>Copies up to count source bytes; returns the bytes read.</summary>
        public static long CopyBytes(Stream source, Stream target, long count)
        {
            return Copy(source, target, count, null);
        }

        private static long Copy(Stream source, Stream target, long count, RequestOptions progress)
        {
            byte[] data = new byte[(int)Math.Min(CopyBufferSize, Math.Max(1L, count))];
            long done = 0;
            while (done < count)
            {
                int read = source.Read(data, 0, (int)Math.Min(data.Length, count - done));
                if (read <= 0)
                    break;
                target.Write(data, 0, read);
                done += read;
                if (progress != null)
                    progress.ReportProgress(done);
            }
            return done;
        }

        public void Flush()
        {
            buffer.Flush();
        }

        public void Process()
        {
            Flush();
        }

        public List<Stream> GetChunks()
        {
            List<Stream> chunks = new List<Stream>();
            while (buffer.Length - taken >= chunkSize)
            {
                chunks.Add(Slice(taken, chunkSize));
                taken += chunkSize;
            }
            return chunks;
        }

        public Stream GetRemainder()
        {
            if (buffer.Length - taken <= 0)
                return null;
            Stream tail = Slice(taken, buffer.Length - taken);
            taken = buffer.Length;
            return tail;
        }

        public Stream GetTail()
        {
            return GetRemainder();
        }

        public void Reset()
        {
            long left = buffer.Length - taken;
            if (left > 0)
                Buffer.BlockCopy(buffer.GetBuffer(), (int)taken, buffer.GetBuffer(), 0, (int)left);
            buffer.SetLength(left);
            buffer.Position = left;
            taken = 0;
        }

        public void Rewind()
        {
            Reset();
        }

        public void Complete()
        {
            buffer.SetLength(0);
            taken = 0;
        }

        public void Dispose()
        {
        }

        private Stream Slice(long start, long count)
        {
            byte[] data = new byte[count];
            Buffer.BlockCopy(buffer.GetBuffer(), (int)start, data, 0, (int)count);
            return new MemoryStream(data, false);
        }
    }
}
