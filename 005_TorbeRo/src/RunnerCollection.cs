using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The scheduler's set of plan runners (TrackedProcess), matched by their own Equals (plan ID and
/// folder). Event handlers on other threads use it, so every call takes the lock; enumeration
/// walks a copy.
/// </summary>
internal class RunnerCollection<T> : IEnumerable<T>
{
    private readonly List<T> _items = new List<T>();

    public bool Contains(T item)
    {
        lock (_items)
        {
            return _items.Contains(item);
        }
    }

    /// <summary>The stored runner equal to the given one; default(T) when there is none.</summary>
    public T Find(T item)
    {
        lock (_items)
        {
            int index = _items.IndexOf(item);
            return index < 0 ? default(T) : _items[index];
        }
    }

    public void Add(T item)
    {
        lock (_items)
        {
            _items.Add(item);
        }
    }

    public IEnumerator<T> GetEnumerator()
    {
        lock (_items)
        {
            return new List<T>(_items).GetEnumerator();
        }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
