/*
 * Choices for the currency rate, date, price and expenses used on a sell, and for which trades a
 * filter keeps. Real is 0 in all four Sell enums. Display attributes supply the shown names and
 * descriptions of TradeFilterModeType.
 */
using System.ComponentModel.DataAnnotations;

namespace PortfolioManager.BusinessModel {
	public enum SellCurrencyConversionRateType {
		Real = 0,

		Ticker = 1,

		Alternate = 2,
	}

	public enum SellDateTimeType {
		Real = 0,

		Ticker = 1,

		Alternate = 2,
	}

	public enum SellPriceType {
		Real = 0,

		Ticker = 1,

		Alternate = 2,
	}

	public enum SellTradeExpensesType {
		Real = 0,

		Computed = 1,
	}

	public enum TradeFilterModeType {
		[Display(Name = "Closed", Description = "Closed trades only")]
		Closed = 0,

		[Display(Name = "Currently Open", Description = "Currently open trades only")]
		CurrentlyOpen = 1,

		[Display(Name = "Initial Open", Description = "Initial open trades only")]
		InitialOpen = 2,

		[Display(Name = "All", Description = "All trades")]
		All = 3,
	}
}
