using PortfolioManager.Resources;

namespace PortfolioManager.Validation.Validator.ImportTransaction.Core.TradeModel.Final
{
    /// <summary>
    /// Validates a final imported closing share trade with the close trade rules.
    /// </summary>
    public sealed class CloseShareTradeValidator
    : ValidatorBase
    {
        public CloseShareTradeValidator(PortfolioManager.ImportTransaction.Core.TradeModel.Final.CloseShareTrade closeShareTrade)
        {
            this.ValidateAndCollect<PortfolioManager.ImportTransaction.Core.TradeModel.Final.CloseShareTrade, Rules>(DevExpressUI.ImportTransactionValidationError, closeShareTrade, StringResolver.GetString(-997508982));
        }

        /// <summary>
        /// The shared rules of the base validator, with nothing added for this trade kind.
        /// </summary>
        private sealed class Rules : TradeBaseValidator<PortfolioManager.ImportTransaction.Core.TradeModel.Final.CloseShareTrade>
        {
        }
    }
}
