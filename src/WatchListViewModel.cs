/*
 * Wraps a watch list for the business model and serves three derived values. These are its ticker
 * symbols grouped by market, its tickers and its trades. Each value is built by a factory held in
 * a DeferredValue. Equality uses the watch list ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Threading;
using PortfolioManager.BusinessModel;
using PortfolioManager.DatabaseModel;

public sealed class WatchListViewModel : BusinessModelItem
{
    readonly WatchListObject _watchListObject;
    DeferredValue<PropertyDependencyTree<ModelKey<MarketObject>, string>> _symbolsByMarketObjectID;
    DeferredValue<TickerList> _tickers;
    DeferredValue<TradesList> _trades;

    public WatchListViewModel(IBusinessModelState state, WatchListObject watchListObject) : base(state)
    {
        _watchListObject = watchListObject;
        // Must run before any of the derived properties is read, because they dereference these
        // fields.
        InitializeLazyValues();
    }

    /// <summary>
    /// Calling this again replaces all three deferred values with new ones.
    /// </summary>
    public void InitializeLazyValues()
    {
        _symbolsByMarketObjectID = new DeferredValue<PropertyDependencyTree<ModelKey<MarketObject>, string>>(() =>
        {
            var temp = new PropertyDependencyTree<ModelKey<MarketObject>, string>();

            foreach (var i in WatchListObject.SymbolObjects)
            {
                // Adds a symbol only if that market does not already list it. Two entries for the
                // same market with the same ticker add it once.
                if (!temp.TryGetValue(i.MarketObject.TypeSafeMarketObjectID, out var symbols) || !symbols.Contains(i.TickerSymbol))
                    temp.Add(i.MarketObject.TypeSafeMarketObjectID, i.TickerSymbol);
            }

            return temp;
        });

        _tickers = new DeferredValue<TickerList>(() =>
        {
            // Each ticker goes through the business model cache, so an existing ticker object for
            // the same data is reused.
            var tickerBaseObjects = TickerRepository.GetWatchListTickers(false, WatchListObject).Select(a => BusinessModelState.BusinessModelCache.GetOrCreateTicker(BusinessModelState, a));
            return new TickerList(BusinessModelState, tickerBaseObjects);
        });

        _trades = new DeferredValue<TradesList>(() =>
        {
            var currency = BusinessModelState.Session.UserObject.CurrencyObject;

            // The shared trade filter is cloned so that adding this watch list's filter does not
            // change it for other users of the state.
            var tradeFilter = BusinessModelState.TradeFilterList.Clone();
            tradeFilter.AddFilter(SourceDescriptor.FromWatchLists(WatchListObject.TypeSafeWatchListObjectID));
            return new TradesList(BusinessModelState, currency, tradeFilter);
        });
    }

    public WatchListObject WatchListObject { get { return _watchListObject; } }
    public String Name { get { return WatchListObject.Name; } }
    public IReadOnlyDictionary<ModelKey<MarketObject>, IReadOnlyCollection<String>> SymbolsByMarketObjectID { get { return _symbolsByMarketObjectID.Value; } }
    public TickerList Tickers { get { return _tickers.Value; } }
    public TradesList Trades { get { return _trades.Value; } }

    public override Boolean Equals(Object obj)
    {
        if (obj == null)
            return false;

        if (GetType() != obj.GetType())
            return false;

        var other = (WatchListViewModel)obj;
        return WatchListObject.TypeSafeWatchListObjectID == other.WatchListObject.TypeSafeWatchListObjectID;

    }

    public override Int32 GetHashCode()
    {
        // The hash comes from Oid, while Equals compares the type-safe watch list ID.
        return WatchListObject.Oid.GetHashCode();
    }

    protected override void OnTransitionFromThread(Dispatcher dispatcher, ConditionalWeakTable<IDispatcherAware, object> state)
    {
        base.OnTransitionFromThread(dispatcher, state);

        // Only values that have already been created are attached, so a thread transition does not
        // force trades or tickers to be built.
        if (_trades.HasValue())
        {
            Trades.Attach(dispatcher, state);
        }

        if (_tickers.HasValue())
        {
            Tickers.Attach(dispatcher, state);
        }
    }
}
