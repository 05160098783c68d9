using FluentValidation;
using PortfolioManager.DatabaseModel.Formula;

public sealed class TradeGroupUnionSavedValueValidator : AbstractValidator<TradeGroupUnionSavedValueObject>
{
    public TradeGroupUnionSavedValueValidator()
    {
        // This rule applies only when validating with the GridInformationPrint rule set. Other
        // validations accept a null Value.
        base.RuleSet("GridInformationPrint", () => {
        RuleFor(c => c.Value).NotNull().WithName("交易組");
        });
    }
}
