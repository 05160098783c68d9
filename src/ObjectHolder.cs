/*
 * Wraps one value with equality by value: two holders are equal when their payloads compare equal
 * under the default comparer. The hash adds a fixed constant to the payload's hash, so equal
 * holders hash alike. Debugger attributes hide the field and step over the members.
 */
using System;
using System.Collections.Generic;

internal sealed class ObjectHolder<TExpenseEntry>
{
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly TExpenseEntry payload;
    [global::System.Diagnostics.DebuggerHidden]
    public ObjectHolder(TExpenseEntry @object)
    {
        payload = @object;
    }

    public TExpenseEntry Payload
    {
        get
        {
            return payload;
        }
    }

    [global::System.Diagnostics.DebuggerHidden]
    public override bool Equals(object @object)
    {
        return @object is ObjectHolder<TExpenseEntry> other && EqualityComparer<TExpenseEntry>.Default.Equals(payload, other.payload);
    }

    [global::System.Diagnostics.DebuggerHidden]
    public override int GetHashCode()
    {
        return 1831880793 + EqualityComparer<TExpenseEntry>.Default.GetHashCode(payload);
    }

    [global::System.Diagnostics.DebuggerHidden]
    public override string ToString()
    {
        return string.Format(StringResolver.GetString(-997485501), payload?.ToString());
    }
}
