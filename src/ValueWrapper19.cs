/*
 * Immutable single-value wrapper that compares and hashes by its value through the default
 * comparer, so equal values give equal wrappers.
 */
using System.Collections.Generic;

internal sealed class ValueWrapper19<T>
{
    public T Value { get; }

    public ValueWrapper19(T value)
    {
        this.Value = value;
    }

    public override bool Equals(object obj)
    {
        return obj is ValueWrapper19<T> other && EqualityComparer<T>.Default.Equals(Value, other.Value);
    }

    public override int GetHashCode()
    {
        return 2105412251 + EqualityComparer<T>.Default.GetHashCode(Value);
    }

    public override string ToString()
    {
        // The value's text fills the resolved format string; a null value contributes empty text.
        return string.Format(null, StringResolver.GetString(-997481771), new object[] { this.Value?.ToString() });
    }
}
