/*
 * Specializes the open trade window for futures. It adds the futures trade object and a settable
 * collection of futures tickers viewed as base tickers.
 */
using PortfolioManager.DatabaseModel;
using System.ComponentModel;

namespace PortfolioManager.UI.Window.Trade.Entry.Common
{
    public interface IOpenFuturesTradeWindow : IOpenTradeWindow2, IOpenTradeWindow, ITradeWindow, INotifyPropertyChanged
    {
        OpenFuturesTradeObject OpenFuturesTradeObject { get; }

        TickerCollection<FuturesTickerObject, TickerBaseObject> FuturesTickerAsTickerController { get; set; }
    }
}
