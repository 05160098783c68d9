using System;
using System.Collections.Generic;

/// <summary>
/// Wraps a string so it can be compared, hashed and ordered by its content.
/// </summary>
public class StringKey : IEquatable<StringKey>, IEqualityComparer<StringKey>, IComparer<StringKey>, IComparable<StringKey> {
    private readonly string key;

    public StringKey(string key) {
        this.key = key;
    }

    public string Key {
        get { return key; }
    }

    public override int GetHashCode() {
        // Throws when the wrapped key is null.
        return Key.GetHashCode();
    }

    private static bool areEqual(StringKey a, StringKey b) {
        if ((object) a == (object) b)
            return true;
        if ((object) a == null || (object) b == null)
            return false;
        return a.Key == b.Key;
    }

    public static bool operator ==(StringKey a, StringKey b) {
        return areEqual(a, b);
    }

    public static bool operator !=(StringKey a, StringKey b) {
        return !areEqual(a, b);
    }

    public override bool Equals(object otherInstance) {
        // Requires the exact runtime type, so a subclass instance never equals a base instance.
        if (otherInstance == null || GetType() != otherInstance.GetType())
            return false;
        var b = (StringKey) otherInstance;
        return areEqual(this, b);
    }

    public bool Equals(StringKey a, StringKey b) {
        return areEqual(a, b);
    }

    public int GetHashCode(StringKey a) {
        return a.GetHashCode();
    }

    public bool Equals(StringKey other) {
        return areEqual(this, other);
    }

    public int Compare(StringKey x, StringKey y) {
        // Delegates to the default comparer, which ends up in CompareTo.
        return Comparer<StringKey>.Default.Compare(x, y);
    }

    public int CompareTo(StringKey other) {
        // Any instance sorts after null.
        if ((object) other == null)
            return 1;
        return Key.CompareTo(other.Key);
    }
}
