/*
 * Copies the begin date, end date and show-all flag out of an accounts grid panel model when
 * constructed, so the getters keep returning those values even if the model is edited afterwards.
 */
using PortfolioManager.UI.ViewPanel.Grid.Basic.Account;
using System;

public sealed class AccountsGridState {
	private readonly DateTime m_BeginDateTime;
	private readonly DateTime m_EndDateTime;
	private readonly bool m_ShowAll;

	public AccountsGridState( AccountsGridViewPanelModel model ) {
		m_BeginDateTime = model.BeginDateTime;
		m_EndDateTime = model.EndDateTime;
		m_ShowAll = model.ShowAll;
	}

	public DateTime GetBeginDateTime() {
		return m_BeginDateTime;
	}

	public DateTime GetEndDateTime() {
		return m_EndDateTime;
	}

	public bool GetShowAll() {
		return m_ShowAll;
	}
}
