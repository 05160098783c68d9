/// <summary>
/// Holds three mutable values (a flags byte, an integer count and a ByteProvider owner) behind
/// plain getters and setters, with no validation or coupling between them.
/// </summary>
internal sealed class StatusHolder
{
    private byte _flags;
    private int _count;
    private ByteProvider _owner;

    public byte GetFlags()
    {
        return _flags;
    }

    public void SetFlags(byte flags)
    {
        _flags = flags;
    }

    public int GetCount()
    {
        return _count;
    }

    public void SetCount(int count)
    {
        _count = count;
    }

    public ByteProvider GetOwner()
    {
        return _owner;
    }

    public void SetOwner(ByteProvider owner)
    {
        _owner = owner;
    }
}
