using PortfolioManager.DatabaseModel;
using PortfolioManager.UI.Window.WatchList;

namespace PortfolioManager.Validation.Validator.UI.Window.WatchList
{
    /// <summary>
    /// Validates the ticker symbols entered for a watch list (InputTickerSymbolsValidator).
    /// </summary>
    public sealed class InputTickerSymbolsModelValidator : ValidatorBase
    {
        public InputTickerSymbolsModelValidator(InputTickerSymbolsModel inputTickerSymbolsModel)
        {
            ValidateAndCollect<InputTickerSymbolsModel, InputTickerSymbolsValidator>(Constants.InputTickerSymbolsType, inputTickerSymbolsModel, StringResolver.GetString(-997508982));
        }
    }
}
