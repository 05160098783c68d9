/*
 * Builds a collection of trades for one base currency and trims each trade's buy and sell expenses
 * to the active date range before the trades are added. Three public constructors differ in where
 * the trades come from: open trade objects handed in, or a session query run with a given filter
 * or with the state's own filter list. Each resolves the base currency through the state's cache,
 * turns the raw objects into trades with TradeCollector, applies the expense trimming, adds the
 * trades and then calls InitializeAggregates. A private constructor takes trades and a currency
 * already in hand and skips the query and the trimming.
 */
using System;
using System.Collections.Generic;
using PortfolioManager.DatabaseModel;

namespace PortfolioManager.BusinessModel
{

	public partial class TradesList : BusinessModelCollection<TradeBase>
	{

		#region Properties
		/// <summary>
		/// Resolved through the business model cache in the public constructors; the private
		/// constructor takes a Currency that is already resolved.
		/// </summary>
		private readonly Currency baseCurrency;
		/// <summary>
		/// Each Lazy field holds one result for the whole list, typed by what it yields: counts as
		/// int, day averages and percentages as nullable decimal, amounts as Money, rankings as
		/// lists of ticker and trade pairs, and breakdowns as dictionaries keyed by instrument
		/// type, currency or market.
		/// </summary>
		private DeferredValue<ITimeValidator> LazyBuyDateRange;
		private DeferredValue<ITimeValidator> LazySellDateRange;
		private DeferredValue<int> LazyBreakEvenTradesCount;
		private DeferredValue<int> LazyProfitableTradesCount;
		private DeferredValue<int> LazyLosingTradesCount;
		private DeferredValue<decimal?> LazyAverageDaysHeld;
		private DeferredValue<decimal?> LazyBreakEvenAverageDaysHeld;
		private DeferredValue<decimal?> LazyProfitableAverageDaysHeld;
		private DeferredValue<decimal?> LazyLosingAverageDaysHeld;
		private DeferredValue<Money> LazyTotalBuyNetAmount;
		private DeferredValue<Money> LazyTotalSellNetAmount;
		private DeferredValue<Money> LazyTotalInitialMarketExposure;
		private DeferredValue<Money> LazyTotalFinalMarketExposure;
		private DeferredValue<Money> LazyTotalMargin;
		private DeferredValue<Money> LazyTotalProfitLoss;
		private DeferredValue<Money> LazyTotalProfit;
		private DeferredValue<Money> LazyTotalLoss;
		private DeferredValue<Money> LazyAverageProfitLoss;
		private DeferredValue<Money> LazyAverageLoss;
		private DeferredValue<Money> LazyAverageProfit;
		private DeferredValue<decimal?> LazyAveragePercentProfitLoss;
		private DeferredValue<decimal?> LazyAveragePercentLoss;
		private DeferredValue<decimal?> LazyAveragePercentProfit;
		private DeferredValue<decimal?> LazyAnnualizedPercentProfitLoss;
		private DeferredValue<decimal?> LazyTotalPercentProfitLoss;
		private DeferredValue<Money> LazyTotalOriginalRisk;
		private DeferredValue<Money> LazyTotalValueAtRisk;
		private DeferredValue<decimal?> LazyPercentProfitable;
		private DeferredValue<decimal?> LazyPercentLosing;
		private DeferredValue<List<Tuple<TickerBase, TradeBase>>> LazyTenBestPercentProfitLoss;
		private DeferredValue<List<Tuple<TickerBase, TradeBase>>> LazyTenWorstPercentProfitLoss;
		private DeferredValue<List<Tuple<TickerBase, TradeBase>>> LazyTenBestProfitLoss;
		private DeferredValue<List<Tuple<TickerBase, TradeBase>>> LazyTenWorstProfitLoss;
		private DeferredValue<Dictionary<InstrumentType, TradesList>> LazyTradesByInstrumentType;
		private DeferredValue<Dictionary<Currency, TradesList>> LazyTradesByCurrency;
		private DeferredValue<Dictionary<Market, TradesList>> LazyTradesByMarket;
		private DeferredValue<Dictionary<InstrumentType, decimal?>> LazyMarginPercentByInstrumentType;
		private DeferredValue<Dictionary<Currency, decimal?>> LazyMarginPercentByCurrency;
		private DeferredValue<Dictionary<Market, decimal?>> LazyMarginPercentByMarket;
		private DeferredValue<Dictionary<InstrumentType, decimal?>> LazyExposurePercentByInstrumentType;
		private DeferredValue<Dictionary<Currency, decimal?>> LazyExposurePercentByCurrency;
		private DeferredValue<Dictionary<Market, decimal?>> LazyExposurePercentByMarket;
		private DeferredValue<Dictionary<InstrumentType, Money>> LazyMarginAmountByInstrumentType;
		private DeferredValue<Dictionary<Currency, Money>> LazyMarginAmountByCurrency;
		private DeferredValue<Dictionary<Market, Money>> LazyMarginAmountByMarket;
		private DeferredValue<Dictionary<InstrumentType, Money>> LazyExposureAmountByInstrumentType;
		private DeferredValue<Dictionary<Currency, Money>> LazyExposureAmountByCurrency;
		private DeferredValue<Dictionary<Market, Money>> LazyExposureAmountByMarket;
		private DeferredValue<Money> LazyTotalBuyBrokerageTradeExpense;
		private DeferredValue<Money> LazyTotalBrokerageTradeExpense;
		private DeferredValue<Money> LazyTotalMarginTradeExpense;
		private DeferredValue<Money> LazyTotalBuyMarginTradeExpense;
		private DeferredValue<Money> LazyAverageBuyTradeExpense;
		private DeferredValue<Money> LazyTotalBuyTradeExpense;
		private DeferredValue<Money> LazyTotalBuyOtherTradeExpense;
		private DeferredValue<Money> LazyAverageSellTradeExpense;
		private DeferredValue<Money> LazyTotalSellOtherTradeExpense;
		private DeferredValue<Money> LazyTotalTradeExpense;
		private DeferredValue<Money> LazyTotalSellTradeExpense;
		private DeferredValue<Money> LazyTotalSellBrokerageTradeExpense;
		private DeferredValue<Money> LazyTotalSellMarginTradeExpense;
		private DeferredValue<Money> LazyTotalOtherTradeExpense;

