/*
 * Computes aggregate profit and loss figures for the trade list, each held in a Lazy* cache that
 * is rebuilt by its Compute method on the next read after a Reset. Each Link method registers
 * watchers that reset a cache when a value it depends on changes, and names the property whose
 * value is then affected. The figures form a chain: a trade's ProfitLoss change resets the totals,
 * and a change to a total or a count resets the average built on it. The Link methods must be
 * called for the caches to follow later changes.
 */
using System;
using PortfolioManager.Util;

namespace PortfolioManager.BusinessModel
{
    public partial class TradesList : BusinessModelCollection<TradeBase>
    {
        #region 集計値

        private void LinkTotalProfitLoss()
        {
            // When any item's ProfitLoss changes, the cached total is reset, so the next read of
            // TotalProfitLoss recomputes it from all items.
            GetPropertyChangedLinks().WatchShallow(
                this,
                x => x.BusinessModels.Each().ProfitLoss,
                () => LazyTotalProfitLoss.Reset(),
                () => TotalProfitLoss);
        }

        private void InvalidateTotalProfitLoss()
        {
            LazyTotalProfitLoss.Reset();
        }

        private Money ComputeTotalProfit()
        {
            // The sum starts at zero rather than null, so a list with no profitable trades yields
            // a zero amount in the base currency. If a converted amount were null, lifted addition
            // would make the whole sum null.
            decimal? sum = 0;

            // Only amounts strictly above zero count here, so a break-even trade falls into
            // neither total. Each amount is converted at the rate for that trade's selected sell
            // date.
            foreach (var item in BusinessModels)
                if (item.ProfitLoss.Value > 0)
                    sum += (decimal?)BusinessModelState.CurrencyConverter.Convert(item.ProfitLoss, BaseCurrency, item.SelectedSellDateTime);

            return new Money(BaseCurrency, sum);
        }

        private void LinkTotalProfit()
        {
            GetPropertyChangedLinks().WatchShallow(
                this,
                x => x.BusinessModels.Each().ProfitLoss,
                new Action(InvalidateTotalProfit),
                () => TotalProfit);
        }

        private void InvalidateTotalProfit()
        {
            LazyTotalProfit.Reset();
        }

        private Money ComputeTotalLoss()
        {
            decimal? sum = 0;

            // This is the mirror of ComputeTotalProfit, so the result is zero or negative.
            foreach (var item in BusinessModels)
                if (item.ProfitLoss.Value < 0)
                    sum += (decimal?)BusinessModelState.CurrencyConverter.Convert(item.ProfitLoss, BaseCurrency, item.SelectedSellDateTime);

            return new Money(BaseCurrency, sum);
        }

        private void LinkTotalLoss()
        {
            GetPropertyChangedLinks().WatchShallow(
                this,
                x => x.BusinessModels.Each().ProfitLoss,
                () => LazyTotalLoss.Reset(),
                () => TotalLoss);
        }

        private void InvalidateTotalLoss()
        {
            LazyTotalLoss.Reset();
        }

        private Money ComputeAverageProfitLoss()
        {
            // The divisor is every trade, including losing and break-even ones. For example, a
            // total of 300 over 4 trades gives 75.
            return TotalProfitLoss / Count;
        }

        private void LinkAverageProfitLoss()
        {
            GetPropertyChangedLinks().WatchShallow(
                this,
                x => x.TotalProfitLoss,
                () => LazyAverageProfitLoss.Reset(),
                () => AverageProfitLoss);
        }

        private void InvalidateAverageProfitLoss()
        {
            LazyAverageProfitLoss.Reset();
        }

        private Money ComputeAverageLoss()
        {
            // TotalLoss is negative, so the average is too. For example, -120 over 3 losing trades
            // gives -40.
            return TotalLoss / LosingTradesCount;
        }

        private void LinkAverageLoss()
        {
            // The quotient depends on both the total and the losing-trade count, so each of them
            // gets its own watch.
            GetPropertyChangedLinks().WatchShallow(
                this,
                x => x.TotalLoss,
                new Action(InvalidateAverageLoss),
                () => AverageLoss);
            GetPropertyChangedLinks().WatchShallow(
                this,
                x => x.LosingTradesCount,
                new Action(InvalidateAverageLossOnCount),
                () => AverageLoss);
        }

        private void InvalidateAverageLoss()
        {
            LazyAverageLoss.Reset();
        }

        /// <summary>
        /// This does the same reset as InvalidateAverageLoss and is the handler for the count
        /// watch.
        /// </summary>
        private void InvalidateAverageLossOnCount()
        {
            LazyAverageLoss.Reset();
        }

        private Money ComputeAverageProfit()
        {
            return TotalProfit / ProfitableTradesCount;
        }

        private void LinkAverageProfit()
        {
            // Like LinkAverageLoss, this watches numerator and count separately, but it resets
            // through lambdas instead of the Invalidate methods.
            GetPropertyChangedLinks().WatchShallow(
                this,
                x => x.TotalProfit,
                () => LazyAverageProfit.Reset(),
                () => AverageProfit);
            GetPropertyChangedLinks().WatchShallow(
                this,
                x => x.ProfitableTradesCount,
                () => LazyAverageProfit.Reset(),
                () => AverageProfit);
        }

