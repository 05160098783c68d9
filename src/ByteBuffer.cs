/*
 * Keeps a private copy of a byte array as cipher parameters. Both constructors copy the input and
 * GetBytes returns a fresh copy, so no caller can change the stored bytes.
 */
using System;

internal sealed class ByteBuffer : CipherParameters
{
    private readonly byte[] _bytes;

    public ByteBuffer(byte[] bytes)
    {
        if (bytes == null)
        {
            throw new ArgumentNullException(StringResolver.GetString(-997478348));
        }
        _bytes = (byte[])bytes.Clone();
    }

    public ByteBuffer(byte[] bytes, int offset, int length)
    {
        if (bytes == null)
        {
            throw new ArgumentNullException(StringResolver.GetString(-997478367));
        }
        if (offset < 0 || offset > bytes.Length)
        {
            throw new ArgumentOutOfRangeException(StringResolver.GetString(-997478374));
        }
        // The slice must fit inside the array: offset 4 with length 3 on a 6-byte array fails
        // because 7 exceeds 6, while length 0 gives an empty buffer.
        if (length < 0 || offset + length > bytes.Length)
        {
            throw new ArgumentOutOfRangeException(StringResolver.GetString(-997478377));
        }
        _bytes = new byte[length];
        Array.Copy(bytes, offset, _bytes, 0, length);
    }

    public byte[] GetBytes()
    {
        return (byte[])_bytes.Clone();
    }
}
