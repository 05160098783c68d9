/*
 * Maps uint keys to values. While the keys run exactly 0 to Count-1, it keeps the values in a
 * plain list indexed by key, and it moves everything into a hash dictionary the first time a key
 * would break that run. Every member checks isSparse and works on whichever store is live. Once
 * switched, the flag never resets, even after Clear. In dense mode, enumeration, CopyTo and Keys
 * rebuild key/value pairs from list positions.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal sealed partial class UIntKeyedDictionary<T> : IDictionary<uint, T> {
  /// <summary>
  /// Null until SwitchToDictionary runs; it is used only while isSparse is true.
  /// </summary>
  private Dictionary<uint, T> dictionary;
  /// <summary>
  /// Dense store: the value for key k sits at index k, with no gaps. It is set to null when the
  /// store switches.
  /// </summary>
  private List<T> list;
  private bool isSparse;

  public UIntKeyedDictionary() {
    list = new List<T>();
    isSparse = false;
  }

  /// <summary>
  /// Adding a key equal to Count keeps dense mode. For example, with keys 0..2 stored, adding 3
  /// appends, while adding 5 converts to a dictionary holding 0, 1, 2 and 5.
  /// </summary>
  public void Add(uint key, T value) {
    if (isSparse) {
      dictionary.Add(key, value);
      return;
    }
    if (key == list.Count) {
      list.Add(value);
      return;
    }
    SwitchToDictionary();
    dictionary[key] = value;
  }

  public bool ContainsKey(uint key) {
    if (isSparse) {
      return dictionary.ContainsKey(key);
    }
    // In dense mode every key below Count exists, since the list has no gaps.
    return key < list.Count;
  }

  public ICollection<uint> Keys {
    get {
      if (isSparse) {
        return dictionary.Keys;
      }
      // The wrapper holds this list and yields indexes 0 to Count-1 instead of copying keys.
      return new KeyIndexCollection(list);
    }
  }

  public bool Remove(uint key) {
    if (isSparse) {
      return dictionary.Remove(key);
    }
    if (key >= list.Count) {
      return false;
    }
    // Removing the last index keeps the keys contiguous. Removing an earlier one, say 1 out of
    // 0..3, would leave a gap, so the store converts first and then removes, leaving 0, 2 and 3.
    if (key == list.Count - 1) {
      list.RemoveAt((int)key);
      return true;
    }
    SwitchToDictionary();
    return dictionary.Remove(key);
  }

  public bool TryGetValue(uint key, out T value) {
    if (isSparse) {
      return dictionary.TryGetValue(key, out value);
    }
    if (key >= list.Count) {
      value = default(T);
      return false;
    }
    value = list[(int)key];
    return true;
  }

  public ICollection<T> Values {
    get {
      if (isSparse) {
        return dictionary.Values;
      }
      // Returns the list itself, whose order matches key order.
      return list;
    }
  }

  public T this[uint key] {
    get {
      if (isSparse) {
        return dictionary[key];
      }
      if (key < list.Count) {
        return list[(int)key];
      }
      throw new KeyNotFoundException(StringResolver.GetString(-997471319));
    }
    set {
      if (isSparse) {
        dictionary[key] = value;
        return;
      }
      // Setting index Count appends, a higher index forces conversion, and a lower one overwrites
      // in place.
      if (key == list.Count) {
        list.Add(value);
        return;
      }
      if (key > list.Count) {
        SwitchToDictionary();
        dictionary[key] = value;
        return;
      }
      list[(int)key] = value;
    }
  }

  public void Add(KeyValuePair<uint, T> item) {
    Add(item.Key, item.Value);
  }

  public bool Contains(KeyValuePair<uint, T> item) {
    T value;
    return TryGetValue(item.Key, out value) && EqualityComparer<T>.Default.Equals(value, item.Value);
  }

  public bool Remove(KeyValuePair<uint, T> item) {
    // The stored value must match under the default comparer before the key is removed.
    return Contains(item) && Remove(item.Key);
  }

  public void Clear() {
    // Sparse mode clears the dictionary and stays sparse; the dense list is never rebuilt.
    if (isSparse) {
      dictionary.Clear();
      return;
    }
    list.Clear();
  }

  public void CopyTo(KeyValuePair<uint, T>[] array, int arrayIndex) {
    if (array == null) {
      throw new ArgumentNullException(StringResolver.GetString(-997471346));
    }
    // arrayIndex may equal array.Length, which passes the next check only when there is nothing to
    // copy.
    if (arrayIndex < 0 || arrayIndex > array.Length) {
      throw new ArgumentOutOfRangeException(StringResolver.GetString(-997472133), StringResolver.GetString(-997471407));
    }
    if (isSparse) {
      if (array.Length - arrayIndex < dictionary.Count) {
        throw new ArgumentException(StringResolver.GetString(-997471443), StringResolver.GetString(-997471463));
      }
      foreach (KeyValuePair<uint, T> pair in dictionary) {
        array[arrayIndex++] = pair;
      }
    } else {
      if (array.Length - arrayIndex < list.Count) {
        throw new ArgumentException(StringResolver.GetString(-997471443), StringResolver.GetString(-997471463));
      }
      // Pairs are built from positions, so a three-item list copied into an array of length 5 at
      // arrayIndex 2 fills slots 2, 3 and 4 with keys 0, 1 and 2.
      for (uint index = 0u; index < list.Count; index++) {
        array[arrayIndex++] = new KeyValuePair<uint, T>(index, list[(int)index]);
      }
    }
  }

  public int Count {
    get {
      if (isSparse) {
        return dictionary.Count;
      }
      return list.Count;
    }
  }

  public bool IsReadOnly {
    get {
      return false;
    }
  }

  public IEnumerator<KeyValuePair<uint, T>> GetEnumerator() {
    if (isSparse) {
      foreach (KeyValuePair<uint, T> pair in dictionary) {
        yield return pair;
      }
    } else {
      for (uint index = 0u; index < list.Count; index++) {
        yield return new KeyValuePair<uint, T>(index, list[(int)index]);
      }
    }
  }

  IEnumerator IEnumerable.GetEnumerator() {
    return GetEnumerator();
  }

  private void SwitchToDictionary() {
    isSparse = true;
    // Copies each list entry under its own index, with capacity preset to the list size, then
    // drops the list so later calls take only the sparse branches.
    dictionary = new Dictionary<uint, T>(list.Count);
    for (uint index = 0u; index < list.Count; index++) {
      dictionary.Add(index, list[(int)index]);
    }
    list = null;
  }

  private sealed class KeyIndexCollection : ICollection<uint> {
    private readonly List<T> items;

    public KeyIndexCollection(List<T> items) {
      this.items = items;
    }

    public void CopyTo(uint[] array, int arrayIndex) {
      if (array == null) {
        throw new ArgumentNullException(StringResolver.GetString(-997471381));
      }
      if (arrayIndex < 0 || arrayIndex > array.Length) {
        throw new ArgumentOutOfRangeException(StringResolver.GetString(-997471388), StringResolver.GetString(-997471407));
      }
      if (array.Length - arrayIndex < items.Count) {
        throw new ArgumentException(StringResolver.GetString(-997471443), StringResolver.GetString(-997471463));
      }
      for (uint index = 0u; index < items.Count; index++) {
        array[arrayIndex++] = index;
      }
    }

    public int Count {
      get {
        return items.Count;
      }
    }

    /// <summary>
    /// The key view is read-only: Add, Remove and Clear throw NotSupportedException.
    /// </summary>
    bool ICollection<uint>.IsReadOnly {
      get {
        return true;
      }
    }

    void ICollection<uint>.Add(uint item) {
      throw new NotSupportedException(StringResolver.GetString(-997471488));
    }

    bool ICollection<uint>.Remove(uint item) {
      throw new NotSupportedException(StringResolver.GetString(-997471488));
    }

    void ICollection<uint>.Clear() {
      throw new NotSupportedException(StringResolver.GetString(-997471488));
    }

    /// <summary>
    /// Contains answers from the count alone, since dense keys are exactly 0 to Count-1.
    /// </summary>
    bool ICollection<uint>.Contains(uint item) {
      return item < items.Count;
    }

    IEnumerator<uint> IEnumerable<uint>.GetEnumerator() {
      for (uint index = 0u; index < items.Count; index++) {
        yield return index;
      }
    }

    IEnumerator IEnumerable.GetEnumerator() {
      return ((IEnumerable<uint>)this).GetEnumerator();
    }
  }
}
