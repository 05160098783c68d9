/*
 * Wraps another stream and XORs every byte read or written with a mask built from a fixed key and
 * the byte's position in the base stream, so data written at an offset reads back unchanged from
 * that offset. Length, seeking, flushing and positioning pass straight to the wrapped stream.
 */
using System;
using System.IO;

internal sealed class XorStream : Stream
{
    private readonly int key;
    private Stream baseStream;

    public XorStream(Stream stream, int key)
    {
        SetBaseStream(stream);
        this.key = key;
    }

    public Stream GetBaseStream()
    {
        return baseStream;
    }

    private void SetBaseStream(Stream stream)
    {
        baseStream = stream;
    }

    public override bool CanRead => GetBaseStream().CanRead;

    public override bool CanSeek => GetBaseStream().CanSeek;

    public override bool CanWrite => GetBaseStream().CanWrite;

    public override void Flush()
    {
        GetBaseStream().Flush();
    }

    public override long Length => GetBaseStream().Length;

    public override long Position
    {
        get
        {
            return GetBaseStream().Position;
        }
        set
        {
            GetBaseStream().Position = value;
        }
    }

    private byte Transform(byte value, long position)
    {
        // Only the low eight bits of key, the constant and the position survive the byte cast, so
        // positions 256 apart share a mask; applying the same mask twice restores the byte.
        byte mask = (byte)(key ^ -559030707 ^ (int)(uint)position);
        return (byte)(value ^ mask);
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        // Works on a copy so the caller's buffer is left untransformed.
        byte[] transformed = new byte[count];
        Buffer.BlockCopy(buffer, offset, transformed, 0, count);
        long position = Position;
        for (int i = 0; i < count; i++)
        {
            transformed[i] = Transform(transformed[i], position + i);
        }
        GetBaseStream().Write(transformed, 0, count);
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        // Position is captured before the read so each byte gets the mask of the place it came
        // from; only bytesRead bytes are written into the caller's buffer.
        long position = Position;
        byte[] raw = new byte[count];
        int bytesRead = GetBaseStream().Read(raw, 0, count);
        for (int i = 0; i < bytesRead; i++)
        {
            buffer[i + offset] = Transform(raw[i], position + i);
        }
        return bytesRead;
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
        return GetBaseStream().Seek(offset, origin);
    }

    public override void SetLength(long value)
    {
        GetBaseStream().SetLength(value);
    }
}
