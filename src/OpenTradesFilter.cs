using System;
using PortfolioManager.TickerDataUtil;
using PortfolioManager.UI.ViewPanel.Grid.Pivot.Trade;

/// <summary>
/// The filter values taken from an <see cref="OpenTradesPivotGridViewPanelModel"/>
/// </summary>
public sealed class OpenTradesFilter
{
    /// <summary>
    /// Fields are readonly, so one instance can be shared without its values changing.
    /// </summary>
    private readonly TickerQuotesType m_TickerQuotesType;
    private readonly bool m_ShowAll;
    private readonly DateTime m_BeginDateTime;
    private readonly DateTime m_EndDateTime;

    /// <summary>
    /// Initializes
    /// </summary>
    public OpenTradesFilter(OpenTradesPivotGridViewPanelModel model)
    {
        // All four values are read at construction, so the filter keeps the panel state of that
        // moment even if the panel changes afterwards.
        m_TickerQuotesType = model.TickerQuotesType;
        m_ShowAll = model.ShowAll;
        m_BeginDateTime = model.BeginDateTime;
        m_EndDateTime = model.EndDateTime;
    }

    /// <summary>
    /// The type of ticker quotes
    /// </summary>
    public TickerQuotesType GetTickerQuotesType()
    {
        return m_TickerQuotesType;
    }
    
    /// <summary>
    /// True to show all
    /// </summary>
    public bool GetShowAll()
    {
        return m_ShowAll;
    }

    /// <summary>
    /// The start date
    /// </summary>
    public DateTime GetBeginDateTime()
    {
        return m_BeginDateTime;
    }
    
    /// <summary>
    /// The end date
    /// </summary>
    public DateTime GetEndDateTime()
    {
        return m_EndDateTime;
    }
}
