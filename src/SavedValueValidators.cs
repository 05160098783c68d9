using FluentValidation;
using PortfolioManager.DatabaseModel.Formula;

// Validators of the saved value types that SavedValueObjectsValidator names and that had no class
// of their own, written like the other saved value validators (MarketSavedValueObjectValidator).

public sealed class IntegerSavedValueValidator : AbstractValidator<IntegerSavedValueObject>
{
    public IntegerSavedValueValidator()
    {
        // A saved value stands in for the parameter's default, so it keeps to the same bounds.
        RuleSet(StringResolver.GetString(-997508982), () =>
        {
            RuleFor(a => a.Value)
                .GreaterThanOrEqualTo(a => a.IntegerParameterObject.MinValue)
                .LessThanOrEqualTo(a => a.IntegerParameterObject.MaxValue)
                .WithName(StringResolver.GetString(-997520395));
        });
    }
}

public sealed class DoubleSavedValueValidator : AbstractValidator<DoubleSavedValueObject>
{
    public DoubleSavedValueValidator()
    {
        // A saved value stands in for the parameter's default, so it keeps to the same bounds.
        RuleSet(StringResolver.GetString(-997508982), () =>
        {
            RuleFor(a => a.Value)
                .GreaterThanOrEqualTo(a => a.DoubleParameterObject.MinValue)
                .LessThanOrEqualTo(a => a.DoubleParameterObject.MaxValue)
                .WithName(StringResolver.GetString(-997520395));
        });
    }
}

public sealed class TradeGroupSavedValueValidator : AbstractValidator<TradeGroupSavedValueObject>
{
    public TradeGroupSavedValueValidator()
    {
        RuleSet(StringResolver.GetString(-997508982), () =>
        {
            RuleFor(a => a.Value).NotNull().WithName(StringResolver.GetString(-997520395));
        });
    }
}
