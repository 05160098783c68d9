using System;
using System.Collections;
using System.Runtime.CompilerServices;

/// <summary>
/// Provides Sqrt and Pow code for decimal
/// </summary>
internal sealed partial class DecimalMath
{
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static decimal? SafeDivide(decimal left, decimal right)
    {
        // Division by zero gives null instead of throwing.
        return right != 0M ? (decimal?)(left / right) : null;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static decimal? SafeDivideNullable(decimal? left, decimal? right)
    {
        // A null on either side or a zero divisor gives null.
        return (left.HasValue && right.HasValue) 
            ? (right == 0M ? null : (decimal?)(left.Value / right.Value)) : default(decimal?);
    }

    #region Log
    /// <summary>
    /// Returns Ln(a)
    /// </summary>
    /// <param name="a">The argument a. Must to be a &gt; 0</param>
    /// <returns>Returns Ln(a)</returns>
    public static decimal Ln(decimal a)
    {
        // Non-positive input throws; an input of 1 returns 0 exactly.
        if (a <= 0) throw new ArgumentOutOfRangeException(StringResolver.GetString(-997651210));
        // iteration result
        decimal x;

        if (a == 1)
            return 0m;

        // In the first approximation we used Math.Log
        // each next is Newton's approximation
        x = (decimal)Math.Log((double)a);

        // get ln(m) by using Newton's approximation
        var m = x + (a - Power2(x)) / Power2(x);

        return m;
    }
    #endregion

    #region Power

    /// <summary>
    /// Calculates e raised to the power of decimal
    /// </summary>
    /// <param name="a">The decimal which represents a power number</param>
    public static decimal Exp(decimal a)
    {
        // Inputs below -66 return 0 and inputs above maxExpDecimal throw OverflowException.
        if (a > maxExpDecimal) throw new OverflowException();
        if (a < new decimal(-66)) return 0m;

        // The exponent is split into a whole part and a remainder; for example 2.3 gives 2 and
        // 0.3.
        var iPart = (int)decimal.Round(a);
        if (iPart > 66)
            iPart--;//line if a < 66.5 but a > 66 (some mistake);

        int i;
        decimal result = 1m;
        int degreeOfE = Math.Abs(iPart);

        // Each set bit of the whole exponent multiplies in the matching precomputed power of e.
        for (i = 0; i < degreePowerDecimalComponents.Length; ++i)
        {
            if ((degreeOfE & degreePowerDecimalComponents[i]) != 0)
                result *= eCountingWholeNumDecimalComponents[i];
        }
        var fraction = Power2(a - iPart);

        // For a negative whole part the power is divided out, since the loop used its absolute
        // value.
        return iPart >= 0 ? fraction * result : fraction / result;
    }

    /// <summary>
    /// The private method to calculate e raised to the power of decimal (auxiliary method)
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    static decimal Power2(decimal a)
    {
        // Taylor series for e^a, summed until a term rounds to zero in decimal.
        var t = a;
        var result = a + decimal.One;

        for (uint i = 2; t != decimal.Zero; ++i)
        {
            t *= a / i;
            result += t;
        }
        return result;
    }

    #endregion

    #region Pow

    public static decimal Power(decimal a, decimal b)
    {
        if (a < decimal.Zero)
            throw new ArgumentOutOfRangeException(StringResolver.GetString(-997651229));
        // Zero raised to a negative power throws DivideByZeroException and zero to the power zero
        // throws; otherwise the result is zero.
        if (a == decimal.Zero)
        {
            if (b < decimal.Zero)
                throw new DivideByZeroException();
            if (b == decimal.Zero)
                throw new ArgumentOutOfRangeException(StringResolver.GetString(-997651236));

            return decimal.Zero;
        }

        if (b == decimal.Zero)
        {
            // Here a is always positive, so this always returns One.
            return a > decimal.Zero ? decimal.One : decimal.MinusOne;
        }

        // Non-negative exponents that fit in uint use repeated squaring; for example 2.5 gives a^2
        // times e^(0.5·ln a).
        if (b >= decimal.Zero && b <= uint.MaxValue) //using binary exponentiation
        {
            var hlpInt = decimal.Truncate(b);

            return b == hlpInt
                ? IntPow(a, (uint)b)
                : IntPow(a, (uint)hlpInt) * Power2((b - hlpInt) * Ln(a));
        }
        // Negative or very large exponents go through e^(b·ln a).
        return Power2(b * Ln(a));
    }

    //called by Power as a helping function
    static decimal IntPow(decimal a, uint b)
    {
        if (b == 1) return a;

        var result = decimal.One;
        // The bits of all four bytes are scanned from the highest, squaring then multiplying on
        // each set bit.
        var bits = new BitArray(BitConverter.GetBytes(b));
        for (var i = bits.Count - 1; i >= 0; --i)
        {
            result *= result;
            if (bits[i])
                result *= a;
        }
        return result;
    }
    #endregion

    #region Sqrt

    /// <summary>
    /// Must to be positive and then we can use Newton's approximation
    /// In the first approximation we use Math.Sqrt and each next is simple Newton's approximation
    /// </summary>
    public static decimal Sqrt(decimal a)
    {
        if (a < decimal.Zero)
            throw new ArgumentOutOfRangeException(StringResolver.GetString(-997651255));
        if (a == decimal.Zero)
            return decimal.Zero;

        // The double square root seeds one Newton step: (x + a/x) / 2.
        var temp = (decimal)Math.Sqrt((double)a);
        return 0.5m * (temp + a / temp);
    }

    #endregion

    public static readonly decimal Tolerance;
    static readonly decimal maxExpDecimal;
    static readonly int[] degreePowerDecimalComponents;
    static readonly decimal[] eCountingWholeNumDecimalComponents;
}
