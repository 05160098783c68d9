/*
 * Runs the basic validation of a trading note, labelling errors with its title, or with a "new"
 * label when the title is blank. The boolean result is discarded because no further checks follow.
 */
using PortfolioManager.DatabaseModel;
using PortfolioManager.DatabaseModel.TradingNote;

namespace PortfolioManager.Validation.Validator.DatabaseModel.TradingNote
{
    public sealed class TradingNoteObjectValidator : ValidatorBase
    {
        public TradingNoteObjectValidator(TradingNoteObject tradingNote)
        {
            var type = string.IsNullOrWhiteSpace(tradingNote.Title) ? Constants.TradingNoteNewType : string.Format(Constants.TradingNoteType, tradingNote.Title);

            ValidateAndCollect<TradingNoteObject, TradingNoteValidator4>(type, tradingNote, new[] { StringResolver.GetString(-997508982) });
        }
    }
}
