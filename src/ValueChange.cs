/// <summary>
/// Pairs a value fixed at construction with a current value that can be replaced later through
/// CurrentValue.
/// </summary>
public sealed class ValueChange
{
    private readonly object _previousValue;

    private object _currentValue;

    public ValueChange(object previousValue, object currentValue)
    {
        _previousValue = previousValue;
        CurrentValue = currentValue;
    }

    public object PreviousValue => _previousValue;

    public object CurrentValue
    {
        get
        {
            return _currentValue;
        }
        set
        {
            _currentValue = value;
        }
    }
}
