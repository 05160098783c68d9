using System;
using System.Collections.Generic;

/// <summary>
/// Stores a value of any type T and provides a ToString, Equals and 
/// GetHashCode that work on that value.
/// </summary>
/// <typeparam name="T">Type of the stored value</typeparam>
internal sealed class ValueHolder<T>
{
    private readonly T _value;

    /// <summary>
    /// Constructor. Stores the given value.
    /// </summary>
    public ValueHolder(T value)
    {
        _value = value;
    }

    /// <summary>
    /// The value stored in this object.
    /// </summary>
    public T Value { get { return _value; } }

    /// <summary>
    /// Are the stored values equal?
    /// </summary>
    public override bool Equals(object obj)
    {
        // If parameter is null return false.
        if (obj == null)
            return false;

        // If parameter cannot be cast to ValueHolder return false.
        ValueHolder<T> p = obj as ValueHolder<T>;
        if ((object)p == null)
            return false;

        // Return true if the fields match:
        return EqualityComparer<T>.Default.Equals(_value, p._value);
    }

    /// <summary>
    /// Combine value hashcodes
    /// </summary>
    public override int GetHashCode()
    {
        // unchecked lets the addition wrap on overflow instead of throwing.
        unchecked
        {
            return -2012786105 + EqualityComparer<T>.Default.GetHashCode(this._value);
        }
    }

    /// <summary>
    /// Use the Value's ToString for this object
    /// </summary>
    public override string ToString()
    {
        // A null value formats as an empty string.
        return String.Format("{0}", _value == null ? (object)null : (object)_value.ToString());
    }
}
