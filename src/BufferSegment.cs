/*
 * Keeps a CipherParameters object together with its own byte array, filled from a range of the
 * caller's buffer, so later writes to that buffer do not reach it. GetBytes returns a new clone on
 * each call, and GetBaseStream returns the wrapped parameters.
 */
using System;

internal sealed class BufferSegment : CipherParameters
{
    private readonly CipherParameters baseParameters;
    private readonly byte[] bytes;

    public BufferSegment(CipherParameters baseParameters, byte[] buffer)
        : this(baseParameters, buffer, 0, buffer.Length)
    {
    }

    public BufferSegment(CipherParameters baseParameters, byte[] buffer, int offset, int length)
    {
        if (baseParameters == null)
        {
            throw new ArgumentNullException(StringResolver.GetString(-997478400));
        }
        if (buffer == null)
        {
            throw new ArgumentNullException(StringResolver.GetString(-997478157));
        }
        this.baseParameters = baseParameters;
        this.bytes = new byte[length];
        // Offset and length are not checked here, so a range past the buffer's end makes
        // Array.Copy throw.
        Array.Copy(buffer, offset, this.bytes, 0, length);
    }

    public byte[] GetBytes()
    {
        return (byte[])this.bytes.Clone();
    }

    public CipherParameters GetBaseStream()
    {
        return this.baseParameters;
    }
}
