using FluentValidation;
using PortfolioManager.AppSetting;

/// <summary>
/// Validates the user portfolio management settings
/// </summary>
public sealed class UserPortfolioSettingsValidator : AbstractValidator<IReadOnlyUserPortfolioManagementSettings>
{
    /// <summary>
    /// Initializes
    /// </summary>
    public UserPortfolioSettingsValidator()
    {
        // The rule set is named, so it runs only when that set is requested, and it holds no rules
        // yet.
        RuleSet(StringResolver.GetString(-997508982), () =>
        {
        });
    }
}
