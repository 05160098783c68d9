/*
 * FluentValidation validator for user general settings that checks the backup directory path
 * through the path validator and requires every display precision to be zero or more. All rules
 * sit in one named rule set, so they run only when that rule set is selected.
 */
using FluentValidation;
using PortfolioManager.AppSetting;

/// <summary>
/// Validates the general settings of a user.
/// </summary>
public sealed class UserGeneralSettingsValidator2 : AbstractValidator<IReadOnlyUserGeneralSettings>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="UserGeneralSettingsValidator2"/> class.
    /// </summary>
    public UserGeneralSettingsValidator2()
    {
        RuleSet(StringResolver.GetString(-997508982), DefineRules);
    }

    /// <summary>
    /// ValidatePath yields an optional failure; no value means the path passed.
    /// </summary>
    private static bool IsValidPath(IReadOnlyUserGeneralSettings settings, string path)
    {
        return !PathValidator.ValidatePath(path).HasValue();
    }

    /// <summary>
    /// Only reached from the message of a failed Must, so the failure value is present; the path is
    /// validated a second time to get it.
    /// </summary>
    private static string GetPathError(IReadOnlyUserGeneralSettings settings, string path)
    {
        Failure failure = PathValidator.ValidatePath(path).Value;

        if (failure.GetKind() == ValidationFailureKind.ErrorMessage)
            return failure.ErrorMessage;

        if (failure.GetKind() == ValidationFailureKind.Exception)
            return failure.Exception.ToString();

        throw new InvalidEnumException(failure.GetKind(), StringResolver.GetString(-997599882));
    }

    private void DefineRules()
    {
        RuleFor(settings => settings.RawDatabaseBackupDirectoryPath)
            .Must(IsValidPath)
            .WithMessage((settings, path) => string.Format(StringResolver.GetString(-997599948), GetPathError(settings, path)));

        // Zero passes; a precision of -1 fails, with the given name shown in the message.
        RuleFor(settings => settings.PercentValueDisplayPrecision)
            .GreaterThanOrEqualTo(0)
            .WithName(StringResolver.GetString(-997599990));

        RuleFor(settings => settings.DecimalValueDisplayPrecision)
            .GreaterThanOrEqualTo(0)
            .WithName(StringResolver.GetString(-997599776));

        RuleFor(settings => settings.StatisticValueDisplayPrecision)
            .GreaterThanOrEqualTo(0)
            .WithName(StringResolver.GetString(-997599802));

        RuleFor(settings => settings.TradeQuantityValueDisplayPrecision)
            .GreaterThanOrEqualTo(0)
            .WithName(StringResolver.GetString(-997599842));

        RuleFor(settings => settings.IncomeQuantityValueDisplayPrecision)
            .GreaterThanOrEqualTo(0)
            .WithName(StringResolver.GetString(-997598611));
    }
}
