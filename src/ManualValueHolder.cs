/*
 * Wraps one value of type T, with equality and hashing based only on that value, so two holders
 * with equal values match as dictionary keys or set members; ToString places the value's text, or
 * null, into a resolved format string.
 */
using System.Collections.Generic;

internal sealed class ManualValueHolder<T>
{
    private readonly T isManual;

    public ManualValueHolder(T isManual)
    {
        this.isManual = isManual;
    }

    public T IsManual
    {
        get
        {
            return this.isManual;
        }
    }

    public override bool Equals(object obj)
    {
        ManualValueHolder<T> other = obj as ManualValueHolder<T>;
        if (other == null)
        {
            return false;
        }
        return EqualityComparer<T>.Default.Equals(this.isManual, other.isManual);
    }

    public override int GetHashCode()
    {
        unchecked
        {
            return 843647025 + EqualityComparer<T>.Default.GetHashCode(this.isManual);
        }
    }

    public override string ToString()
    {
        return string.Format(StringResolver.GetString(-997486134), this.isManual == null ? null : this.isManual.ToString());
    }
}
