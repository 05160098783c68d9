/*
 * Validates an account testing value: a named rule set requires its Value to be non-null and
 * reports failures under the account entity name.
 */
using FluentValidation;
using PortfolioManager.DatabaseModel.Formula;

public sealed class AccountTestingValidator : TestingValueValidator<AccountTestingValueObject>
{
    public AccountTestingValidator()
    {
        RuleSet(StringResolver.GetString(-997508982), () =>
        {
            RuleFor(x => x.Value).NotNull().WithName(ValidationEntityName.Account);
        });
    }
}
