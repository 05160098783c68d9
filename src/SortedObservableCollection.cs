/*
 * Keeps elements ordered by a caller-given comparison and reports each change through
 * CollectionChanged. Add, Contains and Remove all binary-search the backing list with the same
 * comparer, so both position and equality come from the comparison, not from Equals. Each mutating
 * call changes the list first and then raises Add, Remove or Reset with the affected index.
 */
using System.Collections.Generic;

/// <summary>
/// Represents a collection (of <see cref="T"/>) that is sorted and reactive to changes via the CollectionChanged 
/// event.
/// </summary>
/// <typeparam name="T">The data type in the collection.</typeparam>
public sealed class SortedObservableCollection<T> : System.Collections.Generic.ICollection<T>, System.Collections.Specialized.INotifyCollectionChanged
{
    #region Public

    /// <summary>
    /// The comparison function for the elements of this collection.
    /// </summary>
    public SortedObservableCollection(System.Comparison<T> comparison)
    {
        // Comparer.Create wraps the delegate so that it can serve the non-generic ArrayList
        // adapter used for sorting and searching.
        this.comparer = System.Collections.Generic.Comparer<T>.Create(comparison);
        this.items = new List<T>();
    }

    /// <summary>
    /// The comparison function for the elements of this collection.
    /// </summary>
    /// <param name="initializationValues">Values to initialize the collection with.</param>
    public SortedObservableCollection(System.Comparison<T> comparison, System.Collections.Generic.IEnumerable<T> initializationValues)
    {
        this.comparer = System.Collections.Generic.Comparer<T>.Create(comparison);
        List<T> list = CollectionExtensions.AsReusable<T>(initializationValues);
        // Sorted once here because every later binary search assumes the list is already ordered.
        System.Collections.ArrayList.Adapter((System.Collections.IList)list).Sort(this.comparer);
        this.items = list;
    }

    public void Add(T item)
    {
        // ArrayList.Adapter wraps the same list, giving access to BinarySearch with a non-generic
        // comparer.
        int result = System.Collections.ArrayList.Adapter((System.Collections.IList)this.items).BinarySearch(item, this.comparer);
        // A negative result is the complement of the index of the first larger element. For
        // example, with 1, 3, 5, adding 4 returns ~2, so 4 is inserted at index 2; adding another
        // 3 inserts it at the index of the match found.
        int insertionIndex = result >= 0 ? result : ~result;
        this.items.Insert(insertionIndex, item);

        System.Collections.Specialized.NotifyCollectionChangedEventArgs args = new System.Collections.Specialized.NotifyCollectionChangedEventArgs(
            System.Collections.Specialized.NotifyCollectionChangedAction.Add, item, insertionIndex);
        this.OnCollectionChanged(this, args);
    }

    public void Clear()
    {
        this.items.Clear();

        System.Collections.Specialized.NotifyCollectionChangedEventArgs args = new System.Collections.Specialized.NotifyCollectionChangedEventArgs(
            System.Collections.Specialized.NotifyCollectionChangedAction.Reset);
        this.OnCollectionChanged(this, args);
    }

    public bool Contains(T item)
    {
        // An element counts as present when the comparison returns zero for some stored element,
        // even if that element is a different instance.
        return System.Collections.ArrayList.Adapter((System.Collections.IList)this.items).BinarySearch(item, this.comparer) >= 0;
    }

    public void CopyTo(T[] array, int arrayIndex)
    {
        this.items.CopyTo(array, arrayIndex);
    }

    public int Count
    {
        get { return this.items.Count; }
    }

    public bool IsReadOnly
    {
        get { return false; }
    }

    public bool Remove(T item)
    {
        // Removes one element that compares equal, not necessarily the same instance; the event
        // carries the argument item, not the removed one.
        int index = System.Collections.ArrayList.Adapter((System.Collections.IList)this.items).BinarySearch(item, this.comparer);
        bool removed = index >= 0;

        if (removed)
        {
            this.items.RemoveAt(index);

            System.Collections.Specialized.NotifyCollectionChangedEventArgs args = new System.Collections.Specialized.NotifyCollectionChangedEventArgs(
                System.Collections.Specialized.NotifyCollectionChangedAction.Remove, item, index);
            this.OnCollectionChanged(this, args);
        }

        return removed;
    }

    public event System.Collections.Specialized.NotifyCollectionChangedEventHandler CollectionChanged;

    public System.Collections.Generic.IEnumerator<T> GetEnumerator()
    {
        return (System.Collections.Generic.IEnumerator<T>)this.items.GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return this.GetEnumerator();
    }
    #endregion

    #region Private
    private readonly System.Collections.Generic.Comparer<T> comparer;
    private readonly List<T> items;

    /// <summary>
    /// Raises the <see cref="CollectionChanged"/> with the specified event args.
    /// </summary>
    /// <param name="sender">The sender of the event.</param>
    /// <param name="args">The event args for the event.</param>
    protected void OnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
    {
        // Copying the delegate first means a handler removed between the null check and the call
        // cannot cause a null invocation.
        System.Collections.Specialized.NotifyCollectionChangedEventHandler handler = this.CollectionChanged;
        if (handler != null)
        {
            handler(sender, args);
        }
    }
    #endregion
}
