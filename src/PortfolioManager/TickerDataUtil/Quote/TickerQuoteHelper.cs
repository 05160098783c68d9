using System;

namespace PortfolioManager.TickerDataUtil.Quote
{
    /// <summary>
    /// Quote helpers for the formula functions: the empty quote of each quote type, returned when
    /// no cached quote is found.
    /// </summary>
    public static class TickerQuoteHelper
    {
        public static IReadOnlyQuote EmptyQuoteFor(TickerQuotesType quotesType)
        {
            switch (quotesType)
            {
                case TickerQuotesType.EndOfDay:
                    return EndOfDayQuote.Empty;
                case TickerQuotesType.Realtime:
                    return RealtimeQuote.Empty;
                case TickerQuotesType.Tick:
                    return TickQuote.Empty;
                default:
                    throw new ArgumentOutOfRangeException(nameof(quotesType), quotesType, null);
            }
        }
    }
}
