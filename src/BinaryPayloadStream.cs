/*
 * Reads and writes little-endian primitives, GUIDs, length-prefixed UTF-8 strings and
 * CRC32-checked payloads over one seekable stream. A BinaryReader, a BinaryWriter and direct
 * stream calls all share that stream, so every operation starts at the one shared position.
 * Callers must read fields back in the same order and types they were written in, since no field
 * carries a type tag. Most members check the disposed flag first.
 */
using System;
using System.IO;
using System.Text;

public class BinaryPayloadStream : IBinaryReader, IChunkReader, IDisposable, IBinaryWriter
{
    #region fields

    /// <summary>
    /// Set once by Dispose(bool) and never cleared; EnsureNotDisposed throws
    /// ObjectDisposedException once it is true.
    /// </summary>
    private bool disposed;
    private readonly BinaryReader binaryReader;
    private readonly BinaryWriter binaryWriter;
    private readonly Stream stream;

    #endregion


    #region cons
    public BinaryPayloadStream(Stream stream)
    {
        this.stream = stream;
        UTF8Encoding encoder = new UTF8Encoding();
        // The leaveOpen argument of true keeps the reader and writer from closing the stream; only
        // Dispose closes it.
        binaryReader = new BinaryReader(this.stream, encoder, true);
        binaryWriter = new BinaryWriter(this.stream, encoder, true);
    }

    #endregion

    #region Stream Members

    public long GetLength()
    {
        EnsureNotDisposed();
        return stream.Length;
    }

    public void SetLength(long value)
    {
        EnsureNotDisposed();
        stream.SetLength(value);
    }

    public long GetPosition()
    {
        EnsureNotDisposed();
        return stream.Position;
    }

    public void SetPosition(long value)
    {
        EnsureNotDisposed();
        // Skips the assignment when the position already matches, so the stream's Position setter
        // is not called for an unchanged value.
        if (stream.Position == value)
            return;
        stream.Position = value;
    }

    public void Flush()
    {
        EnsureNotDisposed();
        // Flush writes out the underlying stream and leaves the position; Reset is the rewind.
        stream.Flush();
    }

    public void Reset()
    {
        EnsureNotDisposed();
        stream.Seek(0, SeekOrigin.Begin);
    }

    public bool HasMoreBlocks()
    {
        EnsureNotDisposed();
        // True while the position is before the end; at or past the length there is nothing left
        // to read.
        return GetPosition() < GetLength();
    }

    public byte[] ReadBlock()
    {
        using (MemoryStream t = new MemoryStream())
        {
            // Copies everything from the current position to the end, so afterwards HasMoreBlocks
            // returns false.
            stream.CopyTo(t);
            return t.ToArray();
        }
    }

    public IBinaryReader ReadChecksummedPayload()
    {
        // The layout matches WriteChecksummedPayload: a 4-byte checksum, a 4-byte length, then the
        // payload. For example, a 10-byte payload spans 18 bytes.
        uint _checksum = ReadUInt();
        int _blockLength = ReadInt();
        byte[] _bytes = ReadBytes(_blockLength);
        using (Crc32Hasher _crc32 = new Crc32Hasher())
        {
            _crc32.ComputeHash(_bytes);
            if (_checksum != _crc32.GetChecksum())
                throw new InvalidDataException(@"Checksum error");
        }
        return new ByteArrayBinaryReader(_bytes);
    }

    public int ReadInt()
    {
        EnsureNotDisposed();

        return binaryReader.ReadInt32();
    }

    public uint ReadUInt()
    {
        EnsureNotDisposed();

        return binaryReader.ReadUInt32();
    }

    public long ReadLong()
    {
        EnsureNotDisposed();

        return binaryReader.ReadInt64();
    }

    public double ReadDouble()
    {
        EnsureNotDisposed();

        return binaryReader.ReadDouble();
    }

    public byte[] ReadBytes(int count)
    {
        EnsureNotDisposed();
        return binaryReader.ReadBytes(count);
    }

    public Guid ReadGuid()
    {
        EnsureNotDisposed();
        byte[] _bytes = ReadBytes(16);
        // BinaryReader.ReadBytes returns a shorter array at the end of the stream instead of
        // throwing, so a short read is turned into EndOfStreamException here.
        if (_bytes.Length != 16)
            throw new EndOfStreamException();
        return new Guid(_bytes);
    }

    public string ReadString()
    {
        EnsureNotDisposed();
        byte[] _buffer = ReadVarBytes();
        // The second argument makes invalid UTF-8 bytes throw instead of being replaced.
        UTF8Encoding _encoder = new UTF8Encoding(false, true);
        return _encoder.GetString(_buffer);
    }

    public bool SkipBytes(int cnt)
    {
        EnsureNotDisposed();
        // Holds the position expected after the skip; the method returns false when Seek lands
        // anywhere else.
        long _startPosition = stream.Position + cnt;
        return stream.Seek(cnt, SeekOrigin.Current) == _startPosition;
    }

    private byte[] ReadVarBytes()
    {
        // A length of 0 gives an empty array, which is also what WriteVarBytes writes for a null
        // or empty array.
        int length = ReadInt();
        if (length == 0)
            return new byte[0];
        return ReadBytes(length);
    }

    /// <inheritdoc />
    public void WriteChecksummedPayload(byte[] bytes)
    {
        using (Crc32Hasher _crc32 = new Crc32Hasher())
        {
            _crc32.ComputeHash(bytes);
            UInt32 _checksum = _crc32.GetChecksum();

            WriteUInt(_checksum);
            WriteInt(bytes.Length);
            WriteBytes(bytes);
        }
    }

    public void WriteInt(int value)
    {
        EnsureNotDisposed();
        binaryWriter.Write(value);
    }

    public void WriteUInt(uint value)
    {
        EnsureNotDisposed();
        binaryWriter.Write(value);
    }

    public void WriteLong(long value)
    {
        EnsureNotDisposed();
        binaryWriter.Write(value);
    }

    public void WriteDouble(double value)
    {
        EnsureNotDisposed();
        binaryWriter.Write(value);
    }

    public void WriteBytes(byte[] buffer)
    {
        EnsureNotDisposed();
        binaryWriter.Write(buffer);
    }

    public void WriteZeroByte()
    {
        EnsureNotDisposed();
        stream.WriteByte(0);
    }

    public void WriteGuid(Guid value)
    {
        EnsureNotDisposed();
        WriteBytes(value.ToByteArray());
    }

    public void WriteString(string value)
    {
        EnsureNotDisposed();
        // Null is written as an empty string, so it reads back as an empty string, not null. The
        // length prefix is a fixed 4-byte int, not the 7-bit encoded length of
        // BinaryWriter.Write(string); for example, "ab" becomes length 2 followed by its 2 bytes.
        byte[] _buffer = new UTF8Encoding(false, true).GetBytes(value ?? string.Empty);
        WriteVarBytes(_buffer);
    }

    private void WriteVarBytes(byte[] value)
    {
        EnsureNotDisposed();

        if (value == null || value.Length == 0)
            WriteInt(0);
        else
        {
            WriteInt(value.Length);
            WriteBytes(value);
        }
    }

    #endregion

    #region IDisposable Members

    protected virtual void EnsureNotDisposed()
    {
        if (disposed)
            throw new ObjectDisposedException(GetType().FullName);
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        if (!disposed)
        {
            if (disposing)
                stream.Dispose();
            disposed = true;
        }
    }

    #endregion
}
