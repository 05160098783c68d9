using PortfolioManager.Resources;

namespace PortfolioManager.Validation.Validator.ImportTransaction.Core.TradeModel.Final
{
    /// <summary>
    /// Validates a final imported opening share margin trade with the leverage and open trade rules.
    /// </summary>
    public sealed class OpenShareMarginTradeValidator
    : ValidatorBase
    {
        public OpenShareMarginTradeValidator(PortfolioManager.ImportTransaction.Core.TradeModel.Final.OpenShareMarginTrade openShareMarginTrade)
        {
            this.ValidateAndCollect<PortfolioManager.ImportTransaction.Core.TradeModel.Final.OpenShareMarginTrade, LeverageValidator<PortfolioManager.ImportTransaction.Core.TradeModel.Final.OpenShareMarginTrade>>(DevExpressUI.ImportTransactionValidationError, openShareMarginTrade, StringResolver.GetString(-997508982));
        }
    }
}
