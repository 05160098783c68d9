/*
 * Marks a trade group as open or closed.
 */
namespace PortfolioManager.DatabaseModel
{
    public enum TradeGroupStatusType
    {
        Open = 0,

        Closed = 1
    }
}
