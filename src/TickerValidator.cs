/*
 * Declares FluentValidation rules for ticker objects, all inside the insert/update rule set, so
 * they run only when a caller validates with that rule set.
 */
using FluentValidation;

using PortfolioManager.Core.ViewModels.Validators;
using PortfolioManager.DatabaseModel;

/// <summary>
/// Validates the <see cref="TickerBaseObject"/>.
/// </summary>
public class TickerValidator<T> : AbstractValidator<T>
    where T : TickerBaseObject
{
    /// <summary>
    /// Initializes a new instance of the <see cref="TickerValidator{T}"/> class.
    /// </summary>
    public TickerValidator()
    {
        RuleSet(DefaultRuleSets.InsertUpdateRuleSet, () =>
        {
            RuleFor(a => a.MarketObject).NotNull().WithName(ValidationErrorResources.MarketText);
            // Symbol needs 1 to 32 characters, so an empty string fails, while Description allows
            // 0 to 256 and accepts an empty string but not null.
            RuleFor(a => a.Symbol).NotNull().Length(1, 32).WithName(ValidationErrorResources.SymbolText);
            RuleFor(a => a.Description).NotNull().Length(0, 256).WithName(ValidationErrorResources.DescriptionText);
            RuleFor(a => a.CurrencyObject).NotNull().WithName(ValidationErrorResources.CurrencyText);
        });
    }
}
