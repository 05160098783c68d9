/*
 * Wraps one value of any type so that two wrappers compare equal exactly when their values do
 * under the default equality comparer, with hash code and text following the wrapped value.
 */
using System.Collections.Generic;
using System;
using System.Diagnostics;

internal sealed class CsvTemplateHolder<T0>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly T0 value;

    [DebuggerHidden]
    public CsvTemplateHolder(T0 value)
    {
        this.value = value;
    }

    public T0 SelectedCsvDataTemplateObject
    {
        get
        {
            return value;
        }
    }

    [DebuggerHidden]
    public override bool Equals(object other)
    {
        // A null argument or any other type fails the as-cast and yields false, while two wrappers
        // around null are equal.
        CsvTemplateHolder<T0> holder = other as CsvTemplateHolder<T0>;
        if (holder != null)
        {
            return EqualityComparer<T0>.Default.Equals(value, holder.value);
        }

        return false;
    }

    [DebuggerHidden]
    public override int GetHashCode()
    {
        return 530703003
            + EqualityComparer<T0>.Default.GetHashCode(this.value);
    }

    [DebuggerHidden]
    public override string ToString()
    {
        object[] args = new object[1];
        args[0] = value != null ? value.ToString() : null;
        return String.Format(null, StringResolver.GetString(-997481523), args);
    }
}
