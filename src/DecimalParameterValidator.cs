/*
 * Checks that a decimal parameter's minimum is below its maximum and that its default lies within
 * both bounds inclusive, using FluentValidation rules grouped in one named rule set.
 */
using FluentValidation;
using PortfolioManager.DatabaseModel.Formula;

public sealed class DecimalParameterValidator : FormulaParameterValidator<DecimalParameterObject>
{
    public DecimalParameterValidator()
    {
        // FluentValidation runs these rules only when the "OK" rule set is requested, not in
        // default validation.
        RuleSet("OK",()=>
        {
            RuleFor(x => x.MinValue).LessThan(x => x.MaxValue).WithName("Minimum Value");
            RuleFor(x => x.MaxValue).GreaterThan(x => x.MinValue).WithName("Maximum Value");
            RuleFor(x => x.DefaultValue).GreaterThanOrEqualTo(x => x.MinValue).LessThanOrEqualTo(x => x.MaxValue).WithName("Default value");
        });           
    }
}
