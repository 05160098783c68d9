/*
 * Marks a trade group union as open or closed, using the same numbers as the group status.
 */
namespace PortfolioManager.DatabaseModel
{
    public enum TradeGroupUnionStatusType
    {
        Open = 0,

        Closed = 1
    }
}
