using System;
/// <summary>
/// Every malformed input, including null, throws the plain Exception type. Checked arithmetic can
/// also throw OverflowException.
/// </summary>
internal static class Ascii85Decoder
{
  private static readonly uint[] ebl;
  /// <summary>
  ///     Decodes an ascii85-encoded string into an array of bytes.
  /// </summary>
  /// <param name="input">The encoded string.</param>
  /// <returns>The decoded bytes.</returns>
  /// <exception cref="Exception">
  ///     The argument is null or does not represent valid
  ///     ascii85-encoded data.
  /// </exception>
  public static byte[] Decode(string input)
  {
    int num;
    uint num2;
    if (input == null)
    {
      throw new Exception();
    }
    // Capacity is only an estimate: every five input characters give at most four bytes, and each
    // 'z' gives four.
    var memoryStream = new System.IO.MemoryStream(input.Length * 4 / 5);
    try
    {
      num = 0;
      num2 = 0u;
      for (var i = 0; i < input.Length; i++)
      {
        var c = input[i];
        // num2 is always 0 while num is 0, so 'z' writes four zero bytes. A 'z' inside a group
        // fails the range check below, because 'z' is above 'u'.
        if (c == 'z' && num == 0)
        {
          DecodeQuad(memoryStream, num2, 0);
        }
        else
        {
          if (c < '!' || c > 'u')
          {
            throw new Exception();
          }
          num2 = checked(num2 + ebl[num] * (uint)(c - '!'));
          num++;
          if (num == 5)
          {
            DecodeQuad(memoryStream, num2, 0);
            num = 0;
            num2 = 0u;
          }
        }
      }
      // One leftover character cannot carry a whole byte, so it is rejected.
      if (num == 1)
      {
        throw new Exception();
      }
      if (num > 1)
      {
        // The group is padded with 84, the value of 'u'. For example, 3 leftover characters get 2
        // pads, and DecodeQuad then skips 2 bytes and writes 2.
        for (var j = num; j < 5; j++)
        {
          num2 = checked(num2 + 84u * ebl[j]);
        }
        DecodeQuad(memoryStream, num2, 5 - num);
      }
      var result = memoryStream.ToArray();
      return result;
    }
    finally
    {
      ((IDisposable)memoryStream).Dispose();
    }
  }
  /// <summary>
  ///     Writes four bytes of ascii85-decoded information to a stream.
  /// </summary>
  /// <param name="stream">The stream to write to.</param>
  /// <param name="quad">The 4-byte sequence.</param>
  /// <param name="bytesToIgnore">
  ///     The number of additional bytes added to the encoded string before
  ///     applying base 85. For example, if the original input is 6 bytes,
  ///     there will be 2 quads, one of 4 bytes and another of 2 bytes, so
  ///     bytesToIgnore is 2. This precise amount is skipped.
  /// </param>
  private static void DecodeQuad(System.IO.Stream stream, uint quad, int bytesToIgnore)
  {
    stream.WriteByte((byte) (quad >> 24));
    if (bytesToIgnore == 3)
    {
      return;
    }
    stream.WriteByte((byte) (quad >> 16 & 255u));
    if (bytesToIgnore == 2)
    {
      return;
    }
    stream.WriteByte((byte) (quad >> 8 & 255u));
    if (bytesToIgnore == 1)
    {
      return;
    }
    stream.WriteByte((byte) (quad & 255u));
  }
}
