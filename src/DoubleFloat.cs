/*
 * Represents a number as a 64-bit mantissa times a power of two; subtract and multiply work on
 * copies and leave inputs untouched, and normalize shifts until bit 63 is set.
 */
using System;

/// <summary>
/// Extended-precision floating-point number made of a 64-bit mantissa and a binary exponent.
/// </summary>
internal sealed class DoubleFloat
{
    private long mantissa;

    private int exponent;

    internal DoubleFloat()
    {
        SetMantissa(0L);
        SetExponent(0);
    }

    internal DoubleFloat(long value, int position)
    {
        SetMantissa(value);
        SetExponent(position);
    }

    public long GetMantissa()
    {
        return mantissa;
    }

    public void SetMantissa(long value)
    {
        mantissa = value;
    }

    public int GetExponent()
    {
        return exponent;
    }

    public void SetExponent(int value)
    {
        exponent = value;
    }

    private static bool IsUnsignedGreaterOrEqual(long a, long b)
    {
        // Compares as unsigned: when exactly one sign bit is set, the sign XORs flip the signed
        // result, so a = -1, b = 1 gives false ^ true ^ false = true.
        if (a == b)
        {
            return true;
        }

        return a > b ^ a < 0L ^ b < 0L;
    }

    private void SubtractMantissa(DoubleFloat x)
    {
        SetMantissa(GetMantissa() - x.GetMantissa());
    }

    internal static DoubleFloat Subtract(
        DoubleFloat x,
         DoubleFloat y)
    {
        // Mantissas are subtracted without aligning exponents, so the result is meaningful only
        // when x and y share an exponent.
        DoubleFloat r = new
            DoubleFloat(x.GetMantissa(), x.GetExponent());
        r.SubtractMantissa(y);
        return r;
    }

    private void MultiplyBy(DoubleFloat b)
    {
        long high;
        long low;
        long chigh;
        long clow;
        // Splits both mantissas into unsigned 32-bit halves and keeps only the top 64 bits of the
        // 128-bit product, adding 64 to the exponent for the dropped half; 2^63 times 2^63 leaves
        // 2^62 with exponent +64.
        long xhigh = BitMath.UnsignedShiftRight(GetMantissa(), 32);
        long xlow = GetMantissa() & 0xFFFFFFFFL;
        long qhigh = BitMath.UnsignedShiftRight(b.GetMantissa(), 32);
        long qlow = b.GetMantissa() & 0xFFFFFFFFL;
        high = xhigh * qhigh;
        clow = xlow * qhigh;
        chigh = xhigh * qlow;
        low = BitMath.UnsignedShiftRight(xlow * qlow, 32) + (chigh & 0xFFFFFFFFL) + (clow & 0xFFFFFFFFL);
        low += 0x80000000L; // For rounding
        high = high + BitMath.UnsignedShiftRight(chigh, 32) + BitMath.UnsignedShiftRight(clow, 32) + BitMath.UnsignedShiftRight(low, 32);
        SetExponent(GetExponent() + (b.GetExponent() + 64));
        SetMantissa(high);
    }

    internal static DoubleFloat Multiply(
        DoubleFloat x,
         DoubleFloat y)
    {
        DoubleFloat r = new
            DoubleFloat(x.GetMantissa(), x.GetExponent());
        r.MultiplyBy(y);
        return r;
    }

    internal void Normalize()
    {
        long j = GetMantissa();
        int k = GetExponent();
        // The mask covers the top 10 bits, so the mantissa moves 10 bits at a time while they are
        // clear, then single bits; each shift lowers the exponent to keep the value.
        while ((j & -18014398509481984L) == 0L)
        {
            j <<= 10;
            k -= 10;
        }

        while ((j & long.MinValue) == 0L)
        {
            j <<= 1;
            k--;
        }

        SetMantissa(j);
        SetExponent(k);
    }

    public override string ToString()
    {
        string format = StringResolver.GetString(-997467555);
        return String.Format(format, GetMantissa(), GetExponent());
    }
}
