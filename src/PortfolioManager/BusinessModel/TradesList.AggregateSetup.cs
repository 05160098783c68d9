/*
 * Computes a trade list's aggregate statistics: counts, date ranges, totals converted to the base
 * currency, averages, percentages, ranked trade lists, groupings and allocation breakdowns.
 * InitializeAggregates gives each Lazy* member a DeferredValue that pairs a calculation delegate
 * with a link-registration delegate, and most of these delegates are methods defined elsewhere in
 * the class. Many calculations walk BusinessModels and convert each trade's amount into
 * BaseCurrency through BusinessModelState.CurrencyConverter, at either the trade's buy time or its
 * selected sell time. Other calculations build on aggregates that are already defined, such as
 * TotalProfitLoss, Count or TotalMargin, so one value reads another through its public property.
 */
using System;
using System.Linq.Expressions;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Util;

namespace PortfolioManager.BusinessModel
{
    public partial class TradesList : BusinessModelCollection<TradeBase>
    {
        /// <summary>
        /// Creates every deferred aggregate. The lambdas capture this and read BusinessModels only
        /// when DeferredValue invokes them, so they see the collection as it is at that moment, not
        /// as it was when they were assigned.
        /// </summary>
        private void InitializeAggregates()
        {
            var links = GetPropertyChangedLinks();
            // This parameter stands for the TradesList instance in the expression tree built
            // below, and its name comes from StringResolver.
            var @this = Expression.Parameter(typeof (TradesList), StringResolver.GetString(-997522077));

            // Registers a watch on the path BusinessModels.Count, while () => Count supplies the
            // current value. The tree is equivalent to t => t.BusinessModels.Count and is built
            // from the get_BusinessModels and get_Count accessor MethodInfos by reflection. The
            // first accessor is looked up on BusinessModelCollection<TradeBase> and the second on
            // ReadOnlyCollection<TradeBase>. If either property is renamed or its type changes,
            // GetMethod returns null and Expression.Property throws at run time.
            links.WatchShallow<TradesList, int, int>(this,
                Expression.Lambda<Func<TradesList, int>>(
                    Expression.Property(Expression.Property(@this, typeof (BusinessModelCollection<TradeBase>).GetMethod("get_BusinessModels", Type.EmptyTypes)),
                        typeof (ReadOnlyCollection<TradeBase>).GetMethod("get_Count", Type.EmptyTypes)), @this), () => Count);

            // Widens a DateRange with each trade's BuyDateTime, applying one date per ApplyDates
            // call. With no trades, the new DateRange is returned unchanged.
            LazyBuyDateRange = new DeferredValue<ITimeValidator>(() =>
            {
                var dateRange = new DateRange();
                var enumerator = BusinessModels.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    dateRange.ApplyDates(false, new[] { enumerator.Current.BuyDateTime });
                }
                return dateRange;
            }, LinkBuyDateTimeRange);

            LazySellDateRange = new DeferredValue<ITimeValidator>(CollectSelectedSellDateTimes, LinkSellDateTimeRange);

            // The three counts split trades by the sign of ProfitLoss.Value: equal to zero, above
            // zero and below zero. For values 5, 0, -2 and 7 they give break-even 1, profitable 2
            // and losing 1. Only the raw value is compared, with no currency conversion.
            LazyBreakEvenTradesCount = new DeferredValue<int>(() =>
            {
                var count = 0;
                var enumerator = BusinessModels.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    if (enumerator.Current.ProfitLoss.Value == 0)
                        count++;
                }
                return count;
            }, LinkBreakEvenTradesCount);

