/*
 * Adds checks for futures tickers that run only when the Extended rule set is run. A currency must
 * be selected. Tick value and tick size may be left empty, but a value that is given must be above
 * zero: a tick size of 0 fails, while null is not checked.
 */
using FluentValidation;

using PortfolioManager.DatabaseModel;

public sealed class FuturesTickerValidator : TickerValidator<FuturesTickerObject>
{
    public FuturesTickerValidator()
    {
        RuleSet(FluentValidationServiceRules.RuleSets.Extended, () =>
            {
                RuleFor(_ => _.SelectedCurrencyObject)
                    .NotNull()
                    .WithName(ValidationEntityName.Currency);
                RuleFor(_ => _.TickValue)
                    .GreaterThan(0)
                    .WithName(ValidationEntityName.TickValue)
                    .When(_ => _.TickValue.HasValue);
                RuleFor(_ => _.TickSize)
                    .GreaterThan(0)
                    .WithName(ValidationEntityName.TickSize)
                    .When(_ => _.TickSize.HasValue);
            });
    }
}
