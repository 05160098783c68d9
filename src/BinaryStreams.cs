using System;

/// <summary>
/// Reads the values of a binary store (BinaryPayloadStream) at its current position.
/// </summary>
public interface IBinaryReader : IDisposable
{
    long GetPosition();

    int ReadInt();

    uint ReadUInt();

    long ReadLong();

    double ReadDouble();

    byte[] ReadBytes(int count);

    Guid ReadGuid();

    string ReadString();

    IBinaryReader ReadChecksummedPayload();
}

/// <summary>
/// Writes the values of a binary store (BinaryPayloadStream) at its current position.
/// </summary>
public interface IBinaryWriter : IDisposable
{
    long GetPosition();

    void WriteInt(int value);

    void WriteUInt(uint value);

    void WriteLong(long value);

    void WriteDouble(double value);

    void WriteBytes(byte[] buffer);

    void WriteGuid(Guid value);

    void WriteString(string value);

    void WriteChecksummedPayload(byte[] bytes);
}

/// <summary>
/// Reads a checksummed block that was taken out of a binary store, from memory.
/// </summary>
public sealed class ByteArrayBinaryReader : BinaryPayloadStream
{
    public ByteArrayBinaryReader(byte[] bytes)
        : base(new System.IO.MemoryStream(bytes))
    {
    }
}
