using PortfolioManager.Resources;

namespace PortfolioManager.Validation.Validator.ImportTransaction.Core.TradeModel.Final
{
    /// <summary>
    /// Validates a final imported closing futures trade with the close trade rules.
    /// </summary>
    public sealed class CloseFuturesTradeValidator
    : ValidatorBase
    {
        public CloseFuturesTradeValidator(PortfolioManager.ImportTransaction.Core.TradeModel.Final.CloseFuturesTrade closeFuturesTrade)
        {
            this.ValidateAndCollect<PortfolioManager.ImportTransaction.Core.TradeModel.Final.CloseFuturesTrade, Rules>(DevExpressUI.ImportTransactionValidationError, closeFuturesTrade, StringResolver.GetString(-997508982));
        }

        /// <summary>
        /// The shared rules of the base validator, with nothing added for this trade kind.
        /// </summary>
        private sealed class Rules : TradeBaseValidator<PortfolioManager.ImportTransaction.Core.TradeModel.Final.CloseFuturesTrade>
        {
        }
    }
}
