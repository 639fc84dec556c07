using System;
using System.Collections.Generic;
using TorbeRo.Client.Command.CommandQueue;

namespace TorbeRo.Client.Command
{
    /// <summary>
    /// A request for storage work: what (CommandType), on which objects, into which folder, with
    /// which options. A CommandFactory turns it into BackupCommands for the queue. All commands
    /// made from one request share it as their BaseCommandArgs.
    /// </summary>
    public class CommandEventArgs : BaseCommandArgs
    {
        private List<CloudFile> objects;

        /// <param name="objects">Objects the command works on (may be null).</param>
        /// <param name="type">Kind of work.</param>
        /// <param name="destination">Destination folder.</param>
        /// <param name="sourceFolder">Folder the objects come from.</param>
        /// <param name="commandArgs">Options of the command (an operation from the factory, a name, ...).</param>
        /// <param name="BackupPrefix">Prefix of the backup's cloud paths.</param>
        public CommandEventArgs(List<CloudFile> objects, CommandType type, CloudFolder destination, CloudFolder sourceFolder = null, object commandArgs = null, string BackupPrefix = null)
        {
            this.objects = objects ?? new List<CloudFile>();
            CommandType = type;
            DestinationFolder = destination;
            SrcObjectFolder = sourceFolder;
            CommandArgs = commandArgs;
            this.BackupPrefix = BackupPrefix;
        }

        /// <param name="objects">Objects the command works on (may be null).</param>
        /// <param name="type">Kind of work.</param>
        /// <param name="operation">The operation that does the work (e.g. an upload of a stream).</param>
        public CommandEventArgs(List<CloudFile> objects, CommandType type, object operation)
            : this(objects, type, operation as CloudFolder, null, operation is CloudFolder ? null : operation)
        {
        }

        public List<CloudFile> Objects
        {
            get { return objects; }
        }

        public CommandType CommandType { get; private set; }

        public CloudFolder DestinationFolder { get; private set; }

        /// <summary>Folder the objects are taken from.</summary>
        public CloudFolder SrcObjectFolder { get; set; }

        /// <summary>Options or operation of the command.</summary>
        public object CommandArgs { get; private set; }

        /// <summary>The operation that does the work; the same object as CommandArgs.</summary>
        public object FileOperation
        {
            get { return CommandArgs; }
        }

        public string BackupPrefix { get; set; }

        /// <summary>The upload operation of the request (same object as FileOperation).</summary>
        public UploadCommand Command
        {
            get { return CommandArgs as UploadCommand; }
        }

        /// <summary>The destination folder (same as DestinationFolder).</summary>
        public CloudFolder TargetFolder
        {
            get { return DestinationFolder; }
            set { DestinationFolder = value; }
        }

        /// <summary>The factory context the commands run in (null: the factory's own).</summary>
        public CommandContext Context { get; set; }

        /// <summary>Name the (single) object gets in the destination folder; null keeps its own name.</summary>
        public string FileNameConverter { get; private set; }

        public void SetDestinationFolder(CloudFolder folder)
        {
            DestinationFolder = folder;
        }

        /// <summary>
        /// Sets the name the object gets in the destination. A path is cut to its last name.
        /// </summary>
        public void SetFileNameConverter(string name)
        {
            FileNameConverter = name;
        }

        public void SetCommandType(CommandType type)
        {
            CommandType = type;
        }

        public void SetCommandArgs(object args)
        {
            CommandArgs = args;
        }

        /// <summary>Name of the target of source in the destination folder.</summary>
        public string GetTargetName(CloudFile source)
        {
            if (!string.IsNullOrEmpty(FileNameConverter) && objects.Count <= 1)
            {
                string name = FileNameConverter;
                int index = Math.Max(name.LastIndexOf('\\'), name.LastIndexOf('/'));
                return index >= 0 ? name.Substring(index + 1) : name;
            }
            return source.GetDataName();
        }
    }
}
