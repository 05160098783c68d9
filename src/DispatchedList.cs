using System;
using System.Collections;
using System.Collections.Generic;
using Dapper;

/// <summary>
/// Every member goes through ReadCollection or WriteCollection, so each single call is guarded, but
/// a sequence of calls such as Count then an indexer is not atomic.
/// </summary>
public sealed class DispatchedList<T> :
    SnapshotCollectionBase<T>, 
    IList<T>, System.Collections.IList
{
    public DispatchedList()
        : base(new T[0])
    {
    }

	public void AddRange(IEnumerable<T> items)
    {
        WriteCollection(x => x.AddRange(items));
    }
	
	/// <summary>
	/// Replaces all current contents with items rather than inserting at a position.
	/// </summary>
	public void InsertRange(IEnumerable<T> items)
    {
        WriteCollection(x => x.ReplaceAll(items));
    }

    /// <summary>
    /// Removes and returns an item in one guarded write, so no other caller can take the same item
    /// between the read and the removal.
    /// </summary>
    public T TakeFirst() 
    {
        return WriteCollection(x => x.Pop());
    }

    public int IndexOf(T item)
    {
        return ReadCollection(x => x.IndexOf(item));
    }

    public void Insert(int index, T item)
    {
        WriteCollection(x => x.Insert(index, item));
    }

    public void RemoveAt(int index)
    {
        WriteCollection(x => x.RemoveAt(index));
    }

    public T this[int index]
    {
        get { return ReadCollection(x => x[index]); }
        set { WriteCollection(x => { x[index] = value; }); }
    }

    public void Add(T item)
    {
        WriteCollection(x => x.Add(item));
    }

    public void Clear()
    {
        WriteCollection(x => x.Clear());
    }

    public bool Contains(T item)
    {
        return ReadCollection(x => x.Contains(item));
    }

    /// <summary>
    /// Runs as a read because it changes only the target array, not the list.
    /// </summary>
    public void CopyTo(T[] array, int arrayIndex)
    {
        ReadCollection(x => x.CopyTo(array, arrayIndex));
    }

    public int Count
    {
        get { return ReadCollection(x => x.Count); }
    }

    public bool IsReadOnly
    {
        get { return ReadCollection(x => ((ICollection<T>)x).IsReadOnly); }
    }

    /// <summary>
    /// Remove is a write even when nothing matches, because it may change the list.
    /// </summary>
    public bool Remove(T item)
    {
        return WriteCollection(x => x.Remove(item));
    }

    void System.Collections.ICollection.CopyTo(Array array, int index)
    {
        ReadCollection(x => ((ICollection)x).CopyTo(array, index));
    }

    bool System.Collections.ICollection.IsSynchronized
    {
        get { return ReadCollection(x => ((ICollection)x).IsSynchronized); }
    }

    /// <summary>
    /// Returns the inner list's SyncRoot. Locking on it does not coordinate with the guard used by
    /// ReadCollection and WriteCollection.
    /// </summary>
    object System.Collections.ICollection.SyncRoot
    {
        get { return ReadCollection(x => ((ICollection)x).SyncRoot); }
    }

    int System.Collections.IList.Add(object value)
    {
        return WriteCollection(x => ((IList)x).Add(value));
    }

    bool System.Collections.IList.Contains(object value)
    {
        return ReadCollection(x => ((IList)x).Contains(value));
    }

    int System.Collections.IList.IndexOf(object value)
    {
        return ReadCollection(x => ((IList)x).IndexOf(value));
    }

    void System.Collections.IList.Insert(int index, object value)
    {
        WriteCollection(x => ((IList)x).Insert(index, value));
    }

    bool System.Collections.IList.IsFixedSize
    {
        get { return ReadCollection(x => ((IList)x).IsFixedSize); }
    }

    bool System.Collections.IList.IsReadOnly
    {
        get { return ReadCollection(x => ((IList)x).IsReadOnly); }
    }

    void System.Collections.IList.Remove(object value)
    {
        WriteCollection(x => ((IList)x).Remove(value));
    }

    void System.Collections.IList.RemoveAt(int index)
    {
        WriteCollection(x => ((IList)x).RemoveAt(index));
    }

    object System.Collections.IList.this[int index]
    {
        get { return ReadCollection(x => ((IList)x)[index]); }
        set { WriteCollection(x => { ((IList)x)[index] = value; }); }
    }
}
