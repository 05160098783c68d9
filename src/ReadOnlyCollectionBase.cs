/*
 * Base for read-only ICollection<T> types: subclasses supply Count, Contains, CopyTo and
 * enumeration, while every mutator throws NotSupportedException with the same resolved message and
 * IsReadOnly is always true.
 */
using System;
using System.Collections.Generic;

public abstract class ReadOnlyCollectionBase<T> : ICollection<T>
{
    public abstract int Count { get; }

    public abstract bool Contains(T item);

    public abstract void CopyTo(T[] array, int arrayIndex);

    public abstract IEnumerator<T> GetEnumerator();

    public bool IsReadOnly
    {
        get { return true; }
    }

    public void Add(T item)
    {
        throw new NotSupportedException(StringResolver.GetString(-997519575));
    }

    public void Clear()
    {
        throw new NotSupportedException(StringResolver.GetString(-997519575));
    }

    public bool Remove(T item)
    {
        throw new NotSupportedException(StringResolver.GetString(-997519575));
    }

    /// <summary>
    /// The non-generic enumerator delegates to the subclass's generic one.
    /// </summary>
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
