/*
 * Derives allocation and expense figures for a list of trades and ties each derived property to
 * the properties it is computed from. The Build methods turn the per-key groupings (currency,
 * market, instrument type) into per-key Money amounts, using margin or sell net amount. The
 * Compute methods add up one kind of trade expense over every trade in BusinessModels, converting
 * each into BaseCurrency at that trade's buy or selected sell date. Each Link method registers
 * WatchShallow links from source properties to a derived property, so that property can follow
 * changes in its inputs. An average divides a total by Count, so it is linked to both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Util;

namespace PortfolioManager
{
  namespace BusinessModel
  {
    public partial class TradesList : BusinessModelCollection<TradeBase>
    {
      /// <summary>
      /// Links AssetMarginAllocationAmountByCurrency to two sources: the currency grouping, which
      /// changes when trades join or leave a currency, and TotalMargin, which changes the overall
      /// amount being allocated.
      /// </summary>
      private void LinkMarginAllocationAmountsByCurrency() {
        GetPropertyChangedLinks().WatchShallow
          <TradesList, IReadOnlyDictionary<Currency, TradesList>, IReadOnlyDictionary<Currency, Money>>(
          this, list => list.GroupedByCurrency, () => AssetMarginAllocationAmountByCurrency);
        GetPropertyChangedLinks().WatchShallow<TradesList, Money, IReadOnlyDictionary<Currency, Money>>(
          this, list => list.TotalMargin, () => AssetMarginAllocationAmountByCurrency);
      }

      /// <summary>
      /// Passes the per-market groups to MarginByKey, so each market key maps to the margin amount
      /// for its sub-list of trades.
      /// </summary>
      private Dictionary<Market, Money>
        BuildMarginAllocationByMarket() {
        return MarginByKey
          <Market>(GroupedByMarket);
      }

      /// <summary>
      /// Mirrors the currency version: the per-market margin allocation depends on both
      /// GroupedByMarket and TotalMargin, so both are watched.
      /// </summary>
      private void LinkMarginAllocationAmountsByMarket() {
        GetPropertyChangedLinks().WatchShallow
          <TradesList, IReadOnlyDictionary<Market, TradesList>, IReadOnlyDictionary<Market, Money>>(
          this, list => list.GroupedByMarket, () => AssetMarginAllocationAmountByMarket);
        GetPropertyChangedLinks().WatchShallow<TradesList, Money, IReadOnlyDictionary<Market, Money>>(
          this, list => list.TotalMargin, () => AssetMarginAllocationAmountByMarket);
      }

      /// <summary>
      /// Exposure is measured with sell net amounts, not margin; each instrument type maps to the
      /// amount SellNetAmountByKey gives for that type's trades.
      /// </summary>
      private Dictionary<InstrumentType, Money>
        BuildMarketExposureAllocationByInstrumentType() {
        return SellNetAmountByKey
          <InstrumentType>(GroupedByInstrumentType);
      }

      /// <summary>
      /// Watches TotalSellNetAmount as well as the grouping, so the exposure allocation by
      /// instrument type is linked to the overall total as well as to regrouping.
      /// </summary>
      private void LinkMarketExposureAllocationByInstrumentType() {
        GetPropertyChangedLinks().WatchShallow
          <TradesList, Money, IReadOnlyDictionary<InstrumentType, Money>>(
          this, list => list.TotalSellNetAmount, () => AssetMarketExposureAllocationAmountByInstrumentType);
        GetPropertyChangedLinks().WatchShallow<TradesList, IReadOnlyDictionary<InstrumentType, TradesList>, IReadOnlyDictionary<InstrumentType, Money>>(
          this, list => list.GroupedByInstrumentType, () => AssetMarketExposureAllocationAmountByInstrumentType);
      }

      private Dictionary<Currency, Money>
        BuildMarketExposureAllocationByCurrency() {
        return SellNetAmountByKey
          <Currency>(GroupedByCurrency);
      }

      private void LinkMarketExposureAllocationByCurrency() {
        GetPropertyChangedLinks().WatchShallow
          <TradesList, Money, IReadOnlyDictionary<Currency, Money>>(
          this, list => list.TotalSellNetAmount, () => AssetMarketExposureAllocationAmountByCurrency);
        GetPropertyChangedLinks().WatchShallow<TradesList, IReadOnlyDictionary<Currency, TradesList>, IReadOnlyDictionary<Currency, Money>>(
          this, list => list.GroupedByCurrency, () => AssetMarketExposureAllocationAmountByCurrency);
      }

      private Dictionary<Market, Money>
        BuildMarketExposureAllocationByMarket() {
        return SellNetAmountByKey
          <Market>(GroupedByMarket);
      }

      private void LinkMarketExposureAllocationByMarket() {
        GetPropertyChangedLinks().WatchShallow
          <TradesList, Money, IReadOnlyDictionary<Market, Money>>(
          this, list => list.TotalSellNetAmount, () => AssetMarketExposureAllocationAmountByMarket);
        GetPropertyChangedLinks().WatchShallow<TradesList, IReadOnlyDictionary<Market, TradesList>, IReadOnlyDictionary<Market, Money>>(
          this, list => list.GroupedByMarket, () => AssetMarketExposureAllocationAmountByMarket);
      }

      /// <summary>
      /// Averages over every trade in the list. For example, a total of 30 base-currency units over
      /// a Count of 3 gives 10.
      /// </summary>
      private Money GetAverageBuyTradeExpenseAmount() {
        return TotalBuyTradeExpenseAmount / Count;
      }

      /// <summary>
      /// Both the numerator and the denominator are watched, since adding a trade with no expenses
      /// changes Count and the average without changing the total.
      /// </summary>
      private void LinkAverageBuyTradeExpense() {
        GetPropertyChangedLinks().WatchShallow
          <TradesList, Money, Money>(
          this, list => list.TotalBuyTradeExpenseAmount, () => AverageBuyTradeExpenseAmount);
        GetPropertyChangedLinks().WatchShallow<TradesList, int, Money>(
          this, list => list.Count, () => AverageBuyTradeExpenseAmount);
      }

      /// <summary>
      /// Starts from a Money in BaseCurrency so trades in mixed currencies add up into one
      /// currency. For example, with base USD, trades with expenses of 10 USD and 20 EUR, and a
      /// rate of 1.1 on the second trade's buy date, the total is 10 + 22 = 32 USD.
      /// </summary>
      private Money ComputeTotalBuyTradeExpenseAmount() {
        Money total =
          new Money(
            BaseCurrency);
        foreach (TradeBase trade in BusinessModels) {
          // Conversion uses the trade's BuyDateTime, so the rate in force when the expense was
          // incurred is used, not the current rate.
          total += BusinessModelState.CurrencyConverter.Convert
            (trade.BuyTradeExpenses.TotalTradeExpenseAmountInTradeCurrency,
              BaseCurrency, trade.BuyDateTime);
        }
        return total;
      }

      /// <summary>
      /// The watched path goes through Each over BusinessModels into each trade's BuyTradeExpenses,
      /// linking TotalBuyTradeExpenseAmount to the per-trade expense amount and not to a list-level
      /// property.
      /// </summary>
      private void LinkTotalBuyTradeExpense() {
        GetPropertyChangedLinks().WatchShallow
          <TradesList, Money, Money>(
          this, list => CollectionExtensions.Each<TradeBase>(list.BusinessModels).BuyTradeExpenses.TotalTradeExpenseAmountInTradeCurrency,
          () => TotalBuyTradeExpenseAmount);
      }

      /// <summary>
      /// Same summation as the total buy expense, limited to the brokerage part of each trade's buy
      /// expenses and converted at the buy date.
      /// </summary>
      private Money ComputeTotalBuyBrokerageTradeExpense() {
        Money total =
          new Money(
            BaseCurrency);
        foreach (TradeBase trade in BusinessModels) {
          total += BusinessModelState.CurrencyConverter.Convert
            (trade.BuyTradeExpenses.TotalBrokerageTradeExpenseAmountInTradeCurrency,
              BaseCurrency, trade.BuyDateTime);
        }
        return total;
      }

      private void LinkTotalBuyBrokerageTradeExpense() {
        GetPropertyChangedLinks().WatchShallow
          <TradesList, Money, Money>(
          this, list => CollectionExtensions.Each<TradeBase>(list.BusinessModels).BuyTradeExpenses.TotalBrokerageTradeExpenseAmountInTradeCurrency,
          () => TotalBuyBrokerageTradeExpenseAmount);
      }

      /// <summary>
      /// Sums only the margin part of each trade's buy expenses, converted into BaseCurrency at
      /// each trade's buy date.
      /// </summary>
      private Money ComputeTotalBuyMarginTradeExpense() {
        Money total =
          new Money(
            BaseCurrency);
        foreach (TradeBase trade in BusinessModels) {
          total += BusinessModelState.CurrencyConverter.Convert
            (trade.BuyTradeExpenses.TotalMarginTradeExpenseAmountInTradeCurrency, BaseCurrency,
              trade.BuyDateTime);
        }
        return total;
      }

      private void LinkTotalBuyMarginTradeExpense() {
        GetPropertyChangedLinks().WatchShallow
          <TradesList, Money, Money>(
          this, list => CollectionExtensions.Each<TradeBase>(list.BusinessModels).BuyTradeExpenses.TotalMarginTradeExpenseAmountInTradeCurrency,
          () => TotalBuyMarginTradeExpenseAmount);
      }

      /// <summary>
      /// Sums only the other-expense part of each trade's buy expenses, converted at each trade's
      /// buy date like the other buy totals.
      /// </summary>
      private Money ComputeTotalBuyOtherTradeExpense() {
        Money total =
          new Money(
            BaseCurrency);
        foreach (TradeBase trade in BusinessModels) {
          total += BusinessModelState.CurrencyConverter.Convert
            (trade.BuyTradeExpenses.TotalOtherTradeExpenseAmountInTradeCurrency, BaseCurrency,
              trade.BuyDateTime);
        }
        return total;
      }

      private void LinkTotalBuyOtherTradeExpense() {
        GetPropertyChangedLinks().WatchShallow
          <TradesList, Money, Money>(
          this, list => CollectionExtensions.Each<TradeBase>(list.BusinessModels).BuyTradeExpenses.TotalOtherTradeExpenseAmountInTradeCurrency,
          () => TotalBuyOtherTradeExpenseAmount);
      }

      /// <summary>
      /// Divides the sell expense total by Count, the number of all trades in the list.
      /// </summary>
      private Money GetAverageSellTradeExpenseAmount() {
        return TotalSellTradeExpenseAmount / Count;
      }

      private void LinkAverageSellTradeExpense() {
        GetPropertyChangedLinks().WatchShallow
          <TradesList, Money, Money>(
          this, list => list.TotalSellTradeExpenseAmount,
          () => AverageSellTradeExpenseAmount);
        GetPropertyChangedLinks().WatchShallow<TradesList, int, Money>(
          this, list => list.Count,
          () => AverageSellTradeExpenseAmount);
      }

      /// <summary>
      /// Uses the selected sell expenses of each trade and converts them at SelectedSellDateTime,
      /// so sell-side costs are valued at the sell date, not the buy date.
      /// </summary>
      private Money ComputeTotalSellTradeExpense() {
        Money total =
          new Money(
            BaseCurrency);
        foreach (TradeBase trade in BusinessModels) {
          total += BusinessModelState.CurrencyConverter.Convert
            (trade.SelectedSellTradeExpenses.TotalTradeExpenseAmountInTradeCurrency,
              BaseCurrency, trade.SelectedSellDateTime);
        }
        return total;
      }
    }
  }
}
