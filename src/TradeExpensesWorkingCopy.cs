using System;
using PortfolioManager.UI.ViewPanel.Grid.Basic.TradeExpense;

/// <summary>
/// Copies the panel settings once at construction, so a load runs on the values of its start and
/// later edits on the panel model are not reflected here.
/// </summary>
public sealed class TradeExpensesWorkingCopy
{
    public TradeExpensesWorkingCopy(TradeExpensesGridViewPanelModel viewPanelModel)
    {
        ShowAll = viewPanelModel.ShowAll;
        BeginDateTime = viewPanelModel.BeginDateTime;
        EndDateTime = viewPanelModel.EndDateTime;
    }

    public bool ShowAll { get; }

    public DateTime BeginDateTime { get; }

    public DateTime EndDateTime { get; }
}
