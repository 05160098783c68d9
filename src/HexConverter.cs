/*
 * Converts bytes to uppercase hex text with a dash after every two bytes, and back again. Parsing
 * removes all dashes first, so where the dashes sit is not checked.
 */
using System;
using System.Text;
using System.Globalization;

internal sealed class HexConverter
{
    public static string ToHexString(Byte[] bytes)
    {
        var stringBuilder = new StringBuilder();

        for (var iCount = 0; iCount < bytes.Length; ++iCount)
        {
            // A dash goes before each even index except zero: bytes {1, 2, 3} give "0102-03".
            if (iCount > 0 && iCount % 2 == 0)
            {
                stringBuilder.Append('-');
            }

            stringBuilder.Append(bytes[iCount].ToString("X2", CultureInfo.InvariantCulture));
        }

        return stringBuilder.ToString();
    }

    public static Byte[] FromHexString(string value)
    {
        var temp = value.Replace("-", "");

        // An odd number of hex digits is rejected here; a pair that is not hex makes Byte.Parse
        // throw a FormatException.
        if (temp == null || temp.Length % 2 != 0)
        {
            throw new FormatException("String is not a hex string");
        }

        var bytes = new byte[temp.Length / 2];

        for (int i = 0, j = 0; i < temp.Length; i += 2, j++)
        {
            String s = temp.Substring(i, 2);

            bytes[j] = Byte.Parse(s, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        }

        return bytes;
    }
}
