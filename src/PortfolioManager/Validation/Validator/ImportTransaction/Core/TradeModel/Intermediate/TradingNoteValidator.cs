using PortfolioManager.Resources;

namespace PortfolioManager.Validation.Validator.ImportTransaction.Core.TradeModel.Intermediate
{
    /// <summary>
    /// Validates an intermediate imported trading note with the note text rules.
    /// </summary>
    public sealed class TradingNoteValidator
    : ValidatorBase
    {
        public TradingNoteValidator(PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate.TradingNote tradingNote)
        {
            this.ValidateAndCollect<PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate.TradingNote, TradingNoteValidator2>(DevExpressUI.ImportTransactionValidationError, tradingNote, StringResolver.GetString(-997508982));
        }
    }
}
