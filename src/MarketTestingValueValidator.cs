using FluentValidation;
using PortfolioManager.DatabaseModel.Formula;

public sealed class MarketTestingValueValidator : TestingValueValidator<MarketTestingValueObject>
{
	public MarketTestingValueValidator()
	{
		RuleSet("MarketData", () =>
		{
			// Only null fails here; the value is not checked for being empty.
			RuleFor(e => e.Value).NotNull().WithName("Market Name");
		});
	}
}
