using System;
using PortfolioManager.UI.ViewPanel.Grid.Basic.Custom;

/// <summary>
/// Takes a one-time snapshot of a custom trade grid model's quotes type, date range and show-all
/// flag.
/// </summary>
public sealed class CustomTradeGridState
{
    private readonly PortfolioManager.TickerDataUtil.TickerQuotesType _tickerQuotesType;
    private readonly DateTime _beginDateTime;
    private readonly DateTime _endDateTime;
    private readonly bool _showAll;

    /// <summary>
    /// The values are read once here, so later reassignments of the model's properties do not reach
    /// this state.
    /// </summary>
    public CustomTradeGridState(CustomTradeGridViewPanelModel model)
    {
        _tickerQuotesType = model.TickerQuotesType;
        _beginDateTime = model.BeginDateTime;
        _endDateTime = model.EndDateTime;
        _showAll = model.ShowAll;
    }

    public PortfolioManager.TickerDataUtil.TickerQuotesType GetTickerQuotesType()
    {
        return _tickerQuotesType;
    }

    public DateTime GetBeginDateTime()
    {
        return _beginDateTime;
    }

    public DateTime GetEndDateTime()
    {
        return _endDateTime;
    }

    public bool GetShowAll()
    {
        return _showAll;
    }
}
