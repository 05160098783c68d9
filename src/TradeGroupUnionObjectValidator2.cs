/*
 * FluentValidation rules for trade group unions, applied only when the Create rule set runs:
 * currency is required, the name must be 1–64 characters, and the description must be present but
 * may be empty, up to 2048 characters.
 */
using FluentValidation;
using PortfolioManager.DatabaseModel;

public sealed class TradeGroupUnionObjectValidator2 : AbstractValidator<TradeGroupUnionObject>
{
    public TradeGroupUnionObjectValidator2()
    {
        RuleSet(FluentValidationServiceRules.RuleSets.Create, () =>
        {
            RuleFor(so => so.CurrencyObject).NotNull().WithName(ValidationEntityName.Currency);
            RuleFor(so => so.Name).NotNull().Length(1, 64).WithName(ValidationEntityName.Name);
            RuleFor(so => so.Description).NotNull().Length(0, 2048).WithName(ValidationEntityName.Description);
        });
    }
}
