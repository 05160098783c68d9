/*
 * Validates instrument formula objects with FluentValidation; both rules sit in one named rule
 * set, so they run only when a caller asks for that set.
 */
using FluentValidation;
using FluentValidation.Validators;
using PortfolioManager.DatabaseModel;

public sealed class InstrumentFormulaValidator : AbstractValidator<InstrumentFormulaObject>
{
    public InstrumentFormulaValidator()
    {
        RuleSet(StringResolver.GetString(-997508982), ConfigureRules);
    }

    private void ConfigureRules()
    {
        RuleFor(o => o.Name).NotNull().Length(1, 64).WithName(StringResolver.GetString(-997511652));
        // Description may be null, because Length passes null values, but it may not exceed 2048
        // characters.
        RuleFor(o => o.Description).Length(0, 2048).WithName(StringResolver.GetString(-997507515));
    }
}
