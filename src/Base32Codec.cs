/*
 * Converts byte arrays to and from text at five bits per symbol, most significant bit first, using
 * the symbol table fetched from StringResolver in both directions. Encode emits one symbol per
 * five bits and zero-fills the last group, with no padding. Decode reverses this and drops
 * leftover bits that do not fill a whole byte.
 */
using System;
using System.Text;

internal sealed class Base32Codec
{
    public static string Encode(byte[] data)
    {
        if (data == null)
        {
            return null;
        }
        if (data.Length == 0)
        {
            return string.Empty;
        }
        byte pending;
        int pendingBits, bitOffset, byteIndex, take;
        StringBuilder result = new StringBuilder(data.Length * 8 / 5);
        byteIndex = 0;
        bitOffset = 0;
        pending = 0;
        pendingBits = 0;
        while (byteIndex < data.Length)
        {
            // Takes as many bits as fit in both what is left of the current byte and what is left
            // of the five-bit group; e.g. after 5 bits of a byte, take is 3.
            take = Math.Min(8 - bitOffset, 5 - pendingBits);
            pending <<= take;
            pending |= (byte)(data[byteIndex] >> 8 - (bitOffset + take));
            bitOffset += take;
            if (bitOffset >= 8)
            {
                byteIndex++;
                bitOffset = 0;
            }
            pendingBits += take;
            if (pendingBits >= 5)
            {
                // Drops every bit above the five just collected, which includes earlier groups and
                // the already-used high bits of the current byte that the shift leaves in.
                pending &= 31;
                result.Append(StringResolver.GetString(-997652259)[pending]);
                pendingBits = 0;
            }
        }
        if (pendingBits > 0)
        {
            // Zero-fills the short final group; for example one byte 0xFF gives indices 31 and
            // then 28 (binary 11100).
            pending <<= 5 - pendingBits;
            pending &= 31;
            result.Append(StringResolver.GetString(-997652259)[pending]);
        }
        return result.ToString();
    }

    public static byte[] Decode(string text)
    {
        if (text == null)
        {
            return null;
        }
        if (text == string.Empty)
        {
            return new byte[0];
        }
        int charBits;
        byte[] result;
        int byteIndex, byteBits, charIndex, take;
        string upper = text.ToUpperInvariant();
        // Floor division drops trailing bits, so a single character yields zero bytes and is
        // rejected below.
        result = new byte[upper.Length * 5 / 8];
        if (result.Length == 0)
        {
            throw new ArgumentException(StringResolver.GetString(-997652302));
        }
        charIndex = 0;
        charBits = 0;
        byteIndex = 0;
        byteBits = 0;
        while (byteIndex < result.Length)
        {
            int symbol = StringResolver.GetString(-997652259).IndexOf(upper[charIndex]);
            if (symbol < 0)
            {
                throw new ArgumentException(string.Format(StringResolver.GetString(-997652163), text[charIndex]));
            }
            take = Math.Min(5 - charBits, 8 - byteBits);
            result[byteIndex] <<= take;
            // Unmasked high bits of the symbol end up above bit 7 after later shifts and are lost
            // when stored back into the byte.
            result[byteIndex] |= (byte)(symbol >> 5 - (charBits + take));
            byteBits += take;
            if (byteBits >= 8)
            {
                byteIndex++;
                byteBits = 0;
            }
            charBits += take;
            if (charBits >= 5)
            {
                charIndex++;
                charBits = 0;
            }
        }
        return result;
    }
}
