/*
 * Checks the trust distribution object when a wizard page is confirmed. If it is valid, the
 * ex-income date and ticker are copied into the page-two model. Otherwise the errors are shown and
 * the page change is cancelled.
 */
using System.Windows;
using AvalonWizard;
using PortfolioManager.Validation.Validator.DatabaseModel;

/// <summary>
/// Validates the trust distribution page of the income wizard.
/// </summary>
public sealed class TrustDistributionPageHandler
{
    public static void ValidateTrustDistribution(ITrustDistributionView view, WizardPageConfirmEventArgs e)
    {
        var validator = new TrustDistributionObjectValidator(view.TrustDistributionObject);
        if (!validator.Errors.HasErrors)
        {
            view.IncomeWindowPageTwoModel.ExIncomeDate = view.TrustDistributionObject.ExIncomeDate;
            view.IncomeWindowPageTwoModel.SelectedStockTickerObject = view.TrustDistributionObject.StockTickerObject;
            return;
        }

        ValidationHelpers.ShowValidationErrors((FrameworkElement)view.This, validator.Errors);
        // Cancelling keeps the wizard on this page until the errors are corrected.
        e.Cancel = true;
    }
}
