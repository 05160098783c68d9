/*
 * Immutable wrapper around one name whose equality and hash follow the name's default comparer, so
 * wrappers work as dictionary keys.
 */
using System.Collections.Generic;

internal sealed class NameWrapper2<T>
{
    public T Name { get; }

    public NameWrapper2(T name)
    {
        this.Name = name;
    }

    public override bool Equals(object obj)
    {
        return obj is NameWrapper2<T> party && EqualityComparer<T>.Default.Equals(Name, party.Name);
    }

    public override int GetHashCode()
    {
        // A null name hashes as zero, leaving just the constant.
        return -818244610 + EqualityComparer<T>.Default.GetHashCode(Name);
    }

    public override string ToString()
    {
        return string.Format(null, StringResolver.GetString(-997486785), new object[] { this.Name?.ToString() });
    }
}
