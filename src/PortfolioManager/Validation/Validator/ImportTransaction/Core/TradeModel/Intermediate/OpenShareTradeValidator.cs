using PortfolioManager.Resources;

namespace PortfolioManager.Validation.Validator.ImportTransaction.Core.TradeModel.Intermediate
{
    /// <summary>
    /// Validates an intermediate imported opening share trade with the shared trade row rules.
    /// </summary>
    public sealed class OpenShareTradeValidator
    : ValidatorBase
    {
        public OpenShareTradeValidator(PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate.OpenShareTrade openShareTrade)
        {
            this.ValidateAndCollect<PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate.OpenShareTrade, Rules>(DevExpressUI.ImportTransactionValidationError, openShareTrade, StringResolver.GetString(-997508982));
        }

        /// <summary>
        /// The shared rules of the base validator, with nothing added for this trade kind.
        /// </summary>
        private sealed class Rules : TradeBaseValidator2<PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate.OpenShareTrade>
        {
        }
    }
}
