using System;

namespace TorbeRo.Client.Command.CommandQueue
{
    /// <summary>Identity of one request (set of commands) in the queue.</summary>
    public class BaseCommandArgs
    {
    }

    public enum QueueItemStatus
    {
        Waiting,
        Preparing,
        Processing,
        Done,
        Warning,
        Error,
        Skipped,
        Cancelled
    }

    /// <summary>A command in the queue with its status.</summary>
    public class QueuedItem
    {
        private readonly BackupCommand command;
        private volatile QueueItemStatus status;

        /// <param name="command">The command to run.</param>
        /// <param name="skip">Take the item as skipped: it is not run.</param>
        public QueuedItem(BackupCommand command, bool skip)
        {
            this.command = command;
            status = skip ? QueueItemStatus.Skipped : QueueItemStatus.Waiting;
        }

        /// <summary>Status of the item.</summary>
        public QueueItemStatus Status
        {
            get { return status; }
            internal set { status = value; }
        }

        /// <summary>The command.</summary>
        public BackupCommand Command
        {
            get { return command; }
        }

        /// <summary>Bytes moved so far.</summary>
        public long Transferred { get; internal set; }
    }

    /// <summary>An item changed its status.</summary>
    public class StatusChange : EventArgs
    {
        private readonly QueuedItem item;

        public StatusChange(QueuedItem item)
        {
            this.item = item;
        }

        /// <summary>The item.</summary>
        public QueuedItem GetItem()
        {
            return item;
        }
    }

    /// <summary>The queue (re)started its work.</summary>
    public class QueueStatusArgs : EventArgs
    {
        public QueueStatusArgs(int queueLength)
        {
            QueueLength = queueLength;
        }

        public int QueueLength { get; private set; }
    }

    public delegate void QueueEventHandler(object sender, QueueStatusArgs e);

    public delegate void ItemStatusHandler(object sender, StatusChange e);

    public delegate void ItemExceptionHandler(object sender, StatusChange e);
}
