/*
 * Copies one expense's fields into every row dictionary given, keyed by property names and
 * overwriting existing entries, so every row carries the same expense values.
 */
using PortfolioManager.BusinessModel;

using System.Collections.Generic;

public sealed class TradeExpenseExporter
{
    public static void FillExportRows(ITradeExpense expense, IEnumerable<IDictionary<string, object>> array)
    {
        foreach (var dictionary in array)
        {
            dictionary[nameof(expense.Name)] = expense.Name;
            dictionary[nameof(expense.TradeExpenseType)] = expense.TradeExpenseType.ToString();
            dictionary[nameof(expense.IsTransactionDateTimeDifferent)] = expense.IsTransactionDateTimeDifferent;
            dictionary[nameof(expense.TransactionDateTime)] = expense.TransactionDateTime;
            dictionary[nameof(expense.IsAccountDifferent)] = expense.IsAccountDifferent;
            dictionary[nameof(expense.IsCurrencyDifferent)] = expense.IsCurrencyDifferent;
            // nameof yields only the last member name, so the amount is stored under the key
            // "Value".
            dictionary[nameof(expense.Amount.Value)] = expense.Amount.Value;
        }
    }
}
