/*
 * Keeps the trade list's expense totals current, split into brokerage, margin and other. Each sell
 * total converts every trade's selected sell expense into BaseCurrency at that trade's selected
 * sell date and time, then sums the results. Each combined total adds the matching buy and sell
 * totals. The Link methods register watches through GetPropertyChangedLinks, so a change in a
 * source value is tied to the total that depends on it.
 */
using System;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Util;

namespace PortfolioManager.BusinessModel
{
	public partial class TradesList : BusinessModelCollection<TradeBase>
	{
        #region Private Methods

        /// <summary>
        /// Each() widens the watch to every trade in BusinessModels, so a change to any one trade's
        /// sell expense total is tied to TotalSellTradeExpenseAmount.
        /// </summary>
        private void LinkTotalSellTradeExpense()
        {
            GetPropertyChangedLinks().WatchShallow(this,
                    da => da.BusinessModels
                        .Each()
                        .SelectedSellTradeExpenses
                        .TotalTradeExpenseAmountInTradeCurrency,
                    () => TotalSellTradeExpenseAmount);

        }

        /// <summary>
        /// The sum starts as Money in BaseCurrency, so an empty list returns that starting value.
        /// Every term is converted into the same currency before it is added.
        /// </summary>
        private Money CalculateTotalSellBrokerage()
        {
            Money result = new Money(BaseCurrency);
            foreach (var tr in this.BusinessModels)
            {
                // Converting at the trade's sell date uses the rate from when the sale happened.
                // For example, two trades with brokerage in different currencies are each
                // converted at their own sell date and then summed.
                result += BusinessModelState.CurrencyConverter.Convert(tr.SelectedSellTradeExpenses.TotalBrokerageTradeExpenseAmountInTradeCurrency, BaseCurrency, tr.SelectedSellDateTime);
            }
            return result;
        }

        /// <summary>
        /// The same per-trade watch as the total sell expense, limited to the brokerage part.
        /// </summary>
        private void LinkTotalSellBrokerage()
        {
            GetPropertyChangedLinks().WatchShallow(this,
                    da => da.BusinessModels
                        .Each()
                        .SelectedSellTradeExpenses
                        .TotalBrokerageTradeExpenseAmountInTradeCurrency,
                    () => TotalSellBrokerageTradeExpenseAmount);

        }

        /// <summary>
        /// Uses the same convert-then-sum pattern as brokerage, reading each trade's margin
        /// expense.
        /// </summary>
        private Money CalculateTotalSellMargin()
        {
            Money result = new Money(BaseCurrency);
            foreach (var tr in this.BusinessModels)
            {
                result += BusinessModelState.CurrencyConverter.Convert(tr.SelectedSellTradeExpenses.TotalMarginTradeExpenseAmountInTradeCurrency, BaseCurrency, tr.SelectedSellDateTime);
            }
            return result;
        }

        private void LinkTotalSellMargin()
        {
            GetPropertyChangedLinks().WatchShallow(this,
                    da => da.BusinessModels
                        .Each()
                        .SelectedSellTradeExpenses
                        .TotalMarginTradeExpenseAmountInTradeCurrency,
                    () => TotalSellMarginTradeExpenseAmount);

        }

        /// <summary>
        /// Uses the same convert-then-sum pattern, reading each trade's other expenses.
        /// </summary>
        private Money CalculateTotalSellOther()
        {
            Money result = new Money(BaseCurrency);
            foreach (var tr in this.BusinessModels)
            {
                result += BusinessModelState.CurrencyConverter.Convert(tr.SelectedSellTradeExpenses.TotalOtherTradeExpenseAmountInTradeCurrency, BaseCurrency, tr.SelectedSellDateTime);
            }
            return result;
        }

        private void LinkTotalSellOther()
        {
            GetPropertyChangedLinks().WatchShallow(this,
                    da => da.BusinessModels
                        .Each()
                        .SelectedSellTradeExpenses
                        .TotalOtherTradeExpenseAmountInTradeCurrency,
                    () => TotalSellOtherTradeExpenseAmount);

        }

        /// <summary>
        /// Adds two totals that are already computed and does no per-trade conversion here.
        /// </summary>
        private Money CalculateTotalTradeExpense()
        {
            return TotalBuyTradeExpenseAmount + TotalSellTradeExpenseAmount;
        }

        /// <summary>
        /// The result depends on two properties, so two watches are needed. Without either one, the
        /// total would go stale when that side changes.
        /// </summary>
        private void LinkTotalTradeExpense()
        {
            GetPropertyChangedLinks().WatchShallow(this,
                    da => da.TotalBuyTradeExpenseAmount,
                    () => TotalTradeExpenseAmount);

            GetPropertyChangedLinks().WatchShallow(this,
                            da => da.TotalSellTradeExpenseAmount,
                            () => TotalTradeExpenseAmount);
        }

        /// <summary>
        /// Brokerage is the buy brokerage total plus the sell brokerage total.
        /// </summary>
        private Money CalculateTotalBrokerage()
        {
            return TotalBuyBrokerageTradeExpenseAmount + TotalSellBrokerageTradeExpenseAmount;
        }

        /// <summary>
        /// There is one watch per input, for the same reason as in LinkTotalTradeExpense.
        /// </summary>
        private void LinkTotalBrokerage()
        {
            GetPropertyChangedLinks().WatchShallow(this,
                    da => da.TotalBuyBrokerageTradeExpenseAmount,
                    () => TotalBrokerageTradeExpenseAmount);

            GetPropertyChangedLinks().WatchShallow(this,
                            da => da.TotalSellBrokerageTradeExpenseAmount,
                            () => TotalBrokerageTradeExpenseAmount);
        }

        /// <summary>
        /// Margin is the buy margin total plus the sell margin total.
        /// </summary>
        private Money CalculateTotalMargin()
        {
            return TotalBuyMarginTradeExpenseAmount + TotalSellMarginTradeExpenseAmount;
        }

        private void LinkTotalMargin()
        {
            GetPropertyChangedLinks().WatchShallow(this,
                    da => da.TotalBuyMarginTradeExpenseAmount,
                    () => TotalMarginTradeExpenseAmount);

            GetPropertyChangedLinks().WatchShallow(this,
                            da => da.TotalSellMarginTradeExpenseAmount,
                            () => TotalMarginTradeExpenseAmount);
        }

        /// <summary>
        /// Other expenses are the buy other total plus the sell other total.
        /// </summary>
        private Money CalculateTotalOther()
        {
            return TotalBuyOtherTradeExpenseAmount + TotalSellOtherTradeExpenseAmount;
        }

        /// <summary>
        /// Both inputs must be watched, or TotalOtherTradeExpenseAmount would miss changes on one
        /// side.
        /// </summary>
        private void LinkTotalOther()
        {
            GetPropertyChangedLinks().WatchShallow(this,
                    da => da.TotalBuyOtherTradeExpenseAmount,
                    () => TotalOtherTradeExpenseAmount);

            GetPropertyChangedLinks().WatchShallow(this,
                            da => da.TotalSellOtherTradeExpenseAmount,
                            () => TotalOtherTradeExpenseAmount);
        }
        #endregion
    }
}
