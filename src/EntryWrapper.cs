/*
 * Holds a single value and gives the holder value semantics: equality, hash code and text all come
 * from the wrapped value.
 */
using System.Collections.Generic;
using System;
using System.Diagnostics;

internal sealed class EntryWrapper<T0>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly T0 value;

    [DebuggerHidden]
    public EntryWrapper(T0 value)
    {
        this.value = value;
    }

    public T0 CompatibleDomainEntries
    {
        get
        {
            return value;
        }
    }

    [DebuggerHidden]
    public override bool Equals(object other)
    {
        EntryWrapper<T0> holder = other as EntryWrapper<T0>;
        if (holder != null)
        {
            return EqualityComparer<T0>.Default.Equals(value, holder.value);
        }

        return false;
    }

    [DebuggerHidden]
    public override int GetHashCode()
    {
        // The default comparer yields 0 for a null value, so a wrapper around null hashes to the
        // constant alone, matching the rule that null equals null.
        return -246167931
            + EqualityComparer<T0>.Default.GetHashCode(this.value);
    }

    [DebuggerHidden]
    public override string ToString()
    {
        object[] args = new object[1];
        args[0] = value != null ? value.ToString() : null;
        return String.Format(null, StringResolver.GetString(-997482554), args);
    }
}
