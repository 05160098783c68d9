/*
 * Wraps a SortKey with a TimeSpan offset and orders instances by the key first, using the offset
 * only to break ties; the operators, Equals and GetHashCode all follow that two-part order.
 */
using System;
using System.Collections.Generic;

public sealed class SortableKey : IComparable<SortableKey>
{
    private SortKey sortKey;
    private TimeSpan sortOffset;

    public SortableKey(SortKey key, TimeSpan offset)
    {
        SetSortOffset(offset);
        SetSortKey(key);
    }

    public SortKey GetSortKey() => sortKey;

    public void SetSortKey(SortKey key) => sortKey = key;

    public TimeSpan GetSortOffset() => sortOffset;

    public void SetSortOffset(TimeSpan offset) => sortOffset = offset;

    /// <summary>
    /// A null other gives 1, so any instance sorts above null. Example: equal keys with offsets of
    /// 1h and 2h give a negative result, while different keys decide on their own whatever the
    /// offsets.
    /// </summary>
    public int CompareTo(SortableKey other) => ReferenceEquals(other, null) ? 1 : (GetSortKey().CompareTo(other.GetSortKey()) == 0 ? GetSortOffset().CompareTo(other.GetSortOffset()) : GetSortKey().CompareTo(other.GetSortKey()));

    /// <summary>
    /// Comparer&lt;SortableKey&gt;.Default handles null operands before calling CompareTo: two
    /// nulls compare equal and null is less than any instance.
    /// </summary>
    public static bool operator >(SortableKey left, SortableKey right) => Comparer<SortableKey>.Default.Compare(left, right) > 0;

    public static bool operator <(SortableKey left, SortableKey right) => Comparer<SortableKey>.Default.Compare(left, right) < 0;

    public static bool operator ==(SortableKey left, SortableKey right) => Comparer<SortableKey>.Default.Compare(left, right) == 0;

    public static bool operator !=(SortableKey left, SortableKey right) => Comparer<SortableKey>.Default.Compare(left, right) != 0;

    public static bool operator >=(SortableKey left, SortableKey right) => Comparer<SortableKey>.Default.Compare(left, right) >= 0;

    public static bool operator <=(SortableKey left, SortableKey right) => Comparer<SortableKey>.Default.Compare(left, right) <= 0;

    /// <summary>
    /// Needs the exact runtime type, then counts as equal when both key and offset compare as zero.
    /// </summary>
    public override bool Equals(object obj) => obj != null && GetType() == obj.GetType() && Comparer<SortableKey>.Default.Compare(this, (SortableKey)obj) == 0;

    public override int GetHashCode()
    {
        var keyHashCode = GetSortKey().GetHashCode();
        var timeSpanHashCode = GetSortOffset().GetHashCode();
        return HashCombiner.Combine(keyHashCode, timeSpanHashCode);
    }
}
