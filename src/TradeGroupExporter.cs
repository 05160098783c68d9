/*
 * Writes a trade group's summary into every grid row under fixed keys: currency code, name, trade
 * count, percent profitable and total profit or loss. Existing entries are replaced, so each row
 * ends up with the same values.
 */
using PortfolioManager.BusinessModel;

public sealed class TradeGroupExporter
{
    public static void FillTradeRows(TradeGroup tradeGroup,
        System.Collections.Generic.IEnumerable<System.Collections.Generic.IDictionary<string, object>> gridRows)
    {
        foreach (System.Collections.Generic.IDictionary<string, object> row in gridRows)
        {
            row[StringResolver.GetString(-997495935)] = tradeGroup.Currency.Code;
            row[StringResolver.GetString(-997511652)] = tradeGroup.Name;
            row[StringResolver.GetString(-997496760)] = tradeGroup.Trades.Count;
            row[StringResolver.GetString(-997496742)] = tradeGroup.Trades.PercentProfitable;
            row[StringResolver.GetString(-997496133)] = tradeGroup.Trades.TotalProfitLoss.Value;
        }
    }
}
