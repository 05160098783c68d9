/*
 * Defines a FluentValidation rule set that requires the currency test value's Value to be
 * non-null. These rules run only when that rule set is selected.
 */
using FluentValidation;
using PortfolioManager.DatabaseModel.Formula;

public sealed class CurrencyTestingValidator : TestingValueValidator<CurrencyTestingValueObject>
{
    public CurrencyTestingValidator()
    {
        RuleSet(StringResolver.GetString(-997508982), DefineRules);
    }

    private void DefineRules()
    {
        RuleFor(x => x.Value)
            .NotNull()
            .WithName(StringResolver.GetString(-997520395));
    }
}
