/*
 * Stores values under a primary key and lets an optional second key reach the same value through a
 * one-to-one link. Values live only in the primary-key map, while two link maps point each way
 * between second and primary keys and are kept in step by LinkPair and the remove methods. A
 * second key whose primary key has no value counts as absent, and Count, enumeration and GetKeys
 * see values only.
 */
using System.Collections.Generic;

public sealed class BiDictionary<T0, T1, T2> : IEnumerable<KeyValuePair<T0, T2>> {
    private readonly Dictionary<T0, T2> values = new Dictionary<T0, T2>();
    private readonly Dictionary<T1, T0> keysBySecond = new Dictionary<T1, T0>();
    private readonly Dictionary<T0, T1> secondsByKey = new Dictionary<T0, T1>();
    private readonly IEqualityComparer<T1> secondComparer = EqualityComparer<T1>.Default;
    public BiDictionary() {}
    public T2 this[T1 second] {
        get {
            T2 value;
            if (TryGetBySecond(second, out value))
                return value;
            throw new KeyNotFoundException(string.Concat(StringResolver.GetString(-997519519), second));
        }
        set { SetBySecond(second, value); }
    }
    public T2 this[T0 key] {
        get {
            T2 value;
            if (TryGetByKey(key, out value))
                return value;
            throw new KeyNotFoundException(string.Concat(StringResolver.GetString(-997519541), key));
        }
        set { SetValue(key, value); }
    }
    public void AddPair(T1 second, T0 key) {
        LinkPair(second, key);
    }
    /// <summary>
    /// Keeps links one-to-one by first dropping the reverse entry of any key the second was linked
    /// to, then dropping any different second the key already had. Example: with A↔1 and B↔2,
    /// linking (2, A) removes B's link and second 1, leaving only A↔2.
    /// </summary>
    private void LinkPair(T1 second, T0 key) {
        T0 previousKey;
        if (keysBySecond.TryGetValue(second, out previousKey))
            secondsByKey.Remove(previousKey);
        T1 existing;
        var found = secondsByKey.TryGetValue(key, out existing);
        if (found) {
            if (!secondComparer.Equals(existing, second)) {
                keysBySecond.Remove(existing);
                keysBySecond[second] = key;
                secondsByKey[key] = second;
            }
        } else {
            keysBySecond[second] = key;
            secondsByKey[key] = second;
        }
    }
    /// <summary>
    /// Looks up in two steps, second key to primary key and then primary key to value, and fails if
    /// either step misses.
    /// </summary>
    public bool TryGetBySecond(T1 second, out T2 value) {
        T0 key;
        if (keysBySecond.TryGetValue(second, out key)) return values.TryGetValue(key, out value);
        value = default(T2);
        return false;
    }
    public bool TryGetByKey(T0 key, out T2 value) {
        return values.TryGetValue(key, out value);
    }
    public bool ContainsSecond(T1 second) {
        T2 value;
        return TryGetBySecond(second, out value);
    }
    public bool ContainsKey(T0 key) {
        T2 value;
        return TryGetByKey(key, out value);
    }
    public void RemoveByKey(T0 key) {
        RemoveKeyInternal(key);
    }
    /// <summary>
    /// Removes the value and any link of the key; a missing key is not an error.
    /// </summary>
    private void RemoveKeyInternal(T0 key) {
        T1 second;
        if (secondsByKey.TryGetValue(key, out second)) {
            keysBySecond.Remove(second);
            secondsByKey.Remove(key);
        }
        values.Remove(key);
    }
    /// <summary>
    /// Unlike RemoveByKey, this throws KeyNotFoundException from the dictionary indexer when the
    /// second key has no link.
    /// </summary>
    public void RemoveBySecond(T1 second) {
        var key = keysBySecond[second];
        values.Remove(key);
        secondsByKey.Remove(key);
        keysBySecond.Remove(second);
    }
    /// <summary>
    /// Breaks only the link, so the value stays reachable by its primary key.
    /// </summary>
    public void RemoveSecondOnly(T1 second) {
        var key = keysBySecond[second];
        secondsByKey.Remove(key);
        keysBySecond.Remove(second);
    }
    public void AddValue(T0 key, T2 value) {
        AddValueInternal(key, value);
    }
    /// <summary>
    /// The value is added before linking, and Dictionary.Add throws on a duplicate key, so a
    /// repeated key changes no link.
    /// </summary>
    public void AddWithSecond(T0 key, T1 second, T2 value) {
        AddValueInternal(key, value);
        LinkPair(second, key);
    }
    private void AddValueInternal(T0 key, T2 value) {
        values.Add(key, value);
    }
    private void SetValue(T0 key, T2 value) {
        values[key] = value;
    }
    /// <summary>
    /// Writes through an existing link even when its key has no value yet, which adds one; an
    /// unlinked second throws.
    /// </summary>
    private void SetBySecond(T1 second, T2 value) {
        T0 key;
        if (keysBySecond.TryGetValue(second, out key)) {
            SetValue(key, value);
            return;
        }
        throw new KeyNotFoundException(string.Concat(StringResolver.GetString(-997519519), second));
    }
    /// <summary>
    /// Returns the live key view of the values map, not a copy, so it follows later adds and
    /// removes.
    /// </summary>
    public ICollection<T0> GetKeys() {
        return values.Keys;
    }
    public ICollection<T1> GetSecondKeys() {
        return keysBySecond.Keys;
    }
    public void ClearAll() {
        values.Clear();
        keysBySecond.Clear();
        secondsByKey.Clear();
    }
    public int Count {
        get { return values.Count; }
    }
    public IEnumerator<KeyValuePair<T0, T2>> GetEnumerator() {
        return values.GetEnumerator();
    }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
        return GetEnumerator();
    }
}
