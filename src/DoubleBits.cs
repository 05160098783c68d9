using System;

/// <summary>
/// Reads the exact value of a positive finite double from its IEEE 754 bits as a DoubleFloat, and
/// the boundaries halfway to its neighbouring doubles, for the shortest-digit formatter.
/// </summary>
internal static class DoubleBits
{
    private const long SignificandMask = 0x000FFFFFFFFFFFFFL;

    private const long HiddenBit = 0x0010000000000000L;

    private const int ExponentBias = 0x3FF + 52;

    /// <summary>
    /// The value, normalized so the top bit of the mantissa is set.
    /// </summary>
    internal static DoubleFloat FromBits(long bits)
    {
        DoubleFloat result = Unpack(bits);
        result.Normalize();
        return result;
    }

    /// <summary>
    /// Writes the upper boundary normalized, and the lower one at the same exponent. At a power of
    /// two (other than the smallest normal) the lower neighbour is twice as close.
    /// </summary>
    internal static void GetBoundaries(long bits, DoubleFloat lower, DoubleFloat upper)
    {
        DoubleFloat v = Unpack(bits);
        upper.SetMantissa((v.GetMantissa() << 1) + 1);
        upper.SetExponent(v.GetExponent() - 1);
        upper.Normalize();

        if ((bits & SignificandMask) == 0 && ((bits >> 52) & 0x7FF) > 1)
        {
            lower.SetMantissa((v.GetMantissa() << 2) - 1);
            lower.SetExponent(v.GetExponent() - 2);
        }
        else
        {
            lower.SetMantissa((v.GetMantissa() << 1) - 1);
            lower.SetExponent(v.GetExponent() - 1);
        }

        lower.SetMantissa(lower.GetMantissa() << (lower.GetExponent() - upper.GetExponent()));
        lower.SetExponent(upper.GetExponent());
    }

    private static DoubleFloat Unpack(long bits)
    {
        int biasedExponent = (int)((bits >> 52) & 0x7FF);
        long significand = bits & SignificandMask;
        if (biasedExponent == 0)
        {
            return new DoubleFloat(significand, 1 - ExponentBias);
        }

        return new DoubleFloat(significand + HiddenBit, biasedExponent - ExponentBias);
    }
}
