using PortfolioManager.DatabaseModel;
using PortfolioManager.UI.Window.SelectTradeFilter;

namespace PortfolioManager.Validation.Validator.UI.Window.SelectTradeFilter
{
    /// <summary>
    /// Validates the trade filter selection (TradesFilterValidator).
    /// </summary>
    public sealed class TradesFilterModelValidator : ValidatorBase
    {
        public TradesFilterModelValidator(TradesFilterModel tradesFilterModel)
        {
            ValidateAndCollect<TradesFilterModel, TradesFilterValidator>(Constants.TradesFilterType, tradesFilterModel, SwitchableRules.RuleSetBasicRequirements);
        }
    }
}
