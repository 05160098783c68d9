/*
 * Validates stock tickers with FluentValidation in a named rule set that requires a currency and
 * checks the dividend dates and rate only when they are set.
 */
using FluentValidation;
using PortfolioManager.DatabaseModel;

public sealed class StockTickerValidator : TickerValidator<StockTickerObject>
{
	public StockTickerValidator()
	{
		RuleSet("PropertiesRuleSet", () =>
		{
			RuleFor(a => a.SelectedCurrencyObject).NotNull().WithName("Currency");

			// ExclusiveBetween also rejects a date equal to either bound.
			RuleFor(a => a.DividendPayDate).ExclusiveBetween(DateBounds.MinDate, DateBounds.MaxDate).When(a => a.DividendPayDate.HasValue).WithName("Dividend Pay Date");
			RuleFor(a => a.ExDividendDate).ExclusiveBetween(DateBounds.MinDate, DateBounds.MaxDate).When(a => a.ExDividendDate.HasValue).WithName("Ex-Dividend Date");
			RuleFor(a => a.DividendRatePerUnit).GreaterThan(decimal.Zero).When(a => a.DividendRatePerUnit.HasValue).WithName("Dividend Rate");
		});
	}
}
