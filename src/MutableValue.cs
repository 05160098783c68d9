/// <summary>
/// Holds a value that can be changed.
/// </summary>
public sealed class MutableValue<T0>
{
    private T0 _value;

    public MutableValue(T0 value)
    {
        Value = value;
    }

    /// <summary>
    /// For a reference type the starting value is null, and for a value type it is zero.
    /// </summary>
    public MutableValue()
    {
        Value = default(T0);
    }

    public T0 Value
    {
        get => _value;
        set => _value = value;
    }
}
