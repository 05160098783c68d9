using System;
using System.Collections.Generic;
using PortfolioManager.DatabaseModel;

namespace PortfolioManager.BusinessModel
{

	public partial class TradesList : BusinessModelCollection<TradeBase>
	{

		#region Properties
		private readonly Currency baseCurrency;
		private DeferredValue<ITimeValidator> LazyBuyTradeExpenses;
		private DeferredValue<ITimeValidator> LazySellTradeExpenses;
		private DeferredValue<int> LazyTradeCount;
		private DeferredValue<int> LazyOpenTradeCount;
		private DeferredValue<int> LazySoldTradeCount;
		private DeferredValue<decimal?> LazyTotalQuantity;
		private DeferredValue<decimal?> LazyOpenQuantity;
		private DeferredValue<decimal?> LazySoldQuantity;
		private DeferredValue<decimal?> LazyAverageQuantity;
		private DeferredValue<Money> LazyBuyValue;
		private DeferredValue<Money> LazySellValue;
		private DeferredValue<Money> LazyBuyExpenses;
		private DeferredValue<Money> LazySellExpenses;
		private DeferredValue<Money> LazyTotalExpenses;
		private DeferredValue<Money> LazyBuyNetValue;
		private DeferredValue<Money> LazySellNetValue;
		private DeferredValue<Money> LazyTotalValue;
		private DeferredValue<Money> LazyTotalGrossValue;
		private DeferredValue<Money> LazyTotalNetValue;
		private DeferredValue<Money> LazyCurrentValue;
		private DeferredValue<decimal?> LazyAverageCost;
		private DeferredValue<decimal?> LazyAverageValue;
		private DeferredValue<decimal?> LazyAverageBuyPrice;
		private DeferredValue<decimal?> LazyAverageSellPrice;
		private DeferredValue<decimal?> LazyAverageHoldingDays;
		private DeferredValue<Money> LazyMinValue;
		private DeferredValue<Money> LazyMaxValue;
		private DeferredValue<decimal?> LazyMinPrice;
		private DeferredValue<decimal?> LazyMaxPrice;
		private DeferredValue<InstrumentFormulaCollection<Tuple<TickerBase, TradeBase>>> LazyTickerTradePairs;
		private DeferredValue<InstrumentFormulaCollection<Tuple<TickerBase, TradeBase>>> LazyOpenTickerTradePairs;
		private DeferredValue<InstrumentFormulaCollection<Tuple<TickerBase, TradeBase>>> LazyBoughtTickerTradePairs;
		private DeferredValue<InstrumentFormulaCollection<Tuple<TickerBase, TradeBase>>> LazySoldTickerTradePairs;
		private DeferredValue<Dictionary<InstrumentType, TradesList>> LazyTradesByInstrumentType;
		private DeferredValue<Dictionary<Currency, TradesList>> LazyTradesByCurrency;
		private DeferredValue<Dictionary<Market, TradesList>> LazyTradesByMarket;
		private DeferredValue<Dictionary<InstrumentType, decimal?>> LazyValueByInstrumentType;
		private DeferredValue<Dictionary<Currency, decimal?>> LazyValueByCurrency;
		private DeferredValue<Dictionary<Market, decimal?>> LazyValueByMarket;
		private DeferredValue<Dictionary<InstrumentType, decimal?>> LazyPercentByInstrumentType;
		private DeferredValue<Dictionary<Currency, decimal?>> LazyPercentByCurrency;
		private DeferredValue<Dictionary<Market, decimal?>> LazyPercentByMarket;
		private DeferredValue<Dictionary<InstrumentType, Money>> LazyMoneyByInstrumentType;
		private DeferredValue<Dictionary<Currency, Money>> LazyMoneyByCurrency;
		private DeferredValue<Dictionary<Market, Money>> LazyMoneyByMarket;
		private DeferredValue<Dictionary<InstrumentType, Money>> LazyExpensesByInstrumentType;
		private DeferredValue<Dictionary<Currency, Money>> LazyExpensesByCurrency;
		private DeferredValue<Dictionary<Market, Money>> LazyExpensesByMarket;
		private DeferredValue<Money> LazyRealizedProfitLoss;
		private DeferredValue<Money> LazyUnrealizedProfitLoss;
		private DeferredValue<Money> LazyDividendIncome;
		private DeferredValue<Money> LazyInterestIncome;
		private DeferredValue<Money> LazyCommissionPaid;
		private DeferredValue<Money> LazyTaxPaid;
		private DeferredValue<Money> LazyFeesPaid;
		private DeferredValue<Money> LazyTotalIncome;
		private DeferredValue<Money> LazyTotalCosts;
		private DeferredValue<Money> LazyNetProfitLoss;
		private DeferredValue<Money> LazyPortfolioValue;
		private DeferredValue<Money> LazyNetInvestment;
		private DeferredValue<Money> LazyGrossProfit;
		private DeferredValue<Money> LazyNetProfit;

