using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Dictionary whose values are held weakly, so a cached value can be collected while its key stays.
/// </summary>
public sealed class WeakDictionary<T0, T1>
{
    private readonly Dictionary<T0, WeakReference> dictionary;

    public WeakDictionary(IEqualityComparer<T0> comparer)
    {
        dictionary = new Dictionary<T0, WeakReference>(comparer);
    }

    public List<Tuple<T0, T1>> GetLiveEntries()
    {
        // Entries whose value was already collected are left out; the target is read once so it
        // cannot vanish between the check and the cast.
        return dictionary.Select(pair => Tuple.Create<T0, object>(pair.Key, pair.Value.Target)).Where(pair => pair.Item2 != null).Select(tuple => Tuple.Create<T0, T1>(tuple.Item1, (T1)tuple.Item2)).AsReusable();
    }

    public List<T1> GetLiveValues()
    {
        var items = GetLiveEntries();
        return items.Select(i => i.Item2).AsReusable();
    }

    public void Add(T0 key, T1 value)
    {
        // Add throws on a duplicate key, whereas Set replaces the entry.
        dictionary.Add(key, new WeakReference(value));
    }

    public void Set(T0 key, T1 value)
    {
        dictionary[key] = new WeakReference(value);
    }

    public bool Remove(T0 key)
    {
        return dictionary.Remove(key);
    }

    public OptionalValue<T1> Lookup(T0 key)
    {
        if (dictionary.TryGetValue(key, out var value))
        {
            var target = value.Target;
            // A key whose value was collected reads as absent, just like a missing key, but stays
            // in the dictionary until removed.
            if (target == null)
            {
                return ResultFactory.Empty();
            }

            return (T1)target;
        }
        else
        {
            return ResultFactory.Empty();
        }
    }

    public bool TryLookup(T0 key, out T1 value)
    {
        OptionalValue<T1> result = Lookup(key);

        // When nothing is found, value is the default of T1.
        value = result.HasValue() ? result.Value : default(T1);

        return result.HasValue();
    }
}
