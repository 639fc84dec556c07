using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using TorbeRo.Client.Chunks;
using TorbeRo.Client.Command.CommandQueue;

namespace TorbeRo.Client
{
    /// <summary>Cancel flag and byte progress of one running command.</summary>
    public class TransferContext
    {
        private long transferred;

        public TransferContext(CancellationToken token)
        {
            Token = token;
        }

        public CancellationToken Token { get; private set; }

        public long Transferred
        {
            get { return Interlocked.Read(ref transferred); }
        }

        public event EventHandler Progress;

        public void AddBytes(long count)
        {
            Interlocked.Add(ref transferred, count);
            EventHandler handler = Progress;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public void ThrowIfCancelled()
        {
            Token.ThrowIfCancellationRequested();
        }

        /// <summary>Copies source to target, counting bytes and honouring the cancel flag.</summary>
        public void Copy(Stream source, Stream target)
        {
            byte[] buffer = new byte[81920];
            int read;
            while ((read = source.Read(buffer, 0, buffer.Length)) > 0)
            {
                ThrowIfCancelled();
                target.Write(buffer, 0, read);
                AddBytes(read);
            }
        }
    }
}

namespace TorbeRo.Client.Command
{
    /// <summary>
    /// One unit of storage work that the queue runs: a copy of one object, a delete, ... All
    /// commands made from one CommandEventArgs share it as their BaseCommandArgs (GetRequest()).
    /// </summary>
    public abstract class BackupCommand
    {
        private Exception error;

        protected BackupCommand(CommandEventArgs args, CloudFile source)
        {
            Args = args;
            Source = source;
        }

        public CommandEventArgs Args { get; private set; }

        /// <summary>The object the command works on (may be null).</summary>
        public CloudFile Source { get; private set; }

        /// <summary>Bytes the command moves (0 when it moves none).</summary>
        public virtual long TotalBytes
        {
            get { return 0; }
        }

        /// <summary>The request this command was made from.</summary>
        public BaseCommandArgs GetRequest()
        {
            return Args;
        }

        /// <summary>The error the command ended with, or null.</summary>
        public Exception GetError()
        {
            return error;
        }

        internal void SetError(Exception ex)
        {
            error = ex;
        }

        /// <summary>Does the work. Throws on failure.</summary>
        public abstract void Execute(TransferContext context);

        public override string ToString()
        {
            return GetType().Name + " " + (Source == null ? string.Empty : Source.Path);
        }
    }

    /// <summary>Copies one object into the destination folder, from any client to any client.</summary>
    public class CopyCommand : ContinuableUpload
    {
        private readonly CloudFolder destination;

        public CopyCommand(CommandEventArgs args, CloudFile source, CloudFolder destination = null)
            : base(args, source)
        {
            this.destination = destination;
        }

        public override long TotalBytes
        {
            get { return Source.IsFolder ? 0 : Source.GetDataLength(); }
        }

        public override void Execute(TransferContext context)
        {
            CloudFolder folder = destination ?? Args.DestinationFolder;
            if (folder == null)
            {
                throw new InvalidOperationException("No destination folder for " + Source.Path);
            }
            CloudClient target = folder.Server;
            string targetPath = target.Combine(folder.Path, destination != null ? Source.Name : Args.GetTargetName(Source));
            CommandFlags flags = Args.CommandArgs as CommandFlags;
            if (flags != null && !flags.OverWriteOnExist && flags.SkipExisting && target.GetInfo(targetPath) != null)
            {
                return;
            }
            if (Source.IsFolder)
            {
                target.CreateFolderAt(target.EnsureFolderPath(targetPath));
                return;
            }
            UploadCommand upload = Args.CommandArgs as UploadCommand;
            using (Stream input = Source.OpenData())
            {
                if (upload != null)
                {
                    // Upload: stored compressed/encrypted as the options say.
                    long length = Source.GetDataLength();
                    byte[] iv;
                    using (Stream stored = TransferCodec.Encode(input, length, out iv))
                    {
                        InitVector = iv;
                        target.WriteObject(targetPath, stored, ReferenceEquals(stored, input) ? length : -1, context, upload.GetUploadImpl());
                    }
                }
                else
                {
                    // Download or plain copy: stored data comes back as it was.
                    using (Stream data = TransferCodec.Decode(input))
                    {
                        target.WriteObject(targetPath, data, -1, context, null);
                    }
                }
            }
            OnUploadCompleted();
        }
    }

    /// <summary>Deletes one object (a folder with its content).</summary>
    public class DeleteCommand : BackupCommand
    {
        public DeleteCommand(CommandEventArgs args, CloudFile source)
            : base(args, source)
        {
        }

        public override void Execute(TransferContext context)
        {
            context.ThrowIfCancelled();
            if (Source.IsFolder)
            {
                Source.Server.DeleteFolder(Source.Path);
            }
            else
            {
                Source.Server.DeleteObject(Source.Path);
            }
        }
    }

    /// <summary>Creates the destination folder, or the named folder inside it.</summary>
    public class CreateFolderCommand : BackupCommand
    {
        private readonly CloudFolder folder;

        public CreateFolderCommand(CommandEventArgs args, CloudFolder folder = null)
            : base(args, folder ?? args.DestinationFolder)
        {
            this.folder = folder;
        }

        public override void Execute(TransferContext context)
        {
            CloudFolder folder = this.folder ?? Args.DestinationFolder;
            string name = this.folder != null ? null : Args.CommandArgs as string;
            string path = string.IsNullOrEmpty(name) ? folder.Path : folder.Server.EnsureFolderPath(folder.Server.Combine(folder.Path, name));
            if (folder.Server.GetInfo(path) == null)
            {
                folder.Server.CreateFolderAt(path);
            }
        }
    }

    /// <summary>Writes the data of a stream as one object into the destination folder.</summary>
    public class UploadStreamCommand : BackupCommand
    {
        private readonly UploadCommand operation;

        public UploadStreamCommand(CommandEventArgs args, UploadCommand operation)
            : base(args, null)
        {
            this.operation = operation;
        }

        public override long TotalBytes
        {
            get { return operation.Stream != null && operation.Stream.CanSeek ? operation.Stream.Length : 0; }
        }

        public override void Execute(TransferContext context)
        {
            CloudFolder destination = Args.DestinationFolder;
            if (destination == null)
            {
                throw new InvalidOperationException("No destination folder for the stream");
            }
            string name = Args.FileNameConverter ?? operation.Name ?? Guid.NewGuid().ToString();
            int index = Math.Max(name.LastIndexOf('\\'), name.LastIndexOf('/'));
            if (index >= 0)
            {
                name = name.Substring(index + 1);
            }
            Stream stream = operation.Stream;
            destination.Server.WriteObject(destination.Server.Combine(destination.Path, name), stream, stream.CanSeek ? stream.Length - stream.Position : -1, context);
        }
    }

    /// <summary>Runs a given action (e.g. the abort of a multipart upload).</summary>
    public class ActionCommand : BackupCommand
    {
        private readonly Action<TransferContext> action;

        public ActionCommand(CommandEventArgs args, CloudFile source, Action<TransferContext> action)
            : base(args, source)
        {
            this.action = action;
        }

        public override void Execute(TransferContext context)
        {
            action(context);
        }
    }
}
