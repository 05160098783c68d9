using FluentValidation;
using PortfolioManager.DatabaseModel.Formula;

// Validators of the formula parameter types that ParameterObjectValidator names and that had no
// class of their own. Each gets the shared name and description rules of
// FormulaParameterValidator; the double parameter also gets the range rules of the integer one.

public sealed class DoubleParameterValidator : FormulaParameterValidator<DoubleParameterObject>
{
    public DoubleParameterValidator()
    {
        // These rules run only when this rule set is requested, as for IntegerParameterValidator.
        RuleSet(StringResolver.GetString(-997508982), () =>
        {
            RuleFor(a => a.MinValue)
                .LessThan(a => a.MaxValue).WithName(StringResolver.GetString(-997597958));
            RuleFor(a => a.MaxValue)
                .GreaterThan(a => a.MinValue).WithName(StringResolver.GetString(-997597974));
            // The default may sit on either bound.
            RuleFor(a => a.DefaultValue)
                .GreaterThanOrEqualTo(a => a.MinValue)
                .LessThanOrEqualTo(a => a.MaxValue).WithName(StringResolver.GetString(-997598101));
        });
    }
}

public sealed class BoolParameterValidator : FormulaParameterValidator<BoolParameterObject>
{
}

public sealed class TickerParameterValidator : FormulaParameterValidator<TickerParameterObject>
{
}

public sealed class CurrencyParameterValidator : FormulaParameterValidator<CurrencyParameterObject>
{
}

public sealed class AccountParameterValidator : FormulaParameterValidator<AccountParameterObject>
{
}

public sealed class WatchListParameterValidator : FormulaParameterValidator<WatchListParameterObject>
{
}

public sealed class TradeGroupParameterValidator : FormulaParameterValidator<TradeGroupParameterObject>
{
}

public sealed class TradeGroupsParameterValidator : FormulaParameterValidator<TradeGroupsParameterObject>
{
}

public sealed class TradeGroupUnionParameterValidator : FormulaParameterValidator<TradeGroupUnionParameterObject>
{
}

public sealed class TradeGroupUnionsParameterValidator : FormulaParameterValidator<TradeGroupUnionsParameterObject>
{
}
