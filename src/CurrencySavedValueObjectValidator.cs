using FluentValidation;
using PortfolioManager.DatabaseModel;
using PortfolioManager.DatabaseModel.Formula;
using System;

public sealed class CurrencySavedValueObjectValidator : AbstractValidator<CurrencySavedValueObject>
{
    public CurrencySavedValueObjectValidator()
    {
        // These rules run only when the "Create" rule set is requested explicitly.
        base.RuleSet("Create", new Action(DefineCreateRules));
    }

    private void DefineCreateRules()
    {
        // A saved currency value with no Value fails here. The error reports the field under the
        // name "new".
        base.RuleFor(x => x.Value).NotNull().WithName("new");
    }
}
