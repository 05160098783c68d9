/*
 * Builds a trade expense filter from the state's data range. Each expense enumerated from the
 * session's trade expense sessions becomes a model obtained through the business model cache.
 */
using PortfolioManager.BusinessModel;
using PortfolioManager.DatabaseModel;
using System.Collections.Generic;
using System.Linq;

public sealed class TradeExpenseProjection : TradeExpenseFilter
{
    /// <summary>
    /// LoadExpenses must be static because base constructor arguments are evaluated before the
    /// instance exists.
    /// </summary>
    public TradeExpenseProjection(IBusinessModelState state)
        : base(state, LoadExpenses(state))
    {
    }

    private static IEnumerable<TradeExpenseModel> LoadExpenses(IBusinessModelState state)
    {
        // Select is lazy, so the cache is consulted only when the sequence passed to the base is
        // enumerated.
        return state.Session.GetTradeExpenseSessions().EnumerateExpenses(false, state.DataRange).Select(delegate (TradeExpenseObject expense)
        {
            return state.BusinessModelCache.GetOrCreateTradeExpense(state, expense);
        });
    }
}
