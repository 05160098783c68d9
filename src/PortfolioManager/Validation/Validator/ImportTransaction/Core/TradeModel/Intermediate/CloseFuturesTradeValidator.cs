using PortfolioManager.Resources;

namespace PortfolioManager.Validation.Validator.ImportTransaction.Core.TradeModel.Intermediate
{
    /// <summary>
    /// Validates an intermediate imported closing futures trade with the shared trade row rules.
    /// </summary>
    public sealed class CloseFuturesTradeValidator
    : ValidatorBase
    {
        public CloseFuturesTradeValidator(PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate.CloseFuturesTrade closeFuturesTrade)
        {
            this.ValidateAndCollect<PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate.CloseFuturesTrade, Rules>(DevExpressUI.ImportTransactionValidationError, closeFuturesTrade, StringResolver.GetString(-997508982));
        }

        /// <summary>
        /// The shared rules of the base validator, with nothing added for this trade kind.
        /// </summary>
        private sealed class Rules : TradeBaseValidator2<PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate.CloseFuturesTrade>
        {
        }
    }
}
