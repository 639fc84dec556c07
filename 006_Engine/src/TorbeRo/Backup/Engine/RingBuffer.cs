using System.Collections.Generic;

namespace TorbeRo.Backup.Engine
{
    /// <summary>
    /// Keeps the last Capacity items added; adding to a full buffer drops the oldest one.
    /// Add may run on another thread than GetItems (process output handlers).
    /// </summary>
    public class RingBuffer<T>
    {
        private readonly Queue<T> items;
        private readonly int capacity;

        public RingBuffer(int capacity)
        {
            this.capacity = capacity;
            items = new Queue<T>(capacity);
        }

        public void Add(T item)
        {
            lock (items)
            {
                if (capacity <= 0)
                    return;
                if (items.Count == capacity)
                    items.Dequeue();
                items.Enqueue(item);
            }
        }

        /// <summary>
        /// The kept items, oldest first.
        /// </summary>
        public T[] GetItems()
        {
            lock (items)
            {
                return items.ToArray();
            }
        }
    }
}