            LazyProfitableTradesCount = new DeferredValue<int>(() =>
            {
                var count = 0;
                var enumerator = BusinessModels.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    if (enumerator.Current.ProfitLoss.Value > 0)
                        count++;
                }
                return count;
            }, LinkProfitableTradesCount);

            LazyLosingTradesCount = new DeferredValue<int>(() =>
            {
                var count = 0;
                var enumerator = BusinessModels.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    if (enumerator.Current.ProfitLoss.Value < 0)
                        count++;
                }
                return count;
            }, LinkLosingTradesCount);

            LazyAverageDaysHeld = new DeferredValue<decimal?>(CalculateAverageDaysHeld, LinkAverageDaysHeld);

            LazyBreakEvenAverageDaysHeld = new DeferredValue<decimal?>(CalculateBreakEvenAverageDaysHeld, LinkBreakEvenAverageDaysHeld);

            LazyProfitableAverageDaysHeld = new DeferredValue<decimal?>(CalculateProfitableAverageDaysHeld, RegisterProfitableDaysLinks);

            LazyLosingAverageDaysHeld = new DeferredValue<decimal?>(CalculateLosingAverageDaysHeld, RegisterLosingAverageDaysLinks);

            LazyTotalBuyNetAmount = new DeferredValue<Money>(ComputeTotalBuyNetAmount, RegisterTotalBuyNetAmountLinks);

            LazyTotalSellNetAmount = new DeferredValue<Money>(ComputeTotalSellNetAmount, RegisterTotalSellNetAmountLinks);

            // Sums each trade's InitialMarketExposure, converted into BaseCurrency at its
            // BuyDateTime. The running total starts at zero and becomes null as soon as one
            // converted value is null, then stays null, because addition only happens while both
            // sides are non-null. For values 100, null and 50 the steps are 100, null, null. An
            // empty list yields zero Money in BaseCurrency.
            LazyTotalInitialMarketExposure = new DeferredValue<Money>(() =>
            {
                var totalInitialMarketExposure = (decimal?)decimal.Zero;
                var enumerator = BusinessModels.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    var initialMarketExposure = (decimal?)BusinessModelState.CurrencyConverter.Convert(enumerator.Current.InitialMarketExposure, BaseCurrency, enumerator.Current.BuyDateTime);
                    totalInitialMarketExposure = totalInitialMarketExposure != null && initialMarketExposure != null
                        ? totalInitialMarketExposure + initialMarketExposure
                        : null;
                }
                return new Money(BaseCurrency, totalInitialMarketExposure);
            }, RegisterTotalInitialMarketExposureLinks);

            // Uses the same null-propagating sum for FinalMarketExposure, but converts each amount
            // at the trade's SelectedSellDateTime. Initial exposure and margin, by contrast, use
            // BuyDateTime.
            LazyTotalFinalMarketExposure = new DeferredValue<Money>(() =>
            {
                var totalFinalMarketExposure = (decimal?)decimal.Zero;
                var enumerator = BusinessModels.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    var finalMarketExposure = (decimal?)BusinessModelState.CurrencyConverter.Convert(enumerator.Current.FinalMarketExposure, BaseCurrency, enumerator.Current.SelectedSellDateTime);
                    totalFinalMarketExposure = totalFinalMarketExposure != null && finalMarketExposure != null
                        ? totalFinalMarketExposure + finalMarketExposure
                        : null;
                }
                return new Money(BaseCurrency, totalFinalMarketExposure);
            }, RegisterTotalFinalMarketExposureLinks);

            // Margin is converted at BuyDateTime, as initial exposure is. A single null margin
            // makes TotalMargin null, and TotalPercentProfitLoss reads that value.
            LazyTotalMargin = new DeferredValue<Money>(() =>
            {
                var totalMargin = (decimal?)decimal.Zero;
                var enumerator = BusinessModels.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    var margin = (decimal?)BusinessModelState.CurrencyConverter.Convert(enumerator.Current.Margin, BaseCurrency, enumerator.Current.BuyDateTime);
                    totalMargin = totalMargin != null && margin != null ? totalMargin + margin : null;
                }
                return new Money(BaseCurrency, totalMargin);
            }, RegisterTotalMarginLinks);

            // Profit/loss is converted at SelectedSellDateTime. A null conversion for any one
            // trade nulls this total, which AverageProfitLoss and TotalPercentProfitLoss read.
            LazyTotalProfitLoss = new DeferredValue<Money>(() =>
            {
                var totalProfitLoss = (decimal?)decimal.Zero;
                var enumerator = BusinessModels.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    var profitLoss = (decimal?)BusinessModelState.CurrencyConverter.Convert(enumerator.Current.ProfitLoss, BaseCurrency, enumerator.Current.SelectedSellDateTime);
                    totalProfitLoss = totalProfitLoss != null && profitLoss != null
                        ? totalProfitLoss + profitLoss
                        : null;
                }
                return new Money(BaseCurrency, totalProfitLoss);
            }, LinkTotalProfitLoss);

            // Converts and adds only trades whose ProfitLoss.Value is above zero. Other trades are
            // skipped and cannot null the total. Ignoring conversion, trades of 40, -10, 0 and 60
            // sum to 100.
            LazyTotalProfit = new DeferredValue<Money>(() =>
            {
                var totalProfitAmount = (decimal?)decimal.Zero;
                var enumerator = BusinessModels.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    var profit = enumerator.Current.ProfitLoss.Value > 0;
                    if (profit)
                    {
                        var profitLoss = (decimal?)BusinessModelState.CurrencyConverter.Convert(enumerator.Current.ProfitLoss, BaseCurrency, enumerator.Current.SelectedSellDateTime);
                        totalProfitAmount = totalProfitAmount != null && profitLoss != null
                            ? totalProfitAmount + profitLoss
                            : null;
                    }
                }
                return new Money(BaseCurrency, totalProfitAmount);
            }, LinkTotalProfit);

            // Mirrors TotalProfit for trades below zero; the local named profit holds the
            // below-zero test. The result is a sum of losses: ignoring conversion, -10 and -25
            // give -35. Break-even trades join neither total.
            LazyTotalLoss = new DeferredValue<Money>(() =>
            {
                var totalLossAmount = (decimal?)decimal.Zero;
                var enumerator = BusinessModels.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    var profit = enumerator.Current.ProfitLoss.Value < 0;
                    if (profit)
                    {
                        var profitLoss = (decimal?)BusinessModelState.CurrencyConverter.Convert(enumerator.Current.ProfitLoss, BaseCurrency, enumerator.Current.SelectedSellDateTime);
                        totalLossAmount = totalLossAmount != null && profitLoss != null
                            ? totalLossAmount + profitLoss
                            : null;
                    }
                }
                return new Money(BaseCurrency, totalLossAmount);
            }, LinkTotalLoss);

            // Averages over all trades by dividing TotalProfitLoss by Count with Money's division
            // operator. A total of 300 over 3 trades gives 100.
            LazyAverageProfitLoss = new DeferredValue<Money>(() =>
            {
                return TotalProfitLoss / Count;
            }, LinkAverageProfitLoss);

            LazyAverageLoss = new DeferredValue<Money>(ComputeAverageLoss, LinkAverageLoss);

            // Divides by ProfitableTradesCount rather than Count, so the average covers winning
            // trades only. A TotalProfit of 100 over 2 profitable trades gives 50.
            LazyAverageProfit = new DeferredValue<Money>(() =>
            {
                return TotalProfit / ProfitableTradesCount;
            }, LinkAverageProfit);

            LazyAveragePercentProfitLoss = new DeferredValue<decimal?>(ComputeAveragePercentProfitLoss, LinkAveragePercentProfitLoss);

            LazyAveragePercentLoss = new DeferredValue<decimal?>(ComputeAveragePercentLoss, LinkAveragePercentLoss);

            LazyAveragePercentProfit = new DeferredValue<decimal?>(ComputeAveragePercentProfit, LinkAveragePercentProfit);

            LazyAnnualizedPercentProfitLoss = new DeferredValue<decimal?>(ComputeAnnualizedPercentProfitLoss, LinkAnnualizedPercentDependencies);

            // Divides TotalProfitLoss.Value by TotalMargin.Value through SafeDivideNullable, so
            // both nullable values are passed as they are. A profit/loss of 150 on a margin of
            // 1000 gives 0.15.
            LazyTotalPercentProfitLoss = new DeferredValue<decimal?>(() =>
            {
                var profitLoss = TotalProfitLoss.Value;
                return DecimalMath.SafeDivideNullable(profitLoss, TotalMargin.Value);
            }, LinkTotalPercentDependencies);

            // OriginalRisk is converted at SelectedSellDateTime, as ValueAtRisk is below. Both
            // sums follow the same null-propagating pattern as the exposure totals.
            LazyTotalOriginalRisk = new DeferredValue<Money>(() =>
            {
                var totalRisk = (decimal?)decimal.Zero;
                var enumerator = BusinessModels.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    var initialRisk = (decimal?)BusinessModelState.CurrencyConverter.Convert(enumerator.Current.OriginalRisk, BaseCurrency, enumerator.Current.SelectedSellDateTime);
                    totalRisk = totalRisk != null && initialRisk != null
                        ? totalRisk + initialRisk
                        : null;
                }
                return new Money(BaseCurrency, totalRisk);
            }, LinkTotalOriginalRisk);

            LazyTotalValueAtRisk = new DeferredValue<Money>(() =>
            {
                var totalValueAtRisk = (decimal?)decimal.Zero;
                var enumerator = BusinessModels.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    var valueAtRisk = (decimal?)BusinessModelState.CurrencyConverter.Convert(enumerator.Current.ValueAtRisk, BaseCurrency, enumerator.Current.SelectedSellDateTime);
                    totalValueAtRisk = totalValueAtRisk != null && valueAtRisk != null
                        ? totalValueAtRisk + valueAtRisk
                        : null;
                }
                return new Money(BaseCurrency, totalValueAtRisk);
            }, LinkTotalValueAtRisk);

            // Converts both counts to decimal and divides them through DecimalMath.SafeDivide.
            // With 3 of 4 trades profitable the quotient is 0.75, a fraction rather than a number
            // scaled to 100.
            LazyPercentProfitable = new DeferredValue<decimal?>(() =>
            {
                return DecimalMath.SafeDivide(Convert.ToDecimal(ProfitableTradesCount), Convert.ToDecimal(Count));
            }, LinkPercentProfitable);

            LazyPercentLosing = new DeferredValue<decimal?>(ComputePercentLosing, LinkPercentLosing);

            LazyTenBestPercentProfitLoss = new DeferredValue<List<Tuple<TickerBase, TradeBase>>>(ComputeTenBestPercentProfitLoss, LinkTenBestPercentProfitLoss);

            // Asks TakeLowestTrades for ten trades keyed by PercentProfitLoss. Each result entry
            // pairs a TickerBase with a TradeBase.
            LazyTenWorstPercentProfitLoss = new DeferredValue<List<Tuple<TickerBase, TradeBase>>>(() =>
            {
                return TakeLowestTrades(10, trade => trade.PercentProfitLoss);
            }, LinkTenWorstPercentProfitLoss);

            // ProfitLoss is cast to decimal? so that the selector passed to TakeHighestTrades
            // returns a nullable decimal.
            LazyTenBestProfitLoss = new DeferredValue<List<Tuple<TickerBase, TradeBase>>>(() =>
            {
                return TakeHighestTrades(10, trade => (decimal?)trade.ProfitLoss);
            }, LinkTenBestProfitLoss);

            LazyTenWorstProfitLoss = new DeferredValue<List<Tuple<TickerBase, TradeBase>>>(ComputeTenWorstProfitLoss, LinkTenWorstProfitLoss);

            // Groups trades by InstrumentType with a PropertyDependencyTree, then wraps each group
            // in a new TradesList. Each sub-list shares BusinessModelState and this list's
            // BaseCurrency and computes its own aggregates. Trades of types A, B and A give two
            // entries: A with two trades and B with one.
            LazyTradesByInstrumentType = new DeferredValue<Dictionary<InstrumentType, TradesList>>(() =>
            {
                var grouped = new PropertyDependencyTree<InstrumentType, TradeBase>();
                var dict = new Dictionary<InstrumentType, TradesList>();
                var enumerator = BusinessModels.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    grouped.Add(enumerator.Current.InstrumentType, enumerator.Current);
                }
                foreach (KeyValuePair<InstrumentType, IReadOnlyCollection<TradeBase>> group in grouped)
                {
                    dict.Add(group.Key, new TradesList(BusinessModelState, BaseCurrency, group.Value));
                }
                return dict;
            }, RegisterInstrumentTypeGroupLink);

            LazyTradesByCurrency = new DeferredValue<Dictionary<Currency, TradesList>>(CreateCurrencyGroups, RegisterCurrencyGroupLink);

            // Groups by the ticker's Market. Unlike the instrument-type grouping, each sub-list
            // takes the market's own Currency as its base currency instead of BaseCurrency, so
            // market totals come out in that market's currency.
            LazyTradesByMarket = new DeferredValue<Dictionary<Market, TradesList>>(() =>
            {
                var grouped = new PropertyDependencyTree<Market, TradeBase>();
                var dict = new Dictionary<Market, TradesList>();
                var enumerator = BusinessModels.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    grouped.Add(enumerator.Current.Ticker.Market, enumerator.Current);
                }
                foreach (KeyValuePair<Market, IReadOnlyCollection<TradeBase>> group in grouped)
                {
                    dict.Add(group.Key, new TradesList(BusinessModelState, group.Key.Currency, group.Value));
                }
                return dict;
            }, LoadTickerObjectsAndLinkMarkets);

            // The percent and amount breakdowns below work on GroupedByInstrumentType,
            // GroupedByCurrency and GroupedByMarket. They use MarginByKey, SellNetAmountByKey and
            // PercentOfTotalSellNetAmountByKey, or methods written for a single key type.
            LazyMarginPercentByInstrumentType = new DeferredValue<Dictionary<InstrumentType, decimal?>>(InstrumentTypeMarginPercents, RegisterInstrumentTypeMarginPercentLink);

            LazyMarginPercentByCurrency = new DeferredValue<Dictionary<Currency, decimal?>>(CurrencyMarginPercents, RegisterCurrencyMarginPercentLink);

            LazyMarginPercentByMarket = new DeferredValue<Dictionary<Market, decimal?>>(MarketMarginPercents, RegisterMarketMarginPercentLink);

            // The exposure percent per instrument type comes from
            // PercentOfTotalSellNetAmountByKey. The exposure amount breakdowns likewise call
            // SellNetAmountByKey, not the FinalMarketExposure totals above.
            LazyExposurePercentByInstrumentType = new DeferredValue<Dictionary<InstrumentType, decimal?>>(() => PercentOfTotalSellNetAmountByKey<InstrumentType>(GroupedByInstrumentType), RegisterInstrumentTypeExposureLink);

            LazyExposurePercentByCurrency = new DeferredValue<Dictionary<Currency, decimal?>>(CurrencyExposurePercents, RegisterCurrencyExposureLink);

            LazyExposurePercentByMarket = new DeferredValue<Dictionary<Market, decimal?>>(MarketExposurePercents, RegisterMarketExposureLink);

            LazyMarginAmountByInstrumentType = new DeferredValue<Dictionary<InstrumentType, Money>>(() => MarginByKey<InstrumentType>(GroupedByInstrumentType), RegisterInstrumentTypeMarginAmountLink);

            LazyMarginAmountByCurrency = new DeferredValue<Dictionary<Currency, Money>>(() => MarginByKey<Currency>(GroupedByCurrency), LinkMarginAllocationAmountsByCurrency);

            LazyMarginAmountByMarket = new DeferredValue<Dictionary<Market, Money>>(BuildMarginAllocationByMarket, LinkMarginAllocationAmountsByMarket);

            LazyExposureAmountByInstrumentType = new DeferredValue<Dictionary<InstrumentType, Money>>(() => SellNetAmountByKey<InstrumentType>(GroupedByInstrumentType), LinkMarketExposureAllocationByInstrumentType);

            LazyExposureAmountByCurrency = new DeferredValue<Dictionary<Currency, Money>>(BuildMarketExposureAllocationByCurrency, LinkMarketExposureAllocationByCurrency);

            LazyExposureAmountByMarket = new DeferredValue<Dictionary<Market, Money>>(() => SellNetAmountByKey<Market>(GroupedByMarket), LinkMarketExposureAllocationByMarket);

            // The average buy expense divides TotalBuyTradeExpenseAmount by Count, so 50 over 5
            // trades gives 10.
            LazyAverageBuyTradeExpense = new DeferredValue<Money>(() => TotalBuyTradeExpenseAmount / Count, LinkAverageBuyTradeExpense);

            LazyTotalBuyTradeExpense = new DeferredValue<Money>(ComputeTotalBuyTradeExpenseAmount, LinkTotalBuyTradeExpense);

            LazyTotalBuyBrokerageTradeExpense = new DeferredValue<Money>(ComputeTotalBuyBrokerageTradeExpense, LinkTotalBuyBrokerageTradeExpense);

            // Expense totals start from new Money(BaseCurrency) and add each converted amount with
            // Money's + operator, not the nullable running sum used for exposure and profit/loss.
            // Buy-side expenses are converted at BuyDateTime.
            LazyTotalBuyMarginTradeExpense = new DeferredValue<Money>(() =>
            {
                var total = new Money(BaseCurrency);
                var enumerator = BusinessModels.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    var tradeExpenses = enumerator.Current.BuyTradeExpenses;
                    total += BusinessModelState.CurrencyConverter.Convert(tradeExpenses.TotalMarginTradeExpenseAmountInTradeCurrency, BaseCurrency, enumerator.Current.BuyDateTime);
                }
                return total;
            }, LinkTotalBuyMarginTradeExpense);

            LazyTotalBuyOtherTradeExpense = new DeferredValue<Money>(() =>
            {
                var total = new Money(BaseCurrency);
                var enumerator = BusinessModels.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    var tradeExpenses = enumerator.Current.BuyTradeExpenses;
                    total += BusinessModelState.CurrencyConverter.Convert(tradeExpenses.TotalOtherTradeExpenseAmountInTradeCurrency, BaseCurrency, enumerator.Current.BuyDateTime);
                }
                return total;
            }, LinkTotalBuyOtherTradeExpense);

            LazyAverageSellTradeExpense = new DeferredValue<Money>(GetAverageSellTradeExpenseAmount, LinkAverageSellTradeExpense);

            LazyTotalSellTradeExpense = new DeferredValue<Money>(ComputeTotalSellTradeExpense, LinkTotalSellTradeExpense);

            // Sell-side expenses read SelectedSellTradeExpenses and convert at
            // SelectedSellDateTime, the same time the sell-side exposure and profit/loss totals
            // use.
            LazyTotalSellBrokerageTradeExpense = new DeferredValue<Money>(() =>
            {
                var total = new Money(BaseCurrency);
                var enumerator = BusinessModels.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    var tradeExpenses = enumerator.Current.SelectedSellTradeExpenses;
                    total += BusinessModelState.CurrencyConverter.Convert(tradeExpenses.TotalBrokerageTradeExpenseAmountInTradeCurrency, BaseCurrency, enumerator.Current.SelectedSellDateTime);
                }
                return total;
            }, LinkTotalSellBrokerage);

            LazyTotalSellMarginTradeExpense = new DeferredValue<Money>(() =>
            {
                var total = new Money(BaseCurrency);
                var enumerator = BusinessModels.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    var tradeExpenses = enumerator.Current.SelectedSellTradeExpenses;
                    total += BusinessModelState.CurrencyConverter.Convert(tradeExpenses.TotalMarginTradeExpenseAmountInTradeCurrency, BaseCurrency, enumerator.Current.SelectedSellDateTime);
                }
                return total;
            }, LinkTotalSellMargin);

            LazyTotalSellOtherTradeExpense = new DeferredValue<Money>(() =>
            {
                var total = new Money(BaseCurrency);
                var enumerator = BusinessModels.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    var tradeExpenses = enumerator.Current.SelectedSellTradeExpenses;
                    total += BusinessModelState.CurrencyConverter.Convert(tradeExpenses.TotalOtherTradeExpenseAmountInTradeCurrency, BaseCurrency, enumerator.Current.SelectedSellDateTime);
                }
                return total;
            }, LinkTotalSellOther);

            // The combined expense totals add the buy-side and sell-side aggregates through their
            // properties, so buy 30 plus sell 20 gives 50.
            LazyTotalTradeExpense = new DeferredValue<Money>(() => TotalBuyTradeExpenseAmount + TotalSellTradeExpenseAmount, LinkTotalTradeExpense);

            LazyTotalBrokerageTradeExpense = new DeferredValue<Money>(CalculateTotalBrokerage, LinkTotalBrokerage);

            LazyTotalMarginTradeExpense = new DeferredValue<Money>(() => TotalBuyMarginTradeExpenseAmount + TotalSellMarginTradeExpenseAmount, LinkTotalMargin);

            LazyTotalOtherTradeExpense = new DeferredValue<Money>(() => TotalBuyOtherTradeExpenseAmount + TotalSellOtherTradeExpenseAmount, LinkTotalOther);
        }
    }
}
