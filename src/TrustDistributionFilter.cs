/*
 * Records a trust-distribution grid panel's begin date, end date and show-all flag when it is
 * created, so later changes to the panel don't affect a filter that already exists.
 */
using System;
using PortfolioManager.UI.ViewPanel.Grid.Basic.Custom;

public sealed class TrustDistributionFilter
{
	private readonly DateTime mBeginDateTime;
	private readonly DateTime mEndDateTime;
	private readonly bool mShowAll;

	/// <summary>
	/// panelModel must not be null; its three values are read only here, and the getters below
	/// return these stored copies.
	/// </summary>
	public TrustDistributionFilter(CustomTrustDistributionGridViewPanelModel panelModel)
	{
		this.mBeginDateTime = panelModel.BeginDateTime;
		this.mEndDateTime = panelModel.EndDateTime;
		this.mShowAll = panelModel.ShowAll;
	}

	public DateTime GetBeginDateTime()
	{
		return this.mBeginDateTime;
	}

	public DateTime GetEndDateTime()
	{
		return this.mEndDateTime;
	}

	public bool GetShowAll()
	{
		return this.mShowAll;
	}
}
