/*
 * Adds filters, aggregate properties and grouping helpers to TradesList. Each public filter method
 * passes AddFilter a predicate over a single TradeBase. The two filters that need a trade group
 * union or a watch list look it up in BusinessModelState's cache first and throw if it is not
 * there. Each public property returns the Value of its Lazy-named member. The private helpers take
 * a dictionary of grouped sub-lists and map each key to that group's TotalMargin or
 * TotalSellNetAmount, or to that amount divided by this whole list's amount.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PortfolioManager.DatabaseModel;

namespace PortfolioManager.BusinessModel
{
    public partial class TradesList : BusinessModelCollection<TradeBase>
    {
        /// <summary>
        /// Instance method because the denominator is this list's own TotalMargin, while each
        /// numerator comes from a group's TotalMargin; result keys are exactly the group keys.
        /// Example: this list has margin 1000 and a group has 250, so SafeDivideNullable(250, 1000)
        /// gives 0.25 for that key; no scaling by 100 is done here.
        /// </summary>
        private Dictionary<T, decimal?> PercentOfTotalMarginByKey<T>(IReadOnlyDictionary<T, TradesList> groups)
        {
            var result = new Dictionary<T, decimal?>();

            // Read once before the loop, so every group is divided by the same overall figure.
            var overallMargin = TotalMargin.Value;

            foreach (var kv in groups)
            {
                var groupOverallMargin = kv.Value.TotalMargin.Value;
                var groupMarginContributionPercent = DecimalMath.SafeDivideNullable(groupOverallMargin, overallMargin);

                // Allocation Percent = Group Overall Margin / Overall Margin
                result.Add(kv.Key, groupMarginContributionPercent);
            }

            return result;
        }

        /// <summary>
        /// Same pattern as PercentOfTotalMarginByKey, but both numerator and denominator are
        /// TotalSellNetAmount. Example: group 300 against an overall 1200 gives 0.25 for that key.
        /// </summary>
        private Dictionary<T, decimal?> PercentOfTotalSellNetAmountByKey<T>(IReadOnlyDictionary<T, TradesList> groups)
        {
            var result = new Dictionary<T, decimal?>();

            var overallMarketExposure = TotalSellNetAmount.Value;

            foreach (var kv in groups)
            {
                var groupOverallMarketExposure = kv.Value.TotalSellNetAmount.Value;
                var groupMarketExposureContributionPercent = DecimalMath.SafeDivideNullable(groupOverallMarketExposure, overallMarketExposure);

                // Allocation Percent = Group Market Exposure / Overall Market Exposure
                result.Add(kv.Key, groupMarketExposureContributionPercent);
            }

            return result;
        }

        /// <summary>
        /// Static, because it needs nothing from this list: it copies each group's
        /// TotalSellNetAmount Money under the same key.
        /// </summary>
        private static Dictionary<T, Money> SellNetAmountByKey<T>(IReadOnlyDictionary<T, TradesList> groups)
        {
            var result = new Dictionary<T, Money>();

            foreach (var kv in groups)
                result.Add(kv.Key, kv.Value.TotalSellNetAmount);

            return result;
        }

        /// <summary>
        /// Same as SellNetAmountByKey but copies each group's TotalMargin.
        /// </summary>
        private static Dictionary<T, Money> MarginByKey<T>(IReadOnlyDictionary<T, TradesList> groups)
        {
            var result = new Dictionary<T, Money>();

            foreach (var kv in groups)
                result.Add(kv.Key, kv.Value.TotalMargin);

            return result;
        }

        /// <summary>
        /// Sorts ascending by the selector, pairs each trade with its Ticker and keeps the first
        /// numberOfTrades. With fewer trades than requested, all of them are returned. LINQ's
        /// default comparer places null decimal? values first when ascending, so trades with no
        /// value lead this list.
        /// </summary>
        private List<Tuple<TickerBase, TradeBase>> TakeLowestTrades(int numberOfTrades, Func<TradeBase, decimal?> func)
        {
            var topTenPerformance = BusinessModels.OrderBy(func).Select(m => new Tuple<TickerBase, TradeBase>(m.Ticker, m)).Take(numberOfTrades);
            return CollectionExtensions.AsReusable(topTenPerformance);
        }

        /// <summary>
        /// Mirror of TakeLowestTrades using a descending sort, so trades whose selector yields null
        /// come last and are only reached when fewer than numberOfTrades have values.
        /// </summary>
        private List<Tuple<TickerBase, TradeBase>> TakeHighestTrades(int numberOfTrades, Func<TradeBase, decimal?> func)
        {
            var bottomTenPerformance = BusinessModels.OrderByDescending(func).Select(m => new Tuple<TickerBase, TradeBase>(m.Ticker, m)).Take(numberOfTrades);
            return CollectionExtensions.AsReusable(bottomTenPerformance);
        }

        #region PUBLIC OBJECTS

        #region Filters

        /// <summary>
        /// The four buy-date filters differ only in the comparison operator: the "Equal" variants
        /// keep a trade whose BuyDateTime equals buyDate, and the others drop it.
        /// </summary>
        public void AddWhereBuyDateLessThenEqualToFilter(DateTime buyDate)
        {
            AddFilter(m => m.BuyDateTime <= buyDate);
        }

        public void AddWhereBuyDateLessThenFilter(DateTime buyDate)
        {
            AddFilter(m => m.BuyDateTime < buyDate);
        }

        public void AddWhereBuyDateGreaterThenFilter(DateTime buyDate)
        {
            AddFilter(m => m.BuyDateTime > buyDate);
        }

        public void AddWhereBuyDateGreaterThenEqualToFilter(DateTime buyDate)
        {
            AddFilter(m => m.BuyDateTime >= buyDate);
        }

        /// <summary>
        /// These sell-date filters compare SellDateTime without checking Sold, so an unsold trade
        /// is kept or dropped by whatever SellDateTime it holds.
        /// </summary>
        public void AddWhereSellDateLessThenEqualToFilter(DateTime sellDate)
        {
            AddFilter(m => m.SellDateTime <= sellDate);
        }

        public void AddWhereSellDateLessThenFilter(DateTime sellDate)
        {
            AddFilter(m => m.SellDateTime < sellDate);
        }

        public void AddWhereSellDateGreaterThenFilter(DateTime sellDate)
        {
            AddFilter(m => m.SellDateTime > sellDate);
        }

        public void AddWhereSellDateGreaterThenEqualToFilter(DateTime sellDate)
        {
            AddFilter(m => m.SellDateTime >= sellDate);
        }

        /// <summary>
        /// The IfSold variants test Sold first, so an unsold trade is always excluded whatever its
        /// SellDateTime is.
        /// </summary>
        public void AddWhereSellDateLessThenEqualToFilterIfSold(DateTime sellDate)
        {
            AddFilter(m => m.Sold && m.SellDateTime <= sellDate);
        }

        public void AddWhereSellDateLessThenFilterIfSold(DateTime sellDate)
        {
            AddFilter(m => m.Sold && m.SellDateTime < sellDate);
        }

        public void AddWhereSellDateGreaterThenFilterIfSold(DateTime sellDate)
        {
            AddFilter(m => m.Sold && m.SellDateTime > sellDate);
        }

        public void AddWhereSellDateGreaterThenEqualToFilterIfSold(DateTime sellDate)
        {
            AddFilter(m => m.Sold && m.SellDateTime >= sellDate);
        }

        public void AddWhereOpenTradeIDFilter(ModelKey<OpenTradeBaseObject> openTradeBaseObjectID)
        {
            // Compares the trade's typed OpenTradeBaseObject ID with the given key using ==.
            AddFilter(m => m.OpenTradeBaseObject.TypeSafeOpenTradeBaseObjectID == openTradeBaseObjectID);
        }

        public void AddWhereTradeGroupIDFilter(ModelKey<TradeGroupObject> tradeGroupObjectID)
        {
            // Keeps a trade when at least one of its trade groups carries the given ID; a trade
            // with no groups is excluded.
            AddFilter(m => m.TradeGroups.BusinessModels.Any(g => g.TradeGroupObject.TypeSafeTradeGroupObjectID == tradeGroupObjectID));
        }

        public void AddWhereTradeGroupUnionIDFilter(ModelKey<TradeGroupUnionObject> tradeGroupUnionObjectID)
        {
            // The union is resolved once, when the filter is added, not each time the predicate
            // runs. If the cache has no entry the method throws BusinessModelException and adds no
            // filter.
            if (!BusinessModelState.BusinessModelCache.TryGetTradeGroupUnion(BusinessModelState, tradeGroupUnionObjectID, out TradeGroupUnion tempTradeGroupUnion))
                throw new BusinessModelException(string.Format(StringResolver.GetString(-997521188), StringResolver.GetString(-997521229)));

            // The Contains method group serves as the Any predicate: a trade passes if any of its
            // groups appears in the union's groups.
            AddFilter(m => m.TradeGroups.BusinessModels.Any(tempTradeGroupUnion.TradeGroups.BusinessModels.Contains));
        }

        public void AddWhereTickerInWatchListFilter(ModelKey<WatchListObject> watchListObjectID)
        {
            // Resolved eagerly like the trade group union: a missing watch list throws and adds no
            // filter.
            if (!BusinessModelState.BusinessModelCache.TryGetWatchList(BusinessModelState, watchListObjectID, out WatchListViewModel tempWatchList))
                throw new BusinessModelException(string.Format(StringResolver.GetString(-997521188), StringResolver.GetString(-997521249)));

            // Keeps trades whose Ticker is among the watch list's tickers at the time the
            // predicate runs.
            AddFilter(m => tempWatchList.Tickers.BusinessModels.Contains(m.Ticker));
        }

        public void AddWhereActiveBetweenInclusiveFilter(DateTime start, DateTime end)
        {
            // Keeps trades that span the whole window: bought on or before start and sold on or
            // after end. Example with day numbers: for a window of day 10 to day 20, a trade held
            // from day 5 to day 25 passes, and one bought on day 12 fails.
            AddFilter(m => m.BuyDateTime <= start && end <= m.SellDateTime);
        }

        public void AddWhereActiveBetweenExclusiveFilter(DateTime start, DateTime end)
        {
            // Keeps trades that lie inside the window: bought on or after start and sold on or
            // before end. For the same day 10 to day 20 window, a trade from day 12 to day 18
            // passes, and one from day 5 to day 25 fails.
            AddFilter(m => m.BuyDateTime >= start && m.SellDateTime <= end);
        }

        public void AddWhereInstrumentTypeFilter(InstrumentType instrumentType)
        {
            AddFilter(m => m.InstrumentType == instrumentType);
        }

        public void AddWherePositionTypeFilter(PositionType positionType)
        {
            AddFilter(m => m.PositionType == positionType);
        }

        #endregion Filters

        #region Inherited Properties and Functions

        public Currency BaseCurrency { get { return baseCurrency; } }

        /// <summary>
        /// Counts the entries in BusinessModels.
        /// </summary>
        public int Count { get { return BusinessModels.Count; } }

        #endregion Inherited Properties and Functions

        #region TradeBase - General Properties

        /// <summary>
        /// Every property below follows one pattern: its getter returns the Value of a matching
        /// Lazy-named member and does no work of its own.
        /// </summary>
        public ITimeValidator BuyDateTimeRange { get { return LazyBuyDateRange.Value; } }

        public ITimeValidator SellDateTimeRange { get { return LazySellDateRange.Value; } }

        public int BreakEvenTradesCount { get { return LazyBreakEvenTradesCount.Value; } }

        public int ProfitableTradesCount { get { return LazyProfitableTradesCount.Value; } }

        public int LosingTradesCount { get { return LazyLosingTradesCount.Value; } }

        public decimal? AverageDaysHeld { get { return LazyAverageDaysHeld.Value; } }

        public decimal? BreakEvenAverageDaysHeld { get { return LazyBreakEvenAverageDaysHeld.Value; } }

        public decimal? ProfitableAverageDaysHeld { get { return LazyProfitableAverageDaysHeld.Value; } }

        public decimal? LosingAverageDaysHeld { get { return LazyLosingAverageDaysHeld.Value; } }

        #endregion TradeBase - General Properties

        #region TradeBase - Profit / Loss Calculation Properties

        public Money TotalBuyNetAmount { get { return LazyTotalBuyNetAmount.Value; } }

        /// <summary>
        /// Both the denominator in PercentOfTotalSellNetAmountByKey and the amount copied per group
        /// in SellNetAmountByKey.
        /// </summary>
        public Money TotalSellNetAmount { get { return LazyTotalSellNetAmount.Value; } }

        public Money TotalInitialMarketExposure { get { return LazyTotalInitialMarketExposure.Value; } }

        public Money TotalFinalMarketExposure { get { return LazyTotalFinalMarketExposure.Value; } }

        /// <summary>
        /// The margin helpers copy this Money per group, and PercentOfTotalMarginByKey divides its
        /// Value.
        /// </summary>
        public Money TotalMargin { get { return LazyTotalMargin.Value; } }

        public Money TotalProfitLoss { get { return LazyTotalProfitLoss.Value; } }

        public Money TotalProfit { get { return LazyTotalProfit.Value; } }

        public Money TotalLoss { get { return LazyTotalLoss.Value; } }

        public Money AverageProfitLoss { get { return LazyAverageProfitLoss.Value; } }

        public Money AverageLoss { get { return LazyAverageLoss.Value; } }

        public Money AverageProfit { get { return LazyAverageProfit.Value; } }

        public decimal? AveragePercentProfitLoss { get { return LazyAveragePercentProfitLoss.Value; } }

        public decimal? AveragePercentLoss { get { return LazyAveragePercentLoss.Value; } }

        public decimal? AveragePercentProfit { get { return LazyAveragePercentProfit.Value; } }

        public decimal? AnnualizedPercentProfitLoss { get { return LazyAnnualizedPercentProfitLoss.Value; } }

        public decimal? TotalPercentProfitLoss { get { return LazyTotalPercentProfitLoss.Value; } }

        public Money TotalOriginalRisk { get { return LazyTotalOriginalRisk.Value; } }

        public Money TotalValueAtRisk { get { return LazyTotalValueAtRisk.Value; } }

        public decimal? PercentProfitable { get { return LazyPercentProfitable.Value; } }

        public decimal? PercentLosing { get { return LazyPercentLosing.Value; } }

        #endregion TradeBase - Profit / Loss Calculation Properties

        #region Performance Tracking Properties

        /// <summary>
        /// Each tuple pairs a trade with its Ticker, the same shape TakeLowestTrades and
        /// TakeHighestTrades build.
        /// </summary>
        public IReadOnlyList<Tuple<TickerBase, TradeBase>> TenBestPerformingByPercentProfitLoss { get { return LazyTenBestPercentProfitLoss.Value; } }

        public IReadOnlyList<Tuple<TickerBase, TradeBase>> TenWorstPerformingByPercentProfitLoss { get { return LazyTenWorstPercentProfitLoss.Value; } }

        public IReadOnlyList<Tuple<TickerBase, TradeBase>> TenBestPerformingByProfitLoss { get { return LazyTenBestProfitLoss.Value; } }

        public IReadOnlyList<Tuple<TickerBase, TradeBase>> TenWorstPerformingByProfitLoss { get { return LazyTenWorstProfitLoss.Value; } }

        #endregion Performance Tracking Properties

        #region Group By Properties

        /// <summary>
        /// These dictionaries of sub-lists have the shape the private ByKey helpers accept as their
        /// groups argument.
        /// </summary>
        public IReadOnlyDictionary<InstrumentType, TradesList> GroupedByInstrumentType { get { return LazyTradesByInstrumentType.Value; } }

        public IReadOnlyDictionary<Currency, TradesList> GroupedByCurrency { get { return LazyTradesByCurrency.Value; } }

        public IReadOnlyDictionary<Market, TradesList> GroupedByMarket { get { return LazyTradesByMarket.Value; } }

        #endregion Group By Properties

        #region Asset Allocation Properties

        /// <summary>
        /// The value type decimal? per key is the same shape PercentOfTotalMarginByKey and
        /// PercentOfTotalSellNetAmountByKey return.
        /// </summary>
        public IReadOnlyDictionary<InstrumentType, decimal?> AssetMarginAllocationPercentByInstrumentType { get { return LazyMarginPercentByInstrumentType.Value; } }

        public IReadOnlyDictionary<Currency, decimal?> AssetMarginAllocationPercentByCurrency { get { return LazyMarginPercentByCurrency.Value; } }

        public IReadOnlyDictionary<Market, decimal?> AssetMarginAllocationPercentByMarket { get { return LazyMarginPercentByMarket.Value; } }

        public IReadOnlyDictionary<InstrumentType, decimal?> AssetMarketExposureAllocationPercentByInstrumentType { get { return LazyExposurePercentByInstrumentType.Value; } }

        #endregion Asset Allocation Properties
    }
        #endregion PUBLIC OBJECTS
}
