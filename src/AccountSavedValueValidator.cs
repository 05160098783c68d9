/*
 * Requires the account saved value's Value to be non-null, named Account in errors, only within
 * the SaveDBChecks rule set.
 */
using FluentValidation;
using PortfolioManager.DatabaseModel.Formula;

public sealed class AccountSavedValueValidator : AbstractValidator<AccountSavedValueObject>
{
    public AccountSavedValueValidator()
    {
        RuleSet("SaveDBChecks", delegate
        {
            RuleFor(avo => avo.Value).NotNull().WithName("Account");
        });
    }
}
