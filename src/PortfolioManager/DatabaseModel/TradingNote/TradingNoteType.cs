/*
 * Severity levels for a note: normal, important or danger.
 */
namespace PortfolioManager.DatabaseModel.TradingNote {
    public enum TradingNoteType {
        Normal,
        Important,
        Danger
    }
}
