/*
 * Holds a read-only copy of five summary-view filter settings taken from a SummaryViewPanelModel
 * and exposes them through getters.
 */
using System;
using PortfolioManager.TickerDataUtil;
using PortfolioManager.BusinessModel;
using PortfolioManager.UI.ViewPanel.Summary;

public sealed class SummaryFilterState
{
    private readonly TickerQuotesType m_TickerQuotesType;
    private readonly TradeFilterModeType m_TradeFilterModeType;
    private readonly DateTime m_BeginDateTime;
    private readonly DateTime m_EndDateTime;
    private readonly bool m_ShowAll;

    /// <summary>
    /// Values are copied once here, so later changes to the source model do not show in this
    /// object; a null source throws NullReferenceException.
    /// </summary>
    public SummaryFilterState(
        SummaryViewPanelModel source
        )
    {
        m_TickerQuotesType = source.TickerQuotesType;
        m_TradeFilterModeType = source.TradeFilterModeType;
        m_BeginDateTime = source.BeginDateTime;
        m_EndDateTime = source.EndDateTime;
        m_ShowAll = source.ShowAll;
    }

    public TickerQuotesType GetTickerQuotesType()
    {
        return m_TickerQuotesType;
    }

    public TradeFilterModeType GetTradeFilterModeType()
    {
        return m_TradeFilterModeType;
    }

    public DateTime GetBeginDateTime()
    {
        return m_BeginDateTime;
    }

    public DateTime GetEndDateTime()
    {
        return m_EndDateTime;
    }

    public bool GetShowAll()
    {
        return m_ShowAll;
    }
}
