/*
 * Checks a payout only under the "Management" rule set: the account and the conversion rate must
 * be set, and the amount must be strictly positive.
 */
using FluentValidation;
using PortfolioManager.DatabaseModel;

public sealed class PayoutValidator : AbstractValidator<PayoutObject>
{
    public PayoutValidator()
    {
        RuleSet("Management", () =>
        {
            RuleFor(v => v.AccountObject).NotNull().WithName("Account");
            RuleFor(v => v.CurrencyConversionRateObject).NotNull().WithName("Currency Conversion Rate");
            // A zero amount fails; 0.01 passes.
            RuleFor(v => v.Amount).GreaterThan(0.0M).WithName("Amount");
        });
    }
}
