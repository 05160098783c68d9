/*
 * Validates a CurrencyObject only under the "Add" rule set, so these rules run just when that rule
 * set is requested: name, code and culture name must be present and within their length bounds.
 */
using FluentValidation;
using FluentValidation.Results;
using PortfolioManager.DatabaseModel;

public sealed class CurrencyObjectValidator2 : AbstractValidator<CurrencyObject>
{
    public CurrencyObjectValidator2()
    {
        RuleSet("Add", () =>
        {
            RuleFor(currency => currency.Name).NotNull().Length(1, 64).WithName("PageSetupWizardPageName");

            RuleFor(currency => currency.Code).NotNull().Length(1, 12).WithName("PageSetupWizardPageCode");

            RuleFor(currency => currency.CultureName).NotNull().Length(2, 12).WithName("CultureLayoutWizardPageCultureName");

            // Zero is allowed; only a negative precision fails.
            RuleFor(currency => currency.DisplayPrecision).GreaterThanOrEqualTo(0).WithName("Precision");
        });
    }
}
