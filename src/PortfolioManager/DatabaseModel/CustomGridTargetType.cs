/*
 * Names the record kind a custom grid works over: trades, dividends, trust distributions or trade
 * expenses.
 */
namespace PortfolioManager.DatabaseModel
{
    public enum CustomGridTargetType
    {
        Trade = 0,

        Dividend = 1,

        TrustDistribution = 2,

        TradeExpense = 3,
    }
}
