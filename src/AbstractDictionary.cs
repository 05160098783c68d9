using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
///     Represents a generic collection of key/value pairs.
/// </summary>
/// <typeparam name="TKey">The type of the key.</typeparam>
/// <typeparam name="TValue">The type of the value.</typeparam>
public abstract class AbstractDictionary<TKey, TValue> : IDictionary<TKey, TValue> {
    private KeyCollection2 keyCollection;
    private ValueCollection2 valueCollection;

    #region Public Abstract Members

    /// <summary>
    ///     Gets the number of items contained in the current instance.
    /// </summary>
    /// <returns>The number of items contained in the current instance.</returns>
    public abstract int Count { get; }

    /// <summary>
    ///     Removes all items from the current instance.
    /// </summary>
    public abstract void Clear();

    /// <summary>
    ///     Adds an item to the current instance.
    /// </summary>
    /// <param name="key">The key of the item to add.</param>
    /// <param name="value">The value of the item to add.</param>
    public abstract void Add(TKey key, TValue value);

    /// <summary>
    ///     Determines whether the current instance contains the specified key.
    /// </summary>
    /// <param name="key">The key to search for.</param>
    /// <returns>True if the current collection contains the key; otherwise, false.</returns>
    public abstract bool ContainsKey(TKey key);

    /// <summary>
    ///     Removes the item with the specified key from the current instance.
    /// </summary>
    /// <param name="key">The key of the item to remove.</param>
    /// <returns>True if the item is removed; otherwise, false.</returns>
    public abstract bool Remove(TKey key);

    /// <summary>
    ///     Gets the value associated with the specified key.
    /// </summary>
    /// <param name="key">The key whose value shall be retrieved.</param>
    /// <param name="value">When this method returns, contains the value associated with the specified key.</param>
    /// <returns>True if the collection contains an item with the key; otherwise, false.</returns>
    public abstract bool TryGetValue(TKey key, out TValue value);

    /// <summary>
    ///     Gets the enumerator for the collection.
    /// </summary>
    /// <returns>The enumerator for the collection.</returns>
    public abstract IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator();

    /// <summary>
    ///     Sets the value for the specified key.
    /// </summary>
    /// <param name="key">The key to set the value for.</param>
    /// <param name="value">The value to set.</param>
    protected abstract void SetValue(TKey key, TValue value);

    #endregion

    #region IDictionary Members

    /// <summary>
    ///     Gets a value indicating whether the current instance is read-only.
    /// </summary>
    /// <returns>Always false.</returns>
    public bool IsReadOnly => false;

    /// <summary>
    ///     Gets a read-only collection of the keys of the current instance.
    /// </summary>
    public ICollection<TKey> Keys {
        get {
            // The key view is created on first use and cached, so every call returns the same
            // instance; it reads through to this dictionary and reflects later changes.
            if (keyCollection == null) {
                keyCollection = new KeyCollection2(this);
            }

            return keyCollection;
        }
    }

    /// <summary>
    ///     Gets a read-only collection of the values of the current instance.
    /// </summary>
    public ICollection<TValue> Values {
        get {
            // Created lazily and cached like the key view; it enumerates the live dictionary
            // rather than a snapshot.
            if (valueCollection == null) {
                valueCollection = new ValueCollection2(this);
            }

            return valueCollection;
        }
    }

    /// <summary>
    ///     Gets or sets the value associated with the specified key.
    /// </summary>
    /// <param name="key">The key of the value.</param>
    /// <exception cref="System.Collections.Generic.KeyNotFoundException">
    ///     The key is not contained in the current instance.
    /// </exception>
    public TValue this[TKey key] {
        get {
            TValue result;
            // A missing key throws rather than returning default(TValue), so a stored default
            // value and an absent key stay distinguishable.
            if (TryGetValue(key, out result)) {
                return result;
            }

            throw new KeyNotFoundException();
        }
        set {
            // Setting goes through SetValue, not Add, so the subclass decides whether an existing
            // key is overwritten or rejected.
            SetValue(key, value);
        }
    }

    /// <summary>
    ///     Adds the specified key/value pair to the current instance.
    /// </summary>
    /// <param name="item">The key/value pair to add.</param>
    public void Add(KeyValuePair<TKey, TValue> item) {
        Add(item.Key, item.Value);
    }

