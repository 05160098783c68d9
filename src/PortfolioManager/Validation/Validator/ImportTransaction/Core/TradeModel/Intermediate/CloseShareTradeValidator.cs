using PortfolioManager.Resources;

namespace PortfolioManager.Validation.Validator.ImportTransaction.Core.TradeModel.Intermediate
{
    /// <summary>
    /// Validates an intermediate imported closing share trade with the shared trade row rules.
    /// </summary>
    public sealed class CloseShareTradeValidator
    : ValidatorBase
    {
        public CloseShareTradeValidator(PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate.CloseShareTrade closeShareTrade)
        {
            this.ValidateAndCollect<PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate.CloseShareTrade, Rules>(DevExpressUI.ImportTransactionValidationError, closeShareTrade, StringResolver.GetString(-997508982));
        }

        /// <summary>
        /// The shared rules of the base validator, with nothing added for this trade kind.
        /// </summary>
        private sealed class Rules : TradeBaseValidator2<PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate.CloseShareTrade>
        {
        }
    }
}
