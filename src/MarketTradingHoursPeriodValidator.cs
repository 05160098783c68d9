/*
 * Validates a trading-hours period under the Default rule set: it needs a template, start and end
 * times within one day, and an end later than its start when both fall on the same weekday.
 */
using System;
using FluentValidation;
using PortfolioManager.DatabaseModel;

public sealed class MarketTradingHoursPeriodValidator : AbstractValidator<MarketTradingHoursPeriodObject>
{
	public MarketTradingHoursPeriodValidator()
	{
		this.RuleSet("Default", delegate
		{
			RuleFor(x => x.MarketTradingHoursTemplateObject).NotNull().WithName(StringResolver.GetString(-997596187));
			// The bounds are inclusive, so a time of exactly TicksPerDay, that is 24:00, still
			// passes.
			RuleFor(x => x.StartTime.Ticks).InclusiveBetween(0L, TimeSpan.TicksPerDay).WithName(StringResolver.GetString(-997596210));
			RuleFor(x => x.EndTime.Ticks).InclusiveBetween(0L, TimeSpan.TicksPerDay).WithName(StringResolver.GetString(-997596239));
			// Checked only when the weekdays match: Monday 17:00 to Monday 09:00 fails, but Monday
			// 17:00 to Tuesday 09:00 passes.
			RuleFor(x => x.EndTime)
				.GreaterThan(x => x.StartTime)
				.When(x => x.StartDayOfWeek == x.EndDayOfWeek, ApplyConditionTo.AllValidators)
				.WithName(StringResolver.GetString(-997596239));
		});
	}
}
