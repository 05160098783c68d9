/*
 * Reads a fixed header: skips 10 bytes, takes a 16-bit record count, then skips 138 more, leaving
 * the reader 150 bytes on.
 */
using System.IO;

public sealed class RecordHeader : IRecordCounter {
    private readonly int recordCount;
    public RecordHeader(BinaryFileReader reader) {
        reader.Seek(10, SeekOrigin.Current);
        recordCount = reader.ReadInt16();
        reader.Seek(138, SeekOrigin.Current);
    }
    public int GetRecordCount() {
        return recordCount;
    }
}
