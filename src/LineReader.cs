using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// Yields the lines of a stream in reverse order, last line first. It reads fixed-size chunks
/// backward from the end.
/// </summary>
public sealed class LineReader : IEnumerable<string>
{
    private const char NewLine = '\n';
    private const char CarriageReturn = '\r';

    private readonly Func<Stream> _getStreamFunc;
    private readonly Encoding _encoding;
    private readonly int _bufferSize;

    /// <summary>
    /// Tells whether the byte at an absolute stream position can start a character, so decoding
    /// never begins mid-character.
    /// </summary>
    private Func<long, byte, bool> _canBreakOnPosition;

    public LineReader(Func<Stream> getStreamFunc, Encoding encoding, int bufferSize)
    {
        _getStreamFunc = getStreamFunc;
        _encoding = encoding;
        _bufferSize = bufferSize;

        if (encoding.IsSingleByte)
        {
            _canBreakOnPosition = (ll, b) => true; //all ASCII characters are single byte chars.
        }
        else if (encoding is UnicodeEncoding)
        {
            // UTF-16 code units start only at even byte offsets.
            _canBreakOnPosition = (l, b) => (l & 1) == 0;
        }
        else if (encoding is UTF8Encoding)
        {
            // UTF-8 bytes of the form 10xxxxxx continue a character. Example: 0xA9 is a
            // continuation byte, while 0x41 and 0xC3 can start a character.
            _canBreakOnPosition = (l, b) => (b & 0x80) == 0 || (b & 0x40) != 0;
        }
        else
        {
            // Other multi-byte encodings are rejected.
            throw new ArgumentException("encoding");
        }
    }

    public IEnumerator<string> GetEnumerator()
    {
        var stream = _getStreamFunc();
        if (!stream.CanSeek)
        {
            stream.Dispose();
            throw new NotSupportedException("FileStream must support seek operation");
        }

        if (!stream.CanRead)
        {
            stream.Dispose();
            throw new NotSupportedException("FileStream must support read operation");
        }

        return GetEnumeratorInternal(stream);
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    private IEnumerator<string> GetEnumeratorInternal(Stream fs)
    {
        using (fs)
        {
            // find start and end positions
            var start = 0L;
            var end = fs.Length;

            // if this is any unicode decoding then make sure we are not at an odd byte position
            if (_encoding is UnicodeEncoding)
            {
                // An odd byte count cannot hold whole UTF-16 units.
                if ((end & 1) != 0)
                {
                    throw new InvalidDataException();
                }
            }

            // normalize the length to enumerate
            var length = end - start;
            // set up the stream buffer and a small overflow area
            var bytes = new byte[_bufferSize + 3];
            var chars = new char[_encoding.GetMaxCharCount(bytes.Length)];
            // need is the number of leading bytes of the last chunk that belong to a character
            // started in the earlier chunk. It is at most 3, which fits the three spare bytes after
            // _bufferSize.
            var need = 0;
            var s = default(string);
            var firstLine = true;
            var ignoreCarriageReturn = false;
            // read chunks
            while (length > 0)
            {
                // normalize read size
                int read;
                if (length <= int.MaxValue)
                {
                    read = (int) length;
                }
                else
                {
                    read = _bufferSize;
                }

                // Chunks are taken from the end. After subtracting, length is both the bytes still
                // unread and the start offset of this chunk.
                read = Math.Min(read, _bufferSize);

                length -= read;

                // set up the next stream buffer position
                fs.Position = length;

                // read as a chunk
                StreamExtensions.ReadExactly(fs, bytes, read);
                // if there was an overflow copy if to the buffer start to combine
                if (need > 0)
                {
                    // A full chunk ends at _bufferSize, so the carried bytes already follow it. A
                    // short chunk at the file start needs them moved up. Example: read 100, need 2
                    // copies bytes 4096..4097 to 100..101 when _bufferSize is 4096.
                    if (read != _bufferSize)
                    {
                        Array.Copy(bytes, _bufferSize, bytes, read, need);
                    }

                    read += need;
                }

                var index = 0;
                while (!_canBreakOnPosition(length + index, bytes[index]))
                {
                    index++;
                    // Four skipped bytes, or a chunk made only of continuation bytes, cannot be
                    // carried and throws.
                    if (index == 4 || index == read)
                    {
                        throw new InvalidDataException();
                    }
                }

                // A UTF-16 low surrogate at the first decoded unit belongs to the pair begun in the
                // earlier chunk, so it is carried with the skipped bytes.
                if (read - index >= 2 && _encoding is UnicodeEncoding
                    && (bytes[index + (_encoding.GetBytes("\u0100")[0] == 1 ? 0 : 1)] & 0xFC) == 0xDC)
                {
                    index += 2;
                }

                // remember the need value for next read
                need = index;
                // get the number of decoded character
                var count = _encoding.GetChars(bytes, index, read - index, chars, 0);
                // set up next line position decode scan
                var position = count;
                var i = position - 1;
                // Scans decoded characters from the end toward the start of the chunk.
                while (i >= 0)
                {
                    var c = chars[i];
                    //carriage return was at the end of the stream.
                    if (ignoreCarriageReturn)
                    {
                        ignoreCarriageReturn = false;
                        // Going backward, the LF of a CRLF pair is seen first. The CR just before
                        // it belongs to the same break.
                        if (c == CarriageReturn)
                        {
                            position--;
                            i--;
                            continue;
                        }
                    }

                    // search for separators
                    if (c == NewLine || c == CarriageReturn)
                    {
                        if (c == NewLine)
                        {
                            //set the flag to ignore the next CR, if it exists.
                            ignoreCarriageReturn = true;
                        }

                        // handle an empty entry
                        var currentPosition = i + 1;
                        var result = new string(chars, currentPosition, position - currentPosition);
                        position = i;

                        // combine this string with the overflow if any
                        var value = string.Concat(result, s);

                        // A break at the very end of the stream does not produce an empty last
                        // line. Later empty lines are still yielded as "".
                        if (firstLine && value.Length == 0)
                        {
                            firstLine = false;
                            s = default(string);
                            i--;
                            continue;
                        }

                        yield return value;

                        firstLine = false;
                        s = default(string);
                    }

                    i--;
                }

                // adjust position and length
                if (position != 0)
                {
                    // Text before the first break in this chunk continues into the earlier chunk,
                    // so it is prepended to the pending tail.
                    s = string.Concat(new string(chars, 0, position), s);
                }
                else
                {
                    s = default(string);
                }

                if (need != 0)
                {
                    // Saves the skipped bytes into the spare area so they are decoded after the
                    // next, earlier chunk.
                    Buffer.BlockCopy(bytes, 0, bytes, _bufferSize, need);
                }
            }

            // Bytes left over at offset 0 mean the stream starts mid-character.
            if (need != 0)
            {
                throw new InvalidDataException();
            }

            // Emits the first line of the stream. An empty stream yields nothing, and a lone "\n"
            // yields one empty string.
            if (!firstLine || !string.IsNullOrEmpty(s))
            {
                yield return s ?? string.Empty;
            }
        }
    }
}
