using System;

/// <summary>
/// Thrown where a switch meets an enumeration value it has no branch for.
/// </summary>
public sealed class InvalidEnumException : Exception
{
    public InvalidEnumException(Enum value, string message)
        : base(message)
    {
        Value = value;
    }

    public Enum Value { get; }
}
