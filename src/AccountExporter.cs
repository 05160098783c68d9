using PortfolioManager.BusinessModel;

/// <summary>
/// Fills the account variables an account alert's formulas read (the account domain's rows in
/// DomainCatalog: currency code, name, transaction count and balance).
/// </summary>
public sealed class AccountExporter
{
    /// <summary>
    /// Writes the same account-level values into every row, overwriting any existing values under
    /// those keys.
    /// </summary>
    public static void FillAccountRows(Account account,
        System.Collections.Generic.IEnumerable<System.Collections.Generic.IDictionary<string, object>> gridRows)
    {
        foreach (System.Collections.Generic.IDictionary<string, object> row in gridRows)
        {
            row[StringResolver.GetString(-997495935)] = account.Currency.Code;
            row[StringResolver.GetString(-997511652)] = account.Name;
            row[StringResolver.GetString(-997496718)] = account.AccountTransactions.TransactionsCount;
            // Value is read from Balance, so a null balance throws here.
            row[StringResolver.GetString(-997496742)] = account.AccountTransactions.Balance.Value;
        }
    }
}
