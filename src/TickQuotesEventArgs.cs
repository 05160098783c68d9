/*
 * Event data pairing the TickerObjectId that produced quotes with the IQuote array; both are
 * stored as given, without null checks and without copying the array.
 */
using System;

public sealed class TickQuotesEventArgs : EventArgs
{
    private readonly TickerObjectId source;

    private readonly IQuote[] tickQuotes;

    public TickQuotesEventArgs(TickerObjectId source, IQuote[] tickQuotes)
    {
        this.source = source;
        this.tickQuotes = tickQuotes;
    }

    public TickerObjectId GetSource()
    {
        return source;
    }

    public IQuote[] TickQuotes
    {
        get
        {
            return tickQuotes;
        }
    }
}
