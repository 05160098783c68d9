/// <summary>
/// Holds a value together with its arguments.
/// </summary>
public sealed class ValueWithArguments<T0>
{
    private readonly T0 _value;
    private readonly object[] _data;

    /// <summary>
    /// The array is stored as passed, so later changes made by the caller show through Data.
    /// </summary>
    public ValueWithArguments(T0 value, object[] data)
    {
        _value = value;
        _data = data;
    }

    public T0 GetValue()
    {
        return _value;
    }

    public object[] Data => _data;
}
