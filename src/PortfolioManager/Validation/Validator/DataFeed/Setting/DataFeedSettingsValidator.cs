/*
 * Validates data-feed settings. The settings object is first checked by
 * DataFeedSettingsValidator2. Then one plugin-settings branch runs, chosen by PluginSettingsType.
 * All failures are collected in the base validator's error list.
 */
using PortfolioManager.DataFeed.Core.Plugin.Setting;
using PortfolioManager.Validation.Validator.ObjectSetting;
using PortfolioManager.Resources;
using System.Resources;

namespace PortfolioManager.Validation.Validator.DataFeed.Setting
{
    ///<summary>
    ///     Validating data being passed to <see cref="IDataFeedSettings" />
    ///</summary>
    public sealed class DataFeedSettingsValidator : ValidatorBase
    {
        #region Constructor




        ///<summary>
        ///     Checking to see if data is valid for <paramref name="dataFeedSettings" />
        ///</summary>
        ///<param name="dataFeedSettings"></param>
        public DataFeedSettingsValidator(IDataFeedSettings dataFeedSettings)
        {
            // The result is ignored, so the plugin-settings checks below still run even when these
            // top-level rules fail.
            ValidateAndCollect<IDataFeedSettings, DataFeedSettingsValidator2>("", dataFeedSettings, new string[] { StringResolver.GetString(-997508982) });
            if (dataFeedSettings.PluginSettingsType == CustomizationKind.Simple)
            {
                // Simple settings are checked by a separate ObjectSettingsValidator, and its
                // errors are copied into this one. The return stops execution before the throw at
                // the end.
                var objectSettingsValidator = new ObjectSettingsValidator("", dataFeedSettings.SimplePluginSettings.Settings);
                AddErrors(objectSettingsValidator.Errors);
                return;
            }
            if (dataFeedSettings.PluginSettingsType == CustomizationKind.Custom)
            {
                ValidateAndCollect<ICustomPluginSettings, CustomPluginSettingsValidator>("", dataFeedSettings.CustomPluginSettings, new string[] { StringResolver.GetString(-997508982) });
                return;
            }
			// Any PluginSettingsType other than Simple or Custom throws instead of recording an
			// error, so a new enum value needs its own branch above.
			throw new InvalidEnumException(dataFeedSettings.PluginSettingsType, Tokens.E3997);
        }
        #endregion Constructor
    }
}
