/*
 * Wraps one ticker's three quote stores (end of day, realtime and tick) and the instrument object
 * chosen for it, and exposes them through getters. The constructor builds each store from the
 * ticker's ID, capped by its own limit from the user ticker-data settings, then picks the
 * instrument by the ticker's runtime type. CreateDataSource returns delegates rather than data, so
 * each snapshot, latest quote and feed is read from these stores only when the returned set
 * invokes them.
 */
using System;
using PortfolioManager.DatabaseModel;

/// <summary>
/// Holds the quote data of a ticker
/// </summary>
public sealed class TickerDataSource
{
    private readonly TickerOHLCVData m_TickerOHLCVData;
    private readonly RealTimeTickerQuoteData m_RealTimeTickerQuoteData;
    private readonly TickTickerQuoteData m_TickTickerQuoteData;
    private readonly InstrumentBase m_TickerSource;

    /// <summary>
    /// Initializes
    /// </summary>
    public TickerDataSource(TickerBaseObject Ticker)
    {
        m_TickerOHLCVData = new TickerOHLCVData(Ticker.TypeSafeTickerBaseObjectID, AppSettingsStore.Instance.UserTickerDataSettings.MaxEndOfDayQuotes);
        m_RealTimeTickerQuoteData = new RealTimeTickerQuoteData(Ticker.TypeSafeTickerBaseObjectID, AppSettingsStore.Instance.UserTickerDataSettings.MaxRealtimeQuotes);
        m_TickTickerQuoteData = new TickTickerQuoteData(Ticker.TypeSafeTickerBaseObjectID, AppSettingsStore.Instance.UserTickerDataSettings.MaxTickQuotes);

        // The type checks run in order and the first match returns, so m_TickerSource is set
        // exactly once. A ticker of none of the three types raises an exception whose message ends
        // with its runtime type, after the three quote stores were already built.
        if (Ticker is StockTickerObject)
        {
            m_TickerSource = new StockInfoController(Ticker.Symbol, (StockTickerObject)Ticker);
            return;
        }
        if (Ticker is CurrencyPairTickerObject)
        {
            m_TickerSource = new CurrencyPairModel(Ticker.Symbol, (CurrencyPairTickerObject)Ticker);
            return;
        }
        if (Ticker is FuturesTickerObject)
        {
            m_TickerSource = new FuturesInfoHolder(Ticker.Symbol, (FuturesTickerObject)Ticker);
            return;
        }
        throw new Exception(StringResolver.GetString(-997511601) + Ticker.GetType());
    }

    /// <summary>
    /// The end of day quotes
    /// </summary>
    public TickerOHLCVData GetEndOfDayQuotes()
    {
        return m_TickerOHLCVData;
    }

    /// <summary>
    /// The realtime quotes
    /// </summary>
    public RealTimeTickerQuoteData GetRealtimeQuotes()
    {
        return m_RealTimeTickerQuoteData;
    }
    
    /// <summary>
    /// The tick quotes
    /// </summary>
    public TickTickerQuoteData GetTickQuotes()
    {
        return m_TickTickerQuoteData;
    }

    /// <summary>
    /// The instrument of the ticker
    /// </summary>
    public InstrumentBase GetTickerSource()
    {
        return m_TickerSource;
    }

    /// <summary>
    /// Creates the providers for all quote data of the ticker
    /// </summary>
    public LazyProviderSet CreateDataSource()
    {
        // The LazyProviderSet constructor takes its arguments in this order: three snapshot
        // providers, then three latest-quote providers, then the feed. The realtime and tick
        // latest-quote providers are lambdas; the others point at the private methods below.
        return new LazyProviderSet(
            new Func<QuoteSnapshot<IOpenInterestQuote>>(GetEndOfDaySnapshot),
            new Func<QuoteSnapshot<IRealtimeQuote>>(GetRealtimeSnapshot),
            new Func<QuoteSnapshot<IQuote>>(GetTickSnapshot),
            new Func<OptionalValue<IOpenInterestQuote>>(GetLatestEndOfDayQuote),
            new Func<OptionalValue<IRealtimeQuote>>(() => GetRealtimeQuotes().GetLatestQuote()),
            new Func<OptionalValue<IQuote>>(() => GetTickQuotes().GetLatestQuote()),
            new Func<FeedDescriptor>(GetFeed));
    }

    private QuoteSnapshot<IOpenInterestQuote> GetEndOfDaySnapshot()
    {
        return GetEndOfDayQuotes().GetPage();
    }

    private QuoteSnapshot<IRealtimeQuote> GetRealtimeSnapshot()
    {
        return GetRealtimeQuotes().GetPage();
    }

    private QuoteSnapshot<IQuote> GetTickSnapshot()
    {
        return GetTickQuotes().GetPage();
    }

    private OptionalValue<IOpenInterestQuote> GetLatestEndOfDayQuote()
    {
        return GetEndOfDayQuotes().GetLatestQuote();
    }

    /// <summary>
    /// The feed descriptor comes from the instrument picked in the constructor by ticker type.
    /// </summary>
    private FeedDescriptor GetFeed()
    {
        return GetTickerSource().GetFeedDescriptor();
    }
}
