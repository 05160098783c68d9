using System;

/// <summary>
/// The native protected byte store TransportFactory tries first. The first commit has no native
/// store, so creating one fails and TransportFactory falls back to ByteList.
/// </summary>
internal sealed class NativeByteStream : IByteStream
{
    public NativeByteStream()
    {
        throw new NotSupportedException("No native byte store is available.");
    }

    public int GetPosition()
    {
        throw new NotSupportedException();
    }

    public void TryReadByte(int index, out byte value)
    {
        throw new NotSupportedException();
    }

    public void ExchangeByte(int index, ref byte value)
    {
        throw new NotSupportedException();
    }

    public void Flush()
    {
        throw new NotSupportedException();
    }

    public IByteStream Clone()
    {
        throw new NotSupportedException();
    }

    public void Dispose()
    {
    }
}
