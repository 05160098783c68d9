/*
 * Groups the shared trade-item rules in the rule set TradeItemValidation, so they run only when
 * that set is requested. Market must be 1 to 64 characters and Symbol 1 to 16, and neither may be
 * null. Price and CurrencyConversionRate must be positive, and TransactionDateTime must lie within
 * DateBounds inclusive.
 */
using FluentValidation;
using PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate;

/// <summary>
/// This class provides validation facilities for trade items.
/// </summary>
public abstract class TradeBaseValidator2<T0> : AbstractValidator<T0> where T0 : TradeBase
{
	#region ctor

	protected TradeBaseValidator2()
	{
		// define validation rules
		RuleSet("TradeItemValidation", () =>
			{
				RuleFor(x => x.Market)
					.NotNull()
					.Length(1, 64).WithName("Market");

				RuleFor(y => y.Symbol)
					.NotNull()
					.Length(1, 16).WithName("Symbol");

				RuleFor(z => z.Price)
					.GreaterThan(0).WithName("Price");

				RuleFor(aA => aA.TransactionDateTime)
					.InclusiveBetween(DateBounds.MinDate, DateBounds.MaxDate)
					.WithName("TransactionDateTime");

				RuleFor(aA => aA.CurrencyConversionRate).GreaterThan(0).WithName("CurrencyConversionRate");
			});
	}

	#endregion
}
