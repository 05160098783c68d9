/*
 * Keeps key/value pairs in insertion order and reports every change through collection-changed,
 * property-changed and item-changed events so that bound views can follow along. Pairs live in a
 * list, and a second dictionary maps each key to that pair's position in the list; every mutation
 * has to keep the two in step. Single adds, removals and replacements raise a matching collection
 * event with the index. Clear and ReplaceAll raise one Reset instead. When enabled, the class
 * subscribes to each stored value's PropertyChanged and re-raises it as an item-changed event. A
 * version counter, bumped on each mutation, lets the values enumerator detect changes made during
 * enumeration.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using PortfolioManager.Util.Binding;

public sealed class ObservableDictionary<K, V> : SimpleBindableObject, IDictionary<K, V>, IReadOnlyDictionary<K, V>, INotifyCollectionChanged, IRaiseItemChangedEvents
   {
    /// <summary>
    /// Maps each key to its pair's index in _list, and is built with any comparer given to a
    /// constructor. Its Count is the dictionary's Count, so it must always hold exactly one entry
    /// per list element.
    /// </summary>
    private readonly IDictionary<K, int> _lookup;
    /// <summary>
    /// Insertion-ordered storage that indexers, enumeration, CopyTo and the values view read from,
    /// located through the indices held in _lookup.
    /// </summary>
    private readonly List<KeyValuePair<K, V>> _list;
    /// <summary>
    /// Incremented on every mutation so that a DictionaryValueEnumerator created earlier can detect
    /// the change and throw.
    /// </summary>
    private int _version;
    /// <summary>
    /// Fixed at construction and used to decide whether values are subscribed to and unsubscribed
    /// from, so it cannot change while values are attached.
    /// </summary>
    private readonly bool _raisesItemChangedEvents;

    private NotifyCollectionChangedEventHandler _collectionChanged;
    private ValueChangedHandler _itemChanged;

    public ObservableDictionary(bool handleChanges = false)
       {
        this._lookup = new Dictionary<K, int>();
        this._list = new List<KeyValuePair<K, V>>();
        this._raisesItemChangedEvents = HandleChanges(handleChanges);
       }

    public ObservableDictionary(IDictionary<K, V> dictionary, bool handleChanges = false)
       {
        this._lookup = new Dictionary<K, int>();
        this._list = new List<KeyValuePair<K, V>>();
        this._raisesItemChangedEvents = HandleChanges(handleChanges);
        // AddRange raises no events; a new instance has no subscribers at this point anyway.
        AddRange(dictionary);
       }

    public ObservableDictionary(IEqualityComparer<K> comparer, bool handleChanges = false)
       {
        // The comparer governs only key lookup; value equality in Contains always uses the default
        // comparer for V.
        this._lookup = new Dictionary<K, int>(comparer);
        this._list = new List<KeyValuePair<K, V>>();
        this._raisesItemChangedEvents = HandleChanges(handleChanges);
       }

    public ObservableDictionary(IDictionary<K, V> dictionary, IEqualityComparer<K> comparer, bool handleChanges = false)
       {
        this._lookup = new Dictionary<K, int>(comparer);
        this._list = new List<KeyValuePair<K, V>>();
        this._raisesItemChangedEvents = HandleChanges(handleChanges);
        AddRange(dictionary);
       }

    public ObservableDictionary(int capacity, bool handleChanges = false)
       {
        this._lookup = new Dictionary<K, int>(capacity);
        // Capacity presizes both the lookup and the list so that they grow together.
        this._list = new List<KeyValuePair<K, V>>(capacity);
        this._raisesItemChangedEvents = HandleChanges(handleChanges);
       }

    public ObservableDictionary(int capacity, IEqualityComparer<K> comparer, bool handleChanges = false)
       {
        this._lookup = new Dictionary<K, int>(capacity, comparer);
        this._list = new List<KeyValuePair<K, V>>(capacity);
        this._raisesItemChangedEvents = HandleChanges(handleChanges);
       }

    /// <summary>
    /// Item tracking is on only when the caller asks for it and V itself is assignable to
    /// INotifyPropertyChanged; for V = string it stays false whatever flag is passed.
    /// </summary>
    private static bool HandleChanges(bool handleChanges)
       {
        return typeof(INotifyPropertyChanged).IsAssignableFrom(typeof(V)) && handleChanges;
       }

    IEnumerable<K> IReadOnlyDictionary<K, V>.Keys
       {
        // Keys come from the lookup, so their order follows the Dictionary rather than the
        // insertion-ordered _list.
        get { return _lookup.Keys; }
       }

    IEnumerable<V> IReadOnlyDictionary<K, V>.Values
       {
        get { return Values; }
       }

    public void Add(K key, V value)
       {
        AddItem(key, value);
       }

    public bool ContainsKey(K key)
       {
        return _lookup.ContainsKey(key);
       }

    public ICollection<K> Keys
       {
        get { return _lookup.Keys; }
       }

    /// <summary>
    /// Removal runs in O(n): every key stored after the removed pair has its index shifted down by
    /// one to match RemoveAt.
    /// </summary>
    public bool Remove(K key)
       {
        int index;
        if(this._lookup.TryGetValue(key, out index))
           {
            KeyValuePair<K, V> item = this._list[index];
            this._lookup.Remove(key);
            this._list.RemoveAt(index);

            // ToList snapshots the entries because assigning to _lookup while enumerating it
            // directly would throw. Example: with indices a=0, b=1, c=2, removing b leaves a=0,
            // c=1.
            foreach(var keyValuePair in this._lookup.ToList())
               {
                if(keyValuePair.Value > index)
                    this._lookup[keyValuePair.Key] = keyValuePair.Value - 1;
               }

            if(this._raisesItemChangedEvents)
                UnhandleItemChange(item.Value);
            this._version++;
            // The Remove event carries the pair's former index, which was read before RemoveAt.
            RaiseCollectionChanged(NotifyCollectionChangedAction.Remove, item, index);
            this.RaisePropertyChanged(nameof(Count));
            this.RaisePropertyChanged(nameof(Keys));
            this.RaisePropertyChanged(nameof(Values));
            return true;
           }
        return false;
       }

    public bool TryGetValue(K key, out V value)
       {
        int index;

        if(this._lookup.TryGetValue(key, out index))
           {
            KeyValuePair<K, V> item = this._list[index];
            value = item.Value;
            return true;
           }
        // A missing key yields default(V) and false rather than throwing, unlike the indexer
        // getter.
        value = default(V);
        return false;
       }

    public ICollection<V> Values
       {
        // Each call builds a new live view over _list, not a snapshot, so later mutations show
        // through it.
        get { return new DictionaryValuesCollection(this); }
       }

    public V this[K key]
       {
        get
           {
            int index;
            if(this._lookup.TryGetValue(key, out index))
                return this._list[index].Value;
            throw new KeyNotFoundException("The given key was not present in the dictionary.");
           }
        // Assigning an existing key replaces the value in place and keeps its position; a new key
        // is appended.
        set { SetItem(key, value); }
       }

    public void Add(KeyValuePair<K, V> item)
       {
        AddItem(item.Key, item.Value);
       }

    public bool Contains(KeyValuePair<K, V> item)
       {
        int index;
        // The key is matched with the lookup's comparer, and the value must then also match the
        // stored one.
        if(this._lookup.TryGetValue(item.Key, out index))
           {
            KeyValuePair<K, V> itemInList = this._list[index];
            return EqualityComparer<V>.Default.Equals(item.Value, itemInList.Value);
           }
        return false;
       }

    public void Clear()
       {
        // Clearing an empty dictionary returns early and raises no events.
        if(this._lookup.Count <= 0)
            return;
        DetachExisting();
        this._version++;
        RaiseCollectionChanged();
        this.RaisePropertyChanged(nameof(Count));
        this.RaisePropertyChanged(nameof(Keys));
        this.RaisePropertyChanged(nameof(Values));
       }

    public void CopyTo(KeyValuePair<K, V>[] array, int arrayIndex)
       {
        // Copies in insertion order; argument checks are left to List.CopyTo.
        this._list.CopyTo(array, arrayIndex);
       }

    public int Count
       {
        get { return this._lookup.Count; }
       }

    public bool IsReadOnly
       {
        // Reads the inner Dictionary through IDictionary, which reports false, so the dictionary
        // is writable.
        get { return this._lookup.IsReadOnly; }
       }

    public bool Remove(KeyValuePair<K, V> item)
       {
        return Remove(item.Key);
       }

    public IEnumerator<KeyValuePair<K, V>> GetEnumerator()
       {
        // Enumerates _list in insertion order; the List enumerator has its own modification check,
        // separate from _version.
        return this._list.GetEnumerator();
       }

    IEnumerator IEnumerable.GetEnumerator()
       {
        return ((IEnumerable)this._list).GetEnumerator();
       }


    /// <summary>
    /// Swaps in the whole content and raises one Reset instead of a per-item Add for each entry. A
    /// duplicate key in the input makes the lookup's Add throw.
    /// </summary>
    public void ReplaceAll(IDictionary<K, V> dictionary)
       {
        // Existing values are unsubscribed before the lists are cleared; an empty dictionary skips
        // this step.
        if(this._lookup.Count > 0)
            DetachExisting();
        AddRange(dictionary);
        this._version++;
        RaiseCollectionChanged();
        this.RaisePropertyChanged(nameof(Count));
        this.RaisePropertyChanged(nameof(Keys));
        this.RaisePropertyChanged(nameof(Values));
       }

    private void SetItem(K key, V value)
       {
        int index;
        if(this._lookup.TryGetValue(key, out index))
            ReplaceItem(index, key, value);
        else
            AddItem(key, value);
       }

    private void ReplaceItem(int index, K key, V value)
       {
        KeyValuePair<K, V> originalItem = this._list[index];
        // The key is kept, so only the value differs, and Keys is not reported as changed.
        KeyValuePair<K, V> newItem = NewItem(key, value);
        this._list[index] = newItem;

        // The old value is detached before the new one is attached; if the same object is stored
        // again it ends up subscribed exactly once.
        if(this._raisesItemChangedEvents)
           {
            UnhandleItemChange(originalItem.Value);
            HandleItemChange(value);
           }

        this._version++;
        RaiseCollectionChanged(NotifyCollectionChangedAction.Replace, newItem, originalItem, index);
        this.RaisePropertyChanged(nameof(Count));
        this.RaisePropertyChanged(nameof(Values));
       }

    private void AddItem(K key, V value)
       {
        KeyValuePair<K, V> newItem = NewItem(key, value);
        // New pairs always go at the end, so the index equals the current count; for example, a
        // third pair gets index 2.
        int index = this._list.Count;
        // The lookup is updated first, so a duplicate or null key throws before the list is
        // touched and the two stay in step.
        this._lookup.Add(key, index);
        this._list.Insert(index, newItem);

        if(this._raisesItemChangedEvents)
            HandleItemChange(value);

        this._version++;
        RaiseCollectionChanged(NotifyCollectionChangedAction.Add, newItem, index);
        this.RaisePropertyChanged(nameof(Count));
        this.RaisePropertyChanged(nameof(Keys));
        this.RaisePropertyChanged(nameof(Values));
       }

    /// <summary>
    /// Appends silently: per-item collection and property events are not raised, so callers send
    /// their own notification where one is needed.
    /// </summary>
    private void AddRange(IDictionary<K, V> dictionary)
       {
        foreach(var item in dictionary)
           {
            int index = this._list.Count;
            this._lookup.Add(item.Key, index);
            this._list.Insert(index, item);

            if(!this._raisesItemChangedEvents)
                continue;

            HandleItemChange(item.Value);
           }
       }

    private void DetachExisting()
       {
        if(this._raisesItemChangedEvents)
           {
            // Each stored value is unsubscribed before the lists are emptied, because afterwards
            // the values could no longer be reached.
            foreach(KeyValuePair<K, V> item in this._list)
               {
                V value = item.Value;
                UnhandleItemChange(value);
               }
           }

        this._lookup.Clear();
        this._list.Clear();
       }

    private static KeyValuePair<K, V> NewItem(K key, V value)
       {
        return new KeyValuePair<K, V>(key, value);
       }

    private void HandleItemChange(V value)
       {
        // The as-cast skips null values, so a stored null is never subscribed.
        INotifyPropertyChanged item = value as INotifyPropertyChanged;
        if(item != null)
            item.PropertyChanged += Item_PropertyChanged;
       }

    private void UnhandleItemChange(V value)
       {
        INotifyPropertyChanged item = value as INotifyPropertyChanged;
        if(item != null)
            item.PropertyChanged -= Item_PropertyChanged;
       }

    private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
       {
        // When the sender or the arguments are missing, the change cannot be tied to one item, so
        // a Reset collection event goes out instead.
        if(sender == null || e == null)
           {
            RaiseCollectionChanged();
            return;
           }

        RaiseItemChanged(sender, e);
       }

    bool IRaiseItemChangedEvents.RaisesItemChangedEvents
       {
        get { return this._raisesItemChangedEvents; }
       }

    protected void RaiseItemChanged(object sender, PropertyChangedEventArgs args)
       {
        var eventArgs = new ValueChangedEventArgs(sender, args);
        RaiseItemChanged(eventArgs);
       }

    protected void RaiseItemChanged(ValueChangedEventArgs eventArgs)
       {
        // The handler is copied to a local so that a concurrent unsubscribe cannot null it between
        // the check and the call.
        ValueChangedHandler handler = this._itemChanged;
        if(handler != null)
           {
            // A non-null EventSenderOverride from the base class is passed as the sender;
            // otherwise this instance is.
            object sender = EventSenderOverride ?? this;
            handler(sender, eventArgs);
           }
       }

    /// <summary>
    /// Lock-free subscription: if another thread replaced _itemChanged between the read and
    /// CompareExchange, the loop retries with the fresh value. Delegate.Combine with a null list
    /// yields the handler itself.
    /// </summary>
    public void AddItemChanged(ValueChangedHandler handler)
       {
        ValueChangedHandler temp = this._itemChanged;
        ValueChangedHandler newEvent;

        do
           {
            newEvent = temp;
            ValueChangedHandler newEventInstance = (ValueChangedHandler)Delegate.Combine(newEvent, handler);
            temp = Interlocked.CompareExchange(ref this._itemChanged, newEventInstance, newEvent);
           }
        while(temp != newEvent);
       }

    /// <summary>
    /// The same compare-and-swap retry as AddItemChanged, with Delegate.Remove; removing a handler
    /// that was never added leaves the list unchanged.
    /// </summary>
    public void RemoveItemChanged(ValueChangedHandler handler)
       {
        ValueChangedHandler temp = this._itemChanged;
        ValueChangedHandler newEvent;

        do
           {
            newEvent = temp;
            ValueChangedHandler newEventInstance = (ValueChangedHandler)Delegate.Remove(newEvent, handler);
            temp = Interlocked.CompareExchange(ref this._itemChanged, newEventInstance, newEvent);
           }
        while(temp != newEvent);
       }

    private void RaiseCollectionChanged()
       {
        // Reset tells listeners to reread the whole collection; it carries neither items nor an
        // index.
        NotifyCollectionChangedEventArgs eventArgs = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
        RaiseCollectionChanged(eventArgs);
       }

    private void RaiseCollectionChanged(
       NotifyCollectionChangedAction action,
       KeyValuePair<K, V> changedItem,
       int index)
       {
        NotifyCollectionChangedEventArgs eventArgs = new NotifyCollectionChangedEventArgs(action, changedItem, index);
        RaiseCollectionChanged(eventArgs);
       }

    private void RaiseCollectionChanged(
       NotifyCollectionChangedAction action,
       KeyValuePair<K, V> changedItem,
       KeyValuePair<K, V> oldItem,
       int index)
       {
        // The Replace event carries both the new and the old pair at the same index.
        NotifyCollectionChangedEventArgs eventArgs = new NotifyCollectionChangedEventArgs(action, changedItem, oldItem, index);
        RaiseCollectionChanged(eventArgs);
       }

    private void RaiseCollectionChanged(
       NotifyCollectionChangedAction action,
       IList changedItems,
       int startingIndex)
       {
        NotifyCollectionChangedEventArgs eventArgs = new NotifyCollectionChangedEventArgs(action, changedItems, startingIndex);
        RaiseCollectionChanged(eventArgs);
       }

    private void RaiseCollectionChanged(NotifyCollectionChangedEventArgs eventArgs)
       {
        NotifyCollectionChangedEventHandler handler = this._collectionChanged;
        if(handler != null)
           {
            object sender = EventSenderOverride ?? this;
            handler(sender, eventArgs);
           }
       }

    /// <summary>
    /// Explicit accessors use the same lock-free compare-and-swap loop as the item-changed
    /// handlers, so concurrent add and remove calls do not lose each other's handlers.
    /// </summary>
    public event NotifyCollectionChangedEventHandler CollectionChanged
       {
        add
           {
            NotifyCollectionChangedEventHandler temp = this._collectionChanged;
            NotifyCollectionChangedEventHandler newEvent;

            do
               {
                newEvent = temp;
                NotifyCollectionChangedEventHandler newEventInstance = (NotifyCollectionChangedEventHandler)Delegate.Combine(newEvent, value);
                temp = Interlocked.CompareExchange(ref this._collectionChanged, newEventInstance, newEvent);
               }
            while(temp != newEvent);
           }
        remove
           {
            NotifyCollectionChangedEventHandler temp = this._collectionChanged;
            NotifyCollectionChangedEventHandler newEvent;

            do
               {
                newEvent = temp;
                NotifyCollectionChangedEventHandler newEventInstance = (NotifyCollectionChangedEventHandler)Delegate.Remove(newEvent, value);
                temp = Interlocked.CompareExchange(ref this._collectionChanged, newEventInstance, newEvent);
               }
            while(temp != newEvent);
           }
       }

    /// <summary>
    /// Walks the parent's _list by index, yielding only values, and checks the parent's version on
    /// every step.
    /// </summary>
    private struct DictionaryValueEnumerator : IEnumerator<V>
       {
        private readonly ObservableDictionary<K, V> _parent;
        private readonly int _version;
        private int _index;
        private V _current;

        public DictionaryValueEnumerator(ObservableDictionary<K, V> parent)
           {
            this._parent = parent;
            // The version is captured once; any later mutation of the parent makes the next
            // MoveNext or Reset throw.
            this._version = parent._version;
            this._index = 0;
            this._current = default(V);
           }

        public void Dispose()
           {
           }

        public bool MoveNext()
           {
            if(this._version != this._parent._version)
                throw new InvalidOperationException("Collection was modified; enumeration operation may not execute.");

            // After the last element _index is set to Count + 1 as an end marker. With two values,
            // the third MoveNext leaves _index at 3 and Current at default.
            if(this._index < this._parent._list.Count)
               {
                var item = this._parent._list[this._index++];
                this._current = item.Value;
                return true;
               }
            this._index = this._parent._list.Count + 1;
            this._current = default(V);
            return false;
           }

        public V Current
           {
            get { return this._current; }
           }

        object IEnumerator.Current
           {
            get
               {
                // The non-generic Current throws before the first MoveNext (index 0) and after the
                // end marker; the generic Current simply returns the last value stored.
                if(this._index == 0 || this._index == this._parent._list.Count + 1)
                    throw new InvalidOperationException("Enumerator current index is not valid.");
                return this._current;
               }
           }

        void IEnumerator.Reset()
           {
            if(this._version != this._parent._version)
                throw new InvalidOperationException("Collection was modified; enumeration operation may not execute.");
            this._index = 0;
            this._current = default(V);
           }
       }

    /// <summary>
    /// A read-only live view of the parent's values in list order; it holds no copy, so every call
    /// reads the parent's _list.
    /// </summary>
    private sealed class DictionaryValuesCollection : ICollection<V>, ICollection
       {
        private readonly ObservableDictionary<K, V> _parent;

        public DictionaryValuesCollection(ObservableDictionary<K, V> parent)
           {
            this._parent = parent;
           }

        public void CopyTo(V[] array, int index)
           {
            if(array == null)
                throw new ArgumentNullException("array");
            if(index < 0)
                throw new ArgumentOutOfRangeException("index", "Index is less than zero.");
            // The free space from index onward must fit every value. Example: length 5, index 3
            // and three values gives 5 - 3 = 2 < 3, so it throws.
            if(array.Length - index < this._parent._list.Count)
                throw new ArgumentException("Not enough space available in the array, starting the given index.", "index");

            int count = this._parent._list.Count;
            for(int i = 0; i < count; i++)
               {
                array[index++] = this._parent._list[i].Value;
               }
           }

        public int Count
           {
            get { return this._parent._list.Count; }
           }

        bool ICollection<V>.IsReadOnly
           {
            // Reports read-only, and every mutator below throws NotSupportedException.
            get { return true; }
           }

        void ICollection<V>.Add(V item)
           {
            throw new NotSupportedException(StringResolver.GetString(-997520045));
           }

        bool ICollection<V>.Remove(V item)
           {
            throw new NotSupportedException(StringResolver.GetString(-997520045));
           }

        void ICollection<V>.Clear()
           {
            throw new NotSupportedException(StringResolver.GetString(-997520045));
           }

        bool ICollection<V>.Contains(V item)
           {
            // A linear scan in insertion order that stops at the first match.
            foreach(var kvP in this._parent._list)
               {
                // Uses EqualityComparer<V>.Default, as Contains on the dictionary does, so null
                // stored values are handled.
                if(EqualityComparer<V>.Default.Equals(kvP.Value, item))
                    return true;
               }
            return false;
           }

        IEnumerator<V> IEnumerable<V>.GetEnumerator()
           {
            return new DictionaryValueEnumerator(this._parent);
           }

        IEnumerator IEnumerable.GetEnumerator()
           {
            return new DictionaryValueEnumerator(this._parent);
           }

        void ICollection.CopyTo(Array array, int index)
           {
            if(array == null)
                throw new ArgumentNullException("array");
            // The checks follow the same order as the typed CopyTo, with rank and lower bound
            // checked first because Array allows multi-dimensional and non-zero-based arrays.
            if(array.Rank != 1)
                throw new ArgumentException("Cannot copy a Value Collection to a multi-dimensional array.");
            if(array.GetLowerBound(0) != 0)
                throw new ArgumentException("The array must be zero-based.");
            if(index < 0)
                throw new ArgumentOutOfRangeException("index", "Index is less than zero.");
            if(array.Length - index < this._parent._list.Count)
                throw new ArgumentException("Not enough space available in the array, starting the given index.", "index");

            // A V[] target takes the typed path; other arrays are copied element by element
            // through object[].
            V[] rawValueArray = array as V[];
            if(rawValueArray != null)
               {
                this.CopyTo(rawValueArray, index);
               }
            else
               {
                object[] objArray = array as object[];
                if(objArray == null)
                    throw new ArgumentException("Cannot copy a Value Collection to a non-value array.");

                int listCount = this._parent._list.Count;
                try
                   {
                    // Writing into an object[] whose real element type cannot hold V raises
                    // ArrayTypeMismatchException, which is rethrown as an ArgumentException.
                    for(int i = 0; i < listCount; i++)
                        objArray[index++] = this._parent._list[i].Value;
                   }
                catch(ArrayTypeMismatchException)
                   {
                    throw new ArgumentException("Cannot copy a Value Collection to a non-value array.");
                   }
               }
           }

        bool ICollection.IsSynchronized
           {
            get { return false; }
           }

        object ICollection.SyncRoot
           {
            // Uses the inner list's sync root, so locking on it locks the same object as the
            // parent's storage.
            get { return ((ICollection)this._parent._list).SyncRoot; }
           }
       }
   }
