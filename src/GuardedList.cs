using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

public class GuardedList<T> : IList<T>, ICollection<T>, IEnumerable<T>, IEnumerable, IList, ICollection,
    IReadOnlyList<T>, IReadOnlyCollection<T>
{
    private readonly IList<T> items;
    private object syncRoot;

    public GuardedList()
    {
        items = new List<T>();
    }

    public GuardedList(IList<T> list)
    {
        ArgumentGuard.RequireNotNull(list, StringResolver.GetString(-997653137));
        items = list;
    }

    public int Count => items.Count;

    protected IList<T> GetInnerList() => items;

    public T this[int index]
    {
        get { return items[index]; }
        set
        {
            ThrowIfReadOnly();
            ArgumentGuard.ThrowIfEmptyWhen(index < 0 || index >= items.Count, StringResolver.GetString(-997466623),
                StringResolver.GetString(-997471407));
            SetItem(index, value);
        }
    }

    public void Add(T item)
    {
        ThrowIfReadOnly();
        int index = items.Count;
        InsertItem(index, item);
    }

    public void Clear()
    {
        ThrowIfReadOnly();
        ClearItems();
    }

    public void CopyTo(T[] array, int arrayIndex)
    {
        items.CopyTo(array, arrayIndex);
    }

    public bool Contains(T item) => IndexOf(item) >= 0;

    public IEnumerator<T> GetEnumerator() => items.GetEnumerator();

    public int IndexOf(T item) => items.IndexOf(item);

    public void Insert(int index, T item)
    {
        ThrowIfReadOnly();
        ArgumentGuard.ThrowIfEmptyWhen(index < 0 || index > items.Count, StringResolver.GetString(-997466623),
            StringResolver.GetString(-997471407));
        InsertItem(index, item);
    }

    public bool Remove(T item)
    {
        ThrowIfReadOnly();
        int index = IndexOf(item);
        if (index < 0)
            return false;
        RemoveItem(index);
        return true;
    }

    public void RemoveAt(int index)
    {
        ThrowIfReadOnly();
        ArgumentGuard.ThrowIfEmptyWhen(index < 0 || index >= items.Count, StringResolver.GetString(-997466623),
            StringResolver.GetString(-997471407));
        RemoveItem(index);
    }

    protected virtual void ClearItems()
    {
        items.Clear();
    }

    protected virtual void InsertItem(int index, T item)
    {
        items.Insert(index, item);
    }

    protected virtual void RemoveItem(int index)
    {
        items.RemoveAt(index);
    }

    protected virtual void SetItem(int index, T item)
    {
        items[index] = item;
    }

    IEnumerator IEnumerable.GetEnumerator() => ((IEnumerable) items).GetEnumerator();

    bool ICollection<T>.IsReadOnly => items.IsReadOnly;

    bool ICollection.IsSynchronized => false;

    object ICollection.SyncRoot
    {
        get
        {
            if (syncRoot == null)
            {
                ICollection collection = items as ICollection;
                if (collection != null)
                    syncRoot = collection.SyncRoot;
                else
                    Interlocked.CompareExchange<object>(ref syncRoot, new object(), null);
            }

            return syncRoot;
        }
    }

    void ICollection.CopyTo(Array array, int index)
    {
        ArgumentGuard.RequireNotNull(array, StringResolver.GetString(-997471443));
        ArgumentGuard.ThrowIfNotOneDimensional(array, StringResolver.GetString(-997471443));
        ArgumentGuard.ThrowIfWithMessage(array.GetLowerBound(0) != 0, StringResolver.GetString(-997471443),
            StringResolver.GetString(-997521001));
        ArgumentGuard.ThrowIfEmptyWhen(index < 0, StringResolver.GetString(-997466623),
            StringResolver.GetString(-997519781));
        ArgumentGuard.ThrowIfWithMessage(array.Length - index < Count, StringResolver.GetString(-997471443),
            StringResolver.GetString(-997471463));

        T[] typedArray = array as T[];
        if (typedArray != null)
        {
            items.CopyTo(typedArray, index);
            return;
        }

        Type targetType = array.GetType().GetElementType();
        Type sourceType = typeof(T);
        if (!targetType.IsAssignableFrom(sourceType) && !sourceType.IsAssignableFrom(targetType))
            throw new ArgumentException(StringResolver.GetString(-997519816), StringResolver.GetString(-997653160));

        object[] objects = array as object[];
        if (objects == null)
            throw new ArgumentException(StringResolver.GetString(-997519861));

        int count = items.Count;
        try
        {
            for (int i = 0; i < count; i++)
                objects[index++] = items[i];
        }
        catch (ArrayTypeMismatchException)
        {
            throw new ArgumentException(StringResolver.GetString(-997519630), StringResolver.GetString(-997460608));
        }
    }

    object IList.this[int index]
    {
        get { return items[index]; }
        set
        {
            ThrowIfReadOnly();
            ArgumentGuard.ThrowIfNullUnlessDefault<T>(value, StringResolver.GetString(-997460608));
            try
            {
                this[index] = (T) value;
            }
            catch (InvalidCastException)
            {
                throw new ArgumentException(StringResolver.GetString(-997519630),
                    StringResolver.GetString(-997653163));
            }
        }
    }

    bool IList.IsReadOnly => items.IsReadOnly;

    bool IList.IsFixedSize
    {
        get
        {
            IList list = items as IList;
            return list != null ? list.IsFixedSize : items.IsReadOnly;
        }
    }

    int IList.Add(object value)
    {
        ThrowIfReadOnly();
        ArgumentGuard.ThrowIfNullUnlessDefault<T>(value, StringResolver.GetString(-997460608));
        try
        {
            Add((T) value);
        }
        catch (InvalidCastException)
        {
            throw new ArgumentException(StringResolver.GetString(-997519630), StringResolver.GetString(-997653170));
        }

        return Count - 1;
    }

    bool IList.Contains(object value) => IsCompatibleObject(value) && Contains((T) value);

    int IList.IndexOf(object value) => IsCompatibleObject(value) ? IndexOf((T) value) : -1;

    void IList.Insert(int index, object value)
    {
        ThrowIfReadOnly();
        ArgumentGuard.ThrowIfNullUnlessDefault<T>(value, StringResolver.GetString(-997460608));
        try
        {
            Insert(index, (T) value);
        }
        catch (InvalidCastException)
        {
            throw new ArgumentException(StringResolver.GetString(-997519630), StringResolver.GetString(-997653189));
        }
    }

    void IList.Remove(object value)
    {
        ThrowIfReadOnly();
        if (IsCompatibleObject(value))
            Remove((T) value);
    }

    private static bool IsCompatibleObject(object value)
    {
        if (value is T)
            return true;
        if (value != null)
            return false;
        return default(T) == null;
    }

    private void ThrowIfReadOnly()
    {
        if (items.IsReadOnly)
            throw new NotSupportedException(StringResolver.GetString(-997519692));
    }
}
