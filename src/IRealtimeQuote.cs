/*
 * Read-only quote that can copy itself, optionally given a DateTime.
 */
using PortfolioManager.TickerDataUtil.Quote;
using System;

public interface IRealtimeQuote : IReadOnlyQuote
{
    RealtimeQuote Clone();

    RealtimeQuote CloneTo(DateTime dateTime);
}
