using PortfolioManager.DatabaseModel;
using PortfolioManager.UI.Window.Ticker;

namespace PortfolioManager.Validation.Validator.UI.Window.Ticker
{
    /// <summary>
    /// Validates the ticker symbols entered for new tickers (InputTickerSymbolsModelValidator2).
    /// </summary>
    public sealed class InputTickerSymbolsModelValidator : ValidatorBase
    {
        public InputTickerSymbolsModelValidator(InputTickerSymbolsModel inputTickerSymbolsModel)
        {
            ValidateAndCollect<InputTickerSymbolsModel, InputTickerSymbolsModelValidator2>(Constants.InputTickerSymbolsType, inputTickerSymbolsModel, StringResolver.GetString(-997508982));
        }
    }
}
