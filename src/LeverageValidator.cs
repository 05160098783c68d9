using FluentValidation;
using PortfolioManager.DatabaseModel;
using PortfolioManager.ImportTransaction.Core.TradeModel.Final;

/// <summary>
/// Applies only to open margin trades; the two rules split on IsFixedMargin, so exactly one of them
/// runs for any trade.
/// </summary>
public class LeverageValidator<T0> : OpenTradeValidator<T0> where T0 : OpenMarginTradeBase
{
  public LeverageValidator() {
    RuleSet(StringResolver.GetString(-997508982), () =>
                                                  {
                                                    // With a fixed margin the value is an amount per
                                                    // contract, so only a lower bound applies and zero
                                                    // fails.
                                                    RuleFor(a => a.LeverageOrMarginPerContract)
                                                      .GreaterThan(0)
                                                      .When(a => a.IsFixedMargin)
                                                      .WithName(StringResolver.GetString(-997597150));

                                                    // Otherwise the value is a leverage that must lie
                                                    // strictly between 0 and 100; both 0 and 100
                                                    // themselves fail.
                                                    RuleFor(a => a.LeverageOrMarginPerContract)
                                                      .ExclusiveBetween(0, 100)
                                                      .When(a => !a.IsFixedMargin)
                                                      .WithName(StringResolver.GetString(-997497791));
                                                  });
  }
}
