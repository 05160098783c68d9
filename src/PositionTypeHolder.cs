/*
 * Wraps one value in an immutable object whose equality, hash code and text all come from that
 * value. Two holders of equal values therefore compare and hash equal, which lets holders serve as
 * keys.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class PositionTypeHolder<T0>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly T0 _positionType;

    [DebuggerHidden]
    public PositionTypeHolder(T0 positionType)
    {
        _positionType = positionType;
    }

    public T0 PositionType => _positionType;

    [DebuggerHidden]
    public override bool Equals(object obj)
    {
        // The class is sealed, so the cast succeeds only for another holder of the same T0; null
        // or any other object gives false.
        PositionTypeHolder<T0> other = obj as PositionTypeHolder<T0>;
        if (other != null)
        {
            return EqualityComparer<T0>.Default.Equals(_positionType, other._positionType);
        }

        return false;
    }

    [DebuggerHidden]
    public override int GetHashCode()
    {
        int num = 1192940066;
        // The default comparer hashes a null value to 0, so a holder of null hashes to the
        // constant alone.
        return num + EqualityComparer<T0>.Default.GetHashCode(_positionType);
    }

    [DebuggerHidden]
    public override string ToString()
    {
        // A null value passes a null argument, which string.Format renders as empty text.
        return string.Format(null, StringResolver.GetString(-997486881), new object[]
        {
                _positionType?.ToString()
        });
    }
}