    /// <summary>
    ///     Determines whether the current instance contains the specified key/value pair.
    /// </summary>
    /// <param name="item">The key/value pair to search for.</param>
    /// <returns>True if the key is contained with an equal value; otherwise, false.</returns>
    public bool Contains(KeyValuePair<TKey, TValue> item) {
        TValue current;
        // A pair is contained only if the key exists and the stored value is equal under the
        // default comparer; a matching key alone is not enough.
        if (!TryGetValue(item.Key, out current)) {
            return false;
        }

        return EqualityComparer<TValue>.Default.Equals(current, item.Value);
    }

    /// <summary>
    ///     Copies the key/value pairs to an array, starting at the specified index.
    /// </summary>
    /// <param name="array">The destination array.</param>
    /// <param name="arrayIndex">The index in the destination array at which copying begins.</param>
    public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex) {
        CopyToArray(this, array, arrayIndex);
    }

    /// <summary>
    ///     Removes the specified key/value pair from the current instance.
    /// </summary>
    /// <param name="item">The key/value pair to remove.</param>
    /// <returns>True if the item is removed; otherwise, false.</returns>
    public bool Remove(KeyValuePair<TKey, TValue> item) {
        // The pair check comes first so that removing with a matching key but a different value
        // leaves the entry in place and returns false.
        if (!Contains(item)) {
            return false;
        }

        return Remove(item.Key);
    }

    /// <summary>
    ///     Gets the enumerator for the collection.
    /// </summary>
    /// <returns>The enumerator for the collection.</returns>
    IEnumerator IEnumerable.GetEnumerator() {
        return GetEnumerator();
    }

    #endregion

    #region Private Helper Methods

    /// <summary>
    ///     Copies the items of a collection to an array, starting at the specified index.
    /// </summary>
    /// <typeparam name="T">The type of the items.</typeparam>
    /// <param name="source">The collection to copy.</param>
    /// <param name="array">The destination array.</param>
    /// <param name="index">The index in the destination array at which copying begins.</param>
    /// <exception cref="System.ArgumentException">
    ///     The destination array has not enough space from index to its end.
    /// </exception>
    private static void CopyToArray<T>(ICollection<T> source, T[] array, int index) {
        // The free space from index to the end is checked up front so that nothing is written when
        // the array is too small; for example a length of 10, an index of 8 and 3 items fails
        // before any copy. A negative index or a null array is not checked here.
        if (array.Length - index < source.Count) {
            throw new ArgumentException(StringResolver.GetString(-997520917));
        }

        // The items are written in enumeration order; a source that changes during enumeration can
        // throw partway through the copy.
        foreach (T item in source) {
            array[index++] = item;
        }
    }

    #endregion

    #region Private Helper Classes

    /// <summary>
    ///     Base implementation of a dictionary collection.
    /// </summary>
    /// <typeparam name="TItem">The type of the collection items.</typeparam>
    private abstract class DictionaryView<TItem> : ICollection<TItem> {
        /// <summary>
        /// The view holds a reference to the dictionary, not a copy, so Count and enumeration
        /// always reflect its current contents.
        /// </summary>
        protected readonly IDictionary<TKey, TValue> innerDictionary;

        protected DictionaryView(IDictionary<TKey, TValue> innerDictionary) {
            this.innerDictionary = innerDictionary;
        }

        #region ICollection<T> Members

        /// <summary>
        ///     Gets the number of elements contained in the collection instance.
        /// </summary>
        /// <returns>The number of elements contained in the collection instance.</returns>
        public int Count => innerDictionary.Count;

        /// <summary>
        ///     Gets a value indicating whether the collection is read-only.
        /// </summary>
        /// <returns>Always true.</returns>
        public bool IsReadOnly => true;

        /// <summary>
        ///     Copies the elements of the collection to an array, starting at the specified index.
        /// </summary>
        /// <param name="array">The destination array.</param>
        /// <param name="index">The index in the destination array at which copying begins.</param>
        /// <exception cref="System.ArgumentException">
        ///     The number of elements in the source collection instance is greater than the available space from index to the
        ///     end of the destination array.
        /// </exception>
        public void CopyTo(TItem[] array, int index) {
            CopyToArray(this, array, index);
        }

        /// <summary>
        ///     Determines whether the collection contains the specified item.
        /// </summary>
        /// <param name="item">The item to search for.</param>
        /// <returns>True if the collection contains the specified item; otherwise, false.</returns>
        public virtual bool Contains(TItem item) {
            // The default is a linear scan over every item, with a cost that grows with Count; the
            // key view overrides it with a direct key lookup.
            foreach (TItem current in this) {
                if (EqualityComparer<TItem>.Default.Equals(current, item)) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        ///     Gets the enumerable collection for the current instance.
        /// </summary>
        /// <returns>The enumerator for the current instance.</returns>
        public IEnumerator<TItem> GetEnumerator() {
            // This is a lazy iterator, so nothing is read until enumeration starts and each step
            // goes through the dictionary's own enumerator.
            foreach (KeyValuePair<TKey, TValue> kvp in innerDictionary) {
                yield return SelectItem(kvp);
            }
        }

        /// <summary>
        ///     Removes the specified item from the collection.
        /// </summary>
        /// <param name="item">The item to remove.</param>
        /// <returns>True if the item is removed; otherwise, false.</returns>
        /// <exception cref="System.NotSupportedException">
        ///     Always, as the collection is read-only.
        /// </exception>
        public bool Remove(TItem item) {
            // The views are read-only; changes must go through the dictionary itself.
            throw new NotSupportedException(StringResolver.GetString(-997521142));
        }

        /// <summary>
        ///     Adds an item to the collection.
        /// </summary>
        /// <param name="item">The item to add.</param>
        /// <exception cref="System.NotSupportedException">
        ///     Always, as the collection is read-only.
        /// </exception>
        public void Add(TItem item) {
            throw new NotSupportedException(StringResolver.GetString(-997521142));
        }

        /// <summary>
        ///     Clears the collection.
        /// </summary>
        /// <exception cref="System.NotSupportedException">
        ///     Always, as the collection is read-only.
        /// </exception>
        public void Clear() {
            throw new NotSupportedException(StringResolver.GetString(-997521142));
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        ///     Gets the enumerator for the collection instance.
        /// </summary>
        /// <returns>The enumerator for the collection instance.</returns>
        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }

        #endregion

        /// <summary>
        ///     Gets the value to be used in the collection.
        /// </summary>
        /// <param name="kvp">The key/value pair to inspect.</param>
        /// <returns>The value to use.</returns>
        protected abstract TItem SelectItem(KeyValuePair<TKey, TValue> kvp);
    }

    /// <summary>
    ///     The key collection implementation.
    /// </summary>
    private sealed class KeyCollection2 : DictionaryView<TKey> {
        public KeyCollection2(IDictionary<TKey, TValue> innerDictionary) : base(innerDictionary) {
        }

        #region Public Overriden Members

        /// <summary>
        ///     Determines whether the collection contains the specified item.
        /// </summary>
        /// <param name="item">The item to search for.</param>
        /// <returns>True if the collection contains the specified item; otherwise, false.</returns>
        public override bool Contains(TKey item) {
            // Delegates to the dictionary's key lookup, so key equality follows the subclass's
            // comparer rather than the default one used by the base scan.
            return innerDictionary.ContainsKey(item);
        }

        #endregion

        #region Protected Overriden Members

        /// <summary>
        ///     Gets the value to be used in the collection.
        /// </summary>
        /// <param name="kvp">The key/value pair to inspect.</param>
        /// <returns>The value to use.</returns>
        protected override TKey SelectItem(KeyValuePair<TKey, TValue> kvp) {
            return kvp.Key;
        }

        #endregion
    }

    /// <summary>
    ///     The value collection implementation.
    /// </summary>
    private sealed class ValueCollection2 : DictionaryView<TValue> {
        public ValueCollection2(IDictionary<TKey, TValue> innerDictionary) : base(innerDictionary) {
        }

        #region Protected Overriden Members

        /// <summary>
        ///     Gets the value to be used in the collection.
        /// </summary>
        /// <param name="kvp">The key/value pair to inspect.</param>
        /// <returns>The value to use.</returns>
        protected override TValue SelectItem(KeyValuePair<TKey, TValue> kvp) {
            return kvp.Value;
        }

        #endregion
    }

    #endregion
}
