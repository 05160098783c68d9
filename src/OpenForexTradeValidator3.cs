/*
 * Adds a positive lot-size rule to the base margin-trade rules, inside the rule set named through
 * StringResolver.
 */
using FluentValidation;
using PortfolioManager.DatabaseModel;

public sealed class OpenForexTradeValidator3 : OpenMarginTradeValidator<OpenForexTradeObject>
{
    public OpenForexTradeValidator3()
    {
        RuleSet(StringResolver.GetString(-997508982), () =>
        {
            RuleFor(x => x.LotSize).GreaterThan(0);
        });
    }
}
