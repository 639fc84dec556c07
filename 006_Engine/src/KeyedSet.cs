/*
 * Set backed by a Dictionary that maps each item to itself, so besides membership tests it can
 * return the stored instance equal to a probe value. Add throws ArgumentException on a duplicate,
 * as Dictionary.Add does; enumeration and CopyTo walk the keys.
 */
using System.Collections;
using System.Collections.Generic;

public class KeyedSet<T> : ICollection<T>
{
	private readonly Dictionary<T, T> innerDict;

	public KeyedSet()
	{
		innerDict = new Dictionary<T, T>();
	}

	#region ICollection<T> Members

	public void Add(T item)
	{
		innerDict.Add(item, item);
	}

	public void Clear()
	{
		innerDict.Clear();
	}

	public bool Contains(T item)
	{
		return innerDict.ContainsKey(item);
	}

	/// <summary>The stored instance equal to the given one.</summary>
	public T Get(T item)
	{
		// Throws KeyNotFoundException when no equal item is stored.
		return innerDict[item];
	}

	public void CopyTo(T[] array, int arrayIndex)
	{
		innerDict.Keys.CopyTo(array, arrayIndex);
	}

	public int Count
	{
		get { return innerDict.Count; }
	}

	public bool IsReadOnly
	{
		get { return false; }
	}

	public bool Remove(T item)
	{
		return innerDict.Remove(item);
	}

	#endregion

	#region IEnumerable<T> Members

	public IEnumerator<T> GetEnumerator()
	{
		return innerDict.Keys.GetEnumerator();
	}

	#endregion

	#region IEnumerable Members

	IEnumerator IEnumerable.GetEnumerator()
	{
		return innerDict.Keys.GetEnumerator();
	}

	#endregion

	public T this[T key]
	{
		get
		{
			return innerDict[key];
		}
		set
		{
			// Stores value under key and adds the key if it is missing; afterwards the key and its
			// value can differ, and enumeration still yields the key.
			innerDict[key] = value;
		}
	}
}
