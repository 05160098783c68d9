/*
 * Says whether a trade expense belongs to the opening trade or the closing trade.
 */
namespace PortfolioManager.DatabaseModel
{
    public enum TradeExpenseOwnerType
    {
        OpenTrade = 0,

        CloseTrade = 1,
    }
}
