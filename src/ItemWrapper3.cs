/*
 * Immutable single-item wrapper with value equality: two wrappers are equal when their items match
 * under the default comparer.
 */
using System.Collections.Generic;

internal sealed class ItemWrapper3<T>
{
    public T Item { get; }

    public ItemWrapper3(T item)
    {
        this.Item = item;
    }

    public override bool Equals(object obj)
    {
        return obj is ItemWrapper3<T> field && EqualityComparer<T>.Default.Equals(Item, field.Item);
    }

    public override int GetHashCode()
    {
        // Equal items give equal hashes, so equal wrappers hash alike.
        return 812948244 + EqualityComparer<T>.Default.GetHashCode(Item);
    }

    public override string ToString()
    {
        // A null item passes a null argument, which formats as empty text.
        return string.Format(null, StringResolver.GetString(-997490051), new object[] { this.Item?.ToString() });
    }
}
