/*
 * FluentValidation rules under a named rule set require a currency and a name of 1 to 64
 * characters, and limit the description to 2048 characters.
 */
using FluentValidation;
using PortfolioManager.DatabaseModel;
using System.Linq.Expressions;

public sealed class TradeGroupObjectValidator2 : AbstractValidator<TradeGroupObject>
{
    public TradeGroupObjectValidator2()
    {
        RuleSet(StringResolver.GetString(-997508982), delegate
        {
            RuleFor(tradeGroupObject => tradeGroupObject.CurrencyObject).NotNull().WithName(StringResolver.GetString(-997495207));
            RuleFor(tradeGroupObject => tradeGroupObject.Name).NotNull().Length(1, 64).WithName(StringResolver.GetString(-997511652));
            // There is no NotNull here, and the Length validator passes null, so a missing
            // description is accepted.
            RuleFor(tradeGroupObject => tradeGroupObject.Description).Length(0, 2048).WithName(StringResolver.GetString(-997507515));
        });
    }
}
