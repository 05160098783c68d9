using PortfolioManager.TickerDataUtil.Quote;
using System;

/// <summary>
/// Read-only tick quote (last trade with its size, best bid and ask with their sizes) that can be
/// copied, optionally to another time.
/// </summary>
public interface IQuote : IReadOnlyQuote
{
    double Last { get; }

    double LastSize { get; }

    double Bid { get; }

    double BidSize { get; }

    double Ask { get; }

    double AskSize { get; }

    new TickQuote Clone();

    new TickQuote CloneTo(DateTime dateTime);
}
