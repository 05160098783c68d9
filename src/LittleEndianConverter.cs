/// <summary>
/// Converts <see cref="uint"/>s to and from little endian bytes
/// </summary>
internal sealed class LittleEndianConverter
{
    /// <summary>
    /// Writes the low byte first into buffer[offset] through buffer[offset+3], so 0x11223344
    /// becomes 44 33 22 11; the caller must leave four bytes of room.
    /// </summary>
    internal static void WriteUInt32LittleEndian(uint value, byte[] buffer, int offset)
    {
        buffer[offset] = (byte)value;
        buffer[++offset] = (byte)(value >> 8);
        buffer[++offset] = (byte)(value >> 16);
        buffer[++offset] = (byte)(value >> 24);
    }

    internal static uint ReadUInt32LittleEndian(byte[] buffer, int offset)
    {
        int value = buffer[offset];
        value |= (buffer[++offset] << 8);
        value |= (buffer[++offset] << 16);
        // Shifting a byte by 24 can set the int's sign bit; the uint cast restores the bit
        // pattern, so 0xFF becomes 0xFF000000.
        value |= (buffer[++offset] << 24);
        return (uint)value;
    }
}
