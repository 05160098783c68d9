using PortfolioManager.DatabaseModel;
using PortfolioManager.UI.Window.Trade.Adjustment.TickerChange;

namespace PortfolioManager.Validation.Validator.UI.Window.Trade.Adjustment.TickerChange
{
    /// <summary>
    /// Validates the ticker change dialog before the change is saved (TickerChangeModelValidator2).
    /// </summary>
    public sealed class TickerChangeModelValidator : ValidatorBase
    {
        public TickerChangeModelValidator(TickerChangeModel tickerChangeModel)
        {
            ValidateAndCollect<TickerChangeModel, TickerChangeModelValidator2>(Constants.TickerChangeType, tickerChangeModel, StringResolver.GetString(-997508982));
        }
    }
}
