/*
 * Specializes the open trade window for share margin trades. It adds the trade object and a
 * settable collection of stock tickers viewed as base tickers.
 */
using PortfolioManager.DatabaseModel;
using System.ComponentModel;

namespace PortfolioManager.UI.Window.Trade.Entry.Common
{
    public interface IOpenShareMarginTradeWindow : IOpenTradeWindow2, IOpenTradeWindow, ITradeWindow, INotifyPropertyChanged
    {
        OpenShareMarginTradeObject OpenShareMarginTradeObject { get; }

        TickerCollection<StockTickerObject, TickerBaseObject> StockTickerAsTickerController { get; set; }
    }
}
