/// <summary>Bit operations the number formatting needs.</summary>
internal static class BitMath
{
    /// <summary>Shifts right filling with zeros, as Java's &gt;&gt;&gt; on a long.</summary>
    public static long UnsignedShiftRight(long value, int count) => (long)((ulong)value >> count);
}
