using PortfolioManager.Resources;

namespace PortfolioManager.Validation.Validator.ImportTransaction.Core.TradeModel.Intermediate
{
    /// <summary>
    /// Validates an intermediate imported opening forex trade with the shared trade row rules.
    /// </summary>
    public sealed class OpenForexTradeValidator
    : ValidatorBase
    {
        public OpenForexTradeValidator(PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate.OpenForexTrade openForexTrade)
        {
            this.ValidateAndCollect<PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate.OpenForexTrade, Rules>(DevExpressUI.ImportTransactionValidationError, openForexTrade, StringResolver.GetString(-997508982));
        }

        /// <summary>
        /// The shared rules of the base validator, with nothing added for this trade kind.
        /// </summary>
        private sealed class Rules : TradeBaseValidator2<PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate.OpenForexTrade>
        {
        }
    }
}
