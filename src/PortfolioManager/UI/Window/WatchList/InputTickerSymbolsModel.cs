/*
 * Holds bindable input state, a selected MarketObject and a ticker symbols string, whose setters
 * raise PropertyChanged through the inherited SetProperty only when the new value differs from the
 * stored one.
 */
using PortfolioManager.DatabaseModel;
using PortfolioManager.Util;
using PortfolioManager.Util.Binding;

namespace PortfolioManager.UI.Window.WatchList
{
  public class InputTickerSymbolsModel : SimpleBindableObject
  {
    private MarketObject selectedMarketObject;
    private string tickerSymbols;

    public InputTickerSymbolsModel()
    {
      // Starts as empty rather than null, so bindings read an empty string before any input, and a
      // later empty assignment raises no event.
      this.tickerSymbols = string.Empty;
    }

    public MarketObject SelectedMarketObject
    {
      get
      {
        return this.selectedMarketObject;
      }

      set
      {
        this.SetProperty(
          ref this.selectedMarketObject,
          value,
          () => this.GetPropertyName(() => this.SelectedMarketObject),
          new { this.SelectedMarketObject });
      }
    }

    public string TickerSymbols
    {
      get
      {
        return this.tickerSymbols;
      }

      set
      {
        this.SetProperty(
          ref this.tickerSymbols,
          value,
          () => this.GetPropertyName(() => this.TickerSymbols),
          new { this.TickerSymbols });
      }
    }
  }
}
