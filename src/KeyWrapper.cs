/*
 * Wraps one key so that wrappers can serve as dictionary or set keys through the key's own
 * equality and hash code.
 */
using System.Collections.Generic;
using System;
using System.Diagnostics;

internal sealed class KeyWrapper<T0>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly T0 key;

    [DebuggerHidden]
    public KeyWrapper(T0 key)
    {
        this.key = key;
    }

    public T0 Key
    {
        get
        {
            return key;
        }
    }

    [DebuggerHidden]
    public override bool Equals(object other)
    {
        KeyWrapper<T0> holder = other as KeyWrapper<T0>;
        if (holder != null)
        {
            return EqualityComparer<T0>.Default.Equals(key
                , holder.key);
        }

        return false;
    }

    [DebuggerHidden]
    public override int GetHashCode()
    {
        return -1227121258
            + EqualityComparer<T0>.Default.GetHashCode(this.key);
    }

    [DebuggerHidden]
    public override string ToString()
    {
        // A null key becomes a null format argument, which String.Format renders as empty text;
        // the format string is resolved anew on each call.
        object[] args = new object[1];
        args[0] = key != null ? key.ToString() : null;
        return String.Format(null, StringResolver.GetString(-997484825), args);
    }
}
