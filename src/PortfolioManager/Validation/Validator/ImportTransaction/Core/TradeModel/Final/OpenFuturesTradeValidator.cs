using PortfolioManager.Resources;

namespace PortfolioManager.Validation.Validator.ImportTransaction.Core.TradeModel.Final
{
    /// <summary>
    /// Validates a final imported opening futures trade with the tick, leverage and open trade rules.
    /// </summary>
    public sealed class OpenFuturesTradeValidator
    : ValidatorBase
    {
        public OpenFuturesTradeValidator(PortfolioManager.ImportTransaction.Core.TradeModel.Final.OpenFuturesTrade openFuturesTrade)
        {
            this.ValidateAndCollect<PortfolioManager.ImportTransaction.Core.TradeModel.Final.OpenFuturesTrade, OpenFuturesTradeValidator3>(DevExpressUI.ImportTransactionValidationError, openFuturesTrade, StringResolver.GetString(-997508982));
        }
    }
}
