using FluentValidation;
using PortfolioManager.DatabaseModel.Formula;

// Validators of the testing value types that TestingDataObjectValidator names and that had no
// class of their own. Numbers and booleans have no value rule beyond the shared name rule of
// TestingValueValidator; a trade group must be chosen, as for the other object values.

public sealed class IntegerTestingValidator : TestingValueValidator<IntegerTestingValueObject>
{
}

public sealed class DoubleTestingValidator : TestingValueValidator<DoubleTestingValueObject>
{
}

public sealed class BoolTestingValidator : TestingValueValidator<BoolTestingValueObject>
{
}

public sealed class TradeGroupTestingValidator : TestingValueValidator<TradeGroupTestingValueObject>
{
    public TradeGroupTestingValidator()
    {
        RuleSet(StringResolver.GetString(-997508982), () =>
        {
            RuleFor(x => x.Value).NotNull().WithName(StringResolver.GetString(-997520395));
        });
    }
}
