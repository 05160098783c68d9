/*
 * Copies the begin date, end date and show-all flag from a dividend grid panel model when
 * constructed and returns them through getter methods. Later changes to the model are not
 * reflected.
 */
using PortfolioManager.UI.ViewPanel.Grid.Basic.Custom;
using System;

public sealed class DividendGridSettings
{
    private readonly DateTime m_BeginDateTime;
    private readonly DateTime m_EndDateTime;
    private readonly bool m_ShowAll;

    public DividendGridSettings(
        CustomDividendGridViewPanelModel customDividendGridViewPanelModel)
    {
        m_BeginDateTime = customDividendGridViewPanelModel.BeginDateTime;
        m_EndDateTime = customDividendGridViewPanelModel.EndDateTime;
        m_ShowAll = customDividendGridViewPanelModel.ShowAll;
    }

    public DateTime BeginDate() { return m_BeginDateTime; }

    public DateTime EndDate() { return m_EndDateTime; }

    public bool ShowAll() { return m_ShowAll; }
}
