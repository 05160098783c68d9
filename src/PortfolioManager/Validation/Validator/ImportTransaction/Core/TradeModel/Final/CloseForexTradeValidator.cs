using PortfolioManager.Resources;

namespace PortfolioManager.Validation.Validator.ImportTransaction.Core.TradeModel.Final
{
    /// <summary>
    /// Validates a final imported closing forex trade with the close trade rules.
    /// </summary>
    public sealed class CloseForexTradeValidator
    : ValidatorBase
    {
        public CloseForexTradeValidator(PortfolioManager.ImportTransaction.Core.TradeModel.Final.CloseForexTrade closeForexTrade)
        {
            this.ValidateAndCollect<PortfolioManager.ImportTransaction.Core.TradeModel.Final.CloseForexTrade, Rules>(DevExpressUI.ImportTransactionValidationError, closeForexTrade, StringResolver.GetString(-997508982));
        }

        /// <summary>
        /// The shared rules of the base validator, with nothing added for this trade kind.
        /// </summary>
        private sealed class Rules : TradeBaseValidator<PortfolioManager.ImportTransaction.Core.TradeModel.Final.CloseForexTrade>
        {
        }
    }
}
