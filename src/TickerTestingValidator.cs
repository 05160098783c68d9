/*
 * Adds one check under the Extended rule set: a ticker testing value must have a ticker, so a null
 * Value fails and names the ticker in the message.
 */
using FluentValidation;

using PortfolioManager.DatabaseModel;
using PortfolioManager.DatabaseModel.Formula;

public sealed class TickerTestingValidator : TestingValueValidator<TickerTestingValueObject>
{
    public TickerTestingValidator()
    {
        RuleSet(FluentValidationServiceRules.RuleSets.Extended, ()=>
            {
                RuleFor(_ => _.Value)
                    .NotNull()
                    .WithName(ValidationEntityName.Ticker);
            });

    }
}
