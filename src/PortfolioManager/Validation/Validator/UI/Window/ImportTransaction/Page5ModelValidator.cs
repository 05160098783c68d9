using PortfolioManager.Resources;
using PortfolioManager.UI.Window.ImportTransaction;

namespace PortfolioManager.Validation.Validator.UI.Window.ImportTransaction
{
    /// <summary>
    /// Validates the trade assignment page of the transaction import: account, trade groups and
    /// brokerage formula (Page5ModelValidator2).
    /// </summary>
    public sealed class Page5ModelValidator
    : ValidatorBase
    {
        public Page5ModelValidator(Page5Model page5Model)
        {
            this.ValidateAndCollect<Page5Model, Page5ModelValidator2>(DevExpressUI.ImportTransactionValidationError, page5Model, StringResolver.GetString(-997508982));
        }
    }
}
