using System;

/// <summary>
/// Splits the bits of a double into a normalized DoubleFloat and gives the boundaries halfway to
/// its neighbours, which the shortest-digits formatter (DoubleFormatter) works between.
/// </summary>
internal static class DoubleBits
{
    private const long SignificandMask = 0x000FFFFFFFFFFFFFL;

    private const long HiddenBit = 0x0010000000000000L;

    private const int ExponentBias = 1075;

    private const int DenormalExponent = -1074;

    private static DoubleFloat Split(long bits)
    {
        long significand = bits & SignificandMask;
        int biasedExponent = (int)((bits >> 52) & 0x7FF);
        if (biasedExponent == 0)
        {
            return new DoubleFloat(significand, DenormalExponent);
        }
        return new DoubleFloat(significand + HiddenBit, biasedExponent - ExponentBias);
    }

    public static DoubleFloat FromBits(long bits)
    {
        DoubleFloat value = Split(bits);
        value.Normalize();
        return value;
    }

    /// <summary>
    /// The upper boundary is normalized; the lower one is brought to the same exponent. Where the
    /// significand is a power of two the lower neighbour is twice as close.
    /// </summary>
    public static void GetBoundaries(long bits, DoubleFloat lower, DoubleFloat upper)
    {
        DoubleFloat value = Split(bits);
        upper.SetMantissa((value.GetMantissa() << 1) + 1);
        upper.SetExponent(value.GetExponent() - 1);
        upper.Normalize();
        bool closerBelow = value.GetMantissa() == HiddenBit && value.GetExponent() != DenormalExponent;
        if (closerBelow)
        {
            lower.SetMantissa((value.GetMantissa() << 2) - 1);
            lower.SetExponent(value.GetExponent() - 2);
        }
        else
        {
            lower.SetMantissa((value.GetMantissa() << 1) - 1);
            lower.SetExponent(value.GetExponent() - 1);
        }
        lower.SetMantissa(lower.GetMantissa() << (lower.GetExponent() - upper.GetExponent()));
        lower.SetExponent(upper.GetExponent());
    }
}
