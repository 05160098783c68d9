using System;

namespace PortfolioManager.TickerDataUtil.Quote
{
    /// <summary>
    /// Quote helpers for the formula functions: the empty quote of each quote type, returned when
    /// no cached quote is found, and the time stamp of each quote type.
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

        /// <summary>
        /// Rounds a time down to the stamp a quote of the given type carries: an end-of-day quote
        /// keeps the day, a realtime quote the second, a tick the exact time.
        /// </summary>
        public static DateTime OffsetByQuoteType(DateTime dateTime, TickerQuotesType quotesType)
        {
            switch (quotesType)
            {
                case TickerQuotesType.EndOfDay:
                    return DateTimeExtensions.RoundDownToInterval(dateTime, TimeSpan.TicksPerDay);
                case TickerQuotesType.Realtime:
                    return DateTimeExtensions.RoundDownToInterval(dateTime, TimeSpan.TicksPerSecond);
                case TickerQuotesType.Tick:
                    return dateTime;
                default:
                    throw new ArgumentOutOfRangeException(nameof(quotesType), quotesType, null);
            }
        }
    }
}
