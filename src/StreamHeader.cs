/// <summary>
/// Takes its record count from one byte of the reader, then skips the 52 bytes that follow so the
/// reader is positioned past the header.
/// </summary>
public sealed class StreamHeader : IRecordCounter
{
    private readonly int _recordCount;

    public StreamHeader(BinaryFileReader other)
    {
        _recordCount = other.ReadByte();
        other.Seek(52, System.IO.SeekOrigin.Current);
    }

    public int GetRecordCount()
    {
        return _recordCount;
    }
}
