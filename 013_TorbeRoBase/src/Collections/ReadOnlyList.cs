using System;
using System.Collections;
using System.Collections.Generic;

namespace TorbeRo.Base.Collections
{
    /// <summary>
    /// A list that cannot be changed: it holds its own copy of the items it was made from, so a
    /// caller may go on changing the source (or remove items while walking this list).
    /// </summary>
    public class ReadOnlyList<T> : IEnumerable<T>
    {
        private readonly List<T> items;

        public ReadOnlyList(IEnumerable<T> items)
        {
            this.items = items == null ? new List<T>() : new List<T>(items);
        }

        public int Count
        {
            get { return items.Count; }
        }

        public T this[int index]
        {
            get { return items[index]; }
        }

        public bool Contains(T item)
        {
            return items.Contains(item);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// A read-only list whose items also carry a key (a listing's entries by object key):
    /// <see cref="Find"/> gives the item of a key.
    /// </summary>
    public class ReadOnlyList<T, TKey> : ReadOnlyList<T>
    {
        private readonly Dictionary<TKey, T> byKey = new Dictionary<TKey, T>();

        public ReadOnlyList(IEnumerable<T> items, Converter<T, TKey> keyOf)
            : base(items)
        {
            foreach (T item in this)
            {
                TKey key = keyOf(item);
                if (key != null && !byKey.ContainsKey(key))
                    byKey.Add(key, item);
            }
        }

        /// <summary>The first item with this key, or the default value when there is none.</summary>
        public T Find(TKey key)
        {
            T item;
            return key != null && byKey.TryGetValue(key, out item) ? item : default(T);
        }
    }
}
