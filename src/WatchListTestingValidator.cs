/*
 * Requires a non-null Value under a resolved display name. The rule belongs to a named rule set,
 * so it runs only when that set is selected.
 */
using FluentValidation;
using PortfolioManager.DatabaseModel.Formula;

public sealed class WatchListTestingValidator : TestingValueValidator<WatchListTestingValueObject>
{
    public WatchListTestingValidator()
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
