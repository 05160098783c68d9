using PortfolioManager.TickerDataUtil;
using PortfolioManager.UI.ViewPanel.Grid.Basic.WatchList;

/// <summary>
/// Copies the quotes type once at construction, so later changes on the panel model are not
/// reflected here.
/// </summary>
public sealed class WatchListQuotesSource
{
    private readonly TickerQuotesType _quotesType;

    public WatchListQuotesSource(WatchListGridViewPanelModel viewPanelModel)
    {
        _quotesType = viewPanelModel.TickerQuotesType;
    }

    public TickerQuotesType GetQuotesType()
    {
        return _quotesType;
    }
}
