/*
 * Marks a trade transaction as a buy (0) or a sell (1).
 */
namespace PortfolioManager.DatabaseModel
{
    public enum TradeTransactionType
    {
        Buy = 0,

        Sell = 1
    }
}
