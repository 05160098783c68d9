using System;

/// <summary>
/// CloneTo makes a copy of the quote set to the given date and time.
/// </summary>
public interface IOpenInterestQuote : PortfolioManager.TickerDataUtil.Quote.IReadOnlyQuote {
	double OpenInterest {
		get;
	}

	PortfolioManager.TickerDataUtil.Quote.EndOfDayQuote Clone();

	PortfolioManager.TickerDataUtil.Quote.EndOfDayQuote CloneTo(DateTime dateTime);
}
