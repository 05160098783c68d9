/*
 * Validates a saved watch-list value by requiring a non-null Value. Errors name it
 * WatchListObject, and the rule runs only when its rule set is requested.
 */
using FluentValidation;
using PortfolioManager.DatabaseModel;
using PortfolioManager.DatabaseModel.Formula;

public sealed class WatchListSavedValueValidator : AbstractValidator<WatchListSavedValueObject>
{
    public WatchListSavedValueValidator()
    {
        RuleSet("WatchListValidationRuleSet", () =>
        {
            RuleFor(a => a.Value).NotNull().WithName(nameof(WatchListObject));
        });
    }
}
