using PortfolioManager.Resources;

namespace PortfolioManager.Validation.Validator.ImportTransaction.Core.TradeModel.Final
{
    /// <summary>
    /// Validates a final imported opening forex trade with the forex, leverage and open trade rules.
    /// </summary>
    public sealed class OpenForexTradeValidator
    : ValidatorBase
    {
        public OpenForexTradeValidator(PortfolioManager.ImportTransaction.Core.TradeModel.Final.OpenForexTrade openForexTrade)
        {
            this.ValidateAndCollect<PortfolioManager.ImportTransaction.Core.TradeModel.Final.OpenForexTrade, OpenForexTradeValidator4>(DevExpressUI.ImportTransactionValidationError, openForexTrade, StringResolver.GetString(-997508982));
        }
    }
}
