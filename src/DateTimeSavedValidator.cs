/*
 * Sets up a FluentValidation rule set that keeps the saved date value within DateBounds.MinDate
 * and MaxDate. Both ends are allowed.
 */
using FluentValidation;
using PortfolioManager.DatabaseModel.Formula;

public sealed class DateTimeSavedValidator : AbstractValidator<DateTimeSavedValueObject>
{
    public DateTimeSavedValidator()
    {
        RuleSet(StringResolver.GetString(-997508982), DefineRules);
    }

    private void DefineRules()
    {
        RuleFor(x => x.Value)
            .InclusiveBetween(DateBounds.MinDate, DateBounds.MaxDate)
            .WithName(StringResolver.GetString(-997520395));
    }
}
