/*
 * Wraps a GuardedList so that edits raise property-change and collection-change events.
 * Single-item edits go through the overridden mutators, which change the base list and then raise
 * a specific Add, Remove, Replace or Move. AddRange and ReplaceAll fill the list through base
 * methods and raise one Reset. Each mutator first calls CheckReentrancy, which reads the Suspender
 * depth that OnCollectionChanged keeps raised while handlers run.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

public sealed class ObservableList<T> : GuardedList<T>, INotifyCollectionChanged, INotifyPropertyChanged
{
    /// <summary>
    /// Shared by SuspendNotifications and CheckReentrancy; counts the CollectionChanged dispatches
    /// currently running.
    /// </summary>
    private readonly Suspender _suspender = new Suspender();

    public ObservableList()
    {
    }

    /// <summary>
    /// Presizes the base storage to the source count, then copies the items in; a null list passes
    /// null to the base, and CopyFrom then skips the copy.
    /// </summary>
    public ObservableList(List<T> list)
        : base(list != null ? new List<T>(list.Count) : list)
    {
        CopyFrom(list);
    }

    public ObservableList(IEnumerable<T> collection)
    {
        ArgumentGuard.RequireNotNull(collection, StringResolver.GetString(-997653106));
        CopyFrom(collection);
    }

    /// <summary>
    /// Adds straight to the inner list, so construction raises no events; it returns early if
    /// either the source or the inner list is null.
    /// </summary>
    private void CopyFrom(IEnumerable<T> collection)
    {
        IList<T> items = GetInnerList();
        if (collection == null || items == null)
            return;

        foreach (T item in collection)
            items.Add(item);
    }

    public void Move(int oldIndex, int newIndex)
    {
        MoveItem(oldIndex, newIndex);
    }

    event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
    {
        add { PropertyChanged += value; }
        remove { PropertyChanged -= value; }
    }

    public event NotifyCollectionChangedEventHandler CollectionChanged;

    protected event PropertyChangedEventHandler PropertyChanged;

    protected override void ClearItems()
    {
        CheckReentrancy();
        base.ClearItems();
        RaisePropertyChanged(StringResolver.GetString(-997651855));
        RaisePropertyChanged(StringResolver.GetString(-997651859));
        RaiseCollectionReset();
    }

    protected override void RemoveItem(int index)
    {
        CheckReentrancy();
        T removed = this[index];
        base.RemoveItem(index);
        RaisePropertyChanged(StringResolver.GetString(-997651855));
        RaisePropertyChanged(StringResolver.GetString(-997651859));
        RaiseCollectionChanged(NotifyCollectionChangedAction.Remove, removed, index);
    }

    protected override void InsertItem(int index, T item)
    {
        CheckReentrancy();
        base.InsertItem(index, item);
        RaisePropertyChanged(StringResolver.GetString(-997651855));
        RaisePropertyChanged(StringResolver.GetString(-997651859));
        RaiseCollectionChanged(NotifyCollectionChangedAction.Add, item, index);
    }

    protected override void SetItem(int index, T item)
    {
        CheckReentrancy();
        T previous = this[index];
        base.SetItem(index, item);
        // A replace raises only the second of the two property notifications that the other
        // mutators send.
        RaisePropertyChanged(StringResolver.GetString(-997651859));
        RaiseCollectionChanged(NotifyCollectionChangedAction.Replace, previous, item, index);
    }

    /// <summary>
    /// Uses base remove then insert so no Remove or Add events fire, then raises one Move carrying
    /// the new and old index; for A,B,C, MoveItem(0,2) gives B,C then B,C,A.
    /// </summary>
    protected void MoveItem(int oldIndex, int newIndex)
    {
        CheckReentrancy();
        T moved = this[oldIndex];
        base.RemoveItem(oldIndex);
        base.InsertItem(newIndex, moved);
        RaisePropertyChanged(StringResolver.GetString(-997651859));
        RaiseCollectionChanged(NotifyCollectionChangedAction.Move, moved, newIndex, oldIndex);
    }

    public void AddRange(IEnumerable<T> items)
    {
        ArgumentGuard.RequireNotNull(items, StringResolver.GetString(-997520997));
        CheckReentrancy();

        int count = items.Count();
        // Zero items raise nothing, and exactly one goes through Add so listeners get an Add event
        // rather than a Reset.
        if (count == 0)
            return;

        if (count == 1)
        {
            Add(items.First());
            return;
        }

        // Appending through base.InsertItem bypasses the override, so no per-item events fire
        // before the single Reset.
        foreach (T item in items)
            base.InsertItem(Count, item);

        RaisePropertyChanged(StringResolver.GetString(-997651855));
        RaisePropertyChanged(StringResolver.GetString(-997651859));
        RaiseCollectionReset();
    }

    public void ReplaceAll(IEnumerable<T> items)
    {
        ArgumentGuard.RequireNotNull(items, StringResolver.GetString(-997520997));
        CheckReentrancy();
        // Even when items is empty, listeners see one Reset rather than a Remove or Add per item.
        base.ClearItems();

        foreach (T item in items)
            base.InsertItem(Count, item);

        RaisePropertyChanged(StringResolver.GetString(-997651855));
        RaisePropertyChanged(StringResolver.GetString(-997651859));
        RaiseCollectionReset();
    }

    /// <summary>
    /// Goes through RemoveAt, so the normal Remove events fire; an empty list returns default(T)
    /// unchanged.
    /// </summary>
    public T Pop()
    {
        CheckReentrancy();
        if (Count > 0)
        {
            int last = Count - 1;
            T item = this[last];
            RemoveAt(last);
            return item;
        }

        return default(T);
    }

    protected void OnPropertyChanged(PropertyChangedEventArgs e)
    {
        PropertyChangedEventHandler handler = PropertyChanged;
        if (handler != null)
            handler(this, e);
    }

    protected void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
    {
        NotifyCollectionChangedEventHandler handler = CollectionChanged;
        if (handler != null)
        {
            // Keeps the depth above zero while handlers run so CheckReentrancy can catch edits
            // made from inside a handler; the using block restores the depth even if a handler
            // throws.
            using (SuspendNotifications())
            {
                handler(this, e);
            }
        }
    }

    protected IDisposable SuspendNotifications()
    {
        _suspender.Suspend();
        return _suspender;
    }

    protected void CheckReentrancy()
    {
        // Throws only during a dispatch and only with more than one CollectionChanged subscriber,
        // so a sole subscriber may edit the list from its handler.
        if (_suspender.IsSuspended() && CollectionChanged != null && CollectionChanged.GetInvocationList().Length > 1)
            throw new InvalidOperationException(StringResolver.GetString(-997651880));
    }

    private void RaisePropertyChanged(string propertyName)
    {
        OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
    }

    private void RaiseCollectionChanged(NotifyCollectionChangedAction action, object item, int index)
    {
        OnCollectionChanged(new NotifyCollectionChangedEventArgs(action, item, index));
    }

    private void RaiseCollectionChanged(NotifyCollectionChangedAction action, object item, int index, int oldIndex)
    {
        OnCollectionChanged(new NotifyCollectionChangedEventArgs(action, item, index, oldIndex));
    }

    private void RaiseCollectionChanged(NotifyCollectionChangedAction action, object oldItem, object newItem, int index)
    {
        // The arguments arrive as old then new, but the event args constructor takes the new item
        // first, so they are swapped here.
        OnCollectionChanged(new NotifyCollectionChangedEventArgs(action, newItem, oldItem, index));
    }

    private void RaiseCollectionReset()
    {
        OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
    }

    /// <summary>
    /// A depth counter lets nested dispatches each undo their own Suspend, so suspension ends only
    /// when the outermost dispatch returns.
    /// </summary>
    private sealed class Suspender : IDisposable
    {
        private int _depth;

        public void Suspend()
        {
            _depth++;
        }

        public void Dispose()
        {
            _depth--;
        }

        public bool IsSuspended()
        {
            return _depth > 0;
        }
    }
}
