/*
 * Copies the panel's ShowOnlyApplicable flag once at construction, so later changes on the panel
 * are not seen here.
 */
using PortfolioManager.UI.ViewPanel.Grid.Basic.Dividend;

public sealed class DividendFilterState
{
    private readonly bool _showOnlyApplicable;

    public DividendFilterState(UpcomingDividendsGridViewPanelModel viewPanelModel)
    {
        _showOnlyApplicable = viewPanelModel.ShowOnlyApplicable;
    }

    public bool IsShowOnlyApplicable()
    {
        return _showOnlyApplicable;
    }
}
