/// <summary>
/// Converts a decimal to and from a 16-byte array. The four ints from decimal.GetBits (lo, mid, hi,
/// flags) are each written little-endian, in that order. DecimalFromBytes reassembles them the same
/// way, so the two methods round-trip.
/// </summary>
public sealed class DecimalConverter
{
    public static decimal DecimalFromBytes(byte[] bytes)
    {
        var bits = new int[4];
        // The array needs at least 16 bytes, or indexing throws. Bytes whose flags word is not a
        // valid decimal make the decimal constructor throw.
        bits[0] = ((bytes[0] | (bytes[1] << 8)) | (bytes[2] << 0x10)) | (bytes[3] << 0x18);
        bits[1] = ((bytes[4] | (bytes[5] << 8)) | (bytes[6] << 0x10)) | (bytes[7] << 0x18);
        bits[2] = ((bytes[8] | (bytes[9] << 8)) | (bytes[10] << 0x10)) | (bytes[11] << 0x18);
        bits[3] = ((bytes[12] | (bytes[13] << 8)) | (bytes[14] << 0x10)) | (bytes[15] << 0x18);
        return new decimal(bits);
    }

    public static byte[] DecimalToBytes(decimal d)
    {
        var bytes = new byte[16];
        var bits = decimal.GetBits(d);
        var lo = bits[0];
        var mid = bits[1];
        var hi = bits[2];
        var flags = bits[3];

        bytes[0] = (byte) lo;
        bytes[1] = (byte) (lo >> 8);
        bytes[2] = (byte) (lo >> 0x10);
        bytes[3] = (byte) (lo >> 0x18);
        bytes[4] = (byte) mid;
        bytes[5] = (byte) (mid >> 8);
        bytes[6] = (byte) (mid >> 0x10);
        bytes[7] = (byte) (mid >> 0x18);
        bytes[8] = (byte) hi;
        bytes[9] = (byte) (hi >> 8);
        bytes[10] = (byte) (hi >> 0x10);
        bytes[11] = (byte) (hi >> 0x18);
        // The flags word carries the sign and scale. For example, 1.5 gives lo = 15 and scale 1,
        // so bytes[0] is 15 and bytes[14] is 1.
        bytes[12] = (byte) flags;
        bytes[13] = (byte) (flags >> 8);
        bytes[14] = (byte) (flags >> 0x10);
        bytes[15] = (byte) (flags >> 0x18);
        return bytes;
    }
}
