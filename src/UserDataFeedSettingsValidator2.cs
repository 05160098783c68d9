/*
 * Checks, only when the DataImport rule set is run, that each of three download limits in the data
 * feed settings is at least 1.
 */
using FluentValidation;
using PortfolioManager.AppSetting;

public sealed class UserDataFeedSettingsValidator2 : AbstractValidator<IReadOnlyUserDataFeedSettings>
{
    public UserDataFeedSettingsValidator2()
    {
        RuleSet("DataImport", () =>
        {
            // With 1 as the smallest accepted value, 0 or a negative limit fails and is reported
            // under the given display name.
            RuleFor(a => a.MaximumNumberOfDaysOfTickDataToDownload).GreaterThanOrEqualTo(1).WithName("Maximum Number of Days of Tick Data to Download");
            RuleFor(a => a.MaximumNumberOfDaysOfRealtimeDataToDownload).GreaterThanOrEqualTo(1).WithName("Maximum Number of Days of Realtime Data to Download");
            RuleFor(a => a.MaximumNumberOfYearsOfEndOfDayDataToDownload).GreaterThanOrEqualTo(1).WithName("Maximum Number of Years of End of Day Data to Download");
        });
    }
}
