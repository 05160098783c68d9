/*
 * Type tests for the eleven built-in integral and floating-point types, with char and bool
 * excluded.
 */
using System;

public static class TypeNumericChecks
{
    /// <summary>
    /// A null value fails every is test and returns false, and a boxed enum is not matched by its
    /// underlying type.
    /// </summary>
    public static bool IsNumeric(object value) => value is sbyte || value is byte || value is short || value is ushort || value is int || value is uint || value is long || value is ulong || value is float || value is double || value is decimal;

    public static bool IsIntegral(object value) => value is sbyte || value is byte || value is short || value is ushort || value is int || value is uint || value is long || value is ulong;

    public static bool IsFractional(object value) => value is float || value is double || value is decimal;

    /// <summary>
    /// Compares exact Type objects, so typeof(int?) returns false even though a boxed int? value
    /// passes IsNumeric.
    /// </summary>
    public static bool IsNumericType(Type type) => type == typeof(sbyte) || type == typeof(byte) || type == typeof(short) || type == typeof(ushort) || type == typeof(int) || type == typeof(uint) || type == typeof(long) || type == typeof(ulong) || type == typeof(float) || type == typeof(double) || type == typeof(decimal);
}
