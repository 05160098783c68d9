using System.Windows;
using AvalonWizard;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Validation.Validator.DatabaseModel;

/// <summary>
/// Validates the dividend page of the income wizard, as TrustDistributionPageHandler does for the
/// trust distribution page.
/// </summary>
public static class WizardPageCommitter
{
    /// <summary>
    /// The page model is updated only when validation passes. Otherwise the errors are shown and
    /// setting e.Cancel keeps the wizard on this page.
    /// </summary>
    public static void CommitPage(IDividendView view, WizardPageConfirmEventArgs e)
    {
        var dividendObject = (DividendObject)view.IncomeBaseObject;
        var validator = new DividendObjectValidator(dividendObject);
        if (!validator.Errors.HasErrors)
        {
            view.IncomeWindowPageTwoModel.ExIncomeDate = dividendObject.ExIncomeDate;
            view.IncomeWindowPageTwoModel.SelectedStockTickerObject = dividendObject.StockTickerObject;
            return;
        }

        ValidationHelpers.ShowValidationErrors((FrameworkElement)view.This, validator.Errors);
        e.Cancel = true;
    }
}