        private void InvalidateAverageProfitByTotal()
        {
            LazyAverageProfit.Reset();
        }

        private void InvalidateAverageProfitByCount()
        {
            LazyAverageProfit.Reset();
        }

        private decimal? ComputeAveragePercentProfitLoss()
        {
            // If a percentage were null, the lifted addition would carry the null through to the
            // result.
            decimal? sum = 0;

            foreach (var t in BusinessModels)
                sum = sum + t.PercentProfitLoss;

            // This is a plain mean of per-trade percentages, not weighted by trade size. For
            // example, 0.10 and -0.04 give 0.03.
            return DecimalMath.SafeDivideNullable(sum, Count);
        }

        private void LinkAveragePercentProfitLoss()
        {
            GetPropertyChangedLinks().WatchShallow(
                this,
                x => x.BusinessModels.Each().PercentProfitLoss,
                new Action(InvalidateAveragePercentProfitLoss),
                () => AveragePercentProfitLoss);
        }

        private void InvalidateAveragePercentProfitLoss()
        {
            LazyAveragePercentProfitLoss.Reset();
        }

        private decimal? ComputeAveragePercentLoss()
        {
            decimal? sum = 0;
            // The count covers only losing trades, so the denominator matches what the sum
            // collects.
            var count = 0;

            foreach (var t in BusinessModels)
            {
                if (t.PercentProfitLoss < 0)
                {
                    sum = sum + t.PercentProfitLoss;
                    count++;
                }
            }

            return DecimalMath.SafeDivideNullable(sum, count);
        }

        private void LinkAveragePercentLoss()
        {
            GetPropertyChangedLinks().WatchShallow(
                this,
                x => x.BusinessModels.Each().PercentProfitLoss,
                new Action(InvalidateAveragePercentLoss),
                () => AveragePercentLoss);
        }

        private void InvalidateAveragePercentLoss()
        {
            LazyAveragePercentLoss.Reset();
        }

        private decimal? ComputeAveragePercentProfit()
        {
            decimal? sum = 0;
            // The count covers only profitable trades, which keeps break-even trades out of both
            // sum and divisor.
            var count = 0;

            foreach (var t in BusinessModels)
            {
                if (t.PercentProfitLoss > 0)
                {
                    sum = sum + t.PercentProfitLoss;
                    count++;
                }
            }

            return DecimalMath.SafeDivideNullable(sum, count);
        }

        private void LinkAveragePercentProfit()
        {
            GetPropertyChangedLinks().WatchShallow(
                this,
                x => x.BusinessModels.Each().PercentProfitLoss,
                new Action(InvalidateAveragePercentProfit),
                () => AveragePercentProfit);
        }

        private void InvalidateAveragePercentProfit()
        {
            LazyAveragePercentProfit.Reset();
        }

        private decimal? ComputeAnnualizedPercentProfitLoss()
        {
            // The term runs from the start of the buy range to the end of the sell range, and both
            // ends are needed.
            if (BuyDateTimeRange.StartDate.HasValue && SellDateTimeRange.EndDate.HasValue)
            {
                // Any result that is not computed inside the delegate comes back as the null
                // passed as the fallback.
                return MathHelpers.InvokeOrFallback<decimal>(() =>
                {
                    // TotalDays can be fractional. For example, 182.5 days makes the exponent 2,
                    // so a total of 0.05 gives 1.05^2 - 1 = 0.1025.
                    var tradeTerm = SellDateTimeRange.EndDate.Value - BuyDateTimeRange.StartDate.Value;
                    var totalDays = tradeTerm.TotalDays;

                    if (TotalPercentProfitLoss.HasValue)
                        return DecimalMath.Power(1 + TotalPercentProfitLoss.Value, 365m / Convert.ToDecimal(totalDays)) - 1;

                    return null;
                }, null);
            }

            return null;
        }

        /// <summary>
        /// Annualizes compound growth as (1 + total)^(365 / days) - 1. For example, a total of 0.21
        /// over 730 days gives 1.21^0.5 - 1 = 0.10. Without both range ends, or over a term of no
        /// days, there is no rate and the result is null.
        /// </summary>
        private decimal? ComputeAnnualizedTotalPercentProfitLoss()
        {
            if (!BuyDateTimeRange.StartDate.HasValue || !SellDateTimeRange.EndDate.HasValue)
                return null;

            // Unlike ComputeAnnualizedPercentProfitLoss, the date subtraction here runs outside
            // the fallback wrapper.
            var tradeTerm = SellDateTimeRange.EndDate.Value - BuyDateTimeRange.StartDate.Value;
            var totalDays = tradeTerm.TotalDays;

            // Only the power step is wrapped, so a failure in it returns null.
            if (TotalPercentProfitLoss.HasValue)
                return MathHelpers.InvokeOrFallback<decimal>(() => DecimalMath.Power(1 + TotalPercentProfitLoss.Value, 365m / Convert.ToDecimal(totalDays)) - 1, null);

            return null;
        }

        #endregion
    }
}
