/*
 * Keeps the host's data-feed map, keyed by ticker id, in step with the user's database and hands
 * out quote data sources from it. SyncSubscriptions picks a loader by the engine mode. The loader
 * gets or creates a client context per ticker and, the first time a ticker appears in that pass,
 * gives its context a new channel and a session of flagged services. It returns the set of tickers
 * seen, and map entries outside that set are then removed. Session look-back periods come from the
 * user data-feed settings. ResolveRequest finds a ticker's context, refreshes its quote caches
 * fully or only when short, and wraps the channel's data source, or returns a Failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using DevExpress.Xpo;
using PortfolioManager.DataFeed.Core.Engine.Module;
using PortfolioManager.DatabaseModel;

public sealed class SubscriptionPlanner : UserViewModelBase
{
    public SubscriptionPlanner(ModelKey<UserObject> user, System.Windows.Threading.Dispatcher dispatcher, IDataFeedHost host) : base(host, user, dispatcher)
    {
    }

    #region Private Method

    /// <summary>
    /// Turns on the ticker-info and end-of-day services and sets the end-of-day period to start the configured
    /// number of years before now, open-ended. Other settings on the container stay as they were.
    /// </summary>
    private static void SetEndOfDayCore(ServiceContainer serviceContainer)
    {
        // Example: with a limit of 5 years the end-of-day period starts five years before the
        // current UTC time and ends at DateTime.MaxValue. The ticker-info service is flagged but
        // given no period.
        var utcNow = DateTime.UtcNow;
        serviceContainer.GetTickerInfoService().SetFlagged(true);
        serviceContainer.GetEndOfDayService().SetFlagged(true);
        serviceContainer.GetEndOfDayService().SetPeriod(new DateTime[] { utcNow.AddYears(-AppSettingsStore.Instance.UserDataFeedSettings.MaximumNumberOfYearsOfEndOfDayDataToDownload), DateTime.MaxValue });
    }

    /// <summary>
    /// Session for tickers that only need end-of-day history: a new container with nothing set but
    /// what SetEndOfDayCore sets.
    /// </summary>
    private static ServiceContainer DetermineIntervalIndicatorData()
    {
        var intervalIndicatorData = new ServiceContainer();
        SubscriptionPlanner.SetEndOfDayCore(intervalIndicatorData);
        return intervalIndicatorData;
    }

    /// <summary>
    /// Full open-ended session: end-of-day from SetEndOfDayCore plus realtime and tick periods
    /// reaching back a number of days from now. Example: with limits of 30 and 5 days, realtime
    /// starts 30 days ago and tick 5 days ago, both ending at DateTime.MaxValue. utcNow is read
    /// once so both starts use the same instant; SetEndOfDayCore reads the clock separately.
    /// </summary>
    private static void SetCore(ServiceContainer serviceContainer)
    {
        var utcNow = DateTime.UtcNow;
        SubscriptionPlanner.SetEndOfDayCore(serviceContainer);

        serviceContainer.GetRealtimeService().SetFlagged(true);
        serviceContainer.GetRealtimeService().SetPeriod(new DateTime[] { utcNow.AddDays(-AppSettingsStore.Instance.UserDataFeedSettings.MaximumNumberOfDaysOfRealtimeDataToDownload), DateTime.MaxValue });

        serviceContainer.GetTickService().SetFlagged(true);
        serviceContainer.GetTickService().SetPeriod(new DateTime[] { utcNow.AddDays(-AppSettingsStore.Instance.UserDataFeedSettings.MaximumNumberOfDaysOfTickDataToDownload), DateTime.MaxValue });
    }

    private static ServiceContainer DetermineRealTimeIndicatorData()
    {
        var realTimeIndicatorData = new ServiceContainer();
        SubscriptionPlanner.SetCore(realTimeIndicatorData);
        return realTimeIndicatorData;
    }

    /// <summary>
    /// Session bounded by one trade. It is called once per trade of a ticker, so several trades add
    /// to the same container. The look-back starts are computed up front because both branches
    /// clamp against them.
    /// </summary>
    private static void SetCore(ServiceContainer serviceContainer, OpenTradeBaseObject openTradeBaseObject)
    {
        var now = DateTime.UtcNow;
        var realtimeFrom = now.AddDays(-AppSettingsStore.Instance.UserDataFeedSettings.MaximumNumberOfDaysOfRealtimeDataToDownload);
        var tickFrom = now.AddDays(-AppSettingsStore.Instance.UserDataFeedSettings.MaximumNumberOfDaysOfTickDataToDownload);

        SubscriptionPlanner.SetEndOfDayCore(serviceContainer);

        // When the current quantity's SoldStatus is None, tick and realtime are flagged and start
        // at the later of the look-back start and the trade's transaction time. Example: with a
        // realtime limit of 30 days, a trade opened 10 days ago makes realtime start 10 days ago,
        // while a trade opened 60 days ago makes it start 30 days ago.
        if (openTradeBaseObject.CurrentOpenTradeQuantityObject.SoldStatus == OpenTradeSoldStatus.None)
        {
            serviceContainer.GetTickService().SetFlagged(true);
            serviceContainer.GetTickService().SetPeriod(new DateTime[] { MathHelpers.Max(tickFrom, openTradeBaseObject.TransactionDateTime), DateTime.MaxValue });

            serviceContainer.GetRealtimeService().SetFlagged(true);
            serviceContainer.GetRealtimeService().SetPeriod(new DateTime[] { MathHelpers.Max(realtimeFrom, openTradeBaseObject.TransactionDateTime), DateTime.MaxValue });

            // The return keeps the closing-trade handling below from running in this case.
            return;
        }

        // Otherwise realtime gets one-element periods: one at the clamped open time and one per
        // closing transaction, each clamped the same way. Flags and the tick service are not
        // changed in this branch.
        serviceContainer.GetRealtimeService().SetPeriod(new DateTime[] { MathHelpers.Max(realtimeFrom, openTradeBaseObject.TransactionDateTime) });

        foreach (var openTradeQuantityObject in openTradeBaseObject.OpenTradeQuantityObjects)
        {
            foreach (var closeTradeQuantityObject in openTradeQuantityObject.CloseTradeQuantityObjects)
            {
                serviceContainer.GetRealtimeService().SetPeriod(new DateTime[] { MathHelpers.Max(realtimeFrom, closeTradeQuantityObject.CloseTradeBaseObject.TransactionDateTime) });
            }
        }
    }

    private static ServiceContainer DetermineRealTimeIndicatorData(OpenTradeBaseObject openTradeBaseObject)
    {
        var realTimeIndicatorData = new ServiceContainer();
        SubscriptionPlanner.SetCore(realTimeIndicatorData, openTradeBaseObject);
        return realTimeIndicatorData;
    }

    private static TickerDataSource DetermineDataSource(TickerBaseObject tickerObject)
    {
        return new TickerDataSource(tickerObject);
    }

    #endregion

    #region Public Method

    /// <summary>
    /// Only the Smart and Normal modes are handled; any other value throws before the map is
    /// touched.
    /// </summary>
    public void SyncSubscriptions()
    {
        var dataFeedEngineModeType = AppSettingsStore.Instance.UserDataFeedSettings.DataFeedEngineModeType;

        HashSet<TickerObjectId> symbolSet;
        if (dataFeedEngineModeType == DataFeedEngineModeType.Smart)
        {
            symbolSet = this.LoadBackTestSymbolSet();
        }
        else if (dataFeedEngineModeType == DataFeedEngineModeType.Normal)
        {
            symbolSet = this.LoadNormalSymbolSet();
        }
        else { throw new InvalidEnumException(dataFeedEngineModeType, StringResolver.GetString(-997512264)); }

        // Keys minus the loaded set is copied with ToArray before removing, because removing from
        // the map while its key collection is still being enumerated could invalidate the
        // enumeration. A failed Remove is logged and the loop goes on.
        foreach (var symbol in ((IEnumerable<TickerObjectId>)this.GetHost().GetDataFeedMap().Keys).Except(symbolSet).ToArray())
        {
            if (!(this.GetHost().GetDataFeedMap().Remove(symbol))) { this.GetLogWriter().LogError(StringResolver.GetString(-997512283), StringResolver.GetString(-997513117), StringResolver.GetString(-997512264), 147); }
        }
    }

    /// <summary>
    /// Smart mode fills the set in three passes: open trades, then currency conversion pairs, then
    /// every ticker. The first pass that reaches a ticker decides its channel and session, and
    /// later passes skip tickers already in the set. Because the set starts empty on each call, a
    /// context kept in the map from an earlier sync still gets a new channel and session when first
    /// reached here.
    /// </summary>
    private HashSet<TickerObjectId> LoadBackTestSymbolSet()
    {
        var db = new LazyDataContext(this.GetUserKey(), false, false);
        var symbolSet = new HashSet<TickerObjectId>();
        var openTrades = db.GetOpenTradeQueryBuilder().GetAllOpenTrades().DatabaseModelObjectCollection;
        var unitOfWork = db.GetSessionProvider().GetUnitOfWork();
        // These four paths are the navigation properties the loop and SetCore read: the ticker,
        // the quantity objects, their close quantities and the close trades. They are fetched
        // through the unit of work before the loop starts.
        var expressionList = new Expression<Func<OpenTradeBaseObject, object>>[4];
        expressionList[0] = (openTrade) => openTrade.TickerBaseObject;
        expressionList[1] = (openTrade) => openTrade.OpenTradeQuantityObjects;
        expressionList[2] = (openTrade) => CollectionExtensions.Each(openTrade.OpenTradeQuantityObjects).CloseTradeQuantityObjects;
        expressionList[3] = (openTrade) => CollectionExtensions.Each(CollectionExtensions.Each(openTrade.OpenTradeQuantityObjects).CloseTradeQuantityObjects).CloseTradeBaseObject;
        UnitOfWorkExtensions.PreFetchWithPaths<OpenTradeBaseObject>(unitOfWork, openTrades, expressionList);

        foreach (var openTrade in openTrades)
        {
            var tickerObject = openTrade.TickerBaseObject;
            var symbol = (TickerObjectId)tickerObject;
            var clientContext = this.GetHost().GetDataFeedMap().GetOrCreate(symbol, (MarketObjectWrapper)tickerObject.MarketObject);
            if (!(symbolSet.Contains(symbol)))
            {
                clientContext.SetChannel(SubscriptionPlanner.DetermineDataSource(tickerObject));
                // First trade for this ticker: a new channel and a session bounded by this trade.
                clientContext.SetSession(SubscriptionPlanner.DetermineRealTimeIndicatorData(openTrade));
            }
            else
            {
                // Later trades of the same ticker add their periods into the existing session
                // rather than replacing it.
                SubscriptionPlanner.SetCore(clientContext.GetSession(), openTrade);
            }
            symbolSet.Add(symbol);
        }

        // Currency pairs used for conversion get the full open-ended session unless a trade on the
        // same ticker already set one up.
        var conversionMaps = db.GetCurrencyConversionMapProvider().GetMaps().DatabaseModelObjectCollection;
        unitOfWork = db.GetSessionProvider().GetUnitOfWork();
        var currencyExpressionList = new Expression<Func<CurrencyConversionMapObject, object>>[1];
        currencyExpressionList[0] = (conversionMap) => conversionMap.CurrencyPairTickerObject;
        UnitOfWorkExtensions.PreFetchWithPaths<CurrencyConversionMapObject>(unitOfWork, conversionMaps, currencyExpressionList);

        foreach (var conversionMap in conversionMaps)
        {
            var currencyPairTickerObject = conversionMap.CurrencyPairTickerObject;
            var symbol = (TickerObjectId)(TickerBaseObject)currencyPairTickerObject;
            var clientContext = this.GetHost().GetDataFeedMap().GetOrCreate(symbol, (MarketObjectWrapper)currencyPairTickerObject.MarketObject);
            if (!(symbolSet.Contains(symbol)))
            {
                clientContext.SetChannel(SubscriptionPlanner.DetermineDataSource(currencyPairTickerObject));
                clientContext.SetSession(SubscriptionPlanner.DetermineRealTimeIndicatorData());
            }
            symbolSet.Add(symbol);
        }
        // Any ticker not reached by a trade or a conversion map gets only end-of-day data.
        foreach (var tickerObject in db.GetTickerRepository().GetTickers().DatabaseModelObjectCollection)
        {
            var symbol = (TickerObjectId)tickerObject;
            var clientContext = this.GetHost().GetDataFeedMap().GetOrCreate(symbol, (MarketObjectWrapper)tickerObject.MarketObject);
            if (!(symbolSet.Contains(symbol)))
            {
                clientContext.SetChannel(SubscriptionPlanner.DetermineDataSource(tickerObject));
                clientContext.SetSession(SubscriptionPlanner.DetermineIntervalIndicatorData());
            }
            symbolSet.Add(symbol);
        }

        return symbolSet;
    }

    /// <summary>
    /// Normal mode: every ticker gets the full open-ended session with no trade bounds. The set
    /// check only skips a ticker that appears twice in the collection.
    /// </summary>
    private HashSet<TickerObjectId> LoadNormalSymbolSet()
    {
        var db = new LazyDataContext(this.GetUserKey(), false, false);
        var symbolSet = new HashSet<TickerObjectId>();

        foreach (var tickerObject in db.GetTickerRepository().GetTickers().DatabaseModelObjectCollection)
        {
            var symbol = (TickerObjectId)tickerObject;
            var clientContext = this.GetHost().GetDataFeedMap().GetOrCreate(symbol, (MarketObjectWrapper)tickerObject.MarketObject);
            if (!(symbolSet.Contains(symbol)))
            {
                clientContext.SetChannel(SubscriptionPlanner.DetermineDataSource(tickerObject));
                clientContext.SetSession(SubscriptionPlanner.DetermineRealTimeIndicatorData());
            }
            symbolSet.Add(symbol);
        }

        return symbolSet;
    }

    /// <summary>
    /// The name lookup runs in its own UnitOfWork, disposed in finally even when the lookup throws.
    /// An unknown symbol and market pair gives a Failure naming both.
    /// </summary>
    public EvaluationResult<LazyProviderSet> ResolveRequest(string symbolName, string marketName)
    {
        EvaluationResult<LazyProviderSet> result;
        var unitOfWork = new UnitOfWork();
        try
        {
            TickerObjectId symbol;
            if (TickerRepository.TryGetTicker(unitOfWork, false, symbolName, marketName, out symbol))
            {
                result = this.ResolveRequest(symbol);
            }
            else
            {
                result = SubscriptionPlanner.CreateFailure(symbolName, marketName);
            }
        }
        finally { unitOfWork.Dispose(); }

        return result;
    }

    /// <summary>
    /// Same lookup as the two-argument overload, then hands the id to the validator-based overload
    /// so that caches are refreshed only when short.
    /// </summary>
    public EvaluationResult<LazyProviderSet> ResolveRequest(string symbolName, string marketName, ITimeValidator timeValidator)
    {
        EvaluationResult<LazyProviderSet> result;
        var unitOfWork = new UnitOfWork();
        try
        {
            TickerObjectId symbol;
            if (TickerRepository.TryGetTicker(unitOfWork, false, symbolName, marketName, out symbol))
            {
                result = this.ResolveRequest(symbol, timeValidator);
            }
            else
            {
                result = SubscriptionPlanner.CreateFailure(symbolName, marketName);
            }
        }
        finally { unitOfWork.Dispose(); }

        return result;
    }

    /// <summary>
    /// Refreshes all three quote caches of the channel every time, then builds a data source. A
    /// ticker missing from the map gives a Failure with its Oid.
    /// </summary>
    public EvaluationResult<LazyProviderSet> ResolveRequest(TickerObjectId symbol)
    {
        EvaluationResult<LazyProviderSet> result;
        ClientContext clientContext;
        if (this.GetHost().GetDataFeedMap().TryGetValue(symbol, out clientContext))
        {
            clientContext.GetChannel().GetEndOfDayQuotes().Refresh();
            clientContext.GetChannel().GetRealtimeQuotes().Refresh();
            clientContext.GetChannel().GetTickQuotes().Refresh();
            result = new EvaluationResult<LazyProviderSet>(clientContext.GetChannel().CreateDataSource());
        }
        else
        {
            result = SubscriptionPlanner.CreateFailure(symbol);
        }

        return result;
    }

    /// <summary>
    /// Purges a cache only when its in-memory quotes cover less of the requested range than its
    /// stored range does, or when its in-memory range is not ordered. Caches that cover the range
    /// stay as they are.
    /// </summary>
    public EvaluationResult<LazyProviderSet> ResolveRequest(TickerObjectId symbol, ITimeValidator timeValidator)
    {
        ClientContext clientContext;
        if (this.GetHost().GetDataFeedMap().TryGetValue(symbol, out clientContext))
        {
            // The end-of-day, realtime and tick caches are checked one after another with the same
            // test.
            var ratePair = clientContext.GetChannel().GetEndOfDayQuotes().GetDateRange();
            var baseGap = SubscriptionPlanner.DetermineGap(timeValidator, ratePair.GetBaseRate());
            var quoteGap = SubscriptionPlanner.DetermineGap(timeValidator, ratePair.GetQuoteRate());
            // baseGap is how far the stored range (database and memory) falls short of the
            // validator, quoteGap how far the in-memory range does. If memory falls short by more
            // than the stored range does, the cache is purged so the next load brings the rest in.
            if (baseGap < quoteGap || !ratePair.GetQuoteRate().IsOrdered(false))
            {
                clientContext.GetChannel().GetEndOfDayQuotes().Refresh();
            }

            ratePair = clientContext.GetChannel().GetRealtimeQuotes().GetDateRange();
            baseGap = SubscriptionPlanner.DetermineGap(timeValidator, ratePair.GetBaseRate());
            quoteGap = SubscriptionPlanner.DetermineGap(timeValidator, ratePair.GetQuoteRate());
            if (baseGap < quoteGap || !ratePair.GetQuoteRate().IsOrdered(false))
            {
                clientContext.GetChannel().GetRealtimeQuotes().Refresh();
            }

            ratePair = clientContext.GetChannel().GetTickQuotes().GetDateRange();
            baseGap = SubscriptionPlanner.DetermineGap(timeValidator, ratePair.GetBaseRate());
            quoteGap = SubscriptionPlanner.DetermineGap(timeValidator, ratePair.GetQuoteRate());
            if (baseGap < quoteGap || !ratePair.GetQuoteRate().IsOrdered(false))
            {
                clientContext.GetChannel().GetTickQuotes().Refresh();
            }

            return new EvaluationResult<LazyProviderSet>(clientContext.GetChannel().CreateDataSource());
        }

        return SubscriptionPlanner.CreateFailure(symbol);
    }
    #endregion

    #region Private Method

    /// <summary>
    /// Failure is converted to the result type by an explicit cast. The message is a format string
    /// from StringResolver filled with the symbol and market names.
    /// </summary>
    private static EvaluationResult<LazyProviderSet> CreateFailure(string symbolName, string marketName)
    {
        return (EvaluationResult<LazyProviderSet>)new Failure(string.Format(StringResolver.GetString(-997512983), symbolName, marketName));
    }

    private static EvaluationResult<LazyProviderSet> CreateFailure(TickerObjectId symbol)
    {
        return (EvaluationResult<LazyProviderSet>)new Failure(string.Format(StringResolver.GetString(-997513028), symbol.Oid));
    }

    /// <summary>
    /// Sums how much of the required range lies outside the available one: time missing at the
    /// start plus time missing at the end. Example: required days 1 to 31 and available days 5 to
    /// 28 give 4 + 3 = 7 days. Returns zero when either range fails its IsOrdered check, so an
    /// unordered range never counts as short here; ResolveRequest checks the in-memory range's
    /// order separately.
    /// </summary>
    private static TimeSpan DetermineGap(ITimeValidator required, ITimeValidator available)
    {
        var gap = default(TimeSpan);
        if (!required.IsOrdered(true) || !available.IsOrdered(false))
        {
            return gap;
        }

        if (available.StartDate > required.StartDate)
        {
            gap = gap.Add(available.StartDate.Value - required.StartDate.Value);
        }

        if (available.EndDate < required.EndDate)
        {
            gap = gap.Add(required.EndDate.Value - available.EndDate.Value);
        }

        return gap;
    }
    #endregion
}
