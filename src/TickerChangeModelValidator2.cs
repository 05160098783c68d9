using FluentValidation;
using PortfolioManager.UI.Window.Trade.Adjustment.TickerChange;

public sealed class TickerChangeModelValidator2 : AbstractValidator<TickerChangeModel> {
    public TickerChangeModelValidator2() {
        RuleSet(StringResolver.GetString(-997508982), () => {
            RuleFor(x => x.SelectedFromTickerBaseObject).NotNull().WithName("Current Ticker");
            RuleFor(x => x.SelectedToTickerBaseObject).NotNull().WithName("New Ticker");
            // Runs only when both tickers are set, so a missing ticker gives just the NotNull
            // error and no null access on CurrencyObject.
            RuleFor(x => x.SelectedFromTickerBaseObject.CurrencyObject).Equal(x => x.SelectedToTickerBaseObject.CurrencyObject).WithMessage("Please pick ticker with the same currency as source ticker.").When(x => x.SelectedFromTickerBaseObject != null && x.SelectedToTickerBaseObject != null);
        });
    }
}
