/*
 * Checks that a date-time testing value lies within DateBounds' inclusive minimum and maximum,
 * under the "Standard" rule set.
 */
using FluentValidation;
using PortfolioManager.DatabaseModel.Formula;

public sealed class DateTimeTestingValidator : TestingValueValidator<DateTimeTestingValueObject>
{
    public DateTimeTestingValidator()
    {
        RuleSet("Standard", delegate
        {
            RuleFor(x => x.Value).InclusiveBetween(DateBounds.MinDate, DateBounds.MaxDate).WithName("Testing value");
        });
    }
}
