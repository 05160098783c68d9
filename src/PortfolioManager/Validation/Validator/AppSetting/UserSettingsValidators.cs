using PortfolioManager.AppSetting;
using PortfolioManager.DatabaseModel;

namespace PortfolioManager.Validation.Validator.AppSetting
{
    // Checks of the user settings groups edited in the settings dialog, each by its rule class,
    // collected under the group's label (AppSettingsViewModel saves only when none has errors).

    public sealed class UserGeneralSettingsValidator : ValidatorBase
    {
        public UserGeneralSettingsValidator(IReadOnlyUserGeneralSettings userGeneralSettings)
        {
            ValidateAndCollect<IReadOnlyUserGeneralSettings, UserGeneralSettingsValidator2>(Constants.UserGeneralSettingsType, userGeneralSettings, StringResolver.GetString(-997508982));
        }
    }

    public sealed class UserTickerDataSettingsValidator : ValidatorBase
    {
        public UserTickerDataSettingsValidator(IReadOnlyUserTickerDataSettings userTickerDataSettings)
        {
            ValidateAndCollect<IReadOnlyUserTickerDataSettings, UserTickerDataValidator>(Constants.UserTickerDataSettingsType, userTickerDataSettings, "Create");
        }
    }

    public sealed class UserDataFeedSettingsValidator : ValidatorBase
    {
        public UserDataFeedSettingsValidator(IReadOnlyUserDataFeedSettings userDataFeedSettings)
        {
            ValidateAndCollect<IReadOnlyUserDataFeedSettings, UserDataFeedSettingsValidator2>(Constants.UserDataFeedSettingsType, userDataFeedSettings, "DataImport");
        }
    }

    public sealed class UserPortfolioManagementSettingsValidator : ValidatorBase
    {
        public UserPortfolioManagementSettingsValidator(IReadOnlyUserPortfolioManagementSettings userPortfolioManagementSettings)
        {
            ValidateAndCollect<IReadOnlyUserPortfolioManagementSettings, UserPortfolioSettingsValidator>(Constants.UserPortfolioManagementSettingsType, userPortfolioManagementSettings, StringResolver.GetString(-997508982));
        }
    }
}
