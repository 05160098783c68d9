using System;
using PortfolioManager.UI.ViewPanel.Grid.Basic.Dividend;

/// <summary>
/// Captures the dividend grid's date range and show-all flag at construction, so later model edits
/// are not seen.
/// </summary>
public sealed class DividendGridFilter {
    private readonly DateTime beginDate;
    private readonly DateTime endDate;
    private readonly bool showAll;

    public DividendGridFilter(DividendsGridViewPanelModel model) {
        beginDate = model.BeginDateTime;
        endDate = model.EndDateTime;
        showAll = model.ShowAll;
    }

    public DateTime GetBeginDate() {
        return beginDate;
    }

    public DateTime GetEndDate() {
        return endDate;
    }

    public bool GetShowAll() {
        return showAll;
    }
}
