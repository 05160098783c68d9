/*
 * Marks which trade side a note is tied to: opening or closing.
 */
namespace PortfolioManager.DatabaseModel.TradingNote {
    public enum TradingNoteOwnerType {
        Open,
        Close
    }
}
