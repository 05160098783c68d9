/*
 * Reads a header from the reader's current position and consumes 28 bytes.
 */
using System.IO;

public sealed class FileHeader {
    private readonly int headerValue;

    public FileHeader(BinaryFileReader reader) {
        reader.Seek(2, SeekOrigin.Current);
        // A stored 5 yields 4.
        headerValue = reader.ReadInt16() - 1;
        reader.Seek(24, SeekOrigin.Current);
    }

    public int GetHeaderValue() {
        return headerValue;
    }
}
