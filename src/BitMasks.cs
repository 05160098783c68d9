/// <summary>
/// Keeps an int's top eight bits: 0x12345678 yields 0x12000000.
/// </summary>
internal static class BitMasks
{
    public static int MaskHighByte(int value)
    {
        return value & ~0x00FFFFFF;
    }
}
