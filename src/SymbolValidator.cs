/*
 * Checks a SymbolObject only when the insert/update rule set runs: it must reference a watch list,
 * and its ticker symbol must be present and 1 to 32 characters long.
 */
using PortfolioManager.DatabaseModel;
using FluentValidation;

public sealed class SymbolValidator : AbstractValidator<SymbolObject>
{
    public SymbolValidator()
    {
        // The rules run in the insert/update rule set.
        RuleSet(DefaultRuleSets.InsertUpdateRuleSet, () =>
        {
            RuleFor(dbObject => dbObject.WatchListObject).NotNull().WithName(nameof(SymbolObject.WatchListObject));
            RuleFor(dbObject => dbObject.TickerSymbol).NotNull().Length(1, 32).WithName(nameof(SymbolObject.TickerSymbol));
        });
    }
}
