/*
 * Computes aggregate risk, win-rate and top/bottom-ten figures for the trade collection and keeps
 * them current. Each figure pairs a Compute method, which builds the value from the trades or from
 * other totals, with a Link method that registers a WatchShallow watch on its inputs. When a
 * watched input changes, the callback resets the matching lazy holder so that the next read
 * recomputes. The final lambda of each watch names the dependent property. Resets only happen once
 * the Link methods have run.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using PortfolioManager.Util.PropertyChangedLinker;

#endregion

namespace PortfolioManager.BusinessModel
{
    #region Type: TradesList

    public partial class TradesList : BusinessModelCollection<TradeBase>
    {
        #region AnnualizedPercentProfitLoss

        /// <summary>
        /// The annualized value depends on two inputs, so there are two watches, and either one
        /// resets the same lazy holder.
        /// </summary>
        private void LinkAnnualizedPercentDependencies()
        {
            GetPropertyChangedLinks().WatchShallow(this,
                x => x.SellDateTimeRange,
                () => LazyAnnualizedPercentProfitLoss.Reset(),
                () => AnnualizedPercentProfitLoss);
            GetPropertyChangedLinks().WatchShallow(this,
                x => x.TotalPercentProfitLoss,
                () => LazyAnnualizedPercentProfitLoss.Reset(),
                () => AnnualizedPercentProfitLoss);
        }

        #endregion

        #region TotalPercentProfitLoss

        private decimal? ComputeTotalPercentProfitLoss()
        {
            // Divides total profit/loss by total margin with no factor of 100, so 250 on a margin
            // of 1000 gives 0.25. The nullable variant accepts the Value of both Money totals.
            return DecimalMath.SafeDivideNullable(TotalProfitLoss.Value, TotalMargin.Value);
        }

        private void LinkTotalPercentDependencies()
        {
            // One watch per operand. A change to either margin or profit/loss must invalidate the
            // cached ratio.
            GetPropertyChangedLinks().WatchShallow(this,
                x => x.TotalMargin,
                () => LazyTotalPercentProfitLoss.Reset(),
                () => TotalPercentProfitLoss);
            GetPropertyChangedLinks().WatchShallow(this,
                x => x.TotalProfitLoss,
                () => LazyTotalPercentProfitLoss.Reset(),
                () => TotalPercentProfitLoss);
        }

        #endregion

        #region TotalOriginalRisk

        private Money ComputeTotalOriginalRisk()
        {
            // use nullable decimal type to represent absence of currency conversion
            decimal? totalOriginalRisk = new decimal?(0M);

            foreach (var trade in this.BusinessModels)
            {
                // Each trade's risk is converted into BaseCurrency as of that trade's own
                // SelectedSellDateTime. With lifted addition, one null conversion makes the sum
                // null, and it stays null for the rest of the loop.
                totalOriginalRisk = totalOriginalRisk + BusinessModelState.CurrencyConverter.Convert(trade.OriginalRisk,
                    BaseCurrency, trade.SelectedSellDateTime);
            }

            // For example, converted risks of 100 and 50 give 150. If either conversion is null,
            // the amount is null.
            return new Money(BaseCurrency, totalOriginalRisk);
        }

        private void LinkTotalOriginalRisk()
        {
            // Each() extends the watch to OriginalRisk on every trade in the collection, so
            // editing any single trade invalidates the total.
            GetPropertyChangedLinks().WatchShallow(this,
                x => x.BusinessModels.Each().OriginalRisk,
                NotifyTotalOriginalRiskChanged,
                () => TotalOriginalRisk);
        }

        private void NotifyTotalOriginalRiskChanged()
        {
            LazyTotalOriginalRisk.Reset();
        }

        #endregion

        #region TotalValueAtRisk

        private Money ComputeTotalValueAtRisk()
        {
            // use nullable decimal type to represent absence of currency conversion
            decimal? totalValueAtRisk = new decimal?(0M);

            foreach (var trade in this.BusinessModels)
            {
                // Same accumulation as the original-risk total: per-trade conversion at the sell
                // date, with null propagating through the sum.
                totalValueAtRisk = totalValueAtRisk + BusinessModelState.CurrencyConverter.Convert(trade.ValueAtRisk,
                    BaseCurrency, trade.SelectedSellDateTime);
            }

            return new Money(BaseCurrency, totalValueAtRisk);
        }

        private void LinkTotalValueAtRisk()
        {
            // Watches ValueAtRisk on every trade and clears the cached total on any change.
            GetPropertyChangedLinks().WatchShallow(this,
                x => x.BusinessModels.Each().ValueAtRisk,
                () => LazyTotalValueAtRisk.Reset(),
                () => TotalValueAtRisk);
        }

        #endregion

        #region PercentProfitable

        private decimal? ComputePercentProfitable()
        {
            // Counts are converted to decimal before dividing. For example, 3 profitable trades
            // out of 12 give 0.25.
            return DecimalMath.SafeDivide(Convert.ToDecimal(ProfitableTradesCount), Convert.ToDecimal(Count));
        }

        private void LinkPercentProfitable()
        {
            GetPropertyChangedLinks().WatchShallow(this,
                x => x.ProfitableTradesCount,
                NotifyPercentProfitableChanged,
                () => PercentProfitable);
        }

        private void NotifyPercentProfitableChanged()
        {
            LazyPercentProfitable.Reset();
        }

        #endregion

        #region PercentLosing

        private decimal? ComputePercentLosing()
        {
            // Same form as the profitable share. For example, 4 losing trades out of 16 give 0.25.
            return DecimalMath.SafeDivide(Convert.ToDecimal(LosingTradesCount), Convert.ToDecimal(Count));
        }

        private void LinkPercentLosing()
        {
            GetPropertyChangedLinks().WatchShallow(this,
                x => x.LosingTradesCount,
                NotifyPercentLosingChanged,
                () => PercentLosing);
        }

        private void NotifyPercentLosingChanged()
        {
            LazyPercentLosing.Reset();
        }

        #endregion

        #region TenBestPerformingByPercentProfitLoss

        private List<Tuple<TickerBase, TradeBase>> ComputeTenBestPercentProfitLoss()
        {
            // Ranks by each trade's PercentProfitLoss and returns up to ten ticker/trade pairs
            // from the shared helper.
            return TakeHighestTrades(10, x => x.PercentProfitLoss);
        }

        private void LinkTenBestPercentProfitLoss()
        {
            // The best and worst percent rankings watch the same per-trade property. Each resets
            // only its own lazy holder.
            GetPropertyChangedLinks().WatchShallow(this,
                x => x.BusinessModels.Each().PercentProfitLoss,
                NotifyTenBestPercentChanged,
                () => TenBestPerformingByPercentProfitLoss);
        }

        private void NotifyTenBestPercentChanged()
        {
            LazyTenBestPercentProfitLoss.Reset();
        }

        #endregion

        #region TenWorstPerformingByPercentProfitLoss

        private List<Tuple<TickerBase, TradeBase>> ComputeTenWorstPercentProfitLoss()
        {
            return TakeLowestTrades(10, x => x.PercentProfitLoss);
        }

        private void LinkTenWorstPercentProfitLoss()
        {
            GetPropertyChangedLinks().WatchShallow(this,
                x => x.BusinessModels.Each().PercentProfitLoss,
                NotifyTenWorstPercentChanged,
                () => TenWorstPerformingByPercentProfitLoss);
        }

        private void NotifyTenWorstPercentChanged()
        {
            LazyTenWorstPercentProfitLoss.Reset();
        }

        #endregion

        #region TenBestPerformingByProfitLoss

        private List<Tuple<TickerBase, TradeBase>> ComputeTenBestProfitLoss()
        {
            // The cast gives the selector the nullable-decimal form that the ranking helpers
            // receive here.
            return TakeHighestTrades(10, x => (decimal?)x.ProfitLoss);
        }

        private void LinkTenBestProfitLoss()
        {
            // Any trade's ProfitLoss change invalidates the best-by-amount list.
            GetPropertyChangedLinks().WatchShallow(this,
                x => x.BusinessModels.Each().ProfitLoss,
                () => LazyTenBestProfitLoss.Reset(),
                () => TenBestPerformingByProfitLoss);
        }

        #endregion

        #region TenWorstPerformingByProfitLoss

        private List<Tuple<TickerBase, TradeBase>> ComputeTenWorstProfitLoss()
        {
            // Mirror of the best-by-amount ranking, taking from the low end instead.
            return TakeLowestTrades(10, x => (decimal?)x.ProfitLoss);
        }

        private void LinkTenWorstProfitLoss()
        {
            // Shares its trigger with the best-by-amount watch but clears a separate cache.
            GetPropertyChangedLinks().WatchShallow(this,
                x => x.BusinessModels.Each().ProfitLoss,
                NotifyTenWorstProfitChanged,
                () => TenWorstPerformingByProfitLoss);
        }

        private void NotifyTenWorstProfitChanged()
        {
            LazyTenWorstProfitLoss.Reset();
        }

        #endregion
    }

    #endregion
}
