/*
 * Separates ordinary markets from foreign exchange markets.
 */
namespace PortfolioManager.DatabaseModel
{
    public enum MarketType
    {
        Ordinary = 0,

        FX = 1
    }
}
