/*
 * Captures the begin and end dates and the show-all flag of a closed-trades grid model as fixed
 * values that callers read through getters.
 */
using PortfolioManager.UI.ViewPanel.Grid.Basic.Trade;

public sealed class ClosedTradesSnapshot
{
	private readonly System.DateTime m_begin;
	private readonly System.DateTime m_end;
	private readonly bool m_showAll;
	
	/// <summary>
	/// Each value is copied once here, so later changes to the model do not show up in the
	/// snapshot.
	/// </summary>
	public ClosedTradesSnapshot(ClosedTradesGridViewPanelModel model)
	{
		m_begin = model.BeginDateTime;
		m_end = model.EndDateTime;
		m_showAll = model.ShowAll;
	}

	public System.DateTime GetBeginDateTime()
	{
		return m_begin;
	}

	public System.DateTime GetEndDateTime()
	{
		return m_end;
	}

	public bool GetShowAll()
	{
		return m_showAll;
	}
}
