using System;
using PortfolioManager.UI.ViewPanel.Grid.Basic.TradeGroup;

/// <summary>
/// Immutable copy of a trade group panel's date filter, so a load is not affected by later edits to
/// the model.
/// </summary>
public sealed class FilterSnapshot
{
    private readonly DateTime           beginDateTime;
    private readonly DateTime           endDateTime;
    private readonly bool               showAll;

    /// <summary>
    /// Reads all three values at construction; later changes to the model are not seen.
    /// </summary>
    public FilterSnapshot
        (TradeGroupsGridViewPanelModel model)
    {
        this.beginDateTime
            = model.BeginDateTime;
        this.endDateTime
            = model.EndDateTime;
        this.showAll = model.ShowAll;
    }

    public DateTime GetBeginDate()
    {
        return this.beginDateTime;
    }

    public DateTime GetEndDate()
    {
        return this.endDateTime;
    }

    public bool GetShowAll()
    {
        return this.showAll;
    }
}
