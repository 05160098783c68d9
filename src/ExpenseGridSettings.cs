/*
 * Copies the begin date, end date and show-all flag from the grid view model once, at
 * construction, so later changes to the model are not seen through this object.
 */
using System;

public sealed class ExpenseGridSettings
{
	private readonly System.DateTime beginDate;

	private readonly System.DateTime endDate;

	private readonly bool showAll;

	public ExpenseGridSettings(PortfolioManager.UI.ViewPanel.Grid.Basic.Custom.CustomTradeExpenseGridViewPanelModel model)
	{
		beginDate = model.BeginDateTime;
		endDate = model.EndDateTime;
		showAll = model.ShowAll;
	}

	public System.DateTime BeginDate()
	{
		return beginDate;
	}

	public System.DateTime EndDate()
	{
		return endDate;
	}

	public bool ShowAll()
	{
		return showAll;
	}
}
