using System;

/// <summary>
/// A value that may be absent. The default instance is empty; a T converts to a present value and
/// ResultFactory.Empty() to an empty one. Reading Value of an empty instance throws.
/// </summary>
public struct OptionalValue<T>
{
    private readonly bool hasValue;

    private readonly T value;

    public OptionalValue(T value)
    {
        this.hasValue = true;
        this.value = value;
    }

    public bool HasValue()
    {
        return hasValue;
    }

    public T Value
    {
        get
        {
            if (!hasValue)
            {
                throw new InvalidOperationException("The optional value is empty.");
            }
            return value;
        }
    }

    public static implicit operator OptionalValue<T>(T value)
    {
        return new OptionalValue<T>(value);
    }

    public static implicit operator OptionalValue<T>(ResultFactory empty)
    {
        return default(OptionalValue<T>);
    }
}
