/*
 * Validates margin trade data under the DataImport rule set, reading LeverageOrMarginPerContract
 * as a fixed margin or as leverage depending on IsFixedMargin.
 */
using FluentValidation;
using PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate;

public class OpenMarginTradeRules<T> : AbstractValidator<T> where T : OpenMarginTradeBase
{
    public OpenMarginTradeRules()
    {
        RuleSet("DataImport", () =>
         {
             RuleFor(a => a.LeverageOrMarginPerContract)
                 .GreaterThan(0)
                 .When(a => a.IsFixedMargin)
                 .WithName("Fixed Margin Value");

             // Exclusive bounds reject 0 and 100 themselves: 99.5 passes, 100 fails.
             RuleFor(a => a.LeverageOrMarginPerContract)
                 .ExclusiveBetween(0, 100)
                 .When(a => !a.IsFixedMargin)
                 .WithName("Leverage");
         });
    }
}
