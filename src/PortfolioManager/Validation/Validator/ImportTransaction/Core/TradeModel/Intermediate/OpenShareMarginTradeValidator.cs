using PortfolioManager.Resources;

namespace PortfolioManager.Validation.Validator.ImportTransaction.Core.TradeModel.Intermediate
{
    /// <summary>
    /// Validates an intermediate imported opening share margin trade with the shared trade row rules.
    /// </summary>
    public sealed class OpenShareMarginTradeValidator
    : ValidatorBase
    {
        public OpenShareMarginTradeValidator(PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate.OpenShareMarginTrade openShareMarginTrade)
        {
            this.ValidateAndCollect<PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate.OpenShareMarginTrade, Rules>(DevExpressUI.ImportTransactionValidationError, openShareMarginTrade, StringResolver.GetString(-997508982));
        }

        /// <summary>
        /// The shared rules of the base validator, with nothing added for this trade kind.
        /// </summary>
        private sealed class Rules : TradeBaseValidator2<PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate.OpenShareMarginTrade>
        {
        }
    }
}
