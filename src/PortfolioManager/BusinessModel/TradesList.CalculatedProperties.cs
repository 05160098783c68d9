/*
 * Computes summary figures for a list of trades: allocation breakdowns, expense totals and
 * averages, buy and sell date ranges, counts of trades by the sign of their profit or loss, and
 * average days held. The public properties read cached values from lazy fields. The Link methods
 * register property-change watches on a field of every trade in BusinessModels, and each watch
 * resets the matching lazy field when that field changes on any trade. After a reset the next read
 * of the property yields a fresh value instead of a stale cached one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PortfolioManager.BusinessModel;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Util;

namespace PortfolioManager.BusinessModel
{

    /// <summary>
    /// A collection of trades.
    /// </summary>
    public partial class TradesList : BusinessModelCollection<TradeBase>
    {

        #region Calculated Properties

        /// <summary>
        /// Each allocation property returns the Value of its own lazy field, so repeated reads
        /// reuse one result until that field is reset.
        /// </summary>
        public IReadOnlyDictionary<Currency, decimal?> AssetMarketExposureAllocationPercentByCurrency => this.LazyExposurePercentByCurrency.Value;

        public IReadOnlyDictionary<Market, decimal?> AssetMarketExposureAllocationPercentByMarket => this.LazyExposurePercentByMarket.Value;

        public IReadOnlyDictionary<InstrumentType, Money> AssetMarginAllocationAmountByInstrumentType => this.LazyMarginAmountByInstrumentType.Value;

        public IReadOnlyDictionary<Currency, Money> AssetMarginAllocationAmountByCurrency => this.LazyMarginAmountByCurrency.Value;

        public IReadOnlyDictionary<Market, Money> AssetMarginAllocationAmountByMarket => this.LazyMarginAmountByMarket.Value;

        public IReadOnlyDictionary<PortfolioManager.DatabaseModel.InstrumentType, Money> AssetMarketExposureAllocationAmountByInstrumentType => this.LazyExposureAmountByInstrumentType.Value;

        public IReadOnlyDictionary<Currency, Money> AssetMarketExposureAllocationAmountByCurrency => this.LazyExposureAmountByCurrency.Value;

        public IReadOnlyDictionary<Market, Money> AssetMarketExposureAllocationAmountByMarket => this.LazyExposureAmountByMarket.Value;

        /// <summary>
        /// The expense totals and averages follow the same pattern: each property only forwards the
        /// Value of a dedicated lazy field.
        /// </summary>
        public Money TotalTradeExpenseAmount => this.LazyTotalTradeExpense.Value;

        public Money TotalBrokerageTradeExpenseAmount => this.LazyTotalBrokerageTradeExpense.Value;

        public Money TotalMarginTradeExpenseAmount => this.LazyTotalMarginTradeExpense.Value;

        public Money TotalOtherTradeExpenseAmount => this.LazyTotalOtherTradeExpense.Value;

        public Money AverageBuyTradeExpenseAmount => this.LazyAverageBuyTradeExpense.Value;

        public Money TotalBuyTradeExpenseAmount => this.LazyTotalBuyTradeExpense.Value;

        public Money TotalBuyBrokerageTradeExpenseAmount => this.LazyTotalBuyBrokerageTradeExpense.Value;

        public Money TotalBuyMarginTradeExpenseAmount => this.LazyTotalBuyMarginTradeExpense.Value;

        public Money TotalBuyOtherTradeExpenseAmount => this.LazyTotalBuyOtherTradeExpense.Value;

        public Money AverageSellTradeExpenseAmount => this.LazyAverageSellTradeExpense.Value;

        public Money TotalSellTradeExpenseAmount => this.LazyTotalSellTradeExpense.Value;

        public Money TotalSellBrokerageTradeExpenseAmount => this.LazyTotalSellBrokerageTradeExpense.Value;

        public Money TotalSellMarginTradeExpenseAmount => this.LazyTotalSellMarginTradeExpense.Value;

        public Money TotalSellOtherTradeExpenseAmount => this.LazyTotalSellOtherTradeExpense.Value;

        /// <summary>
        /// Builds a DateRange by passing each trade's BuyDateTime to ApplyDates one at a time with
        /// the flag false; for an empty list the new DateRange is returned with no dates applied.
        /// </summary>
        private ITimeValidator CollectBuyDateTimes()
        {
            var orderedList = new DateRange();
            foreach (var item in this.BusinessModels)
            {
                orderedList.ApplyDates(false, new DateTime[] { item.BuyDateTime });
            }
            return orderedList;
        }

        /// <summary>
        /// Same as CollectBuyDateTimes but feeds each trade's SelectedSellDateTime.
        /// </summary>
        private ITimeValidator CollectSelectedSellDateTimes()
        {
            var orderedList = new DateRange();
            foreach (var item in this.BusinessModels)
            {
                orderedList.ApplyDates(false, new DateTime[] { item.SelectedSellDateTime });
            }
            return orderedList;
        }

        /// <summary>
        /// Watches BuyDateTime on every trade and resets LazyBuyDateRange on any change; the last
        /// lambda reads BuyDateTimeRange, the property tied to this watch.
        /// </summary>
        private void LinkBuyDateTimeRange()
        {
            this.GetPropertyChangedLinks().WatchShallow<TradesList, DateTime, ITimeValidator>(this, x => x.BusinessModels.Each().BuyDateTime, () => this.LazyBuyDateRange.Reset(), () => this.BuyDateTimeRange);
        }

        private void LinkSellDateTimeRange()
        {
            // SellDateTimeRange is recomputed only when some trade's SelectedSellDateTime changes.
            // The reset clears LazySellDateRange, so any cache tied to that range must be
            // cleared in ResetSellDateTimeRange.
            this.GetPropertyChangedLinks().WatchShallow<TradesList, DateTime, ITimeValidator>(this, x => x.BusinessModels.Each().SelectedSellDateTime, this.ResetSellDateTimeRange, () => this.SellDateTimeRange);
        }

        /// <summary>
        /// The method-group callback passed to the sell-date watch above.
        /// </summary>
        private void ResetSellDateTimeRange()
        {
            this.LazySellDateRange.Reset();
        }

        /// <summary>
        /// Counts trades whose ProfitLoss.Value is exactly zero; for values 5, 0, -3 and 0 the
        /// result is 2, and an empty list gives 0. With the profitable (&gt; 0) and losing (&lt; 0)
        /// counts, each trade lands in exactly one group, so the three counts add up to the number
        /// of trades in BusinessModels.
        /// </summary>
        private int CountBreakEvenTrades()
        {
            int count = 0;
            foreach (var tradeBase in this.BusinessModels)
            {
                if (tradeBase.ProfitLoss.Value == 0m)
                    count++;
            }

            return count;
        }

        /// <summary>
        /// A ProfitLoss change can move a trade into or out of the break-even group, so any change
        /// resets the cached count.
        /// </summary>
        private void LinkBreakEvenTradesCount()
        {
            this.GetPropertyChangedLinks().WatchShallow<TradesList, Money, int>(this, x => x.BusinessModels.Each().ProfitLoss, () => this.LazyBreakEvenTradesCount.Reset(), () => this.BreakEvenTradesCount);
        }

        private void ResetBreakEvenTradesCount()
        {
            this.LazyBreakEvenTradesCount.Reset();
        }

        /// <summary>
        /// Counts trades with ProfitLoss.Value above zero; for 5, 0, -3 and 2 the result is 2.
        /// </summary>
        private int CountProfitableTrades()
        {
            int count = 0;
            foreach (var tradeBase in this.BusinessModels)
            {
                if (tradeBase.ProfitLoss.Value > 0m)
                    count++;
            }

            return count;
        }

        /// <summary>
        /// Passes ResetProfitableTradesCount as a method group where the sibling Link methods use a
        /// lambda; both forms reset one lazy field.
        /// </summary>
        private void LinkProfitableTradesCount()
        {
            this.GetPropertyChangedLinks().WatchShallow<TradesList, Money, int>(this, x => x.BusinessModels.Each().ProfitLoss, this.ResetProfitableTradesCount, () => this.ProfitableTradesCount);
        }

        private void ResetProfitableTradesCount()
        {
            this.LazyProfitableTradesCount.Reset();
        }

        /// <summary>
        /// Counts trades with ProfitLoss.Value below zero; for 5, 0, -3 and -1 the result is 2.
        /// </summary>
        private int CountLosingTrades()
        {
            int count = 0;
            foreach (var tradeBase in this.BusinessModels)
            {
                if (tradeBase.ProfitLoss.Value < 0m)
                    count++;
            }

            return count;
        }

        private void LinkLosingTradesCount()
        {
            this.GetPropertyChangedLinks().WatchShallow<TradesList, Money, int>(this, x => x.BusinessModels.Each().ProfitLoss, () => this.LazyLosingTradesCount.Reset(), () => this.LosingTradesCount);
        }

        private void ResetLosingTradesCount()
        {
            this.LazyLosingTradesCount.Reset();
        }

        /// <summary>
        /// Adds up DaysHeld as an int and divides by this.Count through DecimalMath.SafeDivide;
        /// DaysHeld of 3, 5 and 10 give 18 / 3 = 6. With no trades the divisor is zero, and the
        /// result is whatever SafeDivide returns for that.
        /// </summary>
        private decimal? CalculateAverageDaysHeld()
        {
            int daysHeldTotal = 0;
            foreach (var tradeBase in this.BusinessModels)
            {
                daysHeldTotal += tradeBase.DaysHeld;
            }

            return DecimalMath.SafeDivide(Convert.ToDecimal(daysHeldTotal), Convert.ToDecimal(this.Count));
        }

        /// <summary>
        /// Watches only DaysHeld, because the result depends on every trade's days and not on
        /// profit or loss.
        /// </summary>
        private void LinkAverageDaysHeld()
        {
            this.GetPropertyChangedLinks().WatchShallow<TradesList, int, decimal?>(this, x => x.BusinessModels.Each().DaysHeld, () => this.LazyAverageDaysHeld.Reset(), () => this.AverageDaysHeld);
        }

        private void ResetAverageDaysHeld()
        {
            this.LazyAverageDaysHeld.Reset();
        }

        /// <summary>
        /// Only break-even trades add to both the sum and the divisor; DaysHeld 4 (P/L 0), 10 (P/L
        /// 7) and 6 (P/L 0) give 10 / 2 = 5. When no trade breaks even, both values stay zero.
        /// </summary>
        private decimal? CalculateBreakEvenAverageDaysHeld()
        {
            int daysHeldTotal = 0;
            int number = 0;
            foreach (var tradeBase in this.BusinessModels)
            {
                if (tradeBase.ProfitLoss.Value == 0m)
                {
                    daysHeldTotal += tradeBase.DaysHeld;
                    number++;
                }
            }

            return DecimalMath.SafeDivide(Convert.ToDecimal(daysHeldTotal), Convert.ToDecimal(number));
        }

        /// <summary>
        /// Two watches are needed: DaysHeld changes the sum, while a ProfitLoss change can add a
        /// trade to the break-even subset or drop it, even though no DaysHeld value changes.
        /// </summary>
        private void LinkBreakEvenAverageDaysHeld()
        {
            this.GetPropertyChangedLinks().WatchShallow<TradesList, int, decimal?>(this, x => x.BusinessModels.Each().DaysHeld, () => this.LazyBreakEvenAverageDaysHeld.Reset(), () => this.BreakEvenAverageDaysHeld);
            this.GetPropertyChangedLinks().WatchShallow<TradesList, Money, decimal?>(this, x => x.BusinessModels.Each().ProfitLoss, this.ClearBreakEvenAverageDaysHeld, () => this.BreakEvenAverageDaysHeld);
        }

        private void ResetBreakEvenAverageDaysHeld()
        {
            this.LazyBreakEvenAverageDaysHeld.Reset();
        }

        /// <summary>
        /// Callback for the ProfitLoss watch; it resets the same lazy field as
        /// ResetBreakEvenAverageDaysHeld.
        /// </summary>
        private void ClearBreakEvenAverageDaysHeld()
        {
            this.LazyBreakEvenAverageDaysHeld.Reset();
        }

        /// <summary>
        /// Same as the break-even average but keeps trades with ProfitLoss above zero; DaysHeld 2
        /// (P/L 5), 8 (P/L 1) and 3 (P/L -4) give 10 / 2 = 5.
        /// </summary>
        private decimal? CalculateProfitableAverageDaysHeld()
        {
            int daysHeldTotal = 0;
            int number = 0;
            foreach (var tradeBase in this.BusinessModels)
            {
                if (tradeBase.ProfitLoss.Value > 0m)
                {
                    daysHeldTotal += tradeBase.DaysHeld;
                    number++;
                }
            }

            return DecimalMath.SafeDivide(Convert.ToDecimal(daysHeldTotal), Convert.ToDecimal(number));
        }

        #endregion
    }
}
