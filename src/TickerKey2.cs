using System;
using System.IO;

/// <summary>
/// Ticker key that holds only a symbol; other symbol details are not backed by stored data.
/// </summary>
public sealed class TickerKey2 : ITickerSymbolInfo, IComparable<ITickerSymbolInfo>
{
    private readonly string tickerSymbol;

    public TickerKey2(string tickerSymbol)
    {
        this.tickerSymbol = tickerSymbol;
    }

    public string TickerSymbol
    {
        get
        {
            return this.tickerSymbol;
        }
    }

    public string GetFullSymbol() => null;

    /// <summary>
    /// Start and end dates are the current time on every call, not stored values.
    /// </summary>
    public DateTime GetStartDate() => DateTime.Now;

    public DateTime GetEndDate() => DateTime.Now;

    public int CompareTo(ITickerSymbolInfo other)
    {
        // The comparison ignores case, so two symbols differing only in letter case count as
        // equal.
        return string.Compare(this.TickerSymbol, other.TickerSymbol, true);
    }

    public string GetFilePath(DirectoryInfo snapshotDir)
    {
        throw new NotImplementedException(StringResolver.GetString(-997555030));
    }
}
