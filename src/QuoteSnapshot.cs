/*
 * Holds a version number, an ITimeValidator and a read-only list of quotes, set once in the
 * constructor (readonly fields) and returned as given through Version, GetMetadata and GetQuotes.
 */
using System.Collections.Generic;

public sealed class QuoteSnapshot<T> where T : PortfolioManager.TickerDataUtil.Quote.IReadOnlyQuote
{
    private readonly int version;
    private readonly ITimeValidator metadata;
    private readonly IReadOnlyList<T> quotes;

    public QuoteSnapshot(int version, ITimeValidator metadata, IReadOnlyList<T> quotes)
    {
        this.version = version;
        this.metadata = metadata;
        this.quotes = quotes;
    }

    public int Version { get { return this.version; } }

    public ITimeValidator GetMetadata()
    {
        return this.metadata;
    }

    public IReadOnlyList<T> GetQuotes()
    {
        return this.quotes;
    }
}