		#endregion Properties

		#region Constructors
		/// <summary>
		/// Uses the open trade objects supplied by the caller instead of querying the session,
		/// while building and trimming them with the state's TradeFilterList rather than a filter
		/// passed in.
		/// </summary>
		public TradesList(IBusinessModelState businessModelState, CurrencyObject baseCurrencyObject, IEnumerable<OpenTradeBaseObject> openTradeBaseObjects)
			: base(businessModelState)
		{
			this.baseCurrency = businessModelState.BusinessModelCache.GetOrCreateCurrency(baseCurrencyObject);
			var tradeBaseObjects = TradeCollector.BuildTrades(businessModelState, businessModelState.TradeFilterList, openTradeBaseObjects);
			// Expenses are trimmed before AddRange and InitializeAggregates run, so the list and
			// everything set up after it see only the kept expenses.
			ApplyTradeExpenses(tradeBaseObjects, businessModelState.TradeFilterList);
			this.AddRange(tradeBaseObjects);
			this.InitializeAggregates();
		}

		/// <summary>
		/// Loads open trades that match the state's own trade filter list.
		/// </summary>
		public TradesList(IBusinessModelState businessModelState, CurrencyObject baseCurrencyObject)
			: this(businessModelState, baseCurrencyObject, businessModelState.TradeFilterList)
		{
		}

		/// <summary>
		/// Queries the session itself, and the one filter passed in drives the query, the trade
		/// building and the expense trimming alike.
		/// </summary>
		public TradesList(IBusinessModelState businessModelState, CurrencyObject baseCurrencyObject, ITradeFilter tradeFilterList)
			: base(businessModelState)
		{
			this.baseCurrency = businessModelState.BusinessModelCache.GetOrCreateCurrency(baseCurrencyObject);
			var tradeBaseObjects = GetFilteredTrades(businessModelState, tradeFilterList);
			ApplyTradeExpenses(tradeBaseObjects, tradeFilterList);
			this.AddRange(tradeBaseObjects);
			this.InitializeAggregates();
		}

		/// <summary>
		/// Adds the given trades as they are, with no session query, no expense trimming and no
		/// cache lookup for the currency.
		/// </summary>
		private TradesList(IBusinessModelState businessModelState, Currency baseCurrency, IEnumerable<TradeBase> tradeBaseObjects)
			: base(businessModelState)
		{
			this.baseCurrency = baseCurrency;
			AddRange(tradeBaseObjects);
			this.InitializeAggregates();
		}

		private static IEnumerable<TradeBase> GetFilteredTrades(IBusinessModelState businessModelState, ITradeFilter tradeFilterList)
		{
			// Open trades are read through the session's open trade query builder, then
			// TradeCollector builds TradeBase objects from them under the same filter.
			var tradeBaseObjects = businessModelState.Session.GetOpenTradeQueryBuilder().GetOpenTrades(false, tradeFilterList);
			return TradeCollector.BuildTrades(businessModelState, tradeFilterList, tradeBaseObjects);
		}
		#endregion Constructors

		#region Private methods
		/// <summary>
		/// Changes the expense lists of the trades in place and returns nothing; when the filter
		/// has no data range filter, or its range is not ordered, no trade is touched.
		/// </summary>
		private static void ApplyTradeExpenses(IEnumerable<TradeBase> lazyLoadSafeTradeBaseList, ITradeFilter tradeFilterList)
		{
			// The case is chosen per trade: with no usable range every expense stays; in
			// InitialOpen mode only buy expenses dated with the opening stay; in any other mode
			// buy expenses, and sell expenses of sold trades, are cut at the range's end.
			if (tradeFilterList.DataRangeFilter() != null && tradeFilterList.DataRangeFilter().GetDataRange().IsOrdered(true))
			{
				// Fetched once for the loop, while the filter mode is read from the filter list
				// again on each trade.
				var dataRangeFilter = tradeFilterList.DataRangeFilter();
				foreach (var trade in lazyLoadSafeTradeBaseList)
				{
					// In InitialOpen mode only the buy expenses dated with the opening are kept, and
					// sell expenses are left as they are; the continue skips the range steps below.
					if (tradeFilterList.TradeFilterMode() == TradeFilterModeType.InitialOpen)
					{
						trade.BuyTradeExpenses.FilterByDifferentDate(false);
						trade.BuyTradeExpenses.ApplyFilters();
						continue;
					}
					// An ordered range has both ends, so EndDate.Value is safe here: expenses dated
					// after the range's end are left out.
					trade.BuyTradeExpenses.FilterUntil(dataRangeFilter.GetDataRange().EndDate.Value);
					// Each filter call on an expense list is followed by ApplyFilters, here and in
					// the sold branch below, before the next step reads that list.
					trade.BuyTradeExpenses.ApplyFilters();
					// Only sold trades have their sell expenses cut at the range's end; for
					// unsold trades they stay untouched.
					if (trade.Sold)
					{
						trade.SellTradeExpenses.FilterUntil(dataRangeFilter.GetDataRange().EndDate.Value);
						trade.SellTradeExpenses.ApplyFilters();
					}

				}
			}
		}
		#endregion Private methods

	}
}
