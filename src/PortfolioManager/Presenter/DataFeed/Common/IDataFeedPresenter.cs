/*
 * Exposes a data feed's settings and the selected market to views, with change notifications so
 * bindings refresh.
 */
using PortfolioManager.DatabaseModel;
using PortfolioManager.DataFeed.Core.Plugin.Setting;
using System.ComponentModel;

namespace PortfolioManager.Presenter.DataFeed.Common
{
    public interface IDataFeedPresenter : INotifyPropertyChanged
    {
        IDataFeedSettings DataFeedSettings { get; }

        MarketObject SelectedMarketObject { get; }
    }
}
