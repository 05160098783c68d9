/*
 * Stream helpers: ReadAll drains a stream into a byte array, CopyTo pumps one stream into another,
 * and ReadExactly fills a fixed number of bytes or throws. Each family offers overloads taking a
 * size, an IByteSource whose ReadAllBytes result becomes the scratch buffer, or an array, and
 * funnels them into a byte-array overload that does the work.
 */
using System;
using System.IO;

public static class StreamExtensions
{
    public static byte[] ReadAll(Stream stream)
    {
        return ReadAll(stream, 1024 * 8);
    }

    public static byte[] ReadAll(Stream stream, int initialLength)
    {
        // Zero or negative sizes are rejected before any buffer is allocated.
        if (initialLength < 1)
        {
            throw new ArgumentOutOfRangeException(StringResolver.GetString(-997606757));
        }

        return ReadAll(stream, new byte[initialLength]);
    }

    public static byte[] ReadAll(Stream stream, IByteSource bufferSource)
    {
        return ReadAll(stream, bufferSource.ReadAllBytes());
    }

    public static byte[] ReadAll(Stream stream, byte[] buffer)
    {
        using (var target = new MemoryStream())
        {
            CopyTo(stream, target, buffer);
            // GetBuffer exposes the stream's internal array, which may be longer than the data
            // written; it is returned directly only when it holds exactly Length bytes, otherwise
            // ToArray copies just the written bytes.
            if (target.Length == target.GetBuffer().Length)
            {
                return target.GetBuffer();
            }
            return target.ToArray();
        }
    }

    public static void CopyTo(Stream input, Stream destination)
    {
        CopyTo(input, destination, 8192);
    }

    public static void CopyTo(Stream input, Stream destination, int initialLength)
    {
        if (initialLength < 1)
        {
            throw new ArgumentOutOfRangeException(StringResolver.GetString(-997606764));
        }

        CopyTo(input, destination, new byte[initialLength]);
    }

    public static void CopyTo(Stream input, Stream destination, IByteSource bufferSource)
    {
        CopyTo(input, destination, bufferSource.ReadAllBytes());
    }

    public static void CopyTo(Stream input, Stream destination, byte[] buffer)
    {
        int read;
        // Read returning 0 marks the end of input; each pass writes only the count actually read,
        // since a read may fill less than the buffer.
        while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
        {
            destination.Write(buffer, 0, read);
        }
    }


    public static byte[] ReadExactly(Stream input, int length)
    {
        return ReadExactly(input, new byte[length]);
    }

    public static byte[] ReadExactly(Stream input, IByteSource bufferSource)
    {
        return ReadExactly(input, bufferSource.ReadAllBytes());
    }

    public static byte[] ReadExactly(Stream input, byte[] buffer)
    {
        return ReadExactly(input, buffer, buffer.Length);
    }

    public static byte[] ReadExactly(Stream input, IByteSource bufferSource, int length)
    {
        return ReadExactly(input, bufferSource.ReadAllBytes(), length);
    }

    public static byte[] ReadExactly(Stream input, byte[] buffer, int length)
    {
        return ReadExactly(input, buffer, 0, length);
    }

    public static byte[] ReadExactly(Stream input, IByteSource bufferSource, int offset, int length)
    {
        return ReadExactly(input, bufferSource.ReadAllBytes(), 0, length);
    }

    public static byte[] ReadExactly(Stream input, byte[] buffer, int offset, int length)
    {
        // An empty buffer always fails here, so a zero length request throws. With a 16-byte
        // buffer, offset 10 allows length up to 6; length 7 is rejected.
        if (offset < 0 || offset >= buffer.Length)
        {
            throw new ArgumentOutOfRangeException(StringResolver.GetString(-997606783));
        }
        if (length < 1 || offset + length > buffer.Length)
        {
            throw new ArgumentOutOfRangeException(StringResolver.GetString(-997606534));
        }

        for (int bytesReadTotal = 0; bytesReadTotal < length;)
        {
            // Reads continue into the first unfilled slot, because one Read may return fewer bytes
            // than requested.
            var bytesReadNow = input.Read(buffer, (offset + bytesReadTotal), (length - bytesReadTotal));
            // A zero read means the stream ended early; the message gets the missing byte count,
            // and its second argument depends on whether exactly one byte is missing.
            if (bytesReadNow == 0)
            {
                throw new EndOfStreamException(
                    string.Format(
                        StringResolver.GetString(-997606537),
                        (length - bytesReadTotal), 
                        ((length - bytesReadTotal == 1) ? StringResolver.GetString(-997606608) : string.Empty)));
            }
                    
            bytesReadTotal += bytesReadNow;
        }

        // The caller's array is returned, now filled from offset for length bytes.
        return buffer;
    }
}
