using System;
using System.Collections.Generic;
using System.IO;

namespace TorbeRo.Client.Command
{
    /// <summary>
    /// Turns a CommandEventArgs into the BackupCommands that the queue runs. Storage kinds with
    /// their own upload options derive from it.
    /// </summary>
    public abstract class CommandFactory
    {
        /// <summary>The upload operation (flags and storage options) for a Copy.</summary>
        public virtual UploadCommand CreateUploadOperation()
        {
            return new UploadCommand(null);
        }

        /// <summary>The operation that uploads the data of stream.</summary>
        public virtual UploadCommand CreateUploadStreamOperation(Stream stream)
        {
            return new UploadCommand(null, stream);
        }

        /// <summary>A context for requests whose commands run on this factory's kind of storage.</summary>
        public CommandContext CreateContext()
        {
            return new CommandContext(this);
        }

        public List<BackupCommand> Execute(CommandEventArgs e)
        {
            return CreateTransferCommands(e);
        }

        public List<BackupCommand> CreateCommands(CommandEventArgs e)
        {
            return CreateTransferCommands(e);
        }

        /// <summary>The commands that carry out e, one per object for copies and deletes.</summary>
        public virtual List<BackupCommand> CreateTransferCommands(CommandEventArgs e)
        {
            var result = new List<BackupCommand>();
            switch (e.CommandType)
            {
                case CommandType.Copy:
                    foreach (CloudFile source in e.Objects)
                    {
                        result.Add(new CopyCommand(e, source));
                    }
                    break;
                case CommandType.UploadDirectory:
                    AddDirectoryCommands(e, result);
                    break;
                case CommandType.DeleteObjects:
                    foreach (CloudFile source in e.Objects)
                    {
                        result.Add(new DeleteCommand(e, source));
                    }
                    break;
                case CommandType.UploadFolder:
                case CommandType.Zip: // the folder upload of Azure accounts
                    result.Add(new CreateFolderCommand(e));
                    break;
                case CommandType.UploadStream:
                    result.Add(new UploadStreamCommand(e, (UploadCommand)e.FileOperation));
                    break;
                case CommandType.DifferentialUpload:
                case CommandType.DifferentialUploadAdvanced:
                    foreach (CloudFile source in e.Objects)
                    {
                        result.Add(new DifferentialUploadCommand(e, source, (DifferentialUploadOptions)e.CommandArgs));
                    }
                    break;
                case CommandType.RestoreDifferential:
                    foreach (CloudFile source in e.Objects)
                    {
                        result.Add(new RestoreDifferentialCommand(e, source, (DifferentialDownloadArgs)e.CommandArgs));
                    }
                    break;
                case CommandType.DownloadStream:
                    foreach (CloudFile source in e.Objects)
                    {
                        result.Add(new DownloadStreamCommand(e, source, (StreamDownloadState)e.CommandArgs));
                    }
                    break;
                default:
                    BackupCommand command = CreateSpecialCommand(e);
                    if (command == null)
                    {
                        throw new NotSupportedException(e.CommandType + " is not supported by " + GetType().Name);
                    }
                    result.Add(command);
                    break;
            }
            return result;
        }

        /// <summary>A command for the kinds the base factory does not know, or null.</summary>
        protected virtual BackupCommand CreateSpecialCommand(CommandEventArgs e)
        {
            var action = e.FileOperation as ICommandAction;
            if (action != null)
            {
                return new ActionCommand(e, null, action.Execute);
            }
            return null;
        }

        /// <summary>
        /// For each object (a folder or file): the destination folder gets a folder of its name
        /// and a copy of each file below it; a plain file is copied.
        /// </summary>
        private static void AddDirectoryCommands(CommandEventArgs e, List<BackupCommand> result)
        {
            if (e.Objects.Count == 0 && e.DestinationFolder != null)
            {
                result.Add(new CreateFolderCommand(e));
                return;
            }
            foreach (CloudFile source in e.Objects)
            {
                if (!source.IsFolder)
                {
                    result.Add(new CopyCommand(e, source));
                    continue;
                }
                CloudFolder target = e.DestinationFolder.Server.CreateFolderObject(
                    e.DestinationFolder.Server.EnsureFolderPath(e.DestinationFolder.Server.Combine(e.DestinationFolder.Path, source.Name)));
                AddFolder(e, (CloudFolder)source, target, result);
            }
        }

        private static void AddFolder(CommandEventArgs e, CloudFolder source, CloudFolder target, List<BackupCommand> result)
        {
            result.Add(new CreateFolderCommand(e, target));
            foreach (CloudFile child in source.Children)
            {
                if (child.IsFolder)
                {
                    CloudFolder childTarget = target.Server.CreateFolderObject(target.Server.EnsureFolderPath(target.Server.Combine(target.Path, child.Name)));
                    AddFolder(e, (CloudFolder)child, childTarget, result);
                }
                else
                {
                    result.Add(new CopyCommand(e, child, target));
                }
            }
        }
    }

    /// <summary>The factory a request's commands are made by.</summary>
    public class CommandContext
    {
        public CommandContext(CommandFactory factory)
        {
            Factory = factory;
        }

        public CommandFactory Factory { get; private set; }
    }

    /// <summary>Work that an operation object does itself (the abort of a multipart upload, ...).</summary>
    public interface ICommandAction
    {
        void Execute(TransferContext context);
    }

    /// <summary>The factory for storages without their own upload options (local folders, shares).</summary>
    public class CommandFactoryProvider : CommandFactory
    {
        private static readonly CommandFactoryProvider instance = new CommandFactoryProvider();

        public static CommandFactoryProvider Instance
        {
            get { return instance; }
        }

        public static CommandFactory Create()
        {
            return instance;
        }
    }
}
