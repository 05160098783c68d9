/*
 * Specializes the open trade window for forex. It adds the forex trade object and a settable
 * collection of currency pair tickers viewed as base tickers.
 */
using PortfolioManager.DatabaseModel;
using System.ComponentModel;

namespace PortfolioManager.UI.Window.Trade.Entry.Common
{
    public interface IOpenForexTradeWindow : IOpenTradeWindow2, IOpenTradeWindow, ITradeWindow, INotifyPropertyChanged
    {
        OpenForexTradeObject OpenForexTradeObject { get; }

        TickerCollection<CurrencyPairTickerObject, TickerBaseObject> CurrencyPairTickerAsTickerController { get; set; }
    }
}
