using System.Windows;
using PortfolioManager.Core;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Presenter.DataFeed.Common;
using PortfolioManager.Util.PropertyChangedLinker;

/// <summary>
/// Links data feed settings to the selected market.
/// </summary>
public sealed class DataFeedLinker
{
    /// <summary>
    /// Links a data feed settings and a <see cref="MarketObject"/> to a <see cref="IDataFeedPresenter"/> instance.
    /// </summary>
    /// <param name="propertyLinker">Property linker.</param>
    /// <param name="presenter">Data feed presenter.</param>
    public static void LinkPresenter(
        PropertyChangedLinks propertyLinker,
        IDataFeedPresenter presenter)
    {
        // Runs when either watched property changes and stays silent until both are set, so it
        // does not matter which is assigned first.
        void OnSourceChanged()
        {
            if (presenter.SelectedMarketObject != null && presenter.DataFeedSettings != null)
                presenter.DataFeedSettings.CommonSettings.MarketInfo = new MarketInfo(presenter.SelectedMarketObject);
        }
        // Both properties are watched so that replacing the settings object also gets the current
        // market.
        propertyLinker.WatchShallow(presenter, source => source.DataFeedSettings, OnSourceChanged);
        propertyLinker.WatchShallow(presenter, source => source.SelectedMarketObject, OnSourceChanged);
    }
}
