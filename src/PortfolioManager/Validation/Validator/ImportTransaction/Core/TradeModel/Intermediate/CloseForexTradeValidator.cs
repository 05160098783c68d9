using PortfolioManager.Resources;

namespace PortfolioManager.Validation.Validator.ImportTransaction.Core.TradeModel.Intermediate
{
    /// <summary>
    /// Validates an intermediate imported closing forex trade with the shared trade row rules.
    /// </summary>
    public sealed class CloseForexTradeValidator
    : ValidatorBase
    {
        public CloseForexTradeValidator(PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate.CloseForexTrade closeForexTrade)
        {
            this.ValidateAndCollect<PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate.CloseForexTrade, Rules>(DevExpressUI.ImportTransactionValidationError, closeForexTrade, StringResolver.GetString(-997508982));
        }

        /// <summary>
        /// The shared rules of the base validator, with nothing added for this trade kind.
        /// </summary>
        private sealed class Rules : TradeBaseValidator2<PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate.CloseForexTrade>
        {
        }
    }
}
