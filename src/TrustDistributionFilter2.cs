using System;
using PortfolioManager.UI.ViewPanel.Grid.Basic.TrustDistribution;

/// <summary>
/// The filter values taken from a <see cref="TrustDistributionsGridViewPanelModel"/>
/// </summary>
public sealed class TrustDistributionFilter2
{
    /// <summary>
    /// Immutable snapshot; a null Preloaded fails in the constructor with a NullReferenceException.
    /// </summary>
    private readonly DateTime m_BeginDateTime;
    private readonly DateTime m_EndDateTime;
    private readonly bool m_ShowAll;

    /// <summary>
    /// Initializes
    /// </summary>
    public TrustDistributionFilter2(TrustDistributionsGridViewPanelModel Preloaded)
    {
        // The values are copied once here, so later edits in the panel model do not change this
        // filter.
        m_BeginDateTime = Preloaded.BeginDateTime;
        m_EndDateTime = Preloaded.EndDateTime;
        m_ShowAll = Preloaded.ShowAll;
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

    /// <summary>
    /// True to show all
    /// </summary>
    public bool GetShowAll()
    {
        return m_ShowAll;
    }
}
