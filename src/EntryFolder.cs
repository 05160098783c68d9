using System.Collections.Generic;
using System.IO;

/// <summary>
/// A folder of local end-of-day data files in MetaStock layout. Its XMASTER file lists the
/// symbols: a header (RecordHeader) with the record count, then one TickerRecord per symbol.
/// GetItem opens the data file of a symbol with a DataFileReader.
/// </summary>
public sealed class EntryFolder
{
    private const string MasterFileName = "XMASTER";

    private readonly DirectoryInfo directory;

    /// <summary>
    /// Sorted by symbol, ignoring case, so lookups are binary searches.
    /// </summary>
    private readonly List<ITickerSymbolInfo> symbols;

    public EntryFolder(string path)
    {
        directory = new DirectoryInfo(path);
        symbols = new List<ITickerSymbolInfo>();
        using (BinaryFileReader reader = new BinaryFileReader(Path.Combine(path, MasterFileName)))
        {
            int count = new RecordHeader(reader).GetRecordCount();
            for (int i = 0; i < count; i++)
            {
                symbols.Add(new TickerRecord(reader));
            }
        }
        symbols.Sort();
    }

    public static bool IsValidDataFolder(string path)
    {
        return File.Exists(Path.Combine(path, MasterFileName));
    }

    public bool Contains(string symbol)
    {
        return symbols.BinarySearch(new TickerKey2(symbol)) >= 0;
    }

    /// <summary>
    /// Throws ArgumentOutOfRangeException for a symbol the folder does not hold.
    /// </summary>
    public DataFileReader GetItem(string symbol)
    {
        return new DataFileReader(symbols[symbols.BinarySearch(new TickerKey2(symbol))], directory);
    }
}
