using PortfolioManager.DatabaseModel;
using PortfolioManager.Resources;

namespace PortfolioManager.Validation.Validator.ImportTransaction.Core.TradeModel.Final
{
    /// <summary>
    /// Validates a final imported opening share trade with the open trade rules.
    /// </summary>
    public sealed class OpenShareTradeValidator
    : ValidatorBase
    {
        public OpenShareTradeValidator(PortfolioManager.ImportTransaction.Core.TradeModel.Final.OpenShareTrade openShareTrade)
        {
            this.ValidateAndCollect<PortfolioManager.ImportTransaction.Core.TradeModel.Final.OpenShareTrade, Rules>(DevExpressUI.ImportTransactionValidationError, openShareTrade, StringResolver.GetString(-997508982));
        }

        /// <summary>
        /// The shared rules of the base validator, with nothing added for this trade kind.
        /// </summary>
        private sealed class Rules : OpenTradeValidator<PortfolioManager.ImportTransaction.Core.TradeModel.Final.OpenShareTrade>
        {
        }
    }
}
