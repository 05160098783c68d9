/// <summary>
///   PKCS#7 padding of data blocks
/// </summary>
internal sealed class Pkcs7Padding : IStreamDigest
{
    /// <summary>
    ///   Name of the padding
    /// </summary>
    public string PaddingName
    {
        get { return StringResolver.GetString(-997478306); }
    }

    /// <summary>
    ///   Pad the block from the given offset to its end
    /// </summary>
    /// <param name="input">Block to pad</param>
    /// <param name="offset">Offset the padding starts at</param>
    /// <returns>Number of bytes added</returns>
    public void Reset()
    {
    }

    public int Update(byte[] input, int offset)
    {
        // An offset equal to the length gives a pad value of 0 and writes nothing; callers need
        // offset < input.Length for valid PKCS#7. A block longer than 255 bytes wraps the cast
        // value.
        byte padValue = (byte)(input.Length - offset);
        for (; offset < input.Length; offset++)
            input[offset] = padValue;
        return padValue;
    }

    /// <summary>
    ///   Check the padding of a block and return its length
    /// </summary>
    /// <param name="input">Padded block</param>
    /// <returns>Number of padding bytes</returns>
    public int Finish(byte[] input)
    {
        int count = input[input.Length - 1];
        // The final byte gives the pad length, and it must be between 1 and the block length.
        if (count < 1 || count > input.Length)
            throw new InvalidPaddingException(StringResolver.GetString(-997478326));

        // Every one of the last count bytes must equal count, for example 03 03 03 when count is
        // 3.
        for (int i = 1; i <= count; i++)
        {
            if (input[input.Length - i] != count)
                throw new InvalidPaddingException(StringResolver.GetString(-997478326));
        }
        return count;
    }
}
