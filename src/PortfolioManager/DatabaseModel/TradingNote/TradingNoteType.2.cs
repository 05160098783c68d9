/*
 * Classifies a trading note as news, strategy or other. Other is 0, so an unset value falls to it.
 */
namespace PortfolioManager.DatabaseModel.TradingNote
{
    public enum TradingNoteType
    {
        Other = 0,

        News = 1,

        Strategy = 2,
    }
}
