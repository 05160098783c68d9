/*
 * Reads a binary file through a read-only FileStream and decodes little-endian integers, Microsoft
 * Binary Format singles, dates packed as year-month-day numbers, and fixed-width byte strings. The
 * date readers build on ReadSingle or ReadInt32, and the string readers move the stream past any
 * unread bytes of their field. Every public reader checks the disposed flag first, and Dispose or
 * Close releases the stream.
 */
using System;
using System.IO;
using System.Text;

public sealed class BinaryFileReader : IDisposable
{
    private bool disposed;
    private readonly FileStream stream;

    public BinaryFileReader(string path)
    {
        this.stream = new FileStream(path, FileMode.Open, FileAccess.Read);
    }

    /// <summary>
    /// Reads a Microsoft Binary Format single and converts it to an IEEE single.
    /// </summary>
    public float ReadSingle()
    {
        // MBF keeps the exponent in byte 3 with bias 129 and the sign in bit 7 of byte 2, while
        // IEEE uses bias 127 with the sign in the top bit. For 1.0, stored in MBF as 00 00 00 81,
        // the exponent is 0x81 - 2 = 0x7F. That gives ieee[3] = 0x3F and ieee[2] = 0x80, which is
        // 0x3F800000.
        this.ThrowIfDisposed();
        byte[] mbf = new byte[4];
        byte[] ieee = new byte[4];

        mbf[0] = (byte)this.ReadByte();
        mbf[1] = (byte)this.ReadByte();
        mbf[2] = (byte)this.ReadByte();
        mbf[3] = (byte)this.ReadByte();

        byte sign = (byte)(mbf[2] & 0x80);
        // An exponent byte of zero means zero in MBF, whatever the other bytes hold.
        if (mbf[3] == 0)
        {
            return 0f;
        }

        ieee[3] |= sign;
        byte exponent = (byte)(mbf[3] - 2);
        ieee[3] |= (byte)(exponent >> 1);
        ieee[2] |= (byte)(exponent << 7);
        ieee[2] |= (byte)(mbf[2] & 0x7F);
        ieee[1] = mbf[1];
        ieee[0] = mbf[0];
        return BitConverter.ToSingle(ieee, 0);
    }

    public int ReadByte()
    {
        this.ThrowIfDisposed();
        // Returns -1 at end of stream, and callers that cast this to byte see 0xFF.
        return this.stream.ReadByte();
    }

    public int ReadInt16()
    {
        this.ThrowIfDisposed();
        // The bytes are little-endian, so 0x34 then 0x12 gives 0x1234.
        int low = this.ReadByte();
        return low | this.stream.ReadByte() << 8;
    }

    public int ReadInt32()
    {
        this.ThrowIfDisposed();
        int first = this.ReadByte();
        return first | this.ReadByte() << 8 | this.ReadByte() << 16 | this.stream.ReadByte() << 24;
    }

    public void Seek(int offset, SeekOrigin origin)
    {
        this.ThrowIfDisposed();
        this.stream.Seek(offset, origin);
    }

    public void Close()
    {
        this.Dispose();
    }

    private DateTime ParseDate(int value)
    {
        // Splits a YYYYMMDD-style number, so 990315 gives year 99, which becomes 1999, month 3 and
        // day 15.
        int year = value / 10000;
        int month = value % 10000 / 100;
        int day = value % 100;
        if (year < 1900)
        {
            year += 1900;
        }

        return new DateTime(year, month, day);
    }

    public DateTime ReadDateFromSingle()
    {
        this.ThrowIfDisposed();
        // The cast to int truncates the decoded float toward zero before it is split into parts.
        return this.ParseDate((int)this.ReadSingle());
    }

    public DateTime ReadDateFromInt32()
    {
        this.ThrowIfDisposed();
        return this.ParseDate(this.ReadInt32());
    }

    public string ReadFixedString(int length)
    {
        this.ThrowIfDisposed();
        StringBuilder builder = new StringBuilder();
        // The loop decrements length on every byte read, including a NUL that stops it. For length
        // 5 and bytes "AB\0xx", it stops with length 2, and the Seek skips the last two bytes. A
        // full read without a NUL leaves length at -1, so no seek happens.
        while (length-- > 0)
        {
            // Each byte maps straight to the char with the same code, and no Encoding is applied.
            char character = (char)this.ReadByte();
            if (character == '\0')
            {
                break;
            }

            builder.Append(character);
        }

        if (length > 0)
        {
            this.Seek(length, SeekOrigin.Current);
        }

        return builder.ToString();
    }

    public string ReadTrimmedString(int length)
    {
        this.ThrowIfDisposed();
        StringBuilder builder = new StringBuilder();
        while (length-- > 0)
        {
            char character = (char)this.ReadByte();
            // A space ends the value as well as a NUL, so "AB CD" comes back as "AB", with the
            // rest of the field skipped.
            if (character == '\0' || character == ' ')
            {
                break;
            }

            builder.Append(character);
        }

        if (length > 0)
        {
            this.Seek(length, SeekOrigin.Current);
        }

        return builder.ToString();
    }

    protected void ThrowIfDisposed()
    {
        if (this.disposed)
        {
            throw new ObjectDisposedException(this.GetType().FullName);
        }
    }

    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The stream is released only when called from Dispose. The flag makes repeated calls harmless
    /// and makes later reads throw ObjectDisposedException.
    /// </summary>
    protected void Dispose(bool disposing)
    {
        if (!this.disposed)
        {
            if (disposing)
            {
                this.stream.Dispose();
            }

            this.disposed = true;
        }
    }
}
