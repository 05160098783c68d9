/*
 * Computes summary figures over the trades in the list. These are the average days held by losing
 * trades, plus totals of net buy and sell amounts, initial and final market exposure, margin and
 * profit/loss. Each money total converts every trade's amount into the list's base currency at
 * that trade's buy or selected sell date, then wraps the sum in a Money of the base currency. The
 * Register methods set up watches on per-trade properties; each watch resets the matching lazy
 * cached value and names the derived property, so the next read recomputes it.
 */
using PortfolioManager.Util;
using System;

namespace PortfolioManager.BusinessModel
{
    public partial class TradesList : BusinessModelCollection<TradeBase>
    {
        /// <summary>
        /// The profitable average depends on both DaysHeld and ProfitLoss of each trade. A trade
        /// can switch between profit and loss without its DaysHeld changing, so both properties are
        /// watched and both reset the same cache.
        /// </summary>
        private void RegisterProfitableDaysLinks()
        {
            this.GetPropertyChangedLinks().WatchShallow(
                this,
                m => m.BusinessModels.Each().DaysHeld,
                () => this.LazyProfitableAverageDaysHeld.Reset(),
                () => this.ProfitableAverageDaysHeld);

            this.GetPropertyChangedLinks().WatchShallow(
                this,
                m => m.BusinessModels.Each().ProfitLoss,
                () => this.LazyProfitableAverageDaysHeld.Reset(),
                () => this.ProfitableAverageDaysHeld);
        }

        /// <summary>
        /// Only trades with a negative ProfitLoss count. For example, losing trades held 10 and 20
        /// days plus one profitable trade give 30 / 2 = 15. With no losing trades the count is
        /// zero, and the division goes through SafeDivide, whose result is nullable.
        /// </summary>
        private decimal? CalculateLosingAverageDaysHeld()
        {
            int totalDaysHeld = 0;
            int count = 0;

            foreach (var tradebase in this.BusinessModels)
            {
                if (tradebase.ProfitLoss.Value < 0)
                {
                    totalDaysHeld += tradebase.DaysHeld;
                    count++;
                }
            }

            return DecimalMath.SafeDivide(Convert.ToDecimal(totalDaysHeld), Convert.ToDecimal(count));
        }

        /// <summary>
        /// Watches both properties for the same reason as the profitable average, since a trade
        /// entering or leaving the losing set changes the result.
        /// </summary>
        private void RegisterLosingAverageDaysLinks()
        {
            this.GetPropertyChangedLinks().WatchShallow(
                this,
                m => m.BusinessModels.Each().DaysHeld,
                () => this.LazyLosingAverageDaysHeld.Reset(),
                () => this.LosingAverageDaysHeld);

            this.GetPropertyChangedLinks().WatchShallow(
                this,
                m => m.BusinessModels.Each().ProfitLoss,
                () => this.LazyLosingAverageDaysHeld.Reset(),
                () => this.LosingAverageDaysHeld);
        }

        /// <summary>
        /// Converts each trade's net buy amount at its BuyDateTime rate. Because the running total
        /// is nullable, a null conversion makes the whole sum null from then on. An empty list
        /// yields a zero amount in the base currency.
        /// </summary>
        private Money ComputeTotalBuyNetAmount()
        {
            decimal? total = 0.0m;
            foreach (var trade in this.BusinessModels)
            {
                total += BusinessModelState.CurrencyConverter.Convert(trade.BuyNetAmount, this.BaseCurrency, trade.BuyDateTime);
            }
            return new Money(this.BaseCurrency, total);
        }

        private void RegisterTotalBuyNetAmountLinks()
        {
            this.GetPropertyChangedLinks().WatchShallow(
                this,
                m => m.BusinessModels.Each().BuyNetAmount,
                () => this.LazyTotalBuyNetAmount.Reset(),
                () => this.TotalBuyNetAmount);
        }

        /// <summary>
        /// Sell amounts are converted at SelectedSellDateTime rather than the buy date, so totals
        /// follow the rate on the chosen sell date.
        /// </summary>
        private Money ComputeTotalSellNetAmount()
        {
            decimal? total = 0.0m;
            foreach (var trade in this.BusinessModels)
            {
                total += BusinessModelState.CurrencyConverter.Convert(trade.SellNetAmount, this.BaseCurrency, trade.SelectedSellDateTime);
            }
            return new Money(this.BaseCurrency, total);
        }

        private void RegisterTotalSellNetAmountLinks()
        {
            this.GetPropertyChangedLinks().WatchShallow(
                this,
                m => m.BusinessModels.Each().SellNetAmount,
                () => this.LazyTotalSellNetAmount.Reset(),
                () => this.TotalSellNetAmount);
        }

        /// <summary>
        /// Initial exposure belongs to the opening of the trade, so it is converted at the buy
        /// date.
        /// </summary>
        private Money ComputeTotalInitialMarketExposure()
        {
            decimal? total = 0.0m;
            foreach (var trade in this.BusinessModels)
            {
                total += BusinessModelState.CurrencyConverter.Convert(trade.InitialMarketExposure, this.BaseCurrency, trade.BuyDateTime);
            }
            return new Money(this.BaseCurrency, total);
        }

        private void RegisterTotalInitialMarketExposureLinks()
        {
            this.GetPropertyChangedLinks().WatchShallow(
                this,
                m => m.BusinessModels.Each().InitialMarketExposure,
                () => this.LazyTotalInitialMarketExposure.Reset(),
                () => this.TotalInitialMarketExposure);
        }

        /// <summary>
        /// Final exposure is converted at the selected sell date, matching the sell-side totals.
        /// </summary>
        private Money ComputeTotalFinalMarketExposure()
        {
            decimal? total = 0.0m;
            foreach (var trade in this.BusinessModels)
            {
                total += BusinessModelState.CurrencyConverter.Convert(trade.FinalMarketExposure, this.BaseCurrency, trade.SelectedSellDateTime);
            }
            return new Money(this.BaseCurrency, total);
        }

        private void RegisterTotalFinalMarketExposureLinks()
        {
            this.GetPropertyChangedLinks().WatchShallow(
                this,
                m => m.BusinessModels.Each().FinalMarketExposure,
                () => this.LazyTotalFinalMarketExposure.Reset(),
                () => this.TotalFinalMarketExposure);
        }

        /// <summary>
        /// Margin is converted at the buy date, like the other opening-side amounts.
        /// </summary>
        private Money ComputeTotalMargin()
        {
            decimal? total = 0.0m;
            foreach (var trade in this.BusinessModels)
            {
                total += BusinessModelState.CurrencyConverter.Convert(trade.Margin, this.BaseCurrency, trade.BuyDateTime);
            }
            return new Money(this.BaseCurrency, total);
        }

        private void RegisterTotalMarginLinks()
        {
            this.GetPropertyChangedLinks().WatchShallow(
                this,
                m => m.BusinessModels.Each().Margin,
                () => this.LazyTotalMargin.Reset(),
                () => this.TotalMargin);
        }

        /// <summary>
        /// Profit/loss is realised at the sell side, so each trade's amount is converted at its
        /// selected sell date.
        /// </summary>
        private Money ComputeTotalProfitLoss()
        {
            decimal? total = 0.0m;
            foreach (var trade in this.BusinessModels)
            {
                total += BusinessModelState.CurrencyConverter.Convert(trade.ProfitLoss, this.BaseCurrency, trade.SelectedSellDateTime);
            }
            return new Money(this.BaseCurrency, total);
        }
    }
}
