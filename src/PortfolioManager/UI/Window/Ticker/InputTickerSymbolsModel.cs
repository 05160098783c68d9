/*
 * Holds the three inputs of a ticker symbol entry form for data binding: a ticker type, a chosen
 * market object and the symbols text, each setter passing its field by reference to SetProperty
 * along with its own property name.
 */
using PortfolioManager.DatabaseModel;
using PortfolioManager.Util.Binding;

namespace PortfolioManager.UI.Window.Ticker
{
    public class InputTickerSymbolsModel : SimpleBindableObject
    {
        private TickerType _tickerType;
        private MarketObject _selectedMarket;
        private string _tickerSymbols;

        public InputTickerSymbolsModel()
        {
            // Symbols start empty rather than null, while the market stays null until one is set.
            _tickerSymbols = string.Empty;
        }

        public TickerType TickerType
        {
            get { return _tickerType; }
            set { this.SetProperty(ref _tickerType, value, () => TickerType); }
        }

        public MarketObject SelectedMarketObject
        {
            get { return _selectedMarket; }
            set { this.SetProperty(ref _selectedMarket, value, () => SelectedMarketObject); }
        }

        public string TickerSymbols
        {
            get { return _tickerSymbols; }
            set { this.SetProperty(ref _tickerSymbols, value, () => TickerSymbols); }
        }
    }
}
