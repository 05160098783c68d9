using PortfolioManager.DatabaseModel;
using PortfolioManager.UI.Window.Trade.Adjustment.StockSplit;

namespace PortfolioManager.Validation.Validator.UI.Window.Trade.Adjustment.StockSplit
{
    /// <summary>
    /// Validates the stock split dialog before the split is applied (StockSplitModelValidator2).
    /// </summary>
    public sealed class StockSplitModelValidator : ValidatorBase
    {
        public StockSplitModelValidator(StockSplitModel stockSplitModel)
        {
            ValidateAndCollect<StockSplitModel, StockSplitModelValidator2>(Constants.StockSplitType, stockSplitModel, StringResolver.GetString(-997508982));
        }
    }
}
