using FluentValidation;
using PortfolioManager.DatabaseModel.Formula;

public sealed class StringParameterValidator : FormulaParameterValidator<StringParameterObject>
{
    public StringParameterValidator() : base()
    {
        // Runs only when the "Tuple" rule set is chosen; the default value must be non-null with
        // at most 256 characters.
        RuleSet("Tuple", () => RuleFor(inputObject => inputObject.DefaultValue).Length(0, 256).NotNull().WithName(StringResolver.GetString(-997598101)));
    }
}
