/*
 * Marks an open trade as not sold, sold or pending.
 */
namespace PortfolioManager.DatabaseModel
{
    public enum OpenTradeSoldStatus
    {
        None = 0,

        Sold = 1,

        Pending = 2
    }
}
