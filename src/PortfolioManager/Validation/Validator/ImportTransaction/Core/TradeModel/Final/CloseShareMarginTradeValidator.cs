using PortfolioManager.Resources;

namespace PortfolioManager.Validation.Validator.ImportTransaction.Core.TradeModel.Final
{
    /// <summary>
    /// Validates a final imported closing share margin trade with the close trade rules.
    /// </summary>
    public sealed class CloseShareMarginTradeValidator
    : ValidatorBase
    {
        public CloseShareMarginTradeValidator(PortfolioManager.ImportTransaction.Core.TradeModel.Final.CloseShareMarginTrade closeShareMarginTrade)
        {
            this.ValidateAndCollect<PortfolioManager.ImportTransaction.Core.TradeModel.Final.CloseShareMarginTrade, Rules>(DevExpressUI.ImportTransactionValidationError, closeShareMarginTrade, StringResolver.GetString(-997508982));
        }

        /// <summary>
        /// The shared rules of the base validator, with nothing added for this trade kind.
        /// </summary>
        private sealed class Rules : TradeBaseValidator<PortfolioManager.ImportTransaction.Core.TradeModel.Final.CloseShareMarginTrade>
        {
        }
    }
}
