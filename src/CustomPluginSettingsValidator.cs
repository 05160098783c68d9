/*
 * Validates custom plugin settings, requiring non-empty default settings and settings, reported as
 * "Plugin Name" and "Connection".
 */
using FluentValidation;
using PortfolioManager.DataFeed.Core.Plugin.Setting;

public sealed class CustomPluginSettingsValidator : AbstractValidator<ICustomPluginSettings>
{
	public CustomPluginSettingsValidator()
	{
		// FluentValidation runs these rules only when a caller asks for the "MarketData" rule set.
		RuleSet("MarketData", () =>
		{
			RuleFor(c => c.DefaultSettings).NotEmpty().WithName("Plugin Name");
			RuleFor(c => c.Settings).NotEmpty().WithName("Connection");
		});
	}
}
