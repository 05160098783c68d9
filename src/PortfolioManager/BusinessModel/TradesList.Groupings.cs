/*
 * Splits this trade list into sub-lists keyed by instrument type, currency or market, and derives
 * margin and sell-exposure shares and margin amounts per key from those sub-lists. Each Create
 * method adds every trade under its key in a PropertyDependencyTree, then builds one TradesList
 * from each enumerated entry. The Register methods tie the list's count, totals and groupings to
 * the derived properties through WatchShallow. The percent and amount methods read the GroupedBy
 * properties, so they depend on both a grouping and a total.
 */
using PortfolioManager.DatabaseModel;
using PortfolioManager.Util;
using System.Collections.Generic;
using System.Linq;
using System;

namespace PortfolioManager.BusinessModel
{
    public partial class TradesList : BusinessModelCollection<TradeBase>
    {
        /// <summary>
        /// Each sub-list keeps this list's BaseCurrency, so its amounts are in the same currency as
        /// the parent.
        /// </summary>
        Dictionary<InstrumentType, TradesList> CreateInstrumentTypeGroups()
        {
            var dictionary = new PropertyDependencyTree<InstrumentType, TradeBase>();
            var result = new Dictionary<InstrumentType, TradesList>();

            foreach (var trades in BusinessModels)
                dictionary.Add(trades.InstrumentType, trades);

            foreach (var entry in dictionary)
                result.Add(entry.Key, new TradesList(BusinessModelState, BaseCurrency, entry.Value));

            return result;
        }

        void RegisterInstrumentTypeGroupLink()
        {
            // The groups are tied to BusinessModels.Count, so adding or removing a trade affects
            // GroupedByInstrumentType. Editing a trade's instrument type leaves the count
            // unchanged, so it is not covered by this watch.
            GetPropertyChangedLinks().WatchShallow(this, x => x.BusinessModels.Count, () => GroupedByInstrumentType);
        }

        /// <summary>
        /// Trades are keyed by the source currency of their buy conversion rate. Each entry's key
        /// becomes that sub-list's base currency. For example, a trade whose source currency is EUR
        /// lands in a sub-list with base currency EUR, unlike the instrument-type groups above.
        /// </summary>
        Dictionary<Currency, TradesList> CreateCurrencyGroups()
        {
            var dictionary = new PropertyDependencyTree<Currency, TradeBase>();
            var result = new Dictionary<Currency, TradesList>();

            foreach (var trades in BusinessModels)
                dictionary.Add(trades.BuyCurrencyConversionRate.SourceCurrency, trades);

            foreach (var entry in dictionary)
                result.Add(entry.Key, new TradesList(BusinessModelState, entry.Key, entry.Value));

            return result;
        }

        void RegisterCurrencyGroupLink()
        {
            GetPropertyChangedLinks().WatchShallow(this, x => x.BusinessModels.Count, () => GroupedByCurrency);
        }

        /// <summary>
        /// The market key is read through each trade's Ticker. Each sub-list takes that market's
        /// Currency as its base currency.
        /// </summary>
        Dictionary<Market, TradesList> CreateMarketGroups()
        {
            var dictionary = new PropertyDependencyTree<Market, TradeBase>();
            var result = new Dictionary<Market, TradesList>();

            foreach (var trades in BusinessModels)
                dictionary.Add(trades.Ticker.Market, trades);

            foreach (var entry in dictionary)
                result.Add(entry.Key, new TradesList(BusinessModelState, entry.Key.Currency, entry.Value));

            return result;
        }

        void LoadTickerObjectsAndLinkMarkets()
        {
            // Only the ticker base objects are collected here. Their MarketObject paths are
            // fetched in one call below, so that later reads of Ticker.Market in
            // CreateMarketGroups do not need a load per trade.
            var tickerBaseObjects = BusinessModels.Select(x => x.Ticker.TickerBaseObject);

            var unitOfWork = BusinessModelState.Session.GetSessionProvider().GetUnitOfWork();
            unitOfWork.PreFetchWithPaths(tickerBaseObjects, x => x.MarketObject);
            // This method also registers the market grouping's count link, so it stands in for a
            // separate RegisterMarketGroupLink.
            GetPropertyChangedLinks().WatchShallow(this, x => x.BusinessModels.Count, () => GroupedByMarket);
        }

