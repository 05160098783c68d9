using FluentValidation;
using PortfolioManager.ImportTransaction.Core.TradeModel.Final;

/// <summary>
/// Requires positive tick size and tick value, placed in the same StringResolver-keyed rule set
/// that the other validators here use.
/// </summary>
public sealed class OpenFuturesTradeValidator3 : LeverageValidator<OpenFuturesTrade>
{
    public OpenFuturesTradeValidator3()
    {
        RuleSet(StringResolver.GetString(-997508982), new System.Action(() =>
        {
            RuleFor(x => x.TickSize).GreaterThan(0);
            RuleFor(x => x.TickValue).GreaterThan(0);
        }));
    }
}
