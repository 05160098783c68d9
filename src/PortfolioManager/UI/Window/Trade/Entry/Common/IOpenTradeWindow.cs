/*
 * Adds to the common trade window what opening a trade needs: business model state, the open trade
 * object, a settable selected market and a sortable ticker list.
 */
using PortfolioManager.BusinessModel;
using PortfolioManager.DatabaseModel;
using System.ComponentModel;

namespace PortfolioManager.UI.Window.Trade.Entry.Common
{
    public interface IOpenTradeWindow : ITradeWindow, INotifyPropertyChanged
    {
        IBusinessModelState BusinessModelState { get; }

        OpenTradeBaseObject OpenTradeBaseObject { get; }

        MarketObject SelectedMarketObject { get; set; }

        SortableBindingList<TickerBaseObject> TickerBaseObjects { get; }
    }
}
