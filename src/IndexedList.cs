/*
 * Keeps a List<T0> plus a tree from each item to its positions, so IndexOf and Contains can find
 * items without scanning the list. All changes go through InsertItem, RemoveItem, SetItem and
 * ClearItems. These update the tree only when no other item changes position, which is the case
 * for appending, removing the last item and replacing in place; any other change sets the dirty
 * flag instead. While the flag is set, the next IndexOf rebuilds the whole tree once, so a run of
 * middle insertions costs one reindex. The non-generic IList and ICollection members cast their
 * arguments and forward to the generic ones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class IndexedList<T0> : IList<T0>, IList, IReadOnlyList<T0>
{
    readonly List<T0> list;
    /// <summary>
    /// True when the position tree no longer matches list order; only IndexOf (after Reindex) and
    /// ClearItems reset it.
    /// </summary>
    bool dirty;
    /// <summary>
    /// Maps each item to every index it occupies, so a duplicate item keeps several positions.
    /// </summary>
    readonly PropertyDependencyTree<T0, int> positions;
    /// <summary>
    /// Created lazily by ICollection.SyncRoot.
    /// </summary>
    object syncRoot;
    public IndexedList()
    {
        this.list = new List<T0>();
        this.dirty = false;
        this.positions = new PropertyDependencyTree<T0, int>();
    }
    public IndexedList(IEnumerable<T0> source)
    {
        ArgumentGuard.RequireNotNull<IEnumerable<T0>>(source, StringResolver.GetString(-997520997));

        this.list = new List<T0>(source);
        this.dirty = false;
        this.positions = new PropertyDependencyTree<T0, int>(this.list.Count);
        // The tree starts empty, so every item copied from source must be indexed here before
        // dirty can stay false.
        this.Reindex();
    }
    public int Count
    {
        get
        {
            return this.list.Count;
        }
    }
	/// <summary>
	/// Returns the inner list itself rather than a copy, so callers see later changes.
	/// </summary>
	protected IReadOnlyList<T0> AsReadOnly()
	{
		return this.list;
	}
    public T0 this[int index]
    {
        get
        {
            return this.list[index];
        }
        set
        {
            this.EnsureWritable();

            ArgumentGuard.ThrowIfEmptyWhen(index < 0 || index > this.list.Count, StringResolver.GetString(-997466623), StringResolver.GetString(-997471407));
            this.SetItem(index, value);
        }
    }
    public void Add(T0 item)
    {
        this.EnsureWritable();

        int index = this.list.Count;
        this.InsertItem(index, item);
    }
    public void Clear()
    {
        this.ClearItems();
    }
	public int BinarySearch(T0 item, Comparer<T0> comparer)
	{
        return this.list.BinarySearch(item, comparer);
    }
	public void Sort(Comparison<T0> comparison)
	{
		this.EnsureWritable();
		// Sorting moves items, so every stored position goes stale; setting dirty defers the
		// rebuild to the next IndexOf.
		this.list.Sort(comparison);
		this.dirty = true;
	}
    /// <summary>
    /// Rebuilds the tree in list order: for [a, b, a] it stores a at 0 and 2, and b at 1.
    /// </summary>
    void Reindex()
    {
        this.positions.Clear();

        for(int i = 0; i < this.list.Count; ++i)
        {
            this.positions.Add(this.list[i], i);
        }
    }
    public void CopyTo(T0[] array, int arrayIndex)
    {
        this.list.CopyTo(array, arrayIndex);
    }
    public bool Contains(T0 item)
    {
        return this.IndexOf(item) >= 0;
    }
    public IEnumerator<T0> GetEnumerator()
    {
        return this.list.GetEnumerator();
    }
    public int IndexOf(T0 item)
    {
        if (this.dirty)
        {
            this.Reindex();
            this.dirty = false;
        }

        IReadOnlyCollection<int> found;
        if (this.positions.TryGetValue(item, out found))
        {
            // An item stored at several indexes returns whichever position the tree yields first.
            return found.First();
        }
        return -1;
    }
    public void Insert(int index, T0 item)
    {
        this.EnsureWritable();

        ArgumentGuard.ThrowIfEmptyWhen(index < 0 || index > this.list.Count, StringResolver.GetString(-997466623), StringResolver.GetString(-997471407));
        this.InsertItem(index, item);
    }
    public bool Remove(T0 item)
    {
        this.EnsureWritable();

        // While dirty, a linear scan avoids the full rebuild that IndexOf would do, and RemoveItem
        // leaves the tree untouched in that state anyway.
        int index = this.dirty ? this.list.IndexOf(item) : this.IndexOf(item);
        if (index < 0)
        {
            return false;
        }
        this.RemoveItem(index);
        return true;
    }
    public void RemoveAt(int index)
    {
        this.EnsureWritable();

        ArgumentGuard.ThrowIfEmptyWhen(index < 0 || index > this.list.Count, StringResolver.GetString(-997466623), StringResolver.GetString(-997471407));
        this.RemoveItem(index);
    }
    protected virtual void ClearItems()
    {
        this.list.Clear();
        this.dirty = false;
        this.positions.Clear();
    }
    protected virtual void InsertItem(int index, T0 item)
    {
        if (!this.dirty)
        {
            // Appending at index Count moves nothing, so one tree entry is enough. Inserting at 1
            // into [a, b, c] moves b and c to 2 and 3, so the tree is marked stale instead.
            if (index == this.list.Count)
            {
                this.positions.Add(item, index);
            }
            else
            {
                this.dirty = true;
            }
        }
        this.list.Insert(index, item);
    }
    protected virtual void RemoveItem(int index)
    {
        if (!this.dirty)
        {
            // Only removing the final item leaves the other positions intact; the entry is dropped
            // before the list changes, while this.list[index] still reads that item.
            if (index == this.list.Count - 1)
            {
                this.positions.Remove(this.list[index], index);
            }
            else
            {
                this.dirty = true;
            }
        }
        this.list.RemoveAt(index);
    }
    protected virtual void SetItem(int index, T0 item)
    {
        if (!this.dirty)
        {
            // Replacing in place keeps every other position, so only this index moves from the old
            // item to the new one; the old value must be read before the list is overwritten.
            T0 previous = this[index];
            this.positions.Remove(previous, index);
            this.positions.Add(item, index);
        }
        this.list[index] = item;
    }
    IEnumerator IEnumerable.GetEnumerator()
    {
        return ((IEnumerable)this.list).GetEnumerator();
    }
    bool ICollection<T0>.IsReadOnly
    {
        get
        {
            return ((ICollection<T0>)this.list).IsReadOnly;
        }
    }
    bool ICollection.IsSynchronized
    {
        get
        {
            return
                false;
        }
    }
    object ICollection.SyncRoot
    {
        get
        {
            // List<T0> implements ICollection, so the inner list's SyncRoot is shared; the
            // Interlocked branch would create a private lock object only once.
            if (this.syncRoot == null)
            {
                var collection = this.list as ICollection;
                if (collection != null)
                {
                    this.syncRoot = collection.SyncRoot;
                }
                else
                {
                    System.Threading.Interlocked.CompareExchange<Object>(ref this.syncRoot, new Object(), null);
                }
            }
            return syncRoot;
        }
    }
    void ICollection.CopyTo(Array array, int index)
    {
        ArgumentGuard.RequireNotNull<Array>(array, StringResolver.GetString(-997471443));
        ArgumentGuard.ThrowIfNotOneDimensional(array, StringResolver.GetString(-997471443));
        // Rejects arrays that don't start at zero, negative start indexes and arrays too short for
        // the list: copying 5 items at index 3 needs a Length of at least 8.
        ArgumentGuard.ThrowIfWithMessage(array.GetLowerBound(0) != 0, StringResolver.GetString(-997471443), StringResolver.GetString(-997521001));
        ArgumentGuard.ThrowIfEmptyWhen((index < 0), StringResolver.GetString(-997466623), StringResolver.GetString(-997519781));
        ArgumentGuard.ThrowIfWithMessage((array.Length - index < this.Count), StringResolver.GetString(-997471443), StringResolver.GetString(-997471463));

        // An exact T0[] takes the fast path; any other array needs an element type related to T0
        // in either direction and must be a reference-type object array.
        if (array is T0[] variable)
        {
            this.list.CopyTo(variable, index);
            return;
        }
        var elementType = array.GetType().GetElementType();
        var type = typeof(T0);
        if (!elementType.IsAssignableFrom(type) && !type.IsAssignableFrom(elementType))
        {
            throw new ArgumentException(StringResolver.GetString(-997519816), StringResolver.GetString(-997519842));
        }
        var objects = array as Object[];
        if (objects == null)
        {
            throw new ArgumentException(StringResolver.GetString(-997519861));
        }
        int count = this.list.Count;
        // If an object array's runtime element type rejects a particular item, the
        // ArrayTypeMismatchException is reported as an ArgumentException.
        try
        {
            for (int i = 0; i < count; i++)
            {
                objects[index++] = this.list[i];
            }
        }
        catch (ArrayTypeMismatchException)
        {
            throw new ArgumentException(StringResolver.GetString(-997519630), StringResolver.GetString(-997460608));
        }
    }
    Object IList.this[int index]
    {
        get
        {
            return this.list[index];
        }
        set
        {
            this.EnsureWritable();

            // Null is accepted only when T0's default is null; a value of the wrong type fails the
            // cast below and is rethrown as ArgumentException.
            ArgumentGuard.ThrowIfNullUnlessDefault<T0>(value, StringResolver.GetString(-997460608));

            try
            {
                this[index] = (T0)value;
            }
            catch (InvalidCastException)
            {
                throw new ArgumentException(StringResolver.GetString(-997519630), StringResolver.GetString(-997519659));
            }
        }
    }
    bool IList.IsReadOnly
    {
        get
        {
            return ((IList)this.list).IsReadOnly;
        }
    }
    bool IList.IsFixedSize
    {
        get
        {
            return ((IList)this.list).IsFixedSize;
        }
    }
    int IList.Add(Object value)
    {
        this.EnsureWritable();

        ArgumentGuard.ThrowIfNullUnlessDefault<T0>(value, StringResolver.GetString(-997460608));

        try
        {
            this.Add((T0)value);
        }
        catch (InvalidCastException)
        {
            throw new ArgumentException(StringResolver.GetString(-997519630), StringResolver.GetString(-997519666));
        }
        // Add always appends, so the new item sits at Count - 1.
        return this.Count - 1;
    }
    bool IList.Contains(Object value)
    {
        return IsCompatibleObject(value) && this.Contains((T0)value);
    }
    int IList.IndexOf(Object value)
    {
        return IsCompatibleObject(value) ? this.IndexOf((T0)value) : -1;
    }
    void IList.Insert(int index, Object value)
    {
        this.EnsureWritable();

        ArgumentGuard.ThrowIfNullUnlessDefault<T0>(value, StringResolver.GetString(-997460608));

        try
        {
            this.Insert(index, (T0)value);
        }
        catch (InvalidCastException)
        {
            throw new ArgumentException(StringResolver.GetString(-997519630), StringResolver.GetString(-997519685));
        }
    }
    void IList.Remove(Object value)
    {
        this.EnsureWritable();

        if (IndexedList<T0>.IsCompatibleObject(value))
        {
            this.Remove((T0)value);
        }
    }

    static bool IsCompatibleObject(Object value)
    {
        // Null counts as compatible only when T0's default is null, so looking up null in an
        // IndexedList<int> reports not found instead of throwing on the cast.
        return value is T0 || (value == null && default(T0) == null);
    }

	void EnsureWritable()
	{
		// Every mutator checks the inner list's read-only flag before changing anything.
		if (((ICollection<T0>)this.list).IsReadOnly)
		{
			throw new NotSupportedException(StringResolver.GetString(-997519692));
		}
	}
}
