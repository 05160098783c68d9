/*
 * Validates a final-model trading note: runs the TradingNoteValidator3 rules, then flags a note
 * dated before its parent trade, filing everything under a heading built from the note title.
 */
using FluentValidation;
using PortfolioManager.Resources;
using PortfolioManager.Util;

namespace PortfolioManager.Validation.Validator.ImportTransaction.Core.TradeModel.Final
{
    public sealed class TradingNoteValidator
    : ValidatorBase
    {
        public TradingNoteValidator(PortfolioManager.ImportTransaction.Core.TradeModel.Final.TradingNote tradingNote)
        {
            var errorMessage = string.Format(DevExpressUI.TradingNoteError, tradingNote.Title);
            this.ValidateAndCollect<PortfolioManager.ImportTransaction.Core.TradeModel.Final.TradingNote, TradingNoteValidator3>(errorMessage, tradingNote, StringResolver.GetString(-997508982));

            // Runs even when the rule checks failed; a note at exactly the trade time passes.
            if (tradingNote.DateTime < tradingNote.TradeBase.TransactionDateTime)
            {
                base.AddError(errorMessage, DevExpressUI.TradingNoteDateTimeInvalid);
            }
        }
    }
}
