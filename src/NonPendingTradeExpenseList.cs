/*
 * Builds a trade-expense list from stored fees, keeping only those not marked pending and wrapping
 * each in a TradeExpenseModel with the shared amount to cover, then passes it to the base list
 * with trade and account currencies given either as stored currency objects or as Currency values.
 */
using System.Collections.Generic;
using System.Linq;
using PortfolioManager.BusinessModel;
using PortfolioManager.DatabaseModel;

public sealed class NonPendingTradeExpenseList : AssociatedTradeExpensesBaseList {
    public NonPendingTradeExpenseList(IBusinessModelState bmState, CurrencyObject tradeCurrencyObject, CurrencyObject accountCurrencyObject, IEnumerable<TradeExpenseObject> fees, decimal amountToCover)
        : base(bmState, CreateAssociatedTradeExpensesList(bmState, fees, amountToCover), tradeCurrencyObject, accountCurrencyObject) {
    }

    public NonPendingTradeExpenseList(IBusinessModelState bmState, Currency tradeCurrency, Currency accountCurrency, IEnumerable<TradeExpenseObject> fees, decimal amountToCover)
        : base(bmState, CreateAssociatedTradeExpensesList(bmState, fees, amountToCover), tradeCurrency, accountCurrency) {
    }

    /// <summary>
    /// An empty list in the given currencies.
    /// </summary>
    public NonPendingTradeExpenseList(IBusinessModelState bmState, Currency tradeCurrency, Currency accountCurrency)
        : base(bmState, Enumerable.Empty<ITradeExpense>(), tradeCurrency, accountCurrency) {
    }

    private static IEnumerable<TradeExpenseModel> CreateAssociatedTradeExpensesList(IBusinessModelState bmState, IEnumerable<TradeExpenseObject> fees, decimal amountToCover) {
        // The LINQ query is deferred: filtering and wrapping happen when the sequence is
        // enumerated, not here.
        return fees
            .Where(fee => !fee.IsPending)
            .Select(fee => new TradeExpenseModel(bmState, fee, amountToCover));
    }
}
