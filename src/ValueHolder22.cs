/// <summary>
/// Immutable holder of one value with value-based equality. Two holders are equal when
/// EqualityComparer&lt;T&gt;.Default says their values are equal, and the hash adds a fixed seed to
/// that comparer's hash, so equal holders hash alike. A null value hashes to the seed alone. The
/// debugger attributes hide the field and keep the members out of stepping.
/// </summary>
internal sealed class ValueHolder22<T>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T value;

    public T Value
    {
        [System.Diagnostics.DebuggerHidden]
        get
        {
            return this.value;
        }
    }

    [System.Diagnostics.DebuggerHidden]
    public ValueHolder22(T value)
    {
        this.value = value;
    }

    [System.Diagnostics.DebuggerHidden]
    public override int GetHashCode()
    {
        const int seed = (-1848925573);
        return seed + System.Collections.Generic.EqualityComparer<T>.Default.GetHashCode(this.value);
    }

    [System.Diagnostics.DebuggerHidden]
    public override bool Equals(object obj)
    {
        ValueHolder22<T> other = obj as ValueHolder22<T>;
        // null, other types and holders of a different T all compare unequal.
        if (other == null)
            return false;

        return System.Collections.Generic.EqualityComparer<T>.Default.Equals(this.value, other.value);
    }

    [System.Diagnostics.DebuggerHidden]
    public override string ToString()
    {
        // A null provider makes string.Format use the current culture.
        System.IFormatProvider provider = null;
        string format = StringResolver.GetString(-997489813);
        object[] args = new object[] { this.value };
        return string.Format(provider, format, args);
    }
}
