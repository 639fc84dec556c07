using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using TorbeRo.Client.Chunks;

namespace TorbeRo.Client.Command
{
    /// <summary>
    /// The data of a differential version: the chunks of a file that changed since its full
    /// version. Stored (compressed/encrypted by TransferCodec like any upload) as: magic, page
    /// size (int32), length of the new file (int64), count (int32), then per chunk its index
    /// (uint32), its length (int32) and its bytes.
    /// </summary>
    public static class DifferentialData
    {
        public static readonly byte[] Magic = Encoding.ASCII.GetBytes("TRBDIFF1");

        /// <summary>Writes the chunks of source whose index is in changed into output.</summary>
        public static void Write(Stream source, long sourceLength, int pageSize, ICollection<uint> changed, Stream output, TransferContext context)
        {
            var indexes = new List<uint>(changed);
            indexes.Sort();
            var writer = new BinaryWriter(output);
            writer.Write(Magic);
            writer.Write(pageSize);
            writer.Write(sourceLength);
            writer.Write(indexes.Count);
            var buffer = new byte[pageSize];
            long position = 0;
            foreach (uint index in indexes)
            {
                context.ThrowIfCancelled();
                long offset = (long)index * pageSize;
                if (source.CanSeek)
                {
                    source.Position = offset;
                }
                else
                {
                    while (position < offset)
                    {
                        int skipped = source.Read(buffer, 0, (int)Math.Min(pageSize, offset - position));
                        if (skipped <= 0)
                        {
                            break;
                        }
                        position += skipped;
                    }
                }
                int read = ReadFully(source, buffer);
                position = offset + read;
                writer.Write(index);
                writer.Write(read);
                writer.Write(buffer, 0, read);
                context.AddBytes(read);
            }
            writer.Flush();
        }

        /// <summary>Applies the differential data in diff to target (a seekable stream holding the earlier data).</summary>
        public static void Apply(Stream diff, Stream target, TransferContext context)
        {
            var reader = new BinaryReader(diff);
            byte[] magic = reader.ReadBytes(Magic.Length);
            for (int i = 0; i < Magic.Length; i++)
            {
                if (magic.Length != Magic.Length || magic[i] != Magic[i])
                {
                    throw new InvalidDataException("The object is no differential version");
                }
            }
            int pageSize = reader.ReadInt32();
            long length = reader.ReadInt64();
            int count = reader.ReadInt32();
            target.SetLength(length);
            for (int i = 0; i < count; i++)
            {
                context.ThrowIfCancelled();
                uint index = reader.ReadUInt32();
                int size = reader.ReadInt32();
                byte[] data = reader.ReadBytes(size);
                if (data.Length != size)
                {
                    throw new EndOfStreamException("The differential version ends early");
                }
                target.Position = (long)index * pageSize;
                target.Write(data, 0, size);
                context.AddBytes(size);
            }
        }

        private static int ReadFully(Stream stream, byte[] buffer)
        {
            int total = 0;
            int read;
            while (total < buffer.Length && (read = stream.Read(buffer, total, buffer.Length - total)) > 0)
            {
                total += read;
            }
            return total;
        }

        internal static FileStream CreateTempFile()
        {
            return new FileStream(Path.GetTempFileName(), FileMode.Create, FileAccess.ReadWrite, FileShare.None, 81920, FileOptions.DeleteOnClose);
        }
    }

    /// <summary>
    /// Uploads a file that changed in some chunks only. DifferentialUpload stores the changed
    /// chunks as a differential version beside the full one; DifferentialUploadAdvanced (the
    /// simple mode, where the version replaces the object in place) stores the whole new data.
    /// The destination is the request's destination folder, or its source folder where the
    /// connection names the target that way.
    /// </summary>
    public class DifferentialUploadCommand : ContinuableUpload
    {
        private readonly DifferentialUploadOptions options;

        public DifferentialUploadCommand(CommandEventArgs args, CloudFile source, DifferentialUploadOptions options)
            : base(args, source)
        {
            this.options = options;
        }

        public override long TotalBytes
        {
            get { return Source.GetDataLength(); }
        }

        public override void Execute(TransferContext context)
        {
            CloudFolder folder = Args.DestinationFolder ?? Args.SrcObjectFolder;
            if (folder == null)
            {
                throw new InvalidOperationException("No destination folder for " + Source.Path);
            }
            CloudClient target = folder.Server;
            string targetPath = target.Combine(folder.Path, Args.GetTargetName(Source));
            long length = Source.GetDataLength();
            using (Stream input = Source.OpenData())
            {
                if (Args.CommandType == CommandType.DifferentialUploadAdvanced)
                {
                    target.WriteObject(targetPath, input, length, context);
                }
                else
                {
                    using (FileStream diff = DifferentialData.CreateTempFile())
                    {
                        DifferentialData.Write(input, length, options.GetPageSize(length), options.ChangedChunks, diff, context);
                        diff.Position = 0;
                        byte[] iv;
                        using (Stream stored = TransferCodec.Encode(diff, diff.Length, out iv))
                        {
                            InitVector = iv;
                            target.WriteObject(targetPath, stored, ReferenceEquals(stored, diff) ? diff.Length : -1, context);
                        }
                    }
                }
            }
            OnUploadCompleted();
        }
    }

    /// <summary>
    /// Restores a file from its full version and the differential versions after it (in
    /// DifferentialDownloadArgs.FilesToAdd, oldest first): the full data with each version's
    /// chunks applied is written into the destination folder.
    /// </summary>
    public class RestoreDifferentialCommand : BackupCommand
    {
        private readonly DifferentialDownloadArgs options;

        public RestoreDifferentialCommand(CommandEventArgs args, CloudFile source, DifferentialDownloadArgs options)
            : base(args, source)
        {
            this.options = options;
        }

        public override long TotalBytes
        {
            get { return options.StoredSize > 0 ? options.StoredSize : Source.GetDataLength(); }
        }

        public override void Execute(TransferContext context)
        {
            CloudFolder folder = Args.DestinationFolder;
            if (folder == null)
            {
                throw new InvalidOperationException("No destination folder for " + Source.Path);
            }
            CloudClient storage = Source.Server;
            using (FileStream work = DifferentialData.CreateTempFile())
            {
                using (Stream full = TransferCodec.Decode(Source.OpenData()))
                {
                    context.Copy(full, work);
                }
                foreach (string path in options.FilesToAdd ?? new List<string>())
                {
                    using (Stream diff = TransferCodec.Decode(storage.OpenRead(storage.NormalizePath(path))))
                    {
                        DifferentialData.Apply(diff, work, context);
                    }
                }
                work.Position = 0;
                folder.Server.WriteObject(folder.Server.Combine(folder.Path, Args.GetTargetName(Source)), work, work.Length, context);
            }
        }
    }

    /// <summary>Reads a stored object (as it was before it was stored) into the stream of a StreamDownloadState.</summary>
    public class DownloadStreamCommand : BackupCommand
    {
        private readonly StreamDownloadState state;

        public DownloadStreamCommand(CommandEventArgs args, CloudFile source, StreamDownloadState state)
            : base(args, source)
        {
            this.state = state;
        }

        public override long TotalBytes
        {
            get { return Source.GetDataLength(); }
        }

        public override void Execute(TransferContext context)
        {
            Stream target = state.Target as Stream;
            if (target == null)
            {
                throw new InvalidOperationException("The download of " + Source.Path + " has no stream to write into");
            }
            using (Stream data = TransferCodec.Decode(Source.OpenData()))
            {
                context.Copy(data, target);
            }
            target.Flush();
        }
    }
}
