/*
 * Says what a trading note is attached to. None is 0, so an unset value means no owner.
 */
namespace PortfolioManager.DatabaseModel.TradingNote
{
    public enum TradingNoteOwnerType
    {
        None = 0,

        OpenTrade = 1,

        CloseTrade = 2,
    }
}
