using PortfolioManager.DatabaseModel;
using FluentValidation;

public sealed class SymbolValidator : AbstractValidator<SymbolObject>
{
    public SymbolValidator()
    {
        // The rule set name is the two action names concatenated into one string, so it runs only
        // when that combined name is requested.
        RuleSet(SymbolObject.DatabaseActionForUpdate + SymbolObject.DatabaseActionForInsert, () =>
        {
            RuleFor(dbObject => dbObject.WatchListObject).NotNull().WithName(nameof(SymbolObject.WatchListObject));
            // Ticker symbols must be present and between 1 and 32 characters long.
            RuleFor(dbObject => dbObject.TickerSymbol).NotNull().Length(1, 32).WithName(nameof(SymbolObject.TickerSymbol));
        });
    }
}
