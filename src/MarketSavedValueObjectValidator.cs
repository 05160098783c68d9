/*
 * Requires a non-null Value, checked only when the named rule set is requested; failures report it
 * under a resolved display name.
 */
using PortfolioManager.DatabaseModel.Formula;
using FluentValidation;

public sealed class MarketSavedValueObjectValidator : AbstractValidator<MarketSavedValueObject> {
    public MarketSavedValueObjectValidator() {
        RuleSet(StringResolver.GetString(-997508982), DefineValueRules);
    }
    private void DefineValueRules() {
        RuleFor(item => item.Value)
            .NotNull()
            .WithName(StringResolver.GetString(-997520395));
    }
}
