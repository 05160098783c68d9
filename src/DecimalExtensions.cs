using System;

/// <summary>
/// Extensions for <see cref="Decimal"/>
/// </summary>
public static class DecimalExtensions
{
    /// <summary>
    /// Gets the fractional part of the given <see cref="Decimal"/>
    /// </summary>
    public static decimal GetFractionalPart(this decimal Value)
    {
        // Keeps the sign, so -2.75 gives -0.75.
        return Value - Decimal.Truncate(Value);
    }
}
