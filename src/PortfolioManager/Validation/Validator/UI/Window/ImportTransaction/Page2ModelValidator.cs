using PortfolioManager.Resources;
using PortfolioManager.UI.Window.ImportTransaction;

namespace PortfolioManager.Validation.Validator.UI.Window.ImportTransaction
{
    /// <summary>
    /// Validates the default markets page of the transaction import (ImportPage2Validator).
    /// </summary>
    public sealed class Page2ModelValidator
    : ValidatorBase
    {
        public Page2ModelValidator(Page2Model page2Model)
        {
            this.ValidateAndCollect<Page2Model, ImportPage2Validator>(DevExpressUI.ImportTransactionValidationError, page2Model, StringResolver.GetString(-997508982));
        }
    }
}
