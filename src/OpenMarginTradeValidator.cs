using FluentValidation;
using PortfolioManager.DatabaseModel;

/// <summary>
/// Rules shared by the margin trades (share margin, forex, futures): the two rules split on
/// IsFixedMargin, so exactly one of them runs for any trade.
/// </summary>
public abstract class OpenMarginTradeValidator<T> : AbstractValidator<T> where T : OpenMarginTradeBaseObject
{
    protected OpenMarginTradeValidator()
    {
        RuleSet(StringResolver.GetString(-997508982), () =>
        {
            // A fixed margin is an amount per contract, so only the lower bound applies.
            RuleFor(a => a.LeverageOrMarginPerContract)
                .GreaterThan(0)
                .When(a => a.IsFixedMargin)
                .WithName(StringResolver.GetString(-997597150));

            // A leverage must lie strictly between 0 and 100.
            RuleFor(a => a.LeverageOrMarginPerContract)
                .ExclusiveBetween(0, 100)
                .When(a => !a.IsFixedMargin)
                .WithName(StringResolver.GetString(-997497791));
        });
    }
}
