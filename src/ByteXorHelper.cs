/// <summary>
/// XORs an integer's bytes into a byte array from the given offset, lowest byte first. Only the
/// bounded variant stops quietly at the array's end.
/// </summary>
internal static class ByteXorHelper
{
    public static void XorInt32Into(byte[] buffer, int offset, int value)
    {
        for (int index = 0; index < 4; index++)
        {
            // For value 0x01020304, the bytes XORed in turn are 0x04, 0x03, 0x02 and 0x01.
            buffer[offset++] ^= (byte)(value >> index * 8);
        }
    }

    public static void XorInt32Bounded(byte[] buffer, int offset, int value)
    {
        for (int index = 0; index < 4; index++)
        {
            if (offset >= buffer.Length)
            {
                return;
            }
            buffer[offset++] ^= (byte)(value >> index * 8);
        }
    }

    public static void XorInt64Into(byte[] buffer, int offset, long value)
    {
        for (int index = 0; index < 8; index++)
        {
            buffer[offset++] ^= (byte)(value >> index * 8);
        }
    }
}
