/*
 * Validates a StockSplitModel, with every rule inside one named rule set, so FluentValidation runs
 * them only when that rule set is requested.
 */
using FluentValidation;
using PortfolioManager.UI.Window.Trade.Adjustment.StockSplit;

public sealed class StockSplitModelValidator2 : AbstractValidator<StockSplitModel>
{
    public StockSplitModelValidator2()
    {
        RuleSet(StringResolver.GetString(-997508982), DefineRules);
    }

    private void DefineRules()
    {
        // A stock ticker object must be selected.
        RuleFor(model => model.SelectedStockTickerObject)
            .NotNull()
            .WithName(StringResolver.GetString(-997597513));

        // Both quantities must be strictly positive, so zero fails.
        RuleFor(model => model.NewQuantity)
            .GreaterThan(0m)
            .WithName(StringResolver.GetString(-997595988));

        RuleFor(model => model.OriginalQuantity)
            .GreaterThan(0m)
            .WithName(StringResolver.GetString(-997596002));
    }
}
