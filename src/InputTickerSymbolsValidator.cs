/*
 * Validates the ticker-symbols input model with FluentValidation, putting every rule inside one
 * named rule set, so they run only when that rule set is chosen.
 */
using static FluentValidation.DefaultValidatorOptions;
using static FluentValidation.DefaultValidatorExtensions;

public sealed class InputTickerSymbolsValidator : FluentValidation.AbstractValidator<PortfolioManager.UI.Window.WatchList.InputTickerSymbolsModel>
{
    public InputTickerSymbolsValidator()
    {
        base.RuleSet(StringResolver.GetString(-997508982), new System.Action(AddRules));
    }

    private void AddRules()
    {
        RuleFor(model => model.SelectedMarketObject)
            .NotNull()
            .WithName(StringResolver.GetString(-997518054));

        // Length(1, 65536) rejects empty strings and anything over 65536 characters, and NotNull
        // is still needed because Length lets null pass.
        RuleFor(model => model.TickerSymbols)
            .NotNull()
            .Length(1, 65536)
            .WithName(StringResolver.GetString(-997595925));
    }
}
