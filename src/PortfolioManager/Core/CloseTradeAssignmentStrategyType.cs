/*
 * A newest-first or oldest-first choice whose Display attributes supply the shown names and
 * descriptions.
 */
using System.ComponentModel.DataAnnotations;

namespace PortfolioManager.Core {
	public enum CloseTradeAssignmentStrategyType {
		[Display(Name = "Newest First", Description = "Sell the newest trades first")]
		NewestFirst = 0,

		[Display(Name = "Oldest First", Description = "Sell the oldest trades first")]
		OldestFirst = 1,
	}
}
