/*
 * Defines a FluentValidation rule set under a resolved name for trading-hours templates. Name and
 * TimeZoneID are required, with lengths 1–64 and 1–32, and Description may be up to 2048
 * characters.
 */
using FluentValidation;
using PortfolioManager.DatabaseModel;

public sealed class MarketTradingHoursTemplateValidator : AbstractValidator<MarketTradingHoursTemplateObject>
{
	public MarketTradingHoursTemplateValidator()
	{
		base.RuleSet(StringResolver.GetString(-997508982), delegate ()
		{
			RuleFor(x => x.Name).NotNull().Length(1, 64).WithName(StringResolver.GetString(-997511652));
			RuleFor(x => x.Description).Length(0, 2048).WithName(StringResolver.GetString(-997507515));
			RuleFor(x => x.TimeZoneID).NotNull().Length(1, 32).WithName(StringResolver.GetString(-997596281));
		});
	}
}
