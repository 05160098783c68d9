/*
 * Specializes the open trade window for share trades. Unlike the margin, futures and forex
 * windows, it does not extend IOpenTradeWindow2.
 */
using PortfolioManager.DatabaseModel;
using System.ComponentModel;

namespace PortfolioManager.UI.Window.Trade.Entry.Common
{
    public interface IOpenShareTradeWindow : IOpenTradeWindow, ITradeWindow, INotifyPropertyChanged
    {
        OpenShareTradeObject OpenShareTradeObject { get; }

        TickerCollection<StockTickerObject, TickerBaseObject> StockTickerAsTickerController { get; set; }
    }
}
