using System;
using PortfolioManager.BusinessModel;
using PortfolioManager.DatabaseModel;
using PortfolioManager.UI.ViewPanel.Chart.Line;

/// <summary>
/// Copies the chart settings once at construction, so a chart load runs on the values of its
/// start and later edits on the panel model are not reflected here.
/// </summary>
public sealed class EquityChartWorkingCopy
{
    private readonly TradeFilterModeType _tradeFilterModeType;
    private readonly CurrencyObject _baseCurrencyObject;
    private readonly DateTime _beginDateTime;
    private readonly DateTime _endDateTime;

    public EquityChartWorkingCopy(EquityChartViewPanelModel viewPanelModel)
    {
        _tradeFilterModeType = viewPanelModel.TradeFilterModeType;
        _baseCurrencyObject = viewPanelModel.BaseCurrencyObject;
        _beginDateTime = viewPanelModel.BeginDateTime;
        _endDateTime = viewPanelModel.EndDateTime;
    }

    public TradeFilterModeType GetTradeFilterModeType()
    {
        return _tradeFilterModeType;
    }

    public CurrencyObject GetBaseCurrencyObject()
    {
        return _baseCurrencyObject;
    }

    public DateTime GetBeginDateTime()
    {
        return _beginDateTime;
    }

    public DateTime GetEndDateTime()
    {
        return _endDateTime;
    }
}
