using System.Collections.Generic;
using System.Linq;
using PortfolioManager.BusinessModel;
using PortfolioManager.DatabaseModel;

public sealed class NonPendingTradeExpenseList : AssociatedTradeExpensesBaseList {
    /// <summary>
    /// Pending fees are left out, and every remaining fee gets the same amountToCover. The result
    /// is lazy: each enumeration builds new TradeExpenseModel instances.
    /// </summary>
    private static IEnumerable<TradeExpenseModel> CreateAssociatedTradeExpensesList(IBusinessModelState bmState, IEnumerable<TradeExpenseObject> fees, decimal amountToCover) {
        return fees
            .Where(fee => !fee.IsPending)
            .Select(fee => new TradeExpenseModel(bmState, fee, amountToCover));
    }
}
