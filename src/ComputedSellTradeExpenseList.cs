using System;
using System.Collections.Generic;
using System.Linq;
using PortfolioManager.BusinessModel;
using PortfolioManager.DatabaseModel;

/// <summary>
/// a list of business model objects that associated with a trade
/// </summary>
public sealed class ComputedSellTradeExpenseList : AssociatedTradeExpensesBaseList
{
    /// <summary>
    /// In the currencies of the trade's buy rate, which an open trade's sell rate copies.
    /// </summary>
    public ComputedSellTradeExpenseList(IBusinessModelState businessModelState, TradeBase trade, BrokerageFormulaObject brokerageFormula)
        : base(businessModelState, GetSellTradeExpense(businessModelState, trade, brokerageFormula), trade.BuyCurrencyConversionRate.SourceCurrency, trade.BuyCurrencyConversionRate.TargetCurrency)
    {
    }

    /// <summary>
    /// builds one computed expense for each trade expense formula of the brokerage formula; the
    /// sequence is lazy, so the objects are created only when it is enumerated
    /// </summary>
    private static IEnumerable<ComputedSellTradeExpense> GetSellTradeExpense(IBusinessModelState businessModelState, TradeBase trade, BrokerageFormulaObject brokerageFormula)
        => brokerageFormula.TradeExpenseFormulaObjects.Select(tef => new ComputedSellTradeExpense(businessModelState, trade, tef));

    /// <summary>
    /// set the parameter's value of every object
    /// </summary>
    /// <param name="parameterName"></param>
    /// <param name="value"></param>
    public void SetParameter(string parameterName, object value)
    {
        // every item is cast to ComputedSellTradeExpense, so an item of another type throws
        // InvalidCastException; an empty list does nothing
        foreach (ComputedSellTradeExpense sellTradeExpense in BusinessModels.Cast<ComputedSellTradeExpense>())
            sellTradeExpense.Parameters[parameterName] = value;
    }

    /// <summary>
    /// set the transaction date of every object
    /// </summary>
    /// <param name="dateTime"></param>
    public void SetTransactionDate(DateTime dateTime)
    {
        // every object gets the same date, overwriting any date set before
        foreach (ComputedSellTradeExpense sellTradeExpense in BusinessModels.Cast<ComputedSellTradeExpense>())
            sellTradeExpense.TransactionDateTime = dateTime;
    }

    /// <summary>
    /// set the conversion rate of every object
    /// </summary>
    /// <param name="conversionRate"></param>
    public void SetConversionRate(ICurrencyConversionRate conversionRate)
    {
        foreach (ComputedSellTradeExpense sellTradeExpense in BusinessModels.Cast<ComputedSellTradeExpense>())
        {
            // the rate converts to the account currency; its source, the trade currency, is kept
            // at 1 for the trade currency conversion
            sellTradeExpense.ToAccountCurrencyCurrencyConversionRate = conversionRate;
            sellTradeExpense.ToTradeCurrencyCurrencyConversionRate = new CustomCurrencyConversionRate(BusinessModelState, conversionRate.SourceCurrency, decimal.One, conversionRate.SourceCurrency);
        }
    }
}