		#endregion Properties

		#region Constructors
		public TradesList(IBusinessModelState businessModelState, CurrencyObject baseCurrencyObject, IEnumerable<OpenTradeBaseObject> openTradeBaseObjects)
			: base(businessModelState)
		{
			this.baseCurrency = businessModelState.BusinessModelCache.GetOrCreateCurrency(baseCurrencyObject);
			// Builds trades from the given stored open trades, using the state's own trade filter
			// list rather than a filter passed in.
			var tradeBaseObjects = TradeCollector.BuildTrades(businessModelState, businessModelState.TradeFilterList, openTradeBaseObjects);
			// Expenses are applied before AddRange and InitializeAggregates, so the running totals
			// set up afterwards see the adjusted expenses.
			ApplyTradeExpenses(tradeBaseObjects, businessModelState.TradeFilterList);
			this.AddRange(tradeBaseObjects);
			this.InitializeAggregates();
		}

		/// <summary>
		/// Loads open trades that match the given filter, then applies that same filter's date
		/// range to their expenses.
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
		/// Wraps trades that are already built, for example a subset, in a list with the same base
		/// currency. Expenses are not applied again here, so trades keep what was set on them
		/// before.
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
			// Queries stored open trades through the session with the given filter, then builds
			// them with the same filter so loading and building agree.
			var tradeBaseObjects = businessModelState.Session.GetQueries().GetOpenTradeBaseObjects(false, tradeFilterList);
			return TradeCollector.BuildTrades(businessModelState, tradeFilterList, tradeBaseObjects);
		}
		#endregion Constructors

		#region Private methods
		/// <summary>
		/// Sets each trade's buy and sell expenses from the filter's date range. Does nothing when
		/// the filter has no date range or when GetDataRange().IsOrdered(true) is false, so trades
		/// keep whatever expenses they were built with.
		/// </summary>
		private static void ApplyTradeExpenses(IEnumerable<TradeBase> lazyLoadSafeTradeBaseList, ITradeFilter tradeFilterList)
		{
			TradeBase tc;
			if (tradeFilterList.DataRangeFilter() != null && tradeFilterList.DataRangeFilter().GetDataRange().IsOrdered(true))
			{
				var tts = tradeFilterList.DataRangeFilter();
				foreach (var tb in lazyLoadSafeTradeBaseList)
				{
					tc = tb;
					// In InitialOpen mode the buy expenses are switched off, not given the range's
					// amount, and sell expenses are left as they are; the continue skips the
					// amount steps below.
					if (tradeFilterList.TradeFilterMode() == TradeFilterModeType.InitialOpen)
					{
						tc.BuyTradeExpenses.SetEnabled(false);
						// ApplyFilters follows each change so the expenses object acts on the new
						// enabled state or amount before the trade joins the list.
						tc.BuyTradeExpenses.ApplyFilters();
						continue;
					}
					// Amount.Value throws InvalidOperationException if the range's Amount is null,
					// so an ordered range is expected to carry an amount outside InitialOpen mode.
					tc.BuyTradeExpenses.SetAmount(tts.GetDataRange().Amount.Value);
					tc.BuyTradeExpenses.ApplyFilters();
					// Only sold trades have their sell expenses given the range's amount; for
					// unsold trades they stay untouched.
					if (tc.Sold)
					{
						tc.SellTradeExpenses.SetAmount(tts.GetDataRange().Amount.Value);
						tc.SellTradeExpenses.ApplyFilters();
					}

				}
			}
		}
		#endregion Private methods

	}
}
