/*
 * Wraps a single value with value-based equality, hashing and formatting, so two holders of equal
 * values act as one key.
 */
using System.Collections.Generic;
using System;
using System.Diagnostics;

internal sealed class TradeGroupHolder<T0>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly T0 value;

    [DebuggerHidden]
    public TradeGroupHolder(T0 value)
    {
        this.value = value;
    }

    public T0 TradeGroupObjects
    {
        get
        {
            var l = this;
            return l.value;
        }
    }

    [DebuggerHidden]
    public override bool Equals(object other)
    {
        TradeGroupHolder<T0> l = default;
        // The cast to object makes the null test a plain reference comparison; a failed as-cast,
        // including a null argument, returns false.
        if ((object)(l = other as TradeGroupHolder<T0>) != null)
        {
            return EqualityComparer<T0>.Default.Equals(value, l.value);
        }

        return false;
    }

    [DebuggerHidden]
    public override int GetHashCode()
    {
        // Adds a fixed offset to the value's hash, so equal values give equal hashes as Equals
        // requires.
        return 2097872534
            + EqualityComparer<T0>.Default.GetHashCode(this.value);
    }

    [DebuggerHidden]
    public override string ToString()
    {
        IFormatProvider cs = null;
        string nu = StringResolver.GetString(-997487036);
        object[] pl = new object[1];
        T0 l = value;
        pl[0] = l != null ? l.ToString() : null;
        return String.Format(cs, nu, pl);
    }
}
