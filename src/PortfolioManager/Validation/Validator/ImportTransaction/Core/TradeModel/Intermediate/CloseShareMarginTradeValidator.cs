using PortfolioManager.Resources;

namespace PortfolioManager.Validation.Validator.ImportTransaction.Core.TradeModel.Intermediate
{
    /// <summary>
    /// Validates an intermediate imported closing share margin trade with the shared trade row rules.
    /// </summary>
    public sealed class CloseShareMarginTradeValidator
    : ValidatorBase
    {
        public CloseShareMarginTradeValidator(PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate.CloseShareMarginTrade closeShareMarginTrade)
        {
            this.ValidateAndCollect<PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate.CloseShareMarginTrade, Rules>(DevExpressUI.ImportTransactionValidationError, closeShareMarginTrade, StringResolver.GetString(-997508982));
        }

        /// <summary>
        /// The shared rules of the base validator, with nothing added for this trade kind.
        /// </summary>
        private sealed class Rules : TradeBaseValidator2<PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate.CloseShareMarginTrade>
        {
        }
    }
}
