/*
 * Checks, only when its named rule set runs, that a date-time formula parameter's default value
 * lies between the minimum and maximum dates inclusive, reporting failures under a resolved
 * display name.
 */
using FluentValidation;
using PortfolioManager.DatabaseModel.Formula;

public sealed class DateTimeParameterValidator : FormulaParameterValidator<DateTimeParameterObject>
{
    public DateTimeParameterValidator()
    {
        RuleSet(StringResolver.GetString(-997508982), DefaultValueRules);
    }

    private void DefaultValueRules()
    {
        RuleFor(parameter => parameter.DefaultValue)
            .InclusiveBetween(DateBounds.MinDate, DateBounds.MaxDate)
            .WithName(StringResolver.GetString(-997598101));
    }
}