        Dictionary<InstrumentType, decimal?> InstrumentTypeMarginPercents()
        {
            // The result depends on GroupedByInstrumentType, so the matching Register method below
            // watches both that grouping and TotalMargin.
            return PercentOfTotalMarginByKey(GroupedByInstrumentType);
        }

        void RegisterInstrumentTypeMarginPercentLink()
        {
            // Either input can change on its own: new prices move TotalMargin, and added trades
            // move the grouping. Watching only one would leave the percentages stale when the
            // other changes.
            GetPropertyChangedLinks().WatchShallow(this, x => x.TotalMargin, () => AssetMarginAllocationPercentByInstrumentType);
            GetPropertyChangedLinks().WatchShallow(this, x => x.GroupedByInstrumentType, () => AssetMarginAllocationPercentByInstrumentType);
        }

        Dictionary<Currency, decimal?> CurrencyMarginPercents()
        {
            return PercentOfTotalMarginByKey(GroupedByCurrency);
        }

        void RegisterCurrencyMarginPercentLink()
        {
            GetPropertyChangedLinks().WatchShallow(this, x => x.GroupedByCurrency, () => AssetMarginAllocationPercentByCurrency);
            GetPropertyChangedLinks().WatchShallow(this, x => x.TotalMargin, () => AssetMarginAllocationPercentByCurrency);
        }

        Dictionary<Market, decimal?> MarketMarginPercents()
        {
            return PercentOfTotalMarginByKey(GroupedByMarket);
        }

        void RegisterMarketMarginPercentLink()
        {
            GetPropertyChangedLinks().WatchShallow(this, x => x.GroupedByMarket, () => AssetMarginAllocationPercentByMarket);
            GetPropertyChangedLinks().WatchShallow(this, x => x.TotalMargin, () => AssetMarginAllocationPercentByMarket);
        }

        Dictionary<InstrumentType, decimal?> InstrumentTypeExposurePercents()
        {
            // The exposure share is measured against TotalSellNetAmount rather than margin.
            return PercentOfTotalSellNetAmountByKey(GroupedByInstrumentType);
        }

        void RegisterInstrumentTypeExposureLink()
        {
            GetPropertyChangedLinks().WatchShallow(this, x => x.TotalSellNetAmount, () => AssetMarketExposureAllocationPercentByInstrumentType);
            GetPropertyChangedLinks().WatchShallow(this, x => x.GroupedByInstrumentType, () => AssetMarketExposureAllocationPercentByInstrumentType);
        }

        Dictionary<Currency, decimal?> CurrencyExposurePercents()
        {
            return PercentOfTotalSellNetAmountByKey(GroupedByCurrency);
        }

        void RegisterCurrencyExposureLink()
        {
            GetPropertyChangedLinks().WatchShallow(this, x => x.TotalSellNetAmount, () => AssetMarketExposureAllocationPercentByCurrency);
            GetPropertyChangedLinks().WatchShallow(this, x => x.GroupedByCurrency, () => AssetMarketExposureAllocationPercentByCurrency);
        }

        Dictionary<Market, decimal?> MarketExposurePercents()
        {
            return PercentOfTotalSellNetAmountByKey(GroupedByMarket);
        }

        void RegisterMarketExposureLink()
        {
            GetPropertyChangedLinks().WatchShallow(this, x => x.TotalSellNetAmount, () => AssetMarketExposureAllocationPercentByMarket);
            GetPropertyChangedLinks().WatchShallow(this, x => x.GroupedByMarket, () => AssetMarketExposureAllocationPercentByMarket);
        }

        Dictionary<InstrumentType, Money> InstrumentTypeMarginAmounts()
        {
            // These are money amounts per key rather than percentages, but they are watched with
            // the same two inputs as the margin percents.
            return MarginByKey(GroupedByInstrumentType);
        }

        void RegisterInstrumentTypeMarginAmountLink()
        {
            GetPropertyChangedLinks().WatchShallow(this, x => x.TotalMargin, () => AssetMarginAllocationAmountByInstrumentType);
            GetPropertyChangedLinks().WatchShallow(this, x => x.GroupedByInstrumentType, () => AssetMarginAllocationAmountByInstrumentType);
        }

        Dictionary<Currency, Money> CurrencyMarginAmounts()
        {
            return MarginByKey(GroupedByCurrency);
        }
    }
}
