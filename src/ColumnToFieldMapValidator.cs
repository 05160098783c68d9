using FluentValidation;
using PortfolioManager.ImportTransaction.Core;

/// <summary>
/// ColumnToFieldMap Validator.
/// </summary>
public class ColumnToFieldMapValidator : AbstractValidator<ColumnToFieldMap>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ColumnToFieldMapValidator"/> class.
    /// </summary>
    public ColumnToFieldMapValidator()
    {
        // The "main" rule set holds no rules, so validating with it always passes.
        RuleSet("main", () =>
        {
        });
    }
}
