/*
 * Copies the begin and end date-times and the show-all flag out of an account grid view panel
 * model when constructed. Later changes to the model don't reach these read-only values.
 */
using System;
using PortfolioManager.UI.ViewPanel.Grid.Basic.Account;

public sealed class AccountGridFilter
{
    private readonly DateTime beginDateTime;
    private readonly DateTime endDateTime;
    private readonly bool showAll;

    public AccountGridFilter(AccountGridViewPanelModel viewPanelModel)
    {
        beginDateTime = viewPanelModel.BeginDateTime;
        endDateTime = viewPanelModel.EndDateTime;
        showAll = viewPanelModel.ShowAll;
    }

    public DateTime GetBeginDateTime()
    {
        return beginDateTime;
    }

    public DateTime GetEndDateTime()
    {
        return endDateTime;
    }

    public bool GetShowAll()
    {
        return showAll;
    }
}
