using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A dictionary holding several values per key, in the order they were added. Used for property
/// dependencies (property name to the names of the properties that depend on it) and for
/// grouping objects by a key.
/// </summary>
public sealed class PropertyDependencyTree<TKey, TValue> : IReadOnlyDictionary<TKey, IReadOnlyCollection<TValue>>
{
    private readonly Dictionary<TKey, List<TValue>> items;

    public PropertyDependencyTree()
    {
        items = new Dictionary<TKey, List<TValue>>();
    }

    public PropertyDependencyTree(int capacity)
    {
        items = new Dictionary<TKey, List<TValue>>(capacity);
    }

    public void Add(TKey key, TValue value)
    {
        List<TValue> values;
        if (!items.TryGetValue(key, out values))
        {
            values = new List<TValue>();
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
        List<TValue> values;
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

    public IReadOnlyCollection<TValue> this[TKey key] => items[key];

    public IEnumerable<TKey> Keys => items.Keys;

    public IEnumerable<IReadOnlyCollection<TValue>> Values
    {
        get
        {
            foreach (var values in items.Values)
            {
                yield return values;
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
        List<TValue> values;
        bool found = items.TryGetValue(key, out values);
        value = values;
        return found;
    }

    public IEnumerator<KeyValuePair<TKey, IReadOnlyCollection<TValue>>> GetEnumerator()
    {
        foreach (var pair in items)
        {
            yield return new KeyValuePair<TKey, IReadOnlyCollection<TValue>>(pair.Key, pair.Value);
        }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
