using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A dictionary holding several values per key, in the order they were added. Used for property
/// dependencies (property name to the names of the properties that depend on it) and for
/// grouping objects by a key.
/// </summary>
public sealed class PropertyDependencyTree<TKey, TValue> : IReadOnlyDictionary<TKey, IReadOnlyCollection<TValue>>
{
    private readonly Dictionary<TKey, ICollection<TValue>> items;

    // Makes the collection of a new key; a list unless Create was given another kind (the
    // collection must also be an IReadOnlyCollection, as List and SortedSet are).
    private Func<ICollection<TValue>> newValues = () => new List<TValue>();

    public PropertyDependencyTree()
    {
        items = new Dictionary<TKey, ICollection<TValue>>();
    }

    public PropertyDependencyTree(int capacity)
    {
        items = new Dictionary<TKey, ICollection<TValue>>(capacity);
    }

    /// <summary>
    /// A tree whose values of each key are held in a collection from the given factory, e.g. a
    /// sorted set to keep each key's values in order.
    /// </summary>
    public static PropertyDependencyTree<TKey, TValue> Create(Func<ICollection<TValue>> collectionFactory)
    {
        return new PropertyDependencyTree<TKey, TValue> { newValues = collectionFactory };
    }

    public void Add(TKey key, TValue value)
    {
        ICollection<TValue> values;
        if (!items.TryGetValue(key, out values))
        {
            values = newValues();
            items.Add(key, values);
        }
        values.Add(value);
    }

    public void AddRange(TKey key, IEnumerable<TValue> values)
    {
        foreach (var value in values)
        {
            Add(key, value);
        }
    }

    /// <summary>
    /// Removes the key with all its values.
    /// </summary>
    public bool Remove(TKey key)
    {
        return items.Remove(key);
    }

    /// <summary>
    /// Removes one value of the key; the key goes when its last value does.
    /// </summary>
    public bool Remove(TKey key, TValue value)
    {
        ICollection<TValue> values;
        if (!items.TryGetValue(key, out values) || !values.Remove(value))
        {
            return false;
        }
        if (values.Count == 0)
        {
            items.Remove(key);
        }
        return true;
    }

    public void Clear()
    {
        items.Clear();
    }

    public IReadOnlyCollection<TValue> this[TKey key] => (IReadOnlyCollection<TValue>)items[key];

    public IEnumerable<TKey> Keys => items.Keys;

    public IEnumerable<IReadOnlyCollection<TValue>> Values
    {
        get
        {
            foreach (var values in items.Values)
            {
                yield return (IReadOnlyCollection<TValue>)values;
            }
        }
    }

    public int Count => items.Count;

    public bool ContainsKey(TKey key)
    {
        return items.ContainsKey(key);
    }

    public bool TryGetValue(TKey key, out IReadOnlyCollection<TValue> value)
    {
        ICollection<TValue> values;
        bool found = items.TryGetValue(key, out values);
        value = (IReadOnlyCollection<TValue>)values;
        return found;
    }

    public IEnumerator<KeyValuePair<TKey, IReadOnlyCollection<TValue>>> GetEnumerator()
    {
        foreach (var pair in items)
        {
            yield return new KeyValuePair<TKey, IReadOnlyCollection<TValue>>(pair.Key, (IReadOnlyCollection<TValue>)pair.Value);
        }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
