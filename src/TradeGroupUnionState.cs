using System;
using PortfolioManager.UI.ViewPanel.Grid.Basic.TradeGroupUnion;

/// <summary>
/// Snapshot of the date range and show-all flag taken when it is built; later changes to the model
/// do not affect it.
/// </summary>
public sealed class TradeGroupUnionState
{
    private readonly DateTime beginTime;

    private readonly DateTime endTime;

    private readonly bool showall;

    public TradeGroupUnionState(TradeGroupUnionsGridViewPanelModel model)
    {
        this.beginTime = model.BeginDateTime;
        this.endTime = model.EndDateTime;
        this.showall = model.ShowAll;
    }

    public DateTime GetBeginDateTime()
    {
        return this.beginTime;
    }

    public DateTime GetEndDateTime()
    {
        return this.endTime;
    }

    public bool GetShowAll()
    {
        return this.showall;
    }
}
