/*
 * FluentValidation validator for open futures trades, derived from the margin-trade validator.
 * Under one named rule set, it requires tick size and tick value to be greater than zero, and
 * these rules run only when that rule set is selected.
 */
using FluentValidation;
using PortfolioManager.DatabaseModel;

public sealed class OpenFuturesTradeValidator4 : OpenMarginTradeValidator<OpenFuturesTradeObject>
{
    public OpenFuturesTradeValidator4()
    {
        RuleSet(StringResolver.GetString(-997508982), AddTickRules);
    }

    private void AddTickRules()
    {
        RuleFor(trade => trade.TickSize)
            .GreaterThan(decimal.Zero)
            .WithName(StringResolver.GetString(-997596485));
        RuleFor(trade => trade.TickValue)
            .GreaterThan(decimal.Zero)
            .WithName(StringResolver.GetString(-997596472));
    }
}
