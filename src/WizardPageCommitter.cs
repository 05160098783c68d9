using System.Windows;
using AvalonWizard;
using PortfolioManager.Validation.Validator.DatabaseModel;

/// <summary>
/// Validates the dividend page of the income wizard, as TrustDistributionPageHandler does for
/// trust distributions.
/// </summary>
public sealed class WizardPageCommitter
{
    /// <summary>
    /// The page model is updated only when validation passes. Otherwise the errors are shown and
    /// setting e.Cancel keeps the wizard on this page.
    /// </summary>
    public static void CommitPage(IDividendView view, WizardPageConfirmEventArgs e)
    {
        var validator = new DividendObjectValidator(view.DividendObject);
        if (!validator.Errors.HasErrors)
        {
            view.IncomeWindowPageTwoModel.ExIncomeDate = view.DividendObject.ExIncomeDate;
            view.IncomeWindowPageTwoModel.SelectedStockTickerObject = view.DividendObject.StockTickerObject;
            return;
        }

        ValidationHelpers.ShowValidationErrors((FrameworkElement)view.This, validator.Errors);
        e.Cancel = true;
    }
}
