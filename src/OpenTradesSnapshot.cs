/*
 * Captures four settings of an open-trades grid panel model at construction: the quote type, the
 * date range and the show-all flag. The fields are readonly and set only in the constructor, so
 * the getters keep returning those values even if the model's properties are assigned again later.
 */
using System;
using PortfolioManager.TickerDataUtil;
using PortfolioManager.UI.ViewPanel.Grid.Basic.Trade;

public sealed class OpenTradesSnapshot
{
    private readonly TickerQuotesType _tickerQuotesType;
    private readonly DateTime _beginDateTime;
    private readonly DateTime _endDateTime;
    private readonly bool _showAll;

    public OpenTradesSnapshot(
        OpenTradesGridViewPanelModel openTradesGridViewPanelModel)
    {
        _tickerQuotesType = openTradesGridViewPanelModel.TickerQuotesType;
        _beginDateTime = openTradesGridViewPanelModel.BeginDateTime;
        _endDateTime = openTradesGridViewPanelModel.EndDateTime;
        _showAll = openTradesGridViewPanelModel.ShowAll;
    }

    public TickerQuotesType GetTickerQuotesType()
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
