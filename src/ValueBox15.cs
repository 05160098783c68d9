/*
 * Immutable wrapper whose equality and hash code follow the wrapped value through
 * EqualityComparer<T>.Default. Debugger attributes hide its field from variable views and its
 * methods from stepping.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;

internal sealed class ValueBox15<T>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly T _value;

    [DebuggerHidden]
    public ValueBox15(T value)
    {
        _value = value;
    }

    public T Value => _value;

    [DebuggerHidden]
    public override bool Equals(object obj)
    {
        // Only a ValueBox15 of the same T can be equal, so a box of another T, or a bare T,
        // returns false.
        if (!(obj is ValueBox15<T> other))
        {
            return false;
        }

        return EqualityComparer<T>.Default.Equals(_value, other._value);
    }

    [DebuggerHidden]
    public override int GetHashCode()
    {
        var hashCode = -832817747;
        // EqualityComparer<T>.Default hashes null to 0, so a null value's hash is the seed alone.
        hashCode = hashCode + EqualityComparer<T>.Default.GetHashCode(_value);

        return hashCode;
    }

    [DebuggerHidden]
    public override string ToString()
    {
        object value = null;
        var tmp = _value;
        // A null value stays null, and string.Format renders it as an empty string.
        if (tmp != null)
            value = tmp.ToString();

        return string.Format(StringResolver.GetString(-997484739), value);
    }
}
