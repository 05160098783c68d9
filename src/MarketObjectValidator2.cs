/*
 * Validates market objects under one named rule set: the name must be non-null and 1 to 64
 * characters long, and a currency object is required only when the market type is Ordinary.
 */
using FluentValidation;
using PortfolioManager.DatabaseModel;

public sealed class MarketObjectValidator2 : AbstractValidator<MarketObject>
{
    public MarketObjectValidator2()
    {
        RuleSet(StringResolver.GetString(-997508982), DefineRules);
    }

    private void DefineRules()
    {
        RuleFor(market => market.Name).NotNull().Length(1, 64).WithName(StringResolver.GetString(-997511652));
        RuleFor(market => market.CurrencyObject).NotNull().When(market => market.MarketType == MarketType.Ordinary).WithName(StringResolver.GetString(-997495207));
    }
}
