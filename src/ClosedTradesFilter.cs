/*
 * Copies the show-all flag and the date range out of a closed-trades pivot grid model when it is
 * built. Later changes to that model do not change what these getters return.
 */
using System;
using PortfolioManager.UI.ViewPanel.Grid.Pivot.Trade;

public sealed class ClosedTradesFilter
{
    private readonly Boolean showAll;
    private readonly DateTime beginDateTime;
    private readonly DateTime endDateTime;

    public ClosedTradesFilter(ClosedTradesPivotGridViewPanelModel other)
    {
        this.showAll = other.ShowAll;
        this.beginDateTime = other.BeginDateTime;
        this.endDateTime = other.EndDateTime;
    }

    public Boolean GetShowAll()
    {
        return this.showAll;
    }

    public DateTime GetBeginDate()
    {
        return this.beginDateTime;
    }

    public DateTime GetEndDate()
    {
        return this.endDateTime;
    }
}
