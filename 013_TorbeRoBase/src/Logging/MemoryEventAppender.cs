using System.Collections.Generic;
using log4net.Appender;
using log4net.Core;

namespace TorbeRo.Base
{
    /// <summary>
    /// Keeps the last <see cref="Capacity"/> events of every level, each with a mark whether the
    /// log file has received it.
    /// </summary>
    internal sealed class MemoryEventAppender : AppenderSkeleton
    {
        internal sealed class Entry
        {
            public LoggingEvent Event;
            public bool Written;
        }

        private readonly LinkedList<Entry> entries = new LinkedList<Entry>();
        private int capacity = 100;

        public MemoryEventAppender()
        {
            Name = "TordaFenMemory";
        }

        public int Capacity
        {
            get { lock (entries) return capacity; }
            set
            {
                lock (entries)
                {
                    capacity = value < 0 ? 0 : value;
                    Trim();
                }
            }
        }

        protected override void Append(LoggingEvent loggingEvent)
        {
            // The event's message and exception text are fixed now, since they are read later.
            loggingEvent.Fix = FixFlags.Message | FixFlags.ThreadName | FixFlags.Exception | FixFlags.Domain;
            lock (entries)
            {
                if (capacity == 0)
                    return;
                entries.AddLast(new Entry { Event = loggingEvent });
                Trim();
            }
        }

        public void MarkWritten(LoggingEvent loggingEvent)
        {
            lock (entries)
            {
                for (LinkedListNode<Entry> node = entries.Last; node != null; node = node.Previous)
                {
                    if (ReferenceEquals(node.Value.Event, loggingEvent))
                    {
                        node.Value.Written = true;
                        return;
                    }
                }
            }
        }

        /// <summary>The unwritten events at or above the threshold, marked as written.</summary>
        public List<Entry> TakeUnwritten(Level threshold)
        {
            var result = new List<Entry>();
            lock (entries)
            {
                foreach (Entry entry in entries)
                {
                    if (!entry.Written && entry.Event.Level >= threshold)
                    {
                        entry.Written = true;
                        result.Add(entry);
                    }
                }
            }
            return result;
        }

        public List<Entry> GetEntries()
        {
            lock (entries)
                return new List<Entry>(entries);
        }

        private void Trim()
        {
            while (entries.Count > capacity)
                entries.RemoveFirst();
        }
    }
}
