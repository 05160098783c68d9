/*
 * Defines FluentValidation rules for an include object's name, code and order, grouped in one
 * named rule set.
 */
using FluentValidation;
using PortfolioManager.DatabaseModel.Formula;

public sealed class IncludeObjectValidator2 : AbstractValidator<IncludeObject>
{
    public IncludeObjectValidator2()
    {
        // Rules inside a named rule set run only when a validation call asks for that set.
        RuleSet("PositionTickerKeyRuleSet",
            () =>
            {
                // Name must be non-null and 1 to 64 characters long, Code up to 65536, and Order
                // zero or more.
                RuleFor(m => m.Name)
                    .NotNull()
                    .Length(1, 64)
                    .WithName("Formula.CommandName.Photo");
                RuleFor(m => m.Code)
                    .NotNull()
                    .Length(1, 65536)
                    .WithName("CommandCode.Photo");
                RuleFor(m => m.Order)
                    .GreaterThanOrEqualTo(0)
                    .WithName("CommandOrder.Photo");
            });
    }
}
