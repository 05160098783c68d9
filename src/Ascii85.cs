/*
 * Decodes Ascii85 text into bytes. Each group of five digits from '!' to 'u' is summed with
 * position weights into one 32-bit value, which is written as four bytes. A 'z' at a group
 * boundary stands for four zero bytes. A trailing partial group is padded with the highest digit,
 * and only the bytes it really encodes are kept.
 */
using System;
using System.IO;

internal static partial class Ascii85
{
    private static readonly uint[] Weights;

    public static byte[] DecodeAscii85(string text)
    {
        if (text == null)
            throw new Exception();

        using (var stream = new MemoryStream(text.Length * 4 / 5))
        {
            int count = 0;
            uint value = 0;
            foreach (char c in text)
            {
                // 'z' counts only at a group start; inside a group it falls through to the range
                // check and throws.
                if (c == 'z' && count == 0)
                {
                    WriteValue(stream, value, 0);
                }
                else
                {
                    // Every other character outside '!'..'u', whitespace included, is rejected.
                    if (c < '!' || c > 'u')
                        throw new Exception();

                    // Checked arithmetic makes a group whose value exceeds a uint throw
                    // OverflowException.
                    checked
                    {
                        value += (uint)(Weights[count] * (c - '!'));
                    }
                    count++;
                    if (count == 5)
                    {
                        WriteValue(stream, value, 0);
                        count = 0;
                        value = 0;
                    }
                }
            }

            // A single leftover digit cannot encode a whole byte, so it is an error.
            if (count == 1)
                throw new Exception();

            if (count > 1)
            {
                for (int i = count; i < 5; i++)
                {
                    checked
                    {
                        value += 84u * Weights[i];
                    }
                }
                // For example, 3 leftover digits give padding 2, so WriteValue writes only the top
                // 2 bytes.
                WriteValue(stream, value, 5 - count);
            }

            return stream.ToArray();
        }
    }

    private static void WriteValue(Stream stream, uint value, int padding)
    {
        stream.WriteByte((byte)(value >> 24));
        if (padding == 3)
            return;
        stream.WriteByte((byte)(value >> 16 & 255u));
        if (padding == 2)
            return;
        stream.WriteByte((byte)(value >> 8 & 255u));
        if (padding == 1)
            return;
        stream.WriteByte((byte)(value & 255u));
    }
}
