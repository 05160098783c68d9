/*
 * Presents several observable source lists as one read-only, flat list in which each source's
 * items follow those of the sources added before it. AddSource subscribes to a source's
 * CollectionChanged and appends it to compositeItems, whose order defines every global index. Each
 * source event is re-raised from this object with its indexes shifted by the total Count of the
 * earlier sources. Lookups, indexing, copying and enumeration all walk the sources in that same
 * order, and every mutating IList member throws NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

public sealed class CompositeCollection<T> : IList, IEnumerable<T>, INotifyCollectionChanged
{
    /// <summary>
    /// Stays null until ICollection.SyncRoot is first read.
    /// </summary>
    private object syncroot = null;
    /// <summary>
    /// Source lists in the order they were added. There is no way to remove a source once it has
    /// been added.
    /// </summary>
    private readonly List<IList> compositeItems;
    public CompositeCollection()
    {
        compositeItems = new List<IList>();
    }

    /// <summary>
    /// The TSource : T constraint lets the generic enumerator cast each source item to T. The
    /// handler is attached before the list is stored.
    /// </summary>
    public void AddSource<TSource>(SortableBindingList<TSource> sourceList) where TSource : T
    {
        sourceList.CollectionChanged += new NotifyCollectionChangedEventHandler(this.onCompositeItemChanged);
        this.compositeItems.Add(sourceList);
    }

    public void AddSource<TSource>(ObservableList<TSource> sourceList) where TSource : T
    {
        sourceList.CollectionChanged += new NotifyCollectionChangedEventHandler(this.onCompositeItemChanged);
        this.compositeItems.Add(sourceList);
    }

    /// <summary>
    /// Finds the sender among the sources and adds up the Counts of the sources before it to get
    /// its offset. For example, with sources of 3 and 4 items, an Add at index 1 of the second
    /// source is raised as an Add at index 4. Events from senders that are not registered are
    /// dropped without being raised.
    /// </summary>
    private void onCompositeItemChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        int offset = 0;
        for (int i = 0; i < this.compositeItems.Count; i++)
        {
            if (this.compositeItems[i].Equals(sender))
            {
                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        onCollectionChanged(new NotifyCollectionChangedEventArgs(e.Action, e.NewItems, offset + e.NewStartingIndex));
                        break;

                    case NotifyCollectionChangedAction.Remove:
                        onCollectionChanged(new NotifyCollectionChangedEventArgs(e.Action, e.OldItems, offset + e.OldStartingIndex));
                        break;

                    case NotifyCollectionChangedAction.Replace:
                        // The old and new items share one position, so only the source's
                        // OldStartingIndex is shifted.
                        onCollectionChanged(new NotifyCollectionChangedEventArgs(e.Action, e.NewItems, e.OldItems, offset + e.OldStartingIndex));
                        break;

                    case NotifyCollectionChangedAction.Move:
                        // The constructor takes the new index before the old one, so both source
                        // indexes get the same offset.
                        onCollectionChanged(new NotifyCollectionChangedEventArgs(e.Action, e.OldItems, offset + e.NewStartingIndex, offset + e.OldStartingIndex));
                        break;

                    case NotifyCollectionChangedAction.Reset:
                        // Reset carries no indexes, so the source's arguments are passed through
                        // unchanged, but with this collection as the sender.
                        onCollectionChanged(e);
                        break;

                    default:
                        throw new InvalidEnumException(e.Action, nameof(e.Action));
                }
                return;
            }
            else
            {
                // The sizes are read when the event arrives, so the offset reflects the current
                // contents of the earlier sources.
                offset += this.compositeItems[i].Count;
            }
        }
    }

    private void onCollectionChanged(NotifyCollectionChangedEventArgs e)
    {
        // The delegate is copied to a local first, so a handler removed between the null check and
        // the call cannot cause a null invocation.
        var handler = CollectionChanged;
        if (handler != null)
        {
            handler(this, e);
        }
    }

    #region INotifyCollectionChanged implementation

    public event NotifyCollectionChangedEventHandler CollectionChanged;

    #endregion INotifyCollectionChanged implementation

    #region IList notsupported members

    int IList.Add(object obj)
    {
        throw new NotSupportedException();
    }

    void IList.Clear()
    {
        throw new NotSupportedException();
    }

    bool IList.Contains(object obj)
    {
        // Stops at the first source that reports a match.
        foreach (IList nList in this.compositeItems)
        {
            if (nList.Contains(obj))
            {
                return true;
            }
        }
        return false;
    }

    int IList.IndexOf(object obj)
    {
        // Stays -1 if no source contains the object. Otherwise it is the global index of the first
        // match, counted in source order.
        int itemIndex = -1;
        int offset = 0;

        foreach (IList nList in this.compositeItems)
        {
            int subListItemIndex = nList.IndexOf(obj);
            if (subListItemIndex >= 0)
            {
                itemIndex = offset + subListItemIndex;
                break;
            }
            offset += nList.Count;
        }

        return itemIndex;
    }

    void IList.Insert(int index, object obj)
    {
        throw new NotSupportedException();
    }

    bool IList.IsFixedSize
    {
        get { return false; }
    }

    bool IList.IsReadOnly
    {
        get { return true; }
    }

    void IList.Remove(object obj)
    {
        throw new NotSupportedException();
    }

    void IList.RemoveAt(int index)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Walks the sources until the running total passes the index. With sources of 3 and 2 items,
    /// index 4 gives limit 3 (skip, offset 3), then limit 5 &gt; 4, so the result is the second
    /// source's item at 4 - 3 = 1.
    /// </summary>
    object IList.this[int index]
    {
        get
        {
            if (index < 0)
            {
                throw new ArgumentOutOfRangeException("index", "index must be a positive number");
            }
            int offset = 0;
            int limit = 0;
            for (int i = 0; i < this.compositeItems.Count; i++)
            {
                limit = offset + this.compositeItems[i].Count;
                if (limit > index)
                {
                    return this.compositeItems[i][index - offset];
                }
                offset = limit;
            }
            throw new ArgumentOutOfRangeException(nameof(index), "index is beyond the end of the collection");
        }
        set
        {
            throw new NotSupportedException();
        }
    }

    #endregion IList notsupported members

    #region ICollection and IEnumerable implementation

    void ICollection.CopyTo(Array array, int index)
    {
        int count = ((ICollection)this).Count;

        if (array == null)
        {
            throw new ArgumentNullException(nameof(array));
        }
        if (array.Rank != 1)
        {
            throw new ArgumentException("CollectionCompositor ICollection Comum Copy Error Rank");
        }
        if (array.GetLowerBound(0) != 0)
        {
            throw new ArgumentException("CollectionCompositor ICollection Comum CopyTo Error Min");
        }
        if (index < 0)
        {
            throw new ArgumentOutOfRangeException("index", "index must be a positive number");
        }
        if ((array.Length - index) < count)
        {
            throw new ArgumentException("CollectionCompositor ICollection Comum CopyTo Error Length", nameof(array));
        }

        // Either direction of assignability between the array's element type and T is accepted
        // here. Individual element mismatches are caught later, while the items are stored.
        Type xType = array.GetType().GetElementType();
        Type yType = typeof(T);
        if (!xType.IsAssignableFrom(yType))
        {
            if (!yType.IsAssignableFrom(xType))
            {
                throw new ArgumentException("CollectionCompositor ICollection Comum CopyTo Error TypeAssign", "array");
            }
        }

        // Only reference-type arrays convert to object[] through array covariance, so arrays of
        // value types are rejected here.
        object[] destArray = array as object[];
        if (destArray == null)
        {
            throw new ArgumentException("CollectionCompositor ICollection Comum CopyTo Error TypeAssign");
        }

        try
        {
            foreach (IList nList in compositeItems)
            {
                for (int i = 0; i < nList.Count; i++)
                {
                    // Storing into a covariant array throws ArrayTypeMismatchException when an
                    // item does not fit the real element type. That exception is rethrown below as
                    // an ArgumentException. Items stored before the failure remain in the array.
                    destArray[index++] = nList[i];
                }
            }
        }
        catch (ArrayTypeMismatchException)
        {
            throw new ArgumentException("CollectionCompositor ICollection Comum CopyTo Error TypeMismatch", "array");
        }
    }

    /// <summary>
    /// The total is recomputed on every call by summing all sources, so its cost grows with the
    /// number of sources.
    /// </summary>
    int ICollection.Count
    {
        get
        {
            int count = 0;
            int i = 0;
            while (i < compositeItems.Count)
            {
                count += compositeItems[i].Count;
                i++;
            }
            return count;
        }
    }

    bool ICollection.IsSynchronized { get { return false; } }

    object ICollection.SyncRoot
    {
        get
        {
            if (this.syncroot == null)
            {
                // CompareExchange stores an object only if the field is still null, so concurrent
                // first callers all end up with the same instance.
                System.Threading.Interlocked.CompareExchange(ref this.syncroot, new Object(), null);
            }
            return this.syncroot;
        }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        foreach (IList nList in compositeItems)
        {
            foreach (object obj in nList)
            {
                yield return obj;
            }
        }
    }

    IEnumerator<T> IEnumerable<T>.GetEnumerator()
    {
        foreach (IList nList in compositeItems)
        {
            // Each element is cast to T as it is read, so an element that is not a T throws
            // InvalidCastException during enumeration.
            foreach (T obj in nList)
            {
                yield return obj;
            }
        }
    }

    #endregion ICollection and IEnumerable implementation
}
