/*
 * Keeps a list of T that can stay sorted and reports changes through three channels: IBindingList
 * ListChanged, an ItemChanged event fed the same arguments, and INotifyCollectionChanged
 * CollectionChanged. Count and sort-state property changes go through an ObservableModel. While a
 * sort is active, inserts, replacements and item property edits pass through the active
 * comparison, so items are placed by binary search instead of at the requested index. When T
 * implements INotifyPropertyChanged, items are hooked on entry and unhooked on exit, and an edit
 * can move an item to a new sorted slot. Bulk loads skip per-item events and finish with one sort
 * and a single reset notification.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading;

/// <summary>
/// Sorting is either by a property getter with a direction (SortMode.PropertyDescriptor) or by a
/// caller-supplied Comparison (SortMode.Comparison). SortMethodType decides which, and IsSorted is
/// true for either one.
/// </summary>
public sealed class SortableBindingList<T> : IndexedList<T>, IBindingList, IList, ICollection, IEnumerable, ICancelAddNew, IRaiseItemChangedEvents, IObservableObject, INotifyPropertyChanged, IEventSenderOverride, ISettingChangeNotifier, INotifyCollectionChanged
{
    /// <summary>
    /// Set only in Ctor, and only when T itself is assignable to INotifyPropertyChanged. It gates
    /// every hook and unhook call in the class.
    /// </summary>
    private bool RaisesItemChangedEvents_;
    /// <summary>
    /// Filled lazily on the first named item property change and reused for later descriptor
    /// lookups.
    /// </summary>
    private PropertyDescriptorCollection propertyDescriptorCollection;
    /// <summary>
    /// Once the AllowNew setter has run, AllowNew returns allow_new_ as set and no longer depends
    /// on whether AddingNew handlers are attached.
    /// </summary>
    private bool AllowNewOverride;
    /// <summary>
    /// Backs every SetProperty, RaisePropertyChanged and PropertyChanged call, so Ctor must create
    /// it before anything else runs.
    /// </summary>
    private ObservableModel observableModel;
    /// <summary>
    /// Sort key getter used only under SortMode.PropertyDescriptor. Its values are compared through
    /// IComparable.
    /// </summary>
    private Func<T, object> SortMethod;
    private Comparison<T> ComparisonSortMethod;
    private AddingNewEventHandler AddingNew_;
    private NotifyCollectionChangedEventHandler CollectionChanged_;
    private ListChangedEventHandler ListChanged_;
    private SettingChangedHandler ItemChanged_;
    private PropertyDescriptor sortProperty_;
    private ListSortDirection sortDirection_;
    private SortMode sort_method_;
    /// <summary>
    /// Index of the item created by AddNew that is not yet committed or cancelled, or -1 when there
    /// is none. Every insert, remove, clear and bulk load commits it first through EndNew.
    /// </summary>
    private int _newItemIndex = -1;
    private bool RaiseListChangedEvents_ = true;
    /// <summary>
    /// Cache of the index last found for a changed item, so repeated edits to the same item skip a
    /// linear IndexOf.
    /// </summary>
    private int LastIndex = -1;
    /// <summary>
    /// Seeded in Ctor from whether T is constructible. When false and never overridden, AllowNew
    /// falls back to whether an AddingNew handler exists.
    /// </summary>
    private bool allow_new_ = true;
    private bool allow_edit_ = true;
    private bool allow_remove_ = true;

    public SortableBindingList() 
    {
        Ctor();
    }

    /// <summary>
    /// The base receives the initial items. Ctor then hooks their change events but does not sort
    /// them, since no sort is active yet.
    /// </summary>
    public SortableBindingList(IList<T> list) : base(list)
    {
        Ctor();
    }

    public bool RaiseListChangedEvents
    {
        get
        {
            return this.RaiseListChangedEvents_;
        }
        // This flag also silences CollectionChanged and the item-edit handling, but not the Count
        // property notifications.
        set
        {
            if(RaiseListChangedEvents_ != value)
                RaiseListChangedEvents_ = value;
        }
    }

    private void Ctor()
    {
        this.observableModel = new ObservableModel(this);
        this.observableModel.InitializeDependencies();

        sortDirection_ = ListSortDirection.Ascending;
        sort_method_ = SortMode.None;

        // Without a usable constructor, AllowNew falls back to the presence of AddingNew handlers,
        // because CreateNewItem otherwise calls Activator.CreateInstance.
        allow_new_ = ReflectionHelper.IsConstructible<T>();

        // The check is on the static type T. Items of a subtype that implements
        // INotifyPropertyChanged are not hooked when T itself does not.
        if (ReflectionHelper.IsAssignable<INotifyPropertyChanged, T>())
        {
            this.RaisesItemChangedEvents_ = true;
            foreach (T item in AsReadOnly())
            {
                this.HookupPropertyChanged(item);
            }
        }
    }

    #region AddingNew
    /// <summary>
    /// AllowNew can depend on whether a handler exists. For example, with a non-constructible T and
    /// no override, adding the first handler flips AllowNew from false to true, and bound lists get
    /// a Reset.
    /// </summary>
    public void AddAddingNewHandler(AddingNewEventHandler Handler)
    {
        var PrevAllowNew = AllowNew;
        this.AddingNew_ += Handler;
        if (PrevAllowNew != AllowNew) OnListChanged();
    }

    public void RemoveAddingNewHandler(AddingNewEventHandler Handler)
    {
        var PrevAllowNew = AllowNew;
        this.AddingNew_ -= Handler;
        if (PrevAllowNew != AllowNew) OnListChanged();
    }

    protected void OnAddingNew(AddingNewEventArgs e)
    {
        var handler = this.AddingNew_;
        if (handler != null)
            handler(this, e);
    }

    /// <summary>
    /// A handler may supply the object through NewObject. A null result tells CreateNewItem to
    /// construct T itself.
    /// </summary>
    private object OnAddingNew()
    {
        AddingNewEventArgs e = new AddingNewEventArgs(null);
        this.OnAddingNew(e);
        return e.NewObject;
    }
    #endregion AddingNew

    #region Collection Changed
    private void OnCollectionChanged()
    {
        var args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
        OnCollectionChanged(args);
    }

    private void OnCollectionChanged(NotifyCollectionChangedAction action, T item, int index, int oldIndex)
    {
        var args = new NotifyCollectionChangedEventArgs(action, item, index, oldIndex);
        OnCollectionChanged(args);
    }

    private void OnCollectionChanged(NotifyCollectionChangedAction action, T newItem, T oldItem, int index)
    {
        var args = new NotifyCollectionChangedEventArgs(action, newItem, oldItem, index);
        OnCollectionChanged(args);
    }

    private void OnCollectionChanged(NotifyCollectionChangedAction action, T item, int index)
    {
        var args = new NotifyCollectionChangedEventArgs(action, item, index);
        OnCollectionChanged(args);
    }

    /// <summary>
    /// Every CollectionChanged path ends here. EventSenderOverride, when set, replaces this list as
    /// the sender that subscribers see.
    /// </summary>
    private void OnCollectionChanged(NotifyCollectionChangedEventArgs args)
    {
        if (RaiseListChangedEvents_)
        {
            var collectionChanged = CollectionChanged_;
            if (collectionChanged != null)
            {
                object sender = EventSenderOverride ?? this;
                collectionChanged(sender, args);
            }
        }
    }
    #endregion Collection Changed

    #region IBindingList Events
    public event NotifyCollectionChangedEventHandler CollectionChanged
    {
        // Lock-free subscribe: the new delegate is swapped in only if the field still holds the
        // value read, and the loop retries when another thread changed it in between.
        add
        {
            NotifyCollectionChangedEventHandler _CollectionChanged = this.CollectionChanged_;
            NotifyCollectionChangedEventHandler CollectionChanged;
            do
            {
                CollectionChanged = _CollectionChanged;
                _CollectionChanged = Interlocked.CompareExchange(ref this.CollectionChanged_, CollectionChanged + value, CollectionChanged);
            }
            while ((object)_CollectionChanged != (object)CollectionChanged);
        }
        remove
        {
            NotifyCollectionChangedEventHandler _CollectionChanged = this.CollectionChanged_;
            NotifyCollectionChangedEventHandler CollectionChanged;
            do
            {
                CollectionChanged = _CollectionChanged;
                _CollectionChanged = Interlocked.CompareExchange(ref this.CollectionChanged_, CollectionChanged - value, CollectionChanged);
            }
            while ((object)_CollectionChanged != (object)CollectionChanged);
        }
    }

    /// <summary>
    /// Uses the same compare-exchange retry loop as CollectionChanged, so concurrent subscribe and
    /// unsubscribe calls do not lose handlers.
    /// </summary>
    public event ListChangedEventHandler ListChanged
    {
        add
        {
            ListChangedEventHandler _ListChanged = this.ListChanged_;
            ListChangedEventHandler ListChanged_;
            do
            {
                ListChanged_ = _ListChanged;
                _ListChanged = Interlocked.CompareExchange(ref this.ListChanged_, ListChanged_ + value, ListChanged_);
            }
            while ((object)_ListChanged != (object)ListChanged_);
        }
        remove
        {
            ListChangedEventHandler _ListChanged = this.ListChanged_;
            ListChangedEventHandler ListChanged_;
            do
            {
                ListChanged_ = _ListChanged;
                _ListChanged = Interlocked.CompareExchange(ref this.ListChanged_, ListChanged_ - value, ListChanged_);
            }
            while ((object)_ListChanged != (object)ListChanged_);
        }
    }

    /// <summary>
    /// ItemChanged subscribers receive the same ObjectListChangedEventArgs as ListChanged, raised
    /// right after it.
    /// </summary>
    public event SettingChangedHandler ItemChanged
    {
        add
        {
            SettingChangedHandler _ItemChanged = this.ItemChanged_;
            SettingChangedHandler ItemChanged_;
            do
            {
                ItemChanged_ = _ItemChanged;
                _ItemChanged = Interlocked.CompareExchange(ref this.ItemChanged_, ItemChanged_ + value, ItemChanged_);
            }
            while ((object)_ItemChanged != (object)ItemChanged_);
        }
        remove
        {
            SettingChangedHandler _ItemChanged = this.ItemChanged_;
            SettingChangedHandler ItemChanged_;
            do
            {
                ItemChanged_ = _ItemChanged;
                _ItemChanged = Interlocked.CompareExchange(ref this.ItemChanged_, ItemChanged_ - value, ItemChanged_);
            }
            while ((object)_ItemChanged != (object)ItemChanged_);
        }
    }
    public void AddItemChanged(SettingChangedHandler handler)
    {
        ItemChanged += handler;
    }

    public void RemoveItemChanged(SettingChangedHandler handler)
    {
        ItemChanged -= handler;
    }
    #endregion EventHandlers

    #region List Changed
    /// <summary>
    /// A Reset with index -1 and a default item tells binders to re-read the whole list. It is used
    /// after bulk loads, sorts and Allow* flag changes.
    /// </summary>
    private void OnListChanged()
    {
        OnListChanged(ListChangedType.Reset, default(T), -1);
    }

    private void OnListChanged(ListChangedType changeType, T item, int index, PropertyDescriptor descriptor)
    {
        var args = new ObjectListChangedEventArgs(changeType, item, index, descriptor);
        OnListChanged(args);
    }

    private void OnListChanged(ListChangedType changeType, T item, int index, int oldIndex)
    {
        var args = new ObjectListChangedEventArgs(changeType, item, index, oldIndex);
        OnListChanged(args);
    }

    private void OnListChanged(ListChangedType changeType, T item, int index)
    {
        var args = new ObjectListChangedEventArgs(changeType, item, index);
        OnListChanged(args);
    }

    /// <summary>
    /// ListChanged is raised before ItemChanged. Both are skipped entirely while
    /// RaiseListChangedEvents is false.
    /// </summary>
    private void OnListChanged(ObjectListChangedEventArgs args)
    {
        if (RaiseListChangedEvents_)
        {
            object sender = EventSenderOverride ?? this;

            var listChanged = ListChanged_;
            if (listChanged != null)
                listChanged(sender, args);

            var itemChanged = ItemChanged_;
            if (itemChanged != null)
                itemChanged(sender, args);
        }
    }
    #endregion List Changed

    #region Populate Methods
    /// <summary>
    /// Appends through base.InsertItem, so items are neither placed in sorted order nor announced
    /// one by one. Callers sort afterwards and raise a single Reset.
    /// </summary>
    private void Populate(IEnumerable<T> items)
    {
        T item = default(T);
        foreach (var objitem in items)
        {
            item = objitem;
            if (RaisesItemChangedEvents_) HookupPropertyChanged(item);
            base.InsertItem(this.Count, item);
        }
    }

    /// <summary>
    /// Unhooks before the base clear, because once items leave the list their PropertyChanged
    /// events would no longer be reachable for unhooking.
    /// </summary>
    private void Depopulate()
    {
        T item = default(T);
        if (RaisesItemChangedEvents_)
        {
            foreach (var objitem in AsReadOnly())
            {
                item = objitem;
                UnhookPropertyChanged(item);
            }
        }
        base.ClearItems();
    }
    #endregion Populate Methods

    #region Collection Methods
    /// <summary>
    /// Commits any pending AddNew item first, so _newItemIndex cannot point into the emptied list.
    /// </summary>
    protected override void ClearItems()
    {
        this.EndNew(_newItemIndex);
        Depopulate();
        RaisePropertyChanged(() => GetMemberName(() => this.Count), new { this.Count });
        OnListChanged();
        OnCollectionChanged();
    }

    /// <summary>
    /// The pending new item is committed before the insert, because the insert may shift indexes
    /// and leave _newItemIndex pointing at the wrong slot.
    /// </summary>
    protected override void InsertItem(int index, T item)
    {
        this.EndNew(_newItemIndex);
        if (RaisesItemChangedEvents_) HookupPropertyChanged(item);

        // When sorted, the requested index is ignored. A negative search result is the complement
        // of the insertion point: for example, -3 gives ~(-3) = 2, so the item goes at position 2.
        if (IsSorted)
        {
            int i = FindComparisonIndex(item);
            int insertIndex = i >= 0 ? i : ~i;
            base.InsertItem(insertIndex, item);
            RaisePropertyChanged(() => GetMemberName(() => this.Count), new { this.Count });
            OnListChanged(ListChangedType.ItemAdded, item, insertIndex);
            OnCollectionChanged(NotifyCollectionChangedAction.Add, item, insertIndex);
            return;
        }           

        base.InsertItem(index, item);
        RaisePropertyChanged(() => GetMemberName(() => this.Count), new { this.Count });
        OnListChanged(ListChangedType.ItemAdded, item, index);
        OnCollectionChanged(NotifyCollectionChangedAction.Add, item, index);
    }

    protected override void RemoveItem(int index)
    {
        // With removal disallowed, the only index allowed through is the pending AddNew item. This
        // is how CancelNew can still discard it. The check runs before EndNew, which would
        // otherwise clear _newItemIndex.
        if (!AllowRemove)
        {
            if (_newItemIndex < 0 || _newItemIndex != index)
                throw new NotSupportedException();
        }
        this.EndNew(_newItemIndex);
        T item = this[index];
        if (RaisesItemChangedEvents_) UnhookPropertyChanged(item);
        base.RemoveItem(index);
        RaisePropertyChanged(() => GetMemberName(() => this.Count), new { this.Count });
        OnListChanged(ListChangedType.ItemDeleted, item, index);
        OnCollectionChanged(NotifyCollectionChangedAction.Remove, item, index);
    }

    /// <summary>
    /// Hooks are swapped before the list changes, so the outgoing item stops reporting and the
    /// incoming one starts even when it is moved.
    /// </summary>
    protected override void SetItem(int index, T item)
    {
        if (RaisesItemChangedEvents_)
        {
            UnhookPropertyChanged(this[index]);
            HookupPropertyChanged(item);
        }

        T originalItem = this[index];
        // Under a sort, the replacement may belong elsewhere. It is reported as a delete at the
        // old index followed by an add at its sorted index, not as a Replace, and Count stays
        // unchanged.
        if (IsSorted)
        {
            base.RemoveItem(index);
            this.OnListChanged(ListChangedType.ItemDeleted, originalItem, index);
            this.OnCollectionChanged(NotifyCollectionChangedAction.Remove, originalItem, index);

            int i = FindComparisonIndex(item);
            int insertIndex = i >= 0 ? i : ~i;

            base.InsertItem(insertIndex, item);
            this.OnListChanged(ListChangedType.ItemAdded, item, insertIndex);
            this.OnCollectionChanged(NotifyCollectionChangedAction.Add, item, insertIndex);
            return;
        }

        base.SetItem(index, item);
        OnListChanged(ListChangedType.ItemChanged, originalItem, index);
        OnCollectionChanged(NotifyCollectionChangedAction.Replace, item, originalItem, index);
    }

    /// <summary>
    /// Items are appended, then the whole list is re-sorted once if a sort is active, followed by
    /// one Count change and one Reset per event channel.
    /// </summary>
    public void AddRange(IEnumerable<T> items)
    {
        this.EndNew(_newItemIndex);
        Populate(items);
        if (IsSorted) Sort();
        RaisePropertyChanged(() => GetMemberName(() => this.Count), new { this.Count });
        OnListChanged();
        OnCollectionChanged();
    }

    /// <summary>
    /// Old items are unhooked and cleared before the new ones are loaded, so no stale subscriptions
    /// survive a reset.
    /// </summary>
    public void ResetItems(IEnumerable<T> items)
    {
        this.EndNew(_newItemIndex);
        Depopulate();
        Populate(items);
        if (IsSorted) Sort();
        RaisePropertyChanged(() => GetMemberName(() => this.Count), new { this.Count });
        OnListChanged();
        OnCollectionChanged();
    }

    #endregion Collection Methods

    #region IBindingList Implementation
    /// <summary>
    /// Only the pending item can be cancelled. Any other index, or -1 when nothing is pending, is
    /// ignored.
    /// </summary>
    public void CancelNew(int itemIndex)
    {
        if (_newItemIndex >= 0 && _newItemIndex == itemIndex)
        {
            RemoveItem(_newItemIndex);
            _newItemIndex = -1;
        }
    }

    public void EndNew(int itemIndex)
    {
        if (_newItemIndex >= 0 && _newItemIndex == itemIndex)
        {
            _newItemIndex = -1;
        }
    }

    public T AddNewItem()
    {
        return (T)((IBindingList)this).AddNew();
    }

    /// <summary>
    /// The index is looked up after the Add because a sorted insert can place the new item
    /// anywhere. Setting it after Add also keeps InsertItem's EndNew from clearing it.
    /// </summary>
    object IBindingList.AddNew()
    {
        object newItem = CreateNewItem();
        _newItemIndex = newItem != null ? IndexOf((T)newItem) : -1;

        return newItem;
    }

    private bool CanAddNew()
    {
        if (AddingNew_ != null && AddingNew_.GetInvocationList().Length > 0)
            return true;

        return false;
    }

    /// <summary>
    /// An object supplied by a handler must be castable to T. With no handler result, T needs a
    /// public parameterless constructor.
    /// </summary>
    protected object CreateNewItem()
    {
        object newItem = OnAddingNew();
        if (newItem == null)
            newItem = Activator.CreateInstance(typeof(T));
        Add((T)newItem);
        return newItem;
    }

    bool IBindingList.AllowNew
    {
        get
        {
            return AllowNew;
        }
    }

    /// <summary>
    /// Example: a non-constructible T with no override gives allow_new_ false, so the getter
    /// returns CanAddNew(), which is true only while at least one AddingNew handler is attached.
    /// </summary>
    public bool AllowNew
    {
        get
        {
            if (AllowNewOverride || allow_new_)
                return allow_new_;
            return CanAddNew();
        }
        // The previous value is read before the override is set, so the comparison reflects the
        // handler-based answer the binders last saw.
        set
        {
            var prev = AllowNew;
            AllowNewOverride = true;
            allow_new_ = value;
            if (prev != value)
            {
                OnListChanged();
                OnCollectionChanged();
            }
        }
    }

    bool IBindingList.AllowEdit
    {
        get
        {
            return AllowEdit;
        }
    }

    public bool AllowEdit
    {
        get
        {
            return allow_edit_;
        }
        set
        {
            if (allow_edit_ != value)
            {
                allow_edit_ = value;
                OnListChanged();
            }
        }
    }

    bool IBindingList.AllowRemove
    {
        get
        {
            return AllowRemove;
        }
    }

    public bool AllowRemove
    {
        get
        {
            return allow_remove_;
        }
        set
        {
            if (allow_remove_ != value)
            {
                allow_remove_ = value;
                OnListChanged();
            }
        }
    }


    bool IBindingList.SupportsChangeNotification
    {
        get
        {
            return SupportsChangeNotification;
        }
    }

    public bool SupportsChangeNotification
    {
        get { return true; }
    }


    bool IBindingList.SupportsSearching
    {
        get
        {
            return SupportsSearching;
        }
    }

    public bool SupportsSearching
    {
        get { return true; }
    }


    bool IBindingList.SupportsSorting
    {
        get
        {
            return SupportsSorting;
        }
    }

    public bool SupportsSorting
    {
        get { return true; }
    }

    bool IBindingList.IsSorted
    {
        get
        {
            return IsSorted;
        }
    }

    /// <summary>
    /// Derived from SortMethodType alone. InitializePropertyDependencyTree registers it as
    /// dependent on SortMethodType.
    /// </summary>
    public bool IsSorted
    {
        get
        {
            return SortMethodType != SortMode.None;
        }
    }

    PropertyDescriptor IBindingList.SortProperty
    {
        get
        {
            return SortProperty;
        }
    }

    public PropertyDescriptor SortProperty
    {
        get
        {
            return sortProperty_;
        }

        private set
        {
            SetProperty(ref sortProperty_, value, () => GetMemberName(() => this.SortProperty), new { this.SortProperty });
        }
    }

    ListSortDirection IBindingList.SortDirection
    {
        get
        {
            return SortDirection;
        }
    }

    public ListSortDirection SortDirection
    {
        get
        {
            return sortDirection_;
        }
        private set
        {
            SetProperty(ref sortDirection_, value, () => GetMemberName(() => this.SortDirection), new { this.SortDirection });
        }
    }

    void IBindingList.ApplySort(PropertyDescriptor property, ListSortDirection direction)
    {
        Sort(property, direction);
    }

    /// <summary>
    /// Looked up case-sensitively among T's TypeDescriptor properties, so the name must match a
    /// property of T exactly.
    /// </summary>
    public void Sort(string PropertyName, ListSortDirection direction)
    {
        var property = TypeDescriptor.GetProperties(typeof(T)).Find(PropertyName, false);
        Sort(property, direction);
    }

    /// <summary>
    /// Direction and mode are stored before Sort() runs, because Compare reads SortMethodType and
    /// SortDirection on every comparison.
    /// </summary>
    public void Sort(PropertyDescriptor property, ListSortDirection direction)
    {
        SortProperty = property;
        SortDirection = direction;
        SortMethod = ReflectionHelper.CreateGetter<T, object>(property.Name);
        SortMethodType = SortMode.PropertyDescriptor;

        Sort();
        OnListChanged();
        OnCollectionChanged();
    }

    void IBindingList.RemoveSort()
    {
        ClearSort();
    }

    /// <summary>
    /// Only the sort state is reset: items keep their current order, and no ListChanged or
    /// CollectionChanged is raised here.
    /// </summary>
    public void ClearSort()
    {
        SortDirection = ListSortDirection.Ascending;
        SortProperty = null;
        SortMethod = null;
        ComparisonSortMethod = null;
        SortMethodType = SortMode.None;
    }

    int IBindingList.Find(PropertyDescriptor property, object key)
    {
        return Find(property, key);
    }

    /// <summary>
    /// A binary search is used only when the list is currently sorted by this same descriptor.
    /// Otherwise the getter is applied to each item in turn and compared to key with Equals, giving
    /// -1 when nothing matches.
    /// </summary>
    public int Find(PropertyDescriptor property, object key)
    {
        if (SortMethodType == SortMode.PropertyDescriptor && SortProperty == property)
        {
            // The comparison is negated in Descending mode so the search direction matches the
            // stored order, mirroring Compare(x, y, func).
            return BinarySearchHelper.BinarySearchList<T>(this, item => SortDirection == ListSortDirection.Descending ? -CompareValues(item, key, SortMethod) : CompareValues(item, key, SortMethod));
        }

        var Func = ReflectionHelper.CreateGetter<T, object>(property.Name);

        for (int i = 0; i < this.Count; i++)
        {
            if (Equals(Func(this[i]), key))
                return i;
        }

        return -1;
    }

    /// <summary>
    /// No indexes are kept, so both index calls do nothing.
    /// </summary>
    void IBindingList.AddIndex(PropertyDescriptor property)
    {
    }

    void IBindingList.RemoveIndex(PropertyDescriptor property)
    {
    }

    public SortMode SortMethodType
    {
        get
        {
            return sort_method_;
        }
        private set
        {
            SetProperty(ref sort_method_, value, () => GetMemberName(() => this.SortMethodType), new { this.SortMethodType });
        }
    }

    /// <summary>
    /// SortProperty and SortMethod are left as they were. Find(PropertyDescriptor, object) ignores
    /// them unless SortMethodType is PropertyDescriptor.
    /// </summary>
    public void Sort(Comparison<T> comparison)
    {
        SortMethodType = SortMode.Comparison;
        ComparisonSortMethod = comparison;
        Sort();
        OnListChanged();
        OnCollectionChanged();
    }

    /// <summary>
    /// Under a Comparison sort, this returns the binary search result: an index of an item that
    /// compares equal, or a negative complement. Under any other mode, it returns IndexOf's
    /// position or -1.
    /// </summary>
    public int Find(T item)
    {
        if (SortMethodType != SortMode.Comparison)
            return this.IndexOf(item);
        else
            return FindComparisonIndex(item);
    }

    private void Sort()
    {
        base.Sort(new Comparison<T>(Compare));
    }

    private int FindComparisonIndex(T item)
    {
        Comparer<T> comparer = Comparer<T>.Create(new Comparison<T>(Compare));
        return BinarySearch(item, comparer);
    }

    /// <summary>
    /// Dispatches on the active mode. Reaching it with SortMode.None throws, so every caller checks
    /// IsSorted first.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private int Compare(T x, T y)
    {
        if (SortMethodType == SortMode.PropertyDescriptor)
        {
            return Compare(x, y, SortMethod);
        }

        if (SortMethodType == SortMode.Comparison)
            return ComparisonSortMethod(x, y);

        throw new Exception(string.Format(StringResolver.GetString(-997519727), StringResolver.GetString(-997519494), SortMethodType));
    }

    /// <summary>
    /// Descending order is produced by negating the ascending result. For example, 5 against 3
    /// gives 1 ascending and -1 descending.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private int Compare(T x, T y, Func<T, object> func)
    {
        int result = CompareValues(x, y, func);

        if (SortDirection == ListSortDirection.Descending)
            result = -result;

        return result;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static int CompareValues(T x, T y, Func<T, object> func)
    {
        object objY = y != null ? func(y) : null;
        return CompareValues(x, objY, func);
    }

    /// <summary>
    /// Nulls sort first: a null value against a non-null value gives -1, two nulls give 0, and a
    /// non-null value against null gives 1. Non-null values must implement IComparable, or the cast
    /// throws.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static int CompareValues(T x, object objY, Func<T, object> func)
    {
        object objX = x != null ? func(x) : null;
        if (objX == null)
        {
            if (objY != null)
                return -1;
            else
                return 0;
        }

        if (objY == null)
            return 1;

        return ((IComparable)objX).CompareTo(objY);
    }
    #endregion IBindingList Implementation

    #region IRaiseItemChangedEvents Implementation

    /// <summary>
    /// Items that do not implement INotifyPropertyChanged are skipped silently.
    /// </summary>
    void HookupPropertyChanged(T item)
    {
        INotifyPropertyChanged inpcItem = item as INotifyPropertyChanged;

        if (inpcItem != null)
        {
            inpcItem.PropertyChanged += new PropertyChangedEventHandler((this.Item_PropertyChanged));
        }
    }

    /// <summary>
    /// The new delegate wraps the same target and method as the one added, so the removal detaches
    /// the original subscription.
    /// </summary>
    void UnhookPropertyChanged(T item)
    {
        INotifyPropertyChanged inpcItem = item as INotifyPropertyChanged;

        if (inpcItem != null)
        {
            inpcItem.PropertyChanged -= new PropertyChangedEventHandler((this.Item_PropertyChanged));
        }
    }

    /// <summary>
    /// A change without a usable sender or arguments, or from a sender that is not a T, cannot be
    /// located. It is answered with a full re-sort when needed and a Reset.
    /// </summary>
    private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (RaiseListChangedEvents)
        {
            if (sender == null || e == null)
            {
                if (IsSorted) Sort();
                OnListChanged();
                OnCollectionChanged();
                return;
            }

            T item;
            try
            {
                item = (T)sender;
            }
            catch (InvalidCastException)
            {
                if (IsSorted) Sort();
                OnListChanged();
                OnCollectionChanged();
                return;
            }

            int index = LastIndex = GetIndex(item);
            if (index < 0)
                return;

            // The descriptor lookup ignores case. A name with no matching property passes a null
            // descriptor.
            if (!string.IsNullOrEmpty(e.PropertyName))
            {
                if (propertyDescriptorCollection == null)
                    propertyDescriptorCollection = TypeDescriptor.GetProperties(typeof(T));
                PropertyDescriptor pd = propertyDescriptorCollection.Find(e.PropertyName, true);
                OnListChanged(ListChangedType.ItemChanged, item, index, pd);
            }
            else
            {
                OnListChanged(ListChangedType.ItemChanged, item, index);
            }

            // The index is fetched again because ListChanged or ItemChanged handlers may have
            // altered the list while the change was reported.
            index = LastIndex = GetIndex(item);
            if (index < 0)
                return;

            // The item is moved only when it now violates order against its neighbours. It is
            // removed first so the search does not see it, then reinserted and reported as a move
            // from the old index to the new one.
            if (IsSorted && !IsSorted_(item, index))
            {
                base.RemoveItem(index);
                int sortResult = FindComparisonIndex(item);
                int sortedIndex = sortResult >= 0 ? sortResult : ~sortResult;
                base.InsertItem(sortedIndex, item);
                OnListChanged(ListChangedType.ItemMoved, item, sortedIndex, index);
                OnCollectionChanged(NotifyCollectionChangedAction.Move, item, sortedIndex, index);
            }
        }
    }

    /// <summary>
    /// The cached index is tried first and trusted only if that slot still holds an item equal to
    /// this one. Otherwise IndexOf runs and refreshes the cache, which is -1 when the item is
    /// absent.
    /// </summary>
    private int GetIndex(T item)
    {
        int index = LastIndex;
        if (index < 0 || index >= this.Count || !this[index].Equals(item))
        {
            index = this.IndexOf(item);
            LastIndex = index;
        }
        return index;
    }

    /// <summary>
    /// Only the immediate neighbours are checked, which is enough when the rest of the list is
    /// already ordered. For example, index 0 is compared only with index 1, and the last index only
    /// with the one before it.
    /// </summary>
    private bool IsSorted_(T item, int index)
    {
        if (Count <= 1) return true;

        if (index > 0 && index < this.Count - 1)
        {
            return (Compare(this[index - 1], item) <= 0) && (Compare(item, this[index + 1]) <= 0);
        }
        else
        {
            if(index == 0) return Compare(item, this[index + 1]) <= 0;
            return Compare(this[index - 1], item) <= 0;
        }
    }

    bool IRaiseItemChangedEvents.RaisesItemChangedEvents
    {
        get
        {
            return RaisesItemChangedEvents_;
        }
    }

    /// <summary>
    /// When non-null, this object is used as the sender for ListChanged, ItemChanged and
    /// CollectionChanged.
    /// </summary>
    public object EventSenderOverride { get; set; }
    #endregion IRaiseItemChangedEvents Implementation

    #region Observable Object
    /// <summary>
    /// Ties IsSorted to SortMethodType through the ObservableModel's dependency tree.
    /// </summary>
    public void InitializePropertyDependencyTree(PropertyDependencyTree<string, string> tree)
    {
        AddPropertyDependency(tree, () => IsSorted, () => SortMethodType);
    }

    public void AddPropertyDependency<TDependentProperty, PropertyT>(PropertyDependencyTree<string, string> tree, Expression<Func<TDependentProperty>> dependentProperty, Expression<Func<PropertyT>> property)
    {
        observableModel.RegisterDependency(tree, dependentProperty, property);
    }

    public bool SetProperty<PropertyT>(ref PropertyT field, PropertyT value, string propertyName)
    {
        return observableModel.SetProperty(ref field, value, propertyName);
    }

    public bool SetProperty<PropertyT, AnonymousT>(ref PropertyT field, PropertyT value, Func<string> nameProvider, AnonymousT property)
    {
        return observableModel.SetPropertyWithNameProvider(ref field, value, nameProvider, property);
    }

    public bool SetPropertyWithAccessors<PropertyT>(Func<PropertyT> getter, Action<PropertyT> setter, PropertyT value, string propertyName)
    {
        return observableModel.SetPropertyWithAccessors(getter, setter, value, propertyName);
    }

    public bool SetProperty<PropertyT, AnonymousT>(Func<PropertyT> getter, Action<PropertyT> setter, PropertyT value, Func<string> nameProvider, AnonymousT property)
    {
        return observableModel.SetPropertyWithAccessorsAndNameProvider(getter, setter, value, nameProvider, property);
    }

    public void RaisePropertyChanged<AnonymousT>(Func<string> nameProvider, AnonymousT property)
    {
        observableModel.RaisePropertyChanged(nameProvider, property);
    }

    public void RaisePropertyChanged(string propertyName)
    {
        observableModel.RaisePropertyChanged(propertyName);
    }

    string IObservableObject.GetPropertyName<PropertyT>(Expression<Func<PropertyT>> expression) => GetMemberName(expression);

    public string GetMemberName<PropertyT>(Expression<Func<PropertyT>> expression)
    {
        return observableModel.GetMemberName(expression);
    }

    /// <summary>
    /// PropertyChanged subscriptions are kept by the ObservableModel, not by a field of this class.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged
    {
        add
        {
            observableModel.AddPropertyChangedHandler(value);
        }
        remove
        {
            observableModel.RemovePropertyChangedHandler(value);
        }
    }
    #endregion Observable Object
}
