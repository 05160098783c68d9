using System.Collections.Generic;
using PortfolioManager.DatabaseModel;
using PortfolioManager.TickerDataUtil.Quote;

/// <summary>
/// Loads up to count stored quotes of a ticker (the quote files of TickerDataStore).
/// </summary>
public delegate IEnumerable<T> QuoteSelector<T>(ModelKey<TickerBaseObject> tickerKey, int count) where T : IReadOnlyQuote;

/// <summary>
/// End-of-day quotes of a ticker, backed by its end-of-day quote file.
/// </summary>
public sealed class TickerOHLCVData : QuoteCache<IOpenInterestQuote>
{
    public TickerOHLCVData(ModelKey<TickerBaseObject> tickerKey, int requestedNumberOfQuotes)
        : base(tickerKey, requestedNumberOfQuotes, TickerDataStore.QueryEndOfDayQuotes, TickerDataStore.ReadEndOfDayQuotes)
    {
    }
}

/// <summary>
/// Realtime quotes of a ticker, backed by its realtime quote file.
/// </summary>
public sealed class RealTimeTickerQuoteData : QuoteCache<IRealtimeQuote>
{
    public RealTimeTickerQuoteData(ModelKey<TickerBaseObject> tickerKey, int requestedNumberOfQuotes)
        : base(tickerKey, requestedNumberOfQuotes, TickerDataStore.QueryRealtimeQuotes, TickerDataStore.ReadRealtimeQuotes)
    {
    }
}

/// <summary>
/// Tick quotes of a ticker, backed by its tick quote file.
/// </summary>
public sealed class TickTickerQuoteData : QuoteCache<IQuote>
{
    public TickTickerQuoteData(ModelKey<TickerBaseObject> tickerKey, int requestedNumberOfQuotes)
        : base(tickerKey, requestedNumberOfQuotes, TickerDataStore.QueryTickQuotes, TickerDataStore.ReadTickQuotes)
    {
    }
}
