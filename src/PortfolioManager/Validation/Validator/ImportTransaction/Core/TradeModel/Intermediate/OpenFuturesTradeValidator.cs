using PortfolioManager.Resources;

namespace PortfolioManager.Validation.Validator.ImportTransaction.Core.TradeModel.Intermediate
{
    /// <summary>
    /// Validates an intermediate imported opening futures trade with the shared trade row rules.
    /// </summary>
    public sealed class OpenFuturesTradeValidator
    : ValidatorBase
    {
        public OpenFuturesTradeValidator(PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate.OpenFuturesTrade openFuturesTrade)
        {
            this.ValidateAndCollect<PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate.OpenFuturesTrade, Rules>(DevExpressUI.ImportTransactionValidationError, openFuturesTrade, StringResolver.GetString(-997508982));
        }

        /// <summary>
        /// The shared rules of the base validator, with nothing added for this trade kind.
        /// </summary>
        private sealed class Rules : TradeBaseValidator2<PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate.OpenFuturesTrade>
        {
        }
    }
}
